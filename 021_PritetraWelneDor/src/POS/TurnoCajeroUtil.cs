using ERP.DAL.Core;
using ERP.DAL.Repositories;
using ERP.Entities;
using Microsoft.EntityFrameworkCore;
using System;
using System.Linq;

namespace Pritetra.WelneDor.POS
{
    /// <summary>
    /// Objeto para identificar el turno de caja actual, y permitir abrir y cerrar turnos de caja
    /// que es diferente de la caja donde se inicio el turno. La caja de POS es un turno de caja en este sentido
    /// </summary>
    public class TurnoCajeroUtil
    {
        public UnitOfWorkEF UoWCompartido;
        ERPContext DCCompartido;
        public ERPContext DC;
        public UnitOfWorkEF UoW;

        public turnocaja turnocajaactual { get; set; }

        public TurnoCajeroUtil(UnitOfWorkEF UoWCompartido, UnitOfWorkEF UoW)
        {
            this.UoWCompartido = UoWCompartido;
            DCCompartido = UoWCompartido.DC;
            this.UoW = UoW;
            DC = UoW.DC;
        }

        /// <summary>
        /// pos.turnocaja - indica si se debe permitir abrir un nuevo turno, por encontrar que ya existe uno con el mismo usuario (Aunque en
        /// distinta caja), pero no se ha cerrado. Ejemplo; Usuario 2 viene a otra caja distinta e inicia el turno sin cerrar el primero, debe preguntarse por que debe crear un turnoo
        /// </summary>
        public bool DebeCrearTurno { get; set; }


        /// <summary>
        /// Crear un turno de caja, desde un Punto de Venta, si el turno debe o puede abrirse
        /// </summary>
        public void AbrirTurno()
        {
            string nombreMaquina = Environment.MachineName;

            string usuact = ERPApplication.Current.CurrentUser;
            if (DebeCrearTurno)
            {
                //Crear turno
                turnocaja tur = new turnocaja();
                tur.id = Guid.NewGuid();
                tur.usuario = usuact;
                tur.pc = nombreMaquina;
                // The start time comes from the context, not from the local machine clock.
                tur.fechainicio = UoW.DC.GetDateTime();


                if (ERPApplication.Current.EsCajaIndependiente)
                {
                    // FirstOrDefault with no ordering takes any document type that has a payment
                    // form. If none exists, fpagoID stays null.
                    tipodoc tipoDocPos = DC.tipodoc.FirstOrDefault(t => t.fpagoID != null);
                    tur.fpagoID = tipoDocPos?.fpagoID;
                }

                try
                {
                    UoW.TurnoCajaRepo.Add(tur);
                    UoW.Save();
                    // This is cleared only after a successful save, so a failed save leaves the
                    // flag set for a retry.
                    DebeCrearTurno = false;
                }
                catch (Exception exG)
                {
                    throw new ApplicationException("Error guardando cambios del nuevo turno", exG);
                }


                //Recargar el turno en el contexto compartido
                try
                {
                    // The shift is saved through UoW but read back through the shared unit of
                    // work. Reload replaces any stale tracked copy with the stored values.
                    turnocajaactual = UoWCompartido.TurnoCajaRepo.GetById(tur.id);
                    UoWCompartido.DC.Entry(turnocajaactual).Reload();
                }
                catch (Exception exG)
                {
                    throw new ApplicationException("Error obteniendo el nuevo turno creado", exG);
                }
            }
            else
            {
                //Un turno sin cerrar por el mismo usuario existe, y puede que este asociado a otra caja
                //Verificar si debe recuperarse un turno actual
                turnocajaactual = DCCompartido.turnocaja.SingleOrDefault((tur => (tur.fechacierre == null && tur.usuario == usuact)));

                if (turnocajaactual != null)
                {
                    //Existe un turno de caja abierto
                    DCCompartido.Entry(turnocajaactual).Reload();
                    DebeCrearTurno = false;

                    // DebeCrearTurno is already false at this point, so a shift opened on another
                    // machine is kept as current but blocks this register with an exception
                    // instead of leading to a second shift.
                    if (turnocajaactual.pc != nombreMaquina)
                    {
                        throw new ApplicationException(string.Format("El usuario {0} ya inició un turno en la caja {1}", usuact,
                                                                    turnocajaactual.pc));
                    }
                }
                else
                {
                    //No existe un turno de caja abierto, crear uno
                    DebeCrearTurno = true;
                }
            }
        }

        /// <summary>
        /// Cerrar el turno de caja actual, el turno puedeser de caja o de Punto de venta(caja independiente)
        /// </summary>
        public void CerrarTurno()
        {
            if (turnocajaactual == null)
            {
                throw new ArgumentNullException("No existe un turno definido en el ámbito actual, por lo cual no se puede cerrar.");
            }
            else
            {
                try
                {
                    //Cerrar turno en ambito actual
                    turnocaja tur = UoW.TurnoCajaRepo.GetById(turnocajaactual.id);
                    tur.fechacierre = UoW.DC.GetDateTime();

                    if (ERPApplication.Current.EsCajaIndependiente)
                    {
                        tur.sincronizado = false;  //Denota que el turno de caja de POS debe sincronizarse con ambiente central
                    }
                    DC.SaveChanges();

                    turnocajaactual = null;
                    // Once UoW is disposed and set to null, this instance can no longer create
                    // another shift.
                    UoW.Dispose();
                    UoW = null;
                }
                catch (Exception exG)
                {
                    throw new ApplicationException("Error guardando cerrando turno", exG);
                }
            }

        }

        /// <summary>
        /// This is true only while a current shift is held and its close date is still empty.
        /// </summary>
        public bool TurnoAbierto()
        {
            if (turnocajaactual != null && turnocajaactual.fechacierre == null)
            {
                return true;
            }
            return false;
        }
    }
}
