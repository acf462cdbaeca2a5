namespace ERP.Constants;

public static class TiposReferenciaImportacion
{
    public static readonly CodNom VentaPrograma = new CodNom("VentaPrograma", "Venta programa");
}
