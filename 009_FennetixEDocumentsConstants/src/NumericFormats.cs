/*
 * Numeric display patterns, mixing .NET custom formats with standard ones such as "N0", "P0" and
 * "P".
 */
namespace Fennetix.EDocuments.Constants;

public sealed class NumericFormats
{
    public const string Number2D = @"#,0.##";
    public const string Money2D = @"$#,0.##";
    public const string Number4D = "#,0.####";
    /// <summary>
    /// Two decimals, no thousand separator.
    /// </summary>
    public const string NumberWithoThousandSeparator2D = @"0.00";
    public const string NumberWithoThousandSeparator0D = "0";
    public const string Number = "N0"; //#,0
    public const string Percent = "P0";
    /// <summary>
    /// Standard "P" multiplies by 100 and uses the culture's default percent precision.
    /// </summary>
    public const string Percent2D = "P";
    /// <summary>
    /// The escaped percent sign is a literal and does not scale the value, so 12.5 prints "12.5%".
    /// </summary>
    public const string PercentSimple2D = @"#,0.##\%";
}
