namespace ERP.Constants.Commons;

/// <summary>Constantes comunes. 022 CafeSync/tmpTercero_synchronizer.cs la importa con <c>using static</c>; no lee ningún miembro.</summary>
public static class BH_Constants
{
}
