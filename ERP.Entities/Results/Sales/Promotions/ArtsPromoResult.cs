// hand-written: an article entry (inclusion or exclusion) of a promotion.
namespace ERP.Entities.Results.Sales.Promotions;

public partial class ArtsPromoResult
{
    public int id { get; set; }
    public int promocionID { get; set; }
    public bool excluir { get; set; }
    public string articuloID { get; set; }
    public int? articulobasevarianteID { get; set; }
    public string grupoID { get; set; }
    public string lineaID { get; set; }
    public string marcaID { get; set; }
    public string listprecioID { get; set; }
    public string proveedorID { get; set; }
    public string bodegaID { get; set; }
    /// <summary>Quantity (or value) of the article that makes one repetition of the condition.</summary>
    public decimal cantidad { get; set; }
    /// <summary>Ids of the entry's group and of the groups under it.</summary>
    public List<string> GrupoJerarqIds { get; set; } = new List<string>();

    private static bool EsNull(string str) => string.IsNullOrEmpty(str);

    /// <summary>True when the entry names no line, group, brand, article, supplier, warehouse nor price list.</summary>
    public bool TodosLosArts()
    {
        return EsNull(lineaID) && EsNull(grupoID) && EsNull(marcaID) && EsNull(articuloID)
            && EsNull(proveedorID) && EsNull(bodegaID) && EsNull(listprecioID);
    }

    /// <summary>
    /// Whether the article of a document line meets this entry. With debeValidarCantidadEnItemVenta the
    /// line must also hold at least the entry's quantity.
    /// </summary>
    public bool Validar(articulo art, itart it, bool debeValidarCantidadEnItemVenta)
    {
        if (art == null) return false;
        if (!EsNull(articuloID) && art.codigo != articuloID) return false;
        if (articulobasevarianteID.GetValueOrDefault() != 0 && articulobasevarianteID != it?.articulobasevarianteID) return false;
        if (!EsNull(grupoID) && art.grupoID != grupoID && !(GrupoJerarqIds?.Contains(art.grupoID) ?? false)) return false;
        if (!EsNull(lineaID) && art.lineaID != lineaID) return false;
        if (!EsNull(marcaID) && art.marcaID != marcaID) return false;
        if (!EsNull(proveedorID) && !art.provarts.Any(p => p.proveedorID == proveedorID)) return false;
        if (!EsNull(bodegaID) && bodegaID != it?.bodegaID) return false;
        if (!EsNull(listprecioID) && listprecioID != it?.listprecioID) return false;
        if (debeValidarCantidadEnItemVenta && cantidad > 0 && (it?.cantidad ?? 0) < cantidad) return false;
        return true;
    }
}
