/*
 * Describes a 20-column comma-separated record for FileHelpers that shares pedido's first thirteen
 * fields, holds Fill where pedido has Area, and ends after pIva with OmitirCreacionPorError
 * instead of pedido's last four columns.
 */
using FileHelpers;

namespace ERP.Integration.Cafe;

[DelimitedRecord(",")]
public class pedido2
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
    public string Fill;
    public string Referencia;
    public decimal Cantidad;
    public decimal VrSubtot;
    public decimal VrIva;
    public decimal pIva;
    public string OmitirCreacionPorError;
}
