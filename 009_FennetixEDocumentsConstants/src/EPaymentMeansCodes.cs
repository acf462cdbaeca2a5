/*
 * Lists payment means codes with explicit values, declared out of numeric order. Enum.GetValues
 * returns them sorted by value, not by declaration, so CreditoACH (2) comes first and Otro (999)
 * comes last.
 */
namespace Fennetix.EDocuments.Constants
{
    public enum EPaymentMeansCodes
    {
       Efectivo =10,
        TarjetaCredito = 48,
        TarjetaDebito = 49, 
        TransferenciaDebitoBancaria =47,
        ConsignacionBancaria = 42,
        NotaCambiaria = 44,
        DebitoACH = 3,
        Cheque=20,
        ChequeCertificado = 25,
        ChequeBancarioDeGenerencia = 23,
        ChequeLocal=26,
        Bonos = 71,
        NotaCambiariaEsperandoAceptacion= 24,
        Vales = 72,
        NotaPromisoriaFirmadaPorElBanco=64,
        NotaPromisoriaFirmadaPorElAcreedor=61,
        NotaPromisoriaFirmadaPorUnBancoAvaladaPorOtroBanco=65,
        NotaPromisoriaFirmadaPorELAcreedorAvaladaPorElBanco=62,
        NotaPromisoriaFirmada=66,
        NotaPromisoriaFirmadaPorElAcreedorAvaladaPorUnTercero=63,
        NotaPromisoriaFirmadaPorUnTerceroAvaladaPorUnBanco=67,
        NotaPromisoria=60,
        CreditoACH=2,
        MetodoDePagoSolicitadoNoUsuado = 96,
        NotabBancariaTransferible=91,
        Otro=999
        
    }
}
