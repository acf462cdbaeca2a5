/*
 * Builds an HTML summary of one CRM activity and mails it through the email service to the client,
 * the responsible user, or both. EnviarCorreo loads the activity from the unit of work's activity
 * repository and renders it with GetMsjComentasHTML. It then collects addresses according to its
 * two flags and awaits the send. The unit of work passed to the constructor belongs to this object
 * from then on: Dispose disposes it and clears the reference.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using System.Text;
using ERP.Entities;
using System.Linq;
using SendGrid.Helpers.Mail;
using ERP.Constants;
using ERP.Constants.CRM;
using ERP.DAL.Core;
using ERP.DAL.Helpers;
using ERP.DAL.Repositories;
using ERP.Entities.Results.CRM;
using Microsoft.EntityFrameworkCore;

namespace Pritetra.WelneDor
{
    public class notificaActividad : IDisposable
    {
        /// <summary>
        /// Serves both the activity query and the email service in EnviarCorreo; it is null after
        /// Dispose(true).
        /// </summary>
        private UnitOfWorkEF UoW { get; set; }

        private const string MessageTile = "<!doctype html><html lang=\"es\"><head><meta charset=\"UTF-8\"><title>Document</title><style>body{background: #fff;font-size:14px;font-family: 'Segoe UI';color:gray;padding: 40px;}body h1{\tfont-size:20px;font-weight: bold;}body h2{font-size: 14px;font-weight: 700;} #main-content{padding: 1em;background-color:  #F5F5F5; background-size: 100% 1.2em;} .content-text{padding: 1em;} .text-title{font-weight: 600;} </style></head><body>";

        private const string MessageTileEnd = "</body></html>";
        private bool disposedValue;

        public notificaActividad(UnitOfWorkEF UoW)
        {
            this.UoW = UoW;
        }

        /// <summary>
        /// Null values become an empty string, and the text is HTML-encoded so that markup inside
        /// user fields is shown as text.
        /// </summary>
        private static string Encode(object value)
        {
            return WebUtility.HtmlEncode(Convert.ToString(value));
        }
        /// <summary>
        /// Returns null for a null activity; otherwise writes the subject as the heading, then the
        /// labelled rows and the description. It ends with an entry built from the responsible
        /// name, the record's creation time and the subject.
        /// </summary>
        public string GetMsjComentasHTML(ActividadResult activiResult)
        {
            if (activiResult is null) return null;
            var strbuild = new StringBuilder();

            strbuild.Append(MessageTile);
            strbuild.Append("<section id=\"main-content\">");
            strbuild.Append("<div class=\"content-text\">");
            strbuild.Append(String.Format("<h1>{0}</h1>", Encode(activiResult.asunto)));
            strbuild.Append(String.Format("<span class=\"text-title\">{0} </span>{1}<br />", "Caso#", activiResult.id));
            strbuild.Append(String.Format("<span class=\"text-title\">{0} </span>{1}<br />", "Estado", Encode(activiResult.estado)));
            strbuild.Append(String.Format("<span class=\"text-title\">{0} </span>{1}<br />", "Resolución", Encode(activiResult.asunto)));
            strbuild.Append(String.Format("<span class=\"text-title\">{0} </span>{1}<br />", "Cliente", Encode(activiResult.relacionadocon)));
            strbuild.Append(String.Format("<span class=\"text-title\">{0} </span>{1}<br />", "Evento", Encode(activiResult.tipo)));
            strbuild.Append(String.Format("<span class=\"text-title\">{0} </span>{1}<br />", "Fecha de creación", activiResult.fechainicio.ToString("dd-MMM-yy hh:mm:ss tt")));
            strbuild.Append(String.Format("<span class=\"text-title\">{0} </span>{1}<br />", "Creado por", Encode(activiResult.nomresponsable)));
            // Shows "Sin asignar" when the responsible name is null or empty, instead of an empty
            // value.
            strbuild.Append(String.Format("<span class=\"text-title\">{0} </span>{1}<br />", "Responsable de resolver", !String.IsNullOrEmpty(activiResult.nomresponsable) ? Encode(activiResult.nomresponsable) : "Sin asignar"));
            strbuild.Append("<br />");
            strbuild.Append(String.Format("<span class=\"text-title\">{0} </span>{1}<br />", "Descripción", Encode(activiResult.descripcion)));
            // logfecreo is read through Value, so an activity without it throws
            // InvalidOperationException before any HTML is returned.
            var fechaInicio = activiResult.logfecreo.Value.ToString("dd-MMM-yy hh:mm:ss tt");
            strbuild.Append(String.Format("<span class=\"text-title\">{0} </span>({1})<br />{2}<br /><br />", Encode(activiResult.nomresponsable), fechaInicio,Encode(activiResult.asunto)));
            strbuild.Append("</div>");
            strbuild.Append("</section>");
            strbuild.Append(MessageTileEnd);

            return strbuild.ToString();
        }
        /// <summary>
        /// Returns false when no activity matches the id or when no address qualifies, and true
        /// once a send has been attempted. With both flags left at their default false, no address
        /// is added, so the call returns false without sending anything.
        /// </summary>
        public async System.Threading.Tasks.Task<bool> EnviarCorreo(int actividadID, bool mailsoloacliente=false, bool mailsoloaresponsable = false)
        {
            // SingleOrDefault yields null when no row matches, and throws if the query returns
            // more than one row for this id.
            var activiResult = UoW.ActividadRepo.GetActividadesRecientesResults(null, null, actividadID, null, null).SingleOrDefault();
            if (activiResult is null) return false;
            var msj = GetMsjComentasHTML(activiResult);

            ERP.Core.EmailService service = new ERP.Core.EmailService(UoW);

            List<EmailAddress> listAddresResponsable = new List<EmailAddress>();
            // The client is added only when mailsoloacliente is set and the client has an email;
            // the related-with name is used as the display name.
            if (mailsoloacliente && !String.IsNullOrEmpty(activiResult.emailcliente))
            {
                listAddresResponsable.Add(new EmailAddress() { Email = activiResult.emailcliente, Name = activiResult.relacionadocon });
            }
            // The responsible user needs both a name and an email. With both flags true and both
            // addresses present, the message goes to two recipients.
            if (mailsoloaresponsable && !String.IsNullOrEmpty(activiResult.nomresponsable)
                        && !String.IsNullOrEmpty(activiResult.emailresponsa))
                listAddresResponsable.Add(new EmailAddress() { Email = activiResult.emailresponsa, Name = activiResult.nomresponsable });

            if (listAddresResponsable.Count == 0) return false;

            // When notificarporemail is set, the subject is prefixed; for example "Visita" becomes
            // "FW: Visita".
            string asuntoconFW = activiResult.asunto;
            if (activiResult.notificarporemail)
                asuntoconFW = String.Format("{0} " + asuntoconFW, "FW:");
            // The send is awaited inside a try block whose handler does nothing, so a failed send
            // still ends with a true result.
            try
            {  //se ejecuta asincronico, pero bueno para que me muestre el error uso con await, el cual me ejecuta estas dos instrucciones despues de que termine
                //de ejecutar el envio del email, da como si fuera sincronico,, con lo cual el control queda modal mientras completa el envio completo del email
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
            // Dispose(true) disposes the unit of work given to the constructor, so the caller must
            // not keep using that unit of work after disposing this object.
            if (!disposedValue)
            {
                if (disposing)
                {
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
