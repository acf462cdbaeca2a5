/*
 * Flat settings record for one empresa with no logic. Every field is a mutable auto-property:
 * bools default to false, and ints and decimals default to zero. Nothing in this class applies the
 * factors or flags; it only carries them.
 */
namespace ERP.Entities.Mobile;

public partial class empresa
{
    public int id { get; set; }
    public bool acostcomp { get; set; }
    public string actiecon { get; set; }
    public bool agenret { get; set; }
    public bool autorete { get; set; }
    public string cccontador { get; set; }
    public string ccreplegal { get; set; }
    public string ccrevfiscal { get; set; }
    public string ciudadID { get; set; }
    public string cod_td_nsd { get; set; }
    public string contador { get; set; }
    public string digver { get; set; }
    public string direccion { get; set; }
    public bool dtofccom { get; set; }
    public bool dtofin_com { get; set; }
    /// <summary>
    /// empresapadreID is non-nullable, so an unset value reads as zero rather than null.
    /// </summary>
    public int empresapadreID { get; set; }
    /// <summary>
    /// FactorRedondPrecio and FactorRedondVrTotalFacturacion are decimals with no range or sign
    /// check here, and both default to zero.
    /// </summary>
    public decimal FactorRedondPrecio { get; set; }
    public decimal FactorRedondVrTotalFacturacion { get; set; }
    public bool favmprecos { get; set; }
    public bool favmprecos2 { get; set; }
    public bool favnega { get; set; }
    public bool favnegab { get; set; }
    public bool grancontr { get; set; }
    public bool inveperio { get; set; }
    public bool inveperiox { get; set; }
    public int maxfacturarclientesv { get; set; }
    public bool modpiva { get; set; }
    public bool modpivav { get; set; }
    public string nit { get; set; }
    public string nitdian { get; set; }
    public string nombre { get; set; }
    public string nombrec { get; set; }
    /// <summary>
    /// NumDecimalesCant is an int with no range check, so negative or very large values are not
    /// rejected here.
    /// </summary>
    public int NumDecimalesCant { get; set; }
    public bool perjuridica { get; set; }
    public bool porcerenta { get; set; }
    public bool RedondearIva { get; set; }
    public bool RedondeoPrecioAuto { get; set; }
    public string regimen { get; set; }
    public string replegal { get; set; }
    public bool reteica { get; set; }
    public string reteicadescontID { get; set; }
    public string reteivadescontID { get; set; }
    public string revfiscal { get; set; }
    public string servidorsas2 { get; set; }
    public bool sum_impocon_inve { get; set; }
    public string taricaID { get; set; }
    public string telefono1 { get; set; }
    /// <summary>
    /// tipocalcdtofin, and tipopuc below, are nullable, unlike the other ints, so null marks them
    /// as unset.
    /// </summary>
    public int? tipocalcdtofin { get; set; }
    public string tipoempresa { get; set; }
    public int? tipopuc { get; set; }
    public string tprevfiscal { get; set; }
    public bool UtilizaPreciosPOS { get; set; }
    public bool utjorfis { get; set; }
}
