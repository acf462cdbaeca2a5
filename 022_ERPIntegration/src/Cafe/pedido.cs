/*
 * Describes a 23-column comma-separated record for FileHelpers, which binds columns to the public
 * fields strictly in declared order; the int and decimal fields need numeric text, and moving or
 * adding a field shifts every later column.
 */
using FileHelpers;

namespace ERP.Integration.Cafe;

[DelimitedRecord(",")]
public class pedido
{
    public string Tipo;
    public string Numero;
    public string Tercero2;
    public int Ano;
    public int Mes;
    public int Dia;
    public string Anulado;
    public int Plazo;
    public int AnoE;
    public int MesE;
    public int DiaE;
    public string Detalle;
    public string Tercero1;
    public string Area;
    public string Referencia;
    public decimal Cantidad;
    public decimal VrSubtot;
    public decimal VrIva;
    public decimal pIva;
    public string CodServ;
    public decimal vrretef;
    public decimal pretefte;
    public string Fpago;
}
