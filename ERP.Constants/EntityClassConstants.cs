namespace ERP.Constants;

public enum EntityClassConstants
{
    Condicionpromo = 0,
    Limitepromo = 1,
    Tercerobase = 2,
    Cliente = 3,
    Tergrupo = 4,
}
