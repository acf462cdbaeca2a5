namespace ERP.Constants;

/// <summary>
/// Consultas del servicio de consultas AIF de Dynamics AX (022 AXIntegrationModel, XmlParm): conjunto de consultas,
/// consulta de cada tabla y paginación.
/// </summary>
public static class AIFQueries
{
    /// <summary>Conjunto de consultas.</summary>
    public static class Set
    {
        public const string Sfw = "Sfw";
        public const string Inventsum = "Inventsum";
    }

    /// <summary>Nombre de la consulta AIF de cada tabla.</summary>
    public static class Table
    {
        public const string sfw_Area_Diagnostico = "sfw_Area_Diagnostico";
        public const string sfw_Area_Diagnostico_Prueba = "sfw_Area_Diagnostico_Prueba";
        public const string sfw_Area_Sintoma = "sfw_Area_Sintoma";
        public const string sfw_Condicion_Funcional = "sfw_Condicion_Funcional";
        public const string sfw_Etapa_Reparacion = "sfw_Etapa_Reparacion";
        public const string sfw_GrupoObjetoServicio = "sfw_GrupoObjetoServicio";
        public const string sfw_InventDim = "sfw_InventDim";
        public const string sfw_InventTable = "sfw_InventTable";
        public const string sfw_Itlinea_Pedido_Servicio = "sfw_Itlinea_Pedido_Servicio";
        public const string sfw_Pedido_Servicio = "sfw_Pedido_Servicio";
        public const string sfw_Relacion_Objecto_Servicio = "sfw_Relacion_Objecto_Servicio";
        public const string sfw_Resolucion = "sfw_Resolucion";
        public const string sfw_SERVICEOBJECTTABLE = "sfw_SERVICEOBJECTTABLE";
        public const string sfw_SERVICEORDERLINE = "sfw_SERVICEORDERLINE";
        public const string sfw_SERVICEORDERTABLE = "sfw_SERVICEORDERTABLE";
        public const string sfw_SERVICEORDERTABLE2 = "sfw_SERVICEORDERTABLE2";
        public const string sfw_Sintoma = "sfw_Sintoma";
        public const string sfw_Tarea_Servicio = "sfw_Tarea_Servicio";
        public const string sfw_categoria_gasto = "sfw_categoria_gasto";
        public const string sfw_tipo_coste = "sfw_tipo_coste";
    }

    /// <summary>Tamaño de página de la consulta: 250 registros por página, o una sola página (0 = sin paginar).</summary>
    public static class Pagings
    {
        public const int page_250 = 250;
        public const int page_unico = 0;
    }
}
