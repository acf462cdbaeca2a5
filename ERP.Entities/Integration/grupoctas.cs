/*
 * Flat data holder of account fields and numeric settings, with no logic. Most cta...ID fields are
 * strings, but ctaconsumoID, ctacostproID and ctaseparadID are int, so those read zero rather than
 * null when unset.
 */
namespace ERP.Entities.Integration;

public partial class grupoctas
{
    public string id { get; set; }
    public string clase { get; set; }
    public string ctacesantiapagarID { get; set; }
    public int ctaconsumoID { get; set; }
    public string ctacostocomID { get; set; }
    public string ctacostovenID { get; set; }
    public int ctacostproID { get; set; }
    public string ctadevcompID { get; set; }
    public string ctainterescesantiapagarID { get; set; }
    public string ctainventID { get; set; }
    public string ctaipoconID { get; set; }
    public string ctaprimapagarID { get; set; }
    public string ctasalariopagarID { get; set; }
    public int ctaseparadID { get; set; }
    public string ctasingredev { get; set; }
    /// <summary>
    /// Typed list that starts empty. The Mobile grupoctas keeps CtasIngreDevs as a single string
    /// instead, so copying between the two classes needs a conversion for this field.
    /// </summary>
    public List<CtasIngreDev> CtasIngreDevs { get; set; } = new List<CtasIngreDev>();
    public string ctavacacionpagarID { get; set; }
    public DateTime fcreo { get; set; }
    public DateTime fupdate { get; set; }
    public bool inveperio { get; set; }
    public int meses { get; set; }
    public string nombre { get; set; }
    public decimal porcegas2 { get; set; }
    public decimal psalva { get; set; }
    public decimal vrsalva { get; set; }
}
