namespace ERP.Entities.Mobile;

/// <summary>A change-tracked table and the change version a mobile device has synchronized up to.</summary>
public class versiontabla
{
    public string nombre { get; set; }
    public int version { get; set; }
}
