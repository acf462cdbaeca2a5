namespace ERP.Constants;

public static class TipoVinculacion
{
    public static readonly CodNom TerminoFijo = new CodNom("TerminoFijo", "Termino fijo");
    public static readonly CodNom TerminoIndefinido = new CodNom("TerminoIndefinido", "Termino indefinido");
    public static readonly CodNom Nombre = new CodNom("Nombre", "Nombre");
}
