namespace ERP.Constants;

/// <summary>Procedimiento de retención en la fuente que aplica (número guardado en procedimiento).</summary>
public static class ProcedimientoAplica
{
    public static readonly CodNom ProcedimientoUno = new CodNom("1", "Procedimiento 1");
}
