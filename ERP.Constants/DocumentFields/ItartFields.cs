namespace ERP.Constants.DocumentFields;

/// <summary>Campo del ítem que el usuario cambió (cálculo horizontal del ítem). 0 = ninguno.</summary>
public enum ItartFields
{
    Undefined = 0,
    Vrico = 1,
    Vrprecio = 2,
    vrunit = 3,
    vrcostototal = 4,
    vrtotal = 5,
    cantidadpres = 6,
    vrprecio = 7,
    tarivaID = 8,
    factorpres = 9,
    vrunitdtoe = 10,
    pdto = 11,
    pdtoe = 12,
    vrdto = 13,
    pIva = 14,
}

/// <summary>Los campos del ítem por su nombre de propiedad (los mismos valores de <see cref="ItartFields"/>).</summary>
public static class Itart
{
    public const ItartFields VrUnit = ItartFields.vrunit;
    public const ItartFields VrPrecio = ItartFields.vrprecio;
    public const ItartFields VrTotal = ItartFields.vrtotal;
    public const ItartFields CantidadPres = ItartFields.cantidadpres;
}
