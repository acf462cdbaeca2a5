/*
 * Maps TypeOperation values to string codes. The mapping is not one-to-one, so a code cannot be
 * reliably turned back into a single TypeOperation.
 */
namespace Fennetix.EDocuments.Constants.DianUbl;

public static class TypeOperationsConverter
{
    public static string GetEquivalent(TypeOperation typeOperations)
    {
        string codeValue = null;

        switch (typeOperations)
        {
            case TypeOperation.Estandar:
                codeValue = "10"; 
                break;
                
            case TypeOperation.AIU:
                codeValue = "09"; 
                break;
                
            case TypeOperation.Mandatos:
                codeValue = "11";
                break;
            case TypeOperation.Transporte:
                codeValue = "12";
                break;
            case TypeOperation.Cambiario:
                codeValue = "13";
                break;
            // Residente shares "10" with Estandar, and NoResidente below shares "11" with
            // Mandatos.
            case TypeOperation.Residente:
                codeValue = "10";
                break;
            case TypeOperation.NoResidente:
                codeValue = "11";
                break;
        }

        // Null for any value with no case.
        return codeValue;
    }
}
