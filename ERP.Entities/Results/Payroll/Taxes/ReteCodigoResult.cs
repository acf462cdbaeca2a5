namespace ERP.Entities.Results.Payroll.Taxes;

/// <summary>A withholding code read from table retecodigo.</summary>
public partial class ReteCodigoResult
{
    public retecodigo retecodigo { get; set; }
}

/// <summary>The least withholding of a year, read from table retencionminima.</summary>
public partial class RetencionMinimaResult
{
    public retencionminima retencionminima { get; set; }
}
