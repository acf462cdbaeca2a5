namespace ERP.Constants;

/// <summary>Roles de base de datos; el nombre del valor se compara con el nombre del rol.</summary>
public enum RolesBD
{
    public_ = 0,
    db_owner = 1,
}
