namespace ERP.Constants.DocumentFields;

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
}
