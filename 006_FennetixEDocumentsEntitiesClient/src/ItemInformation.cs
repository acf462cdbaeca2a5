/*
 * One document line: item identity and variant names, quantities, prices and custom unit prices,
 * allowance, charge and tax totals, flags, and nested reference, property, taxes and allowance or
 * charge data. The constructor creates the TaxesInformation and AnotherAllowanceCharges lists. The
 * single AllowanceCharge, AdditionalReference and AdditionalProperty start null.
 */
using Newtonsoft.Json;

namespace Fennetix.EDocuments.Entities.Client;

public class ItemInformation
{
    public string ItemReference { get; set; }
    public string Name { get; set; }
    public string LineDescription { get; set; }
    public string SizeName { get; set; }
    public string ColorName { get; set; }
    public string StyleName { get; set; }
    public decimal Quantity { get; set; }    
    public decimal QuantityPackaging { get; set; }
    public decimal QuantityPresentation { get; set; }
    public decimal Price { get; set; }
    public decimal CustomUnitPrice1 { get; set; }
    public decimal CustomUnitPrice2 { get; set; }
    public decimal CustomUnitPrice3 { get; set; }
    public decimal CustomUnitPrice4 { get; set; }
    public decimal LineAllowanceTotal { get; set; }
    public decimal LineChargeTotal { get; set; }
    public decimal LineTotalTaxes { get; set; }
    public decimal LineTotal { get; set; }
    public decimal LineExtensionAmount { get; set; }
    public string MeasureUnitCode { get; set; }
    public bool FreeOFChargeIndicator { get; set; }
    public string LineNote { get; set; }
    public bool IsBonusAsAGift { get; set; }
    public Additionalreference AdditionalReference { get; set; }
    public Additionalproperty AdditionalProperty { get; set; }
    public List<TaxesInformation> TaxesInformation { get; set; }
    /// <summary>
    /// A single allowance or charge object, held apart from the AnotherAllowanceCharges list.
    /// </summary>
    public Allowancecharge AllowanceCharge { get; set; }
    public List<Allowancecharge> AnotherAllowanceCharges { get; set; }
    
    public decimal Weight { get; set; }
    public decimal PriceAmount { get; set; }
    public decimal DiscountPercent { get; set; }
    public decimal SpecialDiscountPercent { get; set; }    
    public decimal PresentationFactor { get; set; }
    public string Presentation { get; set; }
    public string ProductBrand { get; set; }
    public decimal NetUnitPrice { get; set; }
    /// <summary>
    /// A plain int set by the caller; nothing in this type assigns or checks line numbers.
    /// </summary>
    public int LineNumber { get; set; }
    /// <summary>
    /// Foreign-currency counterparts of Price and LineExtensionAmount, set independently. No
    /// exchange-rate conversion happens here.
    /// </summary>
    public decimal ForeignPrice { get; set; } 
    public decimal ForeignLineExtensionAmount { get; set; }

    public ItemInformation()
    {
        TaxesInformation = new List<TaxesInformation>();
        AnotherAllowanceCharges = new List<Allowancecharge>();
    }
}
