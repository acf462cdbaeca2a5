namespace ERP.DAL.Core
{
    /// <summary>
    /// Data operations a permission can secure on an entity; the name (ToString) is the
    /// permiso.operacionID checked: outgoing, incoming and query operations.
    /// </summary>
    public enum AsegurableEntidadOperacion
    {
        salida,
        entrada,
        consulta,
    }
}
