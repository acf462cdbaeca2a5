namespace Pritetra.WelneDor
{
    /// <summary>
    /// Zero is the no-priority value, so an unset field maps to Ninguno.
    /// </summary>
    public enum CampoPriorizadoItfpago
    {
        Ninguno = 0,
        Vrfpago = 1,
        Vrfpagoex = 2,
        Plazo = 3,
        Fechaven = 4,
        Pdtocond = 5
    }


    public enum CamposPriorizadosItTrans
    {
        Ninguno = 0,//<------¡ESTO ES CRÍTICO!, SI SE VA A ASIGNAR UN VALOR ESTANDAR SIEMPRE, ESTE VALOR DEBE SER 0 yá que si el usuario
                    //selecciona null por defecto, el código lo manejará con un ninguno=0
        VrDebito = 1,
        VrCredito = 2,
        VrBase = 3,
        VrImpuesto = 4,
        VrBaseParaDbCrImpuestoIncluido = 5,
        VrImpuestoParaDbCrImpuestoIncluido = 6,
        Tarete = 7
    }

    public enum CamposPriorizadosItcontab
    {
        Ninguno = 0,
        Debito = 1,
        Credito = 2,
        DebitoEx = 3,
        CreditoEx = 4
    }
}
