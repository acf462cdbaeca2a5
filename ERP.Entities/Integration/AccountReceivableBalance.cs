/*
 * Plain data carrier with auto-properties and no logic, so every value is whatever the caller or
 * serializer sets.
 */
namespace ERP.Entities.Integration;

/// <summary>A receivable balance for the mobile devices, as the integration API sends and receives it (table pdasaldoscxc).</summary>
public class AccountReceivableBalance
{
    public int id { get; set; }
    public int? areadatosID { get; set; }
    public string cuentaid { get; set; }
    public string cuota { get; set; }
    public int? docrelaID { get; set; }
    /// <summary>
    /// Non-nullable, so an unset date reads DateTime.MinValue rather than null.
    /// </summary>
    public DateTime fechadoc { get; set; }
    public DateTime fechaven { get; set; }
    public int mora { get; set; }
    public string numero { get; set; }
    public string numexterno { get; set; }
    public int? plazo { get; set; }
    public decimal? saldo { get; set; }
    public string sucursalID { get; set; }
    public string terceroID { get; set; }
    public string tipo { get; set; }
    public string vendedorID { get; set; }
    public decimal? vriva { get; set; }
    public decimal? vrsubtotal { get; set; }
    /// <summary>
    /// Unlike vriva and vrsubtotal, the total is non-nullable and reads 0 when unset.
    /// </summary>
    public decimal vrtotal { get; set; }
}
