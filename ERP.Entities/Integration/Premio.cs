/*
 * Flat data holder for one Premio record with no logic. Codes sit beside their text forms
 * (CodEstado and Estado, CodMarca and marca, CodCategoria and Categoria), and nothing keeps each
 * pair consistent.
 */
namespace ERP.Entities.Integration;

public partial class Premio
{
    public decimal alto { get; set; }
    public decimal ancho { get; set; }
    public string articuloID { get; set; }
    public string ArticuloID_Homologo { get; set; }
    public string Categoria { get; set; }
    public string ClasePremio { get; set; }
    public string CodCategoria { get; set; }
    public string CODClasePremio { get; set; }
    public string CodEstado { get; set; }
    public string CodMarca { get; set; }
    public string descripcion { get; set; }
    public bool EsCombo { get; set; }
    /// <summary>
    /// EsPlural is a string, not a bool like EsCombo and PermiteDevolucion, so it may hold any
    /// text.
    /// </summary>
    public string EsPlural { get; set; }
    public string Estado { get; set; }
    /// <summary>
    /// Non-nullable DateTime, so an unset value reads as DateTime.MinValue; nothing checks that the
    /// start date comes before the end date.
    /// </summary>
    public DateTime FechaFinVigencia { get; set; }
    public DateTime FechaInicioVigencia { get; set; }
    public short IDGenero { get; set; }
    public string IDPremio { get; set; }
    public string IDPremioHomologo { get; set; }
    public string imagen { get; set; }
    public decimal largo { get; set; }
    public string marca { get; set; }
    public string Nombre { get; set; }
    public string NombreCorto { get; set; }
    public string NombreImgExtracto { get; set; }
    public short NumeroPiezas { get; set; }
    public string Observaciones { get; set; }
    public string ObsGarantia { get; set; }
    public bool PermiteDevolucion { get; set; }
    public decimal peso { get; set; }
}
