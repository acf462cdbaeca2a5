/*
 * Operation kinds numbered 0 to 6; Estandar is the default value.
 */
namespace Fennetix.EDocuments.Constants.DianUbl;

public enum TypeOperation
{
    Estandar = 0,
    AIU = 1,
    Mandatos = 2,
    Transporte = 3,
    Cambiario = 4,
    Residente = 5,
    NoResidente = 6
}
