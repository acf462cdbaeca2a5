namespace ERP.Entities.Results;

/// <summary>A user's name and company, as 021's Seguridad.GetUsuariosName reads them with SQL (columns logusucreo, empresaID, big).</summary>
public partial class Usuarios_Result
{
    /// <summary>The user's name (usuario.nombre), under the name the audit columns give the creating user.</summary>
    public string logusucreo { get; set; }
    public int? empresaID { get; set; }
    public int big { get; set; }
}
