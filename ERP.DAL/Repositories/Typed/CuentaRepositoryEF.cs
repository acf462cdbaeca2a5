using ERP.Constants;
using ERP.DAL.Core;
using ERP.DAL.Core.Extensions;
using ERP.DAL.Repositories;
using ERP.Entities;
using Fennetix.Common.Data.Core.Context;
using Microsoft.EntityFrameworkCore;

using ERP.Entities.DTO.Accounting;

namespace ERP.DAL
{
    /// <summary>
    /// Repository of the chart of accounts. The accounts of a type (receivable, payable, advances,
    /// loans ...) are the rows of table ctas of that type.
    /// </summary>
    public partial class CuentaRepositoryEF : RepositoryEF<cuenta>
    {
        public CuentaRepositoryEF(ICommonDbContext context)
            : base(context)
        {
        }

        /// <summary>Codes of the accounts of a type, or of any of several types (TipoCuentaEnum, its name or code).</summary>
        public List<string> GetCtasPorTipo(object tipoCuenta)
        {
            var tipos = (tipoCuenta as System.Collections.IEnumerable is { } lista && tipoCuenta is not string ? lista.Cast<object>() : new[] { tipoCuenta })
                .Where(t => t != null)
                .SelectMany(t => t is Enum e ? new[] { e.ToString(), Convert.ToInt32(e).ToString() } : new[] { t.ToString() })
                .ToList();
            return DC.ctas.AsNoTracking().Where(c => tipos.Contains(c.tipocuentaEnum)).Select(c => c.cuentaID).Distinct().ToList();
        }

        /// <summary>Codes of the accounts of a type; null when the type has none.</summary>
        public List<string> GetCtasPorTipoJoin(string tipoCuenta)
        {
            var cuentas = GetCtasPorTipo(tipoCuenta);
            return cuentas.Count == 0 ? null : cuentas;
        }

        /// <summary>True when the account is of the type.</summary>
        public bool CuentaPerteneceAlTipoEspecificado(string cuentaID, object tipoCuenta)
        {
            if (string.IsNullOrEmpty(cuentaID))
                return false;
            return GetCtasPorTipo(tipoCuenta).Contains(cuentaID);
        }

        /// <summary>True when the account is a receivable or payable account (or an advance one when asked).</summary>
        public bool EsCuentaXCP(string cuentaID, bool incluirAnticipos)
        {
            if (string.IsNullOrEmpty(cuentaID))
                return false;
            var tipos = new List<TipoCuentaEnum> { TipoCuentaEnum.CxC, TipoCuentaEnum.CuentaPorCobrar, TipoCuentaEnum.CuentaXPagarExtranjera, TipoCuentaEnum.CuentaXPagarExtraEmp,
                TipoCuentaEnum.CuentaXCobrarExtranjera, TipoCuentaEnum.CuentaXCobrarExtraEmp, TipoCuentaEnum.CarteraClientesNaties, TipoCuentaEnum.CarteraNatiesCompraHipotecada };
            if (incluirAnticipos)
                tipos.AddRange(new[] { TipoCuentaEnum.PagoAnticipadoCXP, TipoCuentaEnum.PagoAnticipadoCXC, TipoCuentaEnum.Anticipos, TipoCuentaEnum.AnticiposClientes, TipoCuentaEnum.Anticipo });
            return CuentaPerteneceAlTipoEspecificado(cuentaID, tipos);
        }

        /// <summary>The accounts with those codes, for the search boxes of the documents.</summary>
        public List<CuentaSearchDTO> GetCuentaSearchDTOs(IEnumerable<string> cuentasIds)
        {
            var ids = cuentasIds?.ToList();
            IQueryable<cuenta> query = DbSet.AsNoTracking();
            if (ids != null)
                query = query.Where(c => ids.Contains(c.codigo));
            return query.ProjectByName<cuenta, CuentaSearchDTO>().ToList();
        }
    }
}
