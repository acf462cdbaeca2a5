/*
 * Detail record whose fields are almost all strings, including FechaAplicacionTransaccion and the
 * account and identification numbers. Date formats, padding and widths are therefore left to
 * whoever fills and writes the record. Only tipoRegistro (an int) and ValorTransaccion (a decimal)
 * are typed values.
 */
namespace ERP.Entities.Results.Payroll;

public partial class AuxPlanoBancolombiaDetalleResult
{
    public string BancoID { get; set; }
    public string EMail { get; set; }
    public string FechaAplicacionTransaccion { get; set; }
    public string Filler { get; set; }
    public string IdBeneficiario { get; set; }
    public string IndicadorLugarPago { get; set; }
    public string NombreBeneficiario { get; set; }
    public string NumeroCuentaBeneficiacio { get; set; }
    public string NumeroFax { get; set; }
    public string NumeroIdentificacionAutorizado { get; set; }
    public string OficinaEntrega { get; set; }
    public string Referencia { get; set; }
    public string TipoCuentaBeneficiacio { get; set; }
    public string TipoDocumentoIdentificacion { get; set; }
    public int tipoRegistro { get; set; }
    public string TipoTransaccion { get; set; }
    public decimal ValorTransaccion { get; set; }
}
