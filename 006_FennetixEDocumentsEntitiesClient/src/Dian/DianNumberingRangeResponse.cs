/*
 * Numbering range data with resolution number and date, prefix, from and to numbers, validity
 * dates held as strings, and a technical key. Only CanCreate goes through
 * BindableBase.SetProperty; every other property is a plain auto-property.
 */
using Fennetix.Common.Core;

namespace Fennetix.EDocuments.Entities.Client.Dian;

public class DianNumberingRangeResponse : BindableBase
{
    /// <summary>
    /// Backing field for CanCreate, written only through SetProperty.
    /// </summary>
    private bool _canCreate;

    public string ResolutionNumber { get; set; }
    public string ResolutionDate { get; set; }
    public string Prefix { get; set; }
    public long FromNumber { get; set; }
    public long ToNumber { get; set; }
    public string ValidDateFrom { get; set; }
    public string ValidDateTo { get; set; }
    public string TechnicalKey { get; set; }
    public int DocumentTypeId { get; set; }

    public bool CanCreate
    {
        get => _canCreate;
        set => SetProperty(ref _canCreate, value);
    }
}
