/*
 * Holds a role's name and its description, both as strings.
 */
namespace ERP.Entities.Results;

public partial class seguridad_Roles_Result
{
    public string descripRole { get; set; }
    public string name { get; set; }
}
