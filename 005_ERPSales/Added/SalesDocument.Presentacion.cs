using ERP.Entities;

namespace ERP.Sales;

public partial class SalesDocument
{
    /// <summary>
    /// Presentation given by its name among the presentations of the item's article (DocumentHelper copies it from a
    /// document DTO), with the factor the copied item carried; no name leaves the unit.
    /// </summary>
    public void SetPresentacion(string presentacion, decimal factorpres, itart it, bool totalizar = false)
    {
        var pres = string.IsNullOrEmpty(presentacion) ? null
            : UOW.GetRepository<presentacion>().Get(p => p.articuloID == it.articuloID && p.nombrepres == presentacion);
        SetPresentacion(pres, it, totalizar);
        if (factorpres > 0)
        {
            it.factorpres = factorpres;
            ProcesarFactorpres(it, totalizar);
        }
    }
}
