namespace Fennetix.EDocuments.Entities.Client.DianPayRoll;

/// <summary>
/// Sanction
/// </summary>
public class PayRollSanction
{
    /// <summary>
    /// Nota DIAN: Valor de la sanción cobrada por una entidad pública
    /// </summary>
    public decimal PublicSanctionValue { get; set; }
    /// <summary>
    /// Nota DIAN: Valor de la sanción cobrada por una entidad privada
    /// </summary>
    public decimal PrivateSanctionValue { get; set; }
}
