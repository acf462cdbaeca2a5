using System.Net;
using ERP.DAL.Repositories;
using ERP.Entities;
using Fennetix.Common.Data.Core.Repositories;
using SendGrid;
using SendGrid.Helpers.Mail;

namespace ERP.Core
{
    /// <summary>
    /// Sends e-mail through the SendGrid API. The API key comes from <see cref="ApiKey"/> (default:
    /// environment variable SENDGRID_API_KEY); the API host from <see cref="ApiHost"/> (default:
    /// SENDGRID_API_HOST, else SendGrid's own host), so a run can point it at another server.
    /// </summary>
    public class BaseEmailService
    {
        /// <summary>SendGrid API key; null reads SENDGRID_API_KEY.</summary>
        public static string ApiKey { get; set; }

        /// <summary>Base URL of the SendGrid API (e.g. http://localhost:5055); null reads SENDGRID_API_HOST, else api.sendgrid.com.</summary>
        public static string ApiHost { get; set; }

        /// <summary>Sender used when none is given and the company has none configured; null reads ERP_NOTIFICATION_SENDER.</summary>
        public static string DefaultSenderAddress { get; set; }

        protected static string ResolveApiKey() => ApiKey ?? Environment.GetEnvironmentVariable("SENDGRID_API_KEY");

        protected static string ResolveApiHost() => ApiHost ?? Environment.GetEnvironmentVariable("SENDGRID_API_HOST");

        /// <summary>Client for the configured key and host.</summary>
        protected virtual ISendGridClient CreateClient()
        {
            var key = ResolveApiKey();
            if (string.IsNullOrEmpty(key)) throw new InvalidOperationException("No se ha configurado la clave del API de SendGrid (SENDGRID_API_KEY).");
            var host = ResolveApiHost();
            return string.IsNullOrEmpty(host) ? new SendGridClient(key) : new SendGridClient(key, host);
        }

        /// <summary>
        /// Sender of the company's notification e-mails: the address in the special company setting
        /// CorreoNotificacionesEmpresa, with the company name as display name; null when none is set.
        /// </summary>
        public static EmailAddress GetNotificationCompanyEmailAddress(IUnitOfWork unitOfWork)
        {
            var settings = new SpecialCompanySettings(unitOfWork, null, false, false);
            var address = settings.CorreoNotificacionesEmpresa.Value;
            if (string.IsNullOrWhiteSpace(address)) return null;
            string name = null;
            try
            {
                name = unitOfWork.Repo<empresa>().GetQuery().Select(e => e.nombre).FirstOrDefault();
            }
            catch (Exception)
            {
                // The company name is only the display name of the sender.
            }
            return new EmailAddress(address.Trim(), name);
        }

        protected EmailAddress ResolveSender(EmailAddress sender)
        {
            if (sender != null && !string.IsNullOrEmpty(sender.Email)) return sender;
            var address = DefaultSenderAddress ?? Environment.GetEnvironmentVariable("ERP_NOTIFICATION_SENDER");
            if (string.IsNullOrEmpty(address)) throw new InvalidOperationException("No hay remitente para el correo (CorreoNotificacionesEmpresa / ERP_NOTIFICATION_SENDER).");
            return new EmailAddress(address);
        }

        /// <summary>Sends one message to several recipients (each sees only their own address).</summary>
        /// <returns>The SendGrid response.</returns>
        /// <exception cref="InvalidOperationException">SendGrid did not accept the message.</exception>
        public virtual async Task<Response> SendMessage(List<EmailAddress> recipients, string subject, string plainTextContent, string htmlContent, EmailAddress sender = null)
        {
            if (recipients == null || recipients.Count == 0) throw new ArgumentException("El mensaje no tiene destinatarios.", nameof(recipients));
            var from = ResolveSender(sender);
            var msg = MailHelper.CreateSingleEmailToMultipleRecipients(from, recipients, subject ?? string.Empty,
                plainTextContent, string.IsNullOrEmpty(htmlContent) && string.IsNullOrEmpty(plainTextContent) ? " " : htmlContent);
            var response = await CreateClient().SendEmailAsync(msg);
            if (!response.IsSuccessStatusCode)
            {
                var body = response.Body == null ? string.Empty : await response.Body.ReadAsStringAsync();
                throw new InvalidOperationException($"SendGrid rechazó el correo ({(int)response.StatusCode} {response.StatusCode}). {body}".Trim());
            }
            return response;
        }

        /// <summary>
        /// Sends the report of an integration run (error or log) to the recipients (address -> name).
        /// </summary>
        public virtual Task<Response> ReportIntegrationError(EmailAddress sender = null, string databaseName = null, string error_message = null,
            Dictionary<string, string> recipients = null, string error_subject = null)
        {
            var to = (recipients ?? GetDefaultRecipients())
                .Where(r => !string.IsNullOrWhiteSpace(r.Key))
                .Select(r => new EmailAddress(r.Key.Trim(), string.IsNullOrWhiteSpace(r.Value) ? null : r.Value))
                .ToList();
            var subject = error_subject ?? $"Error en la integración{(string.IsNullOrEmpty(databaseName) ? string.Empty : " " + databaseName)}";
            var html = error_message ?? string.Empty;
            if (!string.IsNullOrEmpty(databaseName) && html.IndexOf(databaseName, StringComparison.OrdinalIgnoreCase) < 0)
                html = $"<p>Base de datos: {WebUtility.HtmlEncode(databaseName)}</p>{html}";
            return SendMessage(to, subject, null, html, sender);
        }

        /// <summary>Recipients used when a report names none; the base service has none.</summary>
        protected virtual Dictionary<string, string> GetDefaultRecipients() => new Dictionary<string, string>();
    }

    /// <summary>
    /// E-mail service of a company database: sender and default report recipients come from its
    /// special settings (CorreoNotificacionesEmpresa, CorreosNotificacionIntegracion).
    /// </summary>
    public class EmailService : BaseEmailService
    {
        public EmailService(IUnitOfWork unitOfWork)
        {
            UnitOfWork = unitOfWork;
        }

        public IUnitOfWork UnitOfWork { get; }

        public override Task<Response> SendMessage(List<EmailAddress> recipients, string subject, string plainTextContent, string htmlContent, EmailAddress sender = null)
        {
            return base.SendMessage(recipients, subject, plainTextContent, htmlContent, sender ?? GetNotificationCompanyEmailAddress(UnitOfWork));
        }

        protected override Dictionary<string, string> GetDefaultRecipients()
        {
            var list = new SpecialCompanySettings(UnitOfWork, null, false, false).CorreosNotificacionIntegracion.Value;
            var result = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            if (string.IsNullOrWhiteSpace(list)) return result;
            foreach (var address in list.Split(new[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
                result[address] = null;
            return result;
        }
    }
}
