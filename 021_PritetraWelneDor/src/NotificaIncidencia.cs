/*
 * Mails a CRM incident summary, with its follow-up comments, to the people linked to the incident.
 * EnviarCorreo loads the incident through the unit of work and builds the HTML with
 * GetMsjComentasHTML, which makes its own query for the comments. It gathers addresses from the
 * client, the main contact, the comma-separated extra contacts and the responsible user. Before
 * sending, it marks the incident as notified with the context's time and saves, so later calls
 * prefix the subject with FW:. Disposing this object also disposes the unit of work.
 */
using ERP.Constants;
using ERP.DAL.Core;
using ERP.DAL.Helpers;
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Entities.Results.CRM;
using System;
using System.Collections.Generic;
using SendGrid.Helpers.Mail;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;

namespace Pritetra.WelneDor
{
    public class NotificaIncidencia : IDisposable
    {
        /// <summary>
        /// Used by both methods for the repository queries, the save and the email service;
        /// Dispose(true) disposes it and sets it to null.
        /// </summary>
        private UnitOfWorkEF UoW;
        private bool disposedValue;
        private const string MessageTile = "<!doctype html><html lang=\"es\"><head><meta charset=\"UTF-8\"><title>Document</title><style>body{background: #fff;font-size:14px;font-family: 'Segoe UI';color:gray;padding: 40px;}body h1{\tfont-size:20px;font-weight: bold;}body h2{font-size: 14px;font-weight: 700;} #main-content{padding: 1em;background-color:  #F5F5F5; background-size: 100% 1.2em;} .content-text{padding: 1em;} .text-title{font-weight: 600;} </style></head><body>";

        private const string MessageTileEnd = "</body></html>";

        public NotificaIncidencia(UnitOfWorkEF UoW)
        {
            this.UoW = UoW;
        }

        private static string Encode(object value)
        {
            return WebUtility.HtmlEncode(Convert.ToString(value));
        }

        /// <summary>
        /// Returns null for a null incident. Otherwise it loads the comments for the incident id,
        /// then writes the fields, an optional solution and the comment list.
        /// </summary>
        public string GetMsjComentasHTML(IncidenciaSearchResult incideVm)
        {
            if (incideVm is null) return null;
            // The comments are fetched before any HTML is written, and listsegs.Count is read
            // below, so the repository must return a non-null list.
            var listsegs = UoW.IncidenciaRepo.GetSegsIncidencia(incideVm.id);
            var strbuild = new StringBuilder();

            strbuild.Append(MessageTile);
            strbuild.Append("<section id=\"main-content\">");
            strbuild.Append("<div class=\"content-text\">");
            strbuild.Append(String.Format("<h1>{0}</h1>", Encode(incideVm.titulo)));
            strbuild.Append(String.Format("<span class=\"text-title\">{0} </span>{1}<br />", "Caso#", incideVm.id));
            strbuild.Append(String.Format("<span class=\"text-title\">{0} </span>{1}<br />", "Estado", Encode(incideVm.nomestado)));
            strbuild.Append(String.Format("<span class=\"text-title\">{0} </span>{1}<br />", "Resolución", Encode(incideVm.nomresolucion)));
            strbuild.Append(String.Format("<span class=\"text-title\">{0} </span>{1}<br />", "Cliente", Encode(incideVm.nomcliente)));
            strbuild.Append(String.Format("<span class=\"text-title\">{0} </span>{1}<br />", "Contacto", Encode(incideVm.nomcontacto)));
            strbuild.Append(String.Format("<span class=\"text-title\">{0} </span>{1}<br />", "Fecha de creación", incideVm.logfechacreo.Value.ToString("dd-MMM-yy hh:mm:ss tt")));
            strbuild.Append(String.Format("<span class=\"text-title\">{0} </span>{1}<br />", "Creado por", Encode(incideVm.nomusucreo)));
            // Shows "Sin asignar" when the responsible name is null or empty.
            strbuild.Append(String.Format("<span class=\"text-title\">{0} </span>{1}<br />", "Responsable de resolver",!string.IsNullOrEmpty(incideVm.nomusuresponsa)? Encode(incideVm.nomusuresponsa): "Sin asignar"));
            strbuild.Append("<br />");
            strbuild.Append(String.Format("<span class=\"text-title\">{0} </span>{1}<br />", "Descripción", Encode(incideVm.descripcion)));
            // The solution row is written only when solucion has text.
            if (!string.IsNullOrEmpty(incideVm.solucion))
            {
                strbuild.Append(String.Format("<span class=\"text-title\">{0} </span>{1}<br />", "Solución", Encode(incideVm.solucion)));
            }
            strbuild.Append("<br />");
            // A count header such as "3 Comentario(s)" is written only when there is at least one
            // comment.
            if (listsegs.Count > 0)
            {
                strbuild.Append(String.Format("<span class=\"text-title\">{0} </span>{1}<br /><br />", listsegs.Count, "Comentario(s)"));
            }
            foreach (var seg in listsegs)
            {
                // Each comment's fechacreo is read through Value, so a comment without a creation
                // date throws. Comments appear in the order the repository returns them.
                var fechaInicio = seg.fechacreo.Value.ToString("dd-MMM-yy hh:mm:ss tt");
                strbuild.Append(String.Format("<span class=\"text-title\">{0} </span>({1})<br />{2}<br /><br />", Encode(seg.nomusuario), fechaInicio, Encode(seg.comentario)));
            }
            strbuild.Append("</div>");
            strbuild.Append("</section>");
            strbuild.Append(MessageTileEnd);

            return strbuild.ToString();
        }

        /// <summary>
        /// Returns false when no address qualifies. Otherwise it saves the notified mark, attempts
        /// the send and returns true. With mailsoloaresponsable true, only the responsible user is
        /// considered.
        /// </summary>
        public async System.Threading.Tasks.Task<bool> EnviarCorreo(int incidenciaID, bool mailsoloaresponsable = false)
        {
            // SingleOrDefault throws if the search returns more than one row for the incident id.
            var inciVm = UoW.IncidenciaRepo.GetBusquedaRes(null, incidenciaID, null, null, null, null).SingleOrDefault();
            var msj = GetMsjComentasHTML(inciVm);

            ERP.Core.EmailService service = new ERP.Core.EmailService(UoW);

            List<EmailAddress> listAddresResponsable = new List<EmailAddress>();

            // The client, the main contact and the extra contacts are collected only when the mail
            // is not limited to the responsible user.
            if (!mailsoloaresponsable)
            {
                
                //se agregan los mails a enviar (si estan completos email y nombre del des¿tino)
                if (!String.IsNullOrEmpty(inciVm.emailcliente))
                {
                    listAddresResponsable.Add(new EmailAddress() { Email = inciVm.emailcliente, Name = inciVm.nomcliente });
                }

                if (!String.IsNullOrEmpty(inciVm.emailcontacto))
                {
                    listAddresResponsable.Add(new EmailAddress() { Email = inciVm.emailcontacto, Name = inciVm.nombre1contacto });
                }
                // contactoc holds contact ids separated by commas. For example, "C1,,C2" splits
                // into "C1", "" and "C2": the empty entry is skipped, each remaining id is looked
                // up, and ids with no matching contact are ignored.
                var  contactosc = inciVm.contactoc.Split(',');
                foreach (var contac in contactosc)
                {
                    if (!string.IsNullOrEmpty(contac))
                    {
                        var cont = UoW.ContactoRepo.GetById(contac);
                        // The is object pattern is a non-null test on the looked-up contact.
                        if (cont is object)
                        {
                            listAddresResponsable.Add(new EmailAddress() { Email = cont.email, Name = cont.nombre1 });
                        }
                    }
                }
            }
            // The responsible user is added in both modes, but only when both a name and an email
            // are present.
            if (!String.IsNullOrEmpty(inciVm.nomusuresponsa) && !String.IsNullOrEmpty(inciVm.emailusuresponsable))
                listAddresResponsable.Add(new EmailAddress() {Email = inciVm.emailusuresponsable, Name = inciVm.nomusuresponsa });

            if (listAddresResponsable.Count == 0) return false;

            // notificado comes from the loaded incident and is set further down before the send,
            // so the prefix appears from the second notification on; for example "Falla" becomes
            // "FW: Falla".
            string asuntoconFW = inciVm.titulo;
            if (inciVm.notificado)
                asuntoconFW = String.Format("{0} " + asuntoconFW, "FW:");

            try
            {
                // A new entity carrying only the id is attached, so that changing notificado and
                // ultfechanotifica after Attach marks just those columns for update, without
                // loading the row first.
                var incidenciaClon = new incidencia() { id = inciVm.id };
                UoW.DC.incidencia.Attach(incidenciaClon);
                incidenciaClon.notificado = true;
                // The timestamp comes from the context's GetDateTime rather than the local clock.
                incidenciaClon.ultfechanotifica = UoW.DC.GetDateTime();
                UoW.Save();
            }
            catch (Exception ex)
            {
                // A save failure propagates out of the method, so no mail is sent when the
                // notified mark cannot be stored.
                throw ex;
            }

            //se ejecuta asincronico, pero bueno para que me muestre el error uso con await, el cual me ejecuta estas dos instrucciones despues de que termine
            //de ejecutar el envio del email, da como si fuera sincronico,, con lo cual el control queda modal mientras completa el envio completo del email
            try
            {
                // The send happens after the save. Its handler does nothing, so when sending
                // fails, the incident stays marked as notified and the method still returns true.
                await service.SendMessage(listAddresResponsable, asuntoconFW, null, msj);
            }
            catch (Exception)
            {
            }
            return true;
        }

        #region Dispose

        /// <summary>Libera los recursos de la clase</summary>
        /// <param name = "disposing">Pasar true para liberar recursos gestionados y no gestionados , y false solo liberar recurso no gestionados</param>
        protected virtual void Dispose(bool disposing)
        {
            // The flag stops a repeated Dispose from disposing the unit of work again.
            if (!disposedValue)
            {
                if (disposing)
                {
                    // Disposing this object disposes the unit of work it was given, so the caller
                    // must not reuse that unit of work afterwards.
                    UoW.Dispose();
                    UoW = null;
                }
            }
            disposedValue = true;
        }

        /// <summary>Dispose generado por codigo de VB para implementar correctamente el patron Disposable que anula el destructor de codigo </summary>
        /// <remarks>Mientras que la clase no esté destruida, libere la memoria de los objetos clase que se hayan invocado ( clasedisponible.liberarrecursos)</remarks>
        public void Dispose()
        {
            // Runs the managed cleanup first and then suppresses finalization for this instance.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion Dispose
    }
}
