namespace ERP.Entities.Results;

public partial class UsuarioSQL_Result
{
    /// <summary>The user's name, as the GetUserById / ObtenerUsuarios procedures return it (013 DocumentServices stores it as the document flow's user name).</summary>
    public string nombre { get; set; }
}
