using ERP.Entities;
using Fennetix.Common.Data.Core.Repositories;

namespace ERP.DAL.Repositories
{
    /// <summary>Repository of documents as the sales documents use it.</summary>
    public interface IDocumentoRepository : IRepository<documento>
    {
    }

    /// <summary>Repository of third parties as the sales and inventory documents use it.</summary>
    public interface ITerceroRepository : IRepository<tercero>
    {
        ERP.Entities.Results.AccountsReceivable.CarteraInfoResult GetCarteraInfo(string terceroID, decimal vrPagoCredito, decimal vrPagoCreditoAlmacenado, decimal? diasTolerancia = null);
        decimal GetTotalCartera(string clienteID, string tipo, string numero, int? areadatosID, string clasedoc);
    }

    /// <summary>Repository of article groups (with the group hierarchy).</summary>
    public interface IGrupoRepository : IRepository<grupo>
    {
        List<string> GetJerarqIds(string grupoID);
        List<string> GetJerarqIds(grupo grupo);
    }

    /// <summary>Repository of base articles (variants of a master article).</summary>
    public interface IArticulobaseRepository : IRepository<articulobase>
    {
    }
}
