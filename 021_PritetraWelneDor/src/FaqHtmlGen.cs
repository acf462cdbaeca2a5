/*
 * Renders one FAQ search result as a complete HTML page. The constructor takes a unit of work and
 * keeps its context. GetMsjHTML writes fixed labelled rows between the opening and closing markup
 * constants, and passes free text through Encode. Dispose releases the kept context once.
 */
using System;
using System.Net;
using System.Text;

using ERP.Constants.CRM;
using ERP.DAL.Core;
using ERP.DAL.Helpers;
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Entities.Results.CRM;

namespace Pritetra.WelneDor
{
    public class FaqHtmlGen : IDisposable
    {
        #region Propiedades

        /// <summary>
        /// Context taken from the unit of work in the constructor; Dispose(true) disposes it and
        /// sets it to null, so it must not be used after disposal.
        /// </summary>
        private ERPContext DC { get; set; }
        private UnitOfWorkEF UoW { get; set; }

        #endregion Propiedades

        #region Constructor

        public FaqHtmlGen(UnitOfWorkEF UoW)
        {
            this.UoW = UoW;
            this.DC = UoW.DC;
        }

        #endregion Constructor

        #region MyRegion
        /// <summary>
        /// Converts the value with Convert.ToString, so a null becomes an empty string, then
        /// HTML-encodes it; for example "a&lt;b" becomes "a&amp;lt;b".
        /// </summary>
        private static string Encode(object value)
        {
            return WebUtility.HtmlEncode(Convert.ToString(value));
        }

        /// <summary>
        /// Returns null for a null result; otherwise returns the whole HTML document as a single
        /// string.
        /// </summary>
        public string GetMsjHTML(FaqSearchResult faqVm)
        {
            if (faqVm is null) return null;
            var strbuild = new StringBuilder();

            strbuild.Append(MessageTile);
            strbuild.Append("<section id=\"main-content\">");
            strbuild.Append("<div class=\"content-text\">");
            strbuild.Append(String.Format("<span class=\"text-title\">{0} </span>{1}<br />", "Faq#", faqVm.id));
            // The state label is not read from the result: it comes from EstadosFaq.Coleccion
            // indexed by the result's estado, so estado must be a valid key of that collection.
            strbuild.Append(String.Format("<span class=\"text-title\">{0} </span>{1}<br />", "Estado", EstadosFaq.Coleccion[faqVm.estado].Nombre));
            // logfechacreo is read through Value, so a result without a creation date throws
            // InvalidOperationException here; the format gives day, abbreviated month, two-digit
            // year, then a 12-hour time with its AM/PM designator.
            strbuild.Append(String.Format("<span class=\"text-title\">{0} </span>{1}<br />", "Fecha de creación", faqVm.logfechacreo.Value.ToString("dd-MMM-yy hh:mm:ss tt")));
            strbuild.Append(String.Format("<span class=\"text-title\">{0} </span>{1}<br />", "Creado por", Encode(faqVm.nomusucreo)));
            strbuild.Append(String.Format("<span class=\"text-title\">{0} </span>{1}<br />", "Responsable", Encode(faqVm.nomusuresponsa)));
            strbuild.Append("<br />");
            strbuild.Append(String.Format("<span class=\"text-title\">{0} </span>{1}<br />", "Pregunta", Encode(faqVm.pregunta)));
            // The answer and its spacing line are written only when respuesta has text, so an
            // unanswered question ends right after the question row.
            if (!string.IsNullOrEmpty(faqVm.respuesta))
            {
                strbuild.Append("<br />");
                strbuild.Append(String.Format("<span class=\"text-title\">{0} </span>{1}<br />", "Respuesta", Encode(faqVm.respuesta)));
            }
            strbuild.Append("<br />");
            strbuild.Append("</div>");
            strbuild.Append("</section>");
            strbuild.Append(MessageTileEnd);

            return strbuild.ToString();
        }

        /// <summary>
        /// Opening markup with doctype, Spanish language tag, UTF-8 charset and inline styles for
        /// the main-content section and the text-title spans; MessageTileEnd closes the body and
        /// html tags opened here.
        /// </summary>
        private const string MessageTile = "<!doctype html><html lang=\"es\"><head><meta charset=\"UTF-8\"><title>Faqs</title><style>body{background: #fff;font-size:14px;font-family: 'Segoe UI';color:gray;padding: 40px;}body h1{\tfont-size:20px;font-weight: bold;}body h2{font-size: 14px;font-weight: 700;} #main-content{padding: 1em;background-color:  #F5F5F5; background-size: 100% 1.2em;} .content-text{padding: 1em;} .text-title{font-weight: 600;} </style></head><body>";

        private const string MessageTileEnd = "</body></html>";
        private bool disposedValue;

        #endregion

        #region Dispose

        /// <summary>Libera los recursos de la clase</summary>
        /// <param name = "disposing">Pasar true para liberar recursos gestionados y no gestionados , y false solo liberar recurso no gestionados</param>
        protected virtual void Dispose(bool disposing)
        {
            // The flag stops a second Dispose call from disposing DC again.
            if (disposedValue == false)
            {
                if (disposing)
                {
                    DC.Dispose();
                    DC = null;
                }
            }
            // The flag is set even when disposing is false, so a later Dispose(true) would not
            // release DC.
            disposedValue = true;
        }

        /// <summary>Dispose generado por codigo de VB para implementar correctamente el patron Disposable que anula el destructor de codigo </summary>
        /// <remarks>Mientras que la clase no esté destruida, libere la memoria de los objetos clase que se hayan invocado ( clasedisponible.liberarrecursos)</remarks>
        public void Dispose()
        {
            // Runs the managed cleanup first and then calls SuppressFinalize, so the runtime skips
            // finalization for this instance.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion Dispose
    }
}
