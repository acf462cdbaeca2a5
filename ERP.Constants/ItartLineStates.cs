namespace ERP.Constants;

/// <summary>
/// Line types of itart.tipoit as the sales builder compares them (short column): 0 inventory line,
/// 1 kit header, 3 title (see TipoItartEnum). Service lines and electronic-change lines take no
/// promotions; the sales totals leave type-2 lines out of VAT.
/// Values 2 and 4 are inferred from those uses (not confirmed by a schema).
/// </summary>
public static class TipoItArt
{
    public const short Normal = 0;
    public const short Kit = 1;
    public const short Serivicio = 2;
    public const short Titulo = 3;
    public const short VueltoElectronico = 4;
}

/// <summary>itart.tipoit as an enum (cast to short by the callers).</summary>
public enum itart_tipoit : short
{
    NORMAL = 0,
    KIT = 1,
    SERVICIO = 2,
    TITULO = 3,
}

/// <summary>itart.estadoproceso: the same numbers as EstadoProceso.</summary>
public enum estado_proceso_itart : short
{
    Pendiente = 0,
    PendienteProceso = 1,
    Procesado = 2,
    Error = 3,
}

/// <summary>
/// itart.estadofactuprog of a kit line in programmed billing: 0 not programmed; the line's report
/// sent / received (a line in either state expands no kit components again).
/// Values 1 and 2 are inferred (not confirmed by a schema).
/// </summary>
public enum estado_factu_prog_itart
{
    ninguno = 0,
    rep_enviada = 1,
    rep_recibida = 2,
}

/// <summary>
/// documento.estadofactuprog of an order in scheduled invoicing; the numbers are those of
/// EstadoDocumento (37 pending, 38 disapproved), which the order flow compares directly.
/// </summary>
public enum EstadoFactuProg
{
    SIN_PROGRAMAR = 0,
    POR_PROCESAR = 37,
    DESAPROBADO = 38,
}
