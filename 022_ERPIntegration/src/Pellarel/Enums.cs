/*
 * Declares two enumerations: one of implicitly numbered codes closed by a fixed value of 99, and
 * one of explicitly numbered codes from 1 to 11.
 */
namespace ERP.Integration.Pellarel
{
    /// <summary>
    /// Members are numbered by declaration order, so NA is 0 and CLI_ILOCALIZABLE is 71. Inserting
    /// or reordering a member above NODEFINIDO would change the number of every member after it.
    /// </summary>
    public enum CausalDevolucionesPellarelEnum
    {
        NA,
        REQAPROB,
        AUTORECH,
        REACTIVA,
        VENCIMIENTO,
        REDENCION,
        TRASLADOCODIGO,
        DESAFILIACION,
        NOSATISFACCION,
        NOCORRESPONDE,
        NOSESABE,
        CANCPEDIDO,
        DESAFILXCIERRE,
        DESAFILXCHPROPIETARIO,
        DESAFILXBAJOPROMEDIO,
        CANCDESAFILIACION,
        DEVOLUCION,
        PUNTOSCERO,
        REPENTIDAD,
        SALDOCERO,
        GENSALESFORCE,
        NOCONTACTADO,
        DIRERRADA,
        SEMUDO,
        NOLOCONOCEN,
        SENEGOARECIBIR,
        VENDIONEGOCIO,
        REDEQUIVOCADA,
        REDPREMIOEQCALL,
        ARTICULOAGOTADO,
        CUENTADUPLICADA,
        CUENTAERRADA,
        PREMIOERRCLIOK,
        NOENCAUTORIZADO,
        DEMORAENTREGA,
        SOBREFACTURACION,
        COMPARTIDO_POSCCMenos,
        POTENCIAL_SOLOCC,
        COMPARTIDO_POSCCMas,
        TRASLADOAGENCIA,
        NOCOMPRACC_POS,
        EXCLUSIVOPOS,
        REDNOEXITOSA,
        PERIODODEGRACIA,
        NOSOLICITOREGISTRO,
        USERCANCELA,
        NOFILTROS,
        NOCONTACTADO1,
        NOACTIVACION,
        NOCONTACTADO2,
        NOCONTACTADO3,
        NOCONTACTADO4,
        NOCONTACTADO5,
        NOPROCESARLIQ,
        TRASLADOEMPRESA,
        MANEJOESPECIAL,
        DISTENPLANBASICO,
        DESAFILAUTOXINACTIVIDAD,
        REDENCIONPENDIENTE,
        CUMPLIMIENTOMETAS,
        NOTRABAJAENTIDAD,
        MORA,
        CAMBIOPLATAFORMA,
        MORA90,
        NOCOMPRA6M,
        NOHAACEPTADO_TYC,
        PTOSMINREQACTIVACIONRED,
        CIERREPROGRAMA,
        CUENTASOLODEMO,
        CAMBIOCODIGO,
        NOACEPTATYC,
        CLI_ILOCALIZABLE,
        /// <summary>
        /// Pinned to 99 so its number stays the same however many members come before it. Values 72
        /// to 98 have no name.
        /// </summary>
        NODEFINIDO=99
    }

    /// <summary>
    /// Numbering starts at 1, so default(TipoDireccionPellarelEnum), which is 0, matches no named
    /// member.
    /// </summary>
    public enum TipoDireccionPellarelEnum
    {
        DIRRESIDENCIAL = 1,
        DIRNEGOCIO = 2,
        DIROFICINA = 3,
        DIRSECUNDARIA = 4,
        EMAIL = 5,
        WEBPAGE = 6,
        DIREMPORIGINADORA = 7,
        DIREMPPROMOTORA = 8,
        DIRAGENCIA = 9,
        DIRBODEGA = 10,
        DIRVENDEDOR = 11
    }
}
