/*
 * Plain holder for an item line's quantities and amounts; no value is computed here, so totals and
 * taxes come exactly as the caller set them. VrUnitExtranjero, VrTotalExtranjero, VrDtoGlobal and
 * Empaques are nullable, so readers must treat null apart from 0. The other amounts default to 0.
 */
namespace ERP.Entities.Results.Document;

/// <summary>An item line (itart) of a document as the electronic-billing transforms read it (010).</summary>
public partial class ItartForElectronicBillingResult
{
    public string ArticuloID { get; set; }
    public string NomArticulo { get; set; }
    public string BodegaID { get; set; }
    public decimal Cantidad { get; set; }
    public decimal CantidadPres { get; set; }
    public string Presentacion { get; set; }
    public decimal? Empaques { get; set; }
    public string Detalle { get; set; }
    public decimal VrUnit { get; set; }
    public decimal? VrUnitExtranjero { get; set; }
    public decimal VrDto { get; set; }
    public decimal? VrDtoGlobal { get; set; }
    public decimal PIva { get; set; }
    public decimal VrIva { get; set; }
    public decimal VrIco { get; set; }
    public decimal VrIcoUnit { get; set; }
    public decimal VrReteIva { get; set; }
    public decimal VrTotal { get; set; }
    public decimal? VrTotalExtranjero { get; set; }
    public string TarIvaID { get; set; }
    /// <summary>
    /// TarIvaEsImpoconsumo is a flag separate from PIva, so a line can carry both a rate and this
    /// flag.
    /// </summary>
    public bool TarIvaEsImpoconsumo { get; set; }
}
