/*
 * Describes one comma-separated row for FileHelpers, which maps columns to the public fields in
 * declared order and parses the eight decimal fields as numbers.
 */
using FileHelpers;

namespace ERP.Integration.Cafe;

[DelimitedRecord(",")]
public class recaudo
{
    public string MCVENDED;
    public string MCFECHA;
    public string MCLIENTE;
    public string MCDOCUM;
    public string MCDOCAFE;
    public decimal MCABONO;
    public decimal MCVLRDES;
    public decimal MCRETEN1;
    public decimal MCRETEN2;
    public decimal MCRETEN3;
    public decimal MCRETEN4;
    public decimal MCVRPAGADO;
    public string MCOBS;
    public decimal MCVRANTI;
    public string OmitirCreacionPorError;
}
