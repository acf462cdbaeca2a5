namespace ERP.Constants;

/// <summary>
/// Cálculo de precios del modelo de precios (modelopre.metodocalc): sobre el costo por
/// rentabilidad (margen sobre el precio, por eso un factor de 100% o más no se puede aplicar y se
/// pasa a utilidad) o por utilidad (margen sobre el costo).
/// </summary>
public static class metodocalcPrecio
{
    public static readonly CodNom Rentabilidad = new CodNom("Rentabilidad", "Rentabilidad");
    public static readonly CodNom Utilidad = new CodNom("Utilidad", "Utilidad");

    /// <summary>Todos los valores, en el orden de declaración; el indexador busca por código.</summary>
    public static readonly CodNomCollec Coleccion = new CodNomCollec { Rentabilidad, Utilidad };
}

/// <summary>
/// Estado de la nómina electrónica de un contrato en el documento (docnomicontrato.estadone, byte):
/// 40 pendiente de enviar; 2, 30 y 31 cuentan como enviados. Transmitida = 2 y Anulada = 31 se
/// deducen de esos usos (no hay esquema que lo confirme).
/// </summary>
public enum EstadosDocNomina : byte
{
    Transmitida = 2,
    Aceptada = 30,
    Anulada = 31,
    Pendiente = 40,
}

/// <summary>Estado de proceso de los ítems de un documento contable/inventario (itart.estadoproceso): los números de EstadoProceso.</summary>
public enum EstadoProcesoDocContable
{
    Pendiente = 0,
    EnProceso = 1,
    Finalizado = 2,
    Error = 3,
}

/// <summary>Estado de proceso (itart.estadoproceso / documento.estadoproceso) en inglés: los números de EstadoProceso.</summary>
public enum ProcessStatus
{
    Pending = 0,
    Processing = 1,
    Processed = 2,
    Error = 3,
}

/// <summary>Tipo de ítem (itart.tipoit): 0 ítem normal de inventario, 1 kit, 3 título (ver TipoItartEnum).</summary>
public enum ItemType
{
    Normal = 0,
    Kit = 1,
    Title = 3,
}
