/*
 * Defines callback contracts through which long processes report progress: one for changes to nomi
 * items and credit balances, one for tax processing.
 */
using ERP.Entities;

namespace Pritetra.WelneDor
{
    public interface INotificaCambioIts
    {
        void CambioIt(itnomi it, int porcentaje);
        void ActualizarSaldoCredito(ViewModels.itnomiViewModel itnVm, decimal saldo);
    }

    #region Notificación proceso de impuestos
    public interface INotificaImpu
    {
        string Paso { get; set; }
        int Total { get; set; }
        int Actual { get; set; }
        int NumeroItcontsAGrabar { get; set; }
        /// <summary>
        /// The caller passes a TipoNotificacionEnum value to say whether it is reporting a new
        /// step, progress, or the final save.
        /// </summary>
        bool NotificaProgreso(TipoNotificacionEnum tipo);
    }

    public enum TipoNotificacionEnum
    {
        Paso,
        Progreso,
        GrabacionFinal
    }
    #endregion

    public enum DetailChangeTypeOld
    {
        Added,
        Removed
    }
}
