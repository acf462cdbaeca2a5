/*
 * Runs one integration job from the command line: args[0] picks an integration profile, args[1] an
 * operation, and later arguments give connection names or actions for that profile. Settings come
 * from appsettings.json. Each profile builds an EF context, a unit of work sharing it and a
 * factory that makes fresh ones, wraps them with its integration model in IntegrationServices, and
 * awaits the method the operation selects. Progress goes through LogFileHelper into an HTML log
 * under the user's application data folder; the log is begun before any write and finalized once
 * at the end. Exceptions are appended to a separate timestamped logerror.txt, and after the log is
 * closed the Pellarel profile can email its contents through BaseEmailService.
 */
using ERP.Core;
using ERP.DAL;
using ERP.DAL.Repositories;
using ERP.Integration.Siesa;
using ERP.Integration.Pellarel;
using ERP.Services.Base;
using Microsoft.Data.SqlClient;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using SendGrid.Helpers.Mail;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Velopack;

namespace ERP.Consola
{
    class Program
    {
        internal static async Task Main(string[] args)
        {
            // Runs the Velopack startup handling before anything else in Main; on the first run
            // after installation it shows a message box confirming the install.
            VelopackApp.Build()
                .OnFirstRun(v => MessageBox.Show("Aplicación instalada correctamente"))
                .Run();

            // appsettings.json is required (optional: false), so a missing file throws here,
            // before any log exists, and this exception is not caught anywhere in Main.
            IConfigurationRoot Configuration = new ConfigurationBuilder()
                .AddJsonFile("appsettings.json", optional: false, reloadOnChange: true)
                .Build();            
            // SendGrid key and API address from appsettings.json ("SendGrid": ApiKey, ApiHost); left empty, the
            // environment's SENDGRID_API_KEY / SENDGRID_API_HOST apply.
            BaseEmailService.ApiKey = string.IsNullOrEmpty(Configuration["SendGrid:ApiKey"]) ? null : Configuration["SendGrid:ApiKey"];
            BaseEmailService.ApiHost = string.IsNullOrEmpty(Configuration["SendGrid:ApiHost"]) ? null : Configuration["SendGrid:ApiHost"];

            // With no arguments there is no profile to name a folder after, so the message goes to
            // a log named "error_<machine>__<timestamp>.log" in the fixed IntegradorPRITELOR
            // folder, and Main returns without running anything.
            if (args.Any() == false || args.Length == 0)
            {
                string DefaultLogFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\IntegradorPRITELOR\";
                LogFileHelper.BeginLog(DefaultLogFolderPath,"error");
                LogFileHelper.WriteLine("No se suministraron parámetros para ejecutar la tarea de integración");
                Console.WriteLine("No se suministraron parámetros para ejecutar la tarea de integración");
                LogFileHelper.FinalizeLog();
                return;
            }

            string LicenceFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\LicPRITELOR";
            Console.WriteLine("Iniciando consola de aplicación");
            var perfilintegracionstr = args[0];

            // Example: args[0] "Siesa" gives <ApplicationData>\IntegradorSiesa\. The path is built
            // from the raw text before validation, so a rejected profile such as "Foo" is still
            // logged under IntegradorFoo.
            string DefaultPathLogIntegration = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\Integrador" + perfilintegracionstr + @"\";
            // Enum.TryParse is case-sensitive here and also accepts numeric strings, so "3" parses
            // to Vision (the fourth member, counting from 0). SAP and BellezaExpress parse too but
            // have no case in the switch below.
            if (Enum.TryParse(perfilintegracionstr, out PerfilIntegration PerfilIntegracion) == false)
            {
                LogFileHelper.BeginLog(DefaultPathLogIntegration, "IntegradorErrorPerfil");
                LogFileHelper.WriteLine("El perfil de integración suministrado '" + perfilintegracionstr + "' no es un perfil válido");
                Console.WriteLine("El perfil de integración suministrado '" + perfilintegracionstr + "' no es un perfil válido");
                LogFileHelper.FinalizeLog();
                return;
            }

            // Set only from the Pellarel result flags; together with AlwaysNotifyEmail it decides
            // whether the log is emailed after the run.
            bool anyErrorOrValidationFailed = false;
            // When true, the email subject gets the "Error " prefix.
            bool anyError = false;
            bool AlwaysNotifyEmail = false;
            // Passed to the email service; set from args[3] by Woocommerce and Cafe and from the
            // connection's database by Pellarel, otherwise left empty.
            string databaseName = string.Empty;
                        
            // These are default recipients. The Pellarel profile replaces them when its
            // configuration lists any recipients of its own.
            Dictionary<string, string> recipientsNotification = new Dictionary<string, string>() { { "ana@integracion.example", "Ana" }, { "luis@integracion.example", "Luis" } };            
            // Stays null unless a profile looks up the company's notification address.
            EmailAddress senderNotityingEmail = null;


            string operacion;
                        
            // args[1] selects the method run inside each profile and also becomes the prefix of
            // the log file name.
            if (args.Length > 1 && args.GetValue(1) != null)            
                operacion = args[1];            
            else
            {
                // The profile is already validated at this point, so this error log goes to the
                // profile's own folder.
                LogFileHelper.BeginLog(DefaultPathLogIntegration,"IntegradorErrorParametros");
                LogFileHelper.WriteLine("El parámetro 'operacion' no se suministró");
                Console.WriteLine("El parámetro 'operacion' no se suministró");
                LogFileHelper.FinalizeLog();
                return;
            }
            
            try
            {                                
                var pathLog = DefaultPathLogIntegration;
                
                // The log is named after the operation, e.g. "Pedidos_<machine>__<timestamp>.log".
                // If BeginLog returns false its listener stays null, every LogFileHelper write
                // below does nothing, and CurrentPathFileText stays null, so no email follows.
                LogFileHelper.BeginLog(pathLog, operacion);
                // The log starts as an HTML document with a red style for validation errors; the
                // finally block writes the closing tags, and the whole file later becomes the
                // email body.
                LogFileHelper.WriteLine(@"<html><head><meta charset=""UTF-8""></head><body>
                                        <style>.txtvalidationerror{color: #FE0000;}</style>");

                var pi = PerfilIntegracion;

                // A profile without a case, such as SAP, runs nothing and the log holds only the
                // HTML header and footer. Inside a case, reading an argument past args.Length
                // throws IndexOutOfRangeException, which the catch below records.
                switch(pi)
                {
                    
                    case PerfilIntegration.Siesa:

                        // args[2] is the name of a connection string in appsettings.json, not the
                        // string itself.
                        var connString = Configuration.GetConnectionString(args[2]);
                        LogFileHelper.WriteLine("Integración Iniciada a las " + DateTime.Now);
                        var erpCoreContext = DCUtil.CreateOC2(connString);
                        // db shares erpCoreContext, while factoryDb builds a new context and unit
                        // of work on every call, for the model and services to use apart from db.
                        var db = UnitOfWorkEFFactory.Create(erpCoreContext);
                    Func<UnitOfWorkEF> factoryDb = () => UnitOfWorkEFFactory.Create(DCUtil.CreateOC2(connString));

                        senderNotityingEmail = BaseEmailService.GetNotificationCompanyEmailAddress(db);

                        SpecialCompanySettings spsettings = new SpecialCompanySettings(db, null);
                        // The Siesa settings are stored in the company's special parameters; an
                        // empty value stops the run with an ApplicationException, caught below.
                        if (string.IsNullOrEmpty(spsettings.ConfiguracionIntegracionSiesaUnoEnterprise.Value))                                                    
                            throw new ApplicationException("No se ha definido una configuración de integración siesa definida en parametros especiales");
                        
                        // The XML holds the server, database, user and encrypted password used to
                        // build the SQL connection below.
                        ConfiguracionIntegracionSiesa cis = Fennetix.Common.Serialization.XmlSerialization.Deserialize<ConfiguracionIntegracionSiesa>(spsettings.ConfiguracionIntegracionSiesaUnoEnterprise.Value);
                        string sqlserverdomain = cis.OrigenDatosSQL;
                        string sqlserverdatabasename = cis.BaseDatosSQL;
                        string sqlserverusername = cis.UsuarioSQL;
                        // The stored SQL password is decrypted with the TripleDES helper before it
                        // is placed in the connection string.
                        string sqlserverpass = EncriptadorTripleDES.DesencriptarTexto("CLAVE_CIFRADO_PLACEHOLDER", cis.ClaveSQL);
                        // MultipleActiveResultSets=True lets several readers be open on this
                        // connection at once.
                        var connSIESASQL = new SqlConnection($"data source={sqlserverdomain};initial catalog={sqlserverdatabasename};persist security info=True;user id={sqlserverusername};password={sqlserverpass};MultipleActiveResultSets=True;App=EntityFramework");                        
                        IntegrationServices IntegraServ2 = new IntegrationServices(new SiesaIntegrationModel(db, factoryDb, connSIESASQL, cis), erpCoreContext, factoryDb);
                        // Siesa has a single job and no switch on the operation, so operacion only
                        // names the log file.
                        await IntegraServ2.IntegrateSiesaDatabase();

                        LogFileHelper.WriteLine("Integración Catálogos e Inventarios finalizada a las " + DateTime.Now + " realizada correctamente");                        
                    break;

                    case PerfilIntegration.DynamicsAX2012R3:
                                                                        
                        // This profile uses the fixed "ERPContextAX" connection rather than an
                        // argument.
                        var connStringAX = Configuration.GetConnectionString("ERPContextAX");
                        // The AX services' addresses and Windows identity from appsettings.json ("DynamicsAX": QueryService, SMAServiceOrderQService, SRFSMAOrderServices, Domain, UserName, Password).
                        ERP.Integration.DynamicsAX.AXClientFactory.QueryServiceAddress = Configuration["DynamicsAX:QueryService"];
                        ERP.Integration.DynamicsAX.AXClientFactory.SMAServiceOrderAddress = Configuration["DynamicsAX:SMAServiceOrderQService"];
                        ERP.Integration.DynamicsAX.AXClientFactory.SRFSMAOrderServiceAddress = Configuration["DynamicsAX:SRFSMAOrderServices"];
                        ERP.Integration.DynamicsAX.AXClientFactory.Domain = Configuration["DynamicsAX:Domain"];
                        ERP.Integration.DynamicsAX.AXClientFactory.UserName = Configuration["DynamicsAX:UserName"];
                        ERP.Integration.DynamicsAX.AXClientFactory.Password = Configuration["DynamicsAX:Password"];
                        
                        var erpCoreContextAX = DCUtil.CreateOC2(connStringAX);
                        var dbAX = UnitOfWorkEFFactory.Create(erpCoreContextAX);
                        // The company key "mov" is fixed here and passed to both AX operations.
                        String varclaveDev = "mov";
                        
                        // As in the other profiles, each call makes a separate context and unit of
                        // work.
                        Func<UnitOfWorkEF> factoryAX = () => UnitOfWorkEFFactory.Create(DCUtil.CreateOC2(connStringAX));

                        // The model receives the database name read from the context's connection.
                        IntegrationServices IntegrateServAX = new IntegrationServices(new ERP.Integration.DynamicsAX.AXIntegrationModel(dbAX, factoryAX, erpCoreContextAX.Database.GetDbConnection().Database), erpCoreContextAX, factoryAX);

                        // Any other operation value matches no case and runs nothing.
                        switch(operacion)
                        {
                            case "IntegrarCatalogos":
                                LogFileHelper.WriteLine("Integración de datos maestros iniciada a las " + DateTime.Now + " para la compañia " + varclaveDev);
                                await IntegrateServAX.IntegrateMasterDataDynamicsAX2012R3(varclaveDev);
                                LogFileHelper.WriteLine("Integración de datos maestros finalizada correctamente a las " + DateTime.Now);
                            break;
                            case "IntegrarDocumentos":
                                LogFileHelper.WriteLine("Integración de documentos iniciada a las " + DateTime.Now + " para la compañia " + varclaveDev);
                                await IntegrateServAX.IntegrateDocumentsDynamicsAX2012R3(varclaveDev);
                                LogFileHelper.WriteLine("Integración de documentos finalizada correctamente a las " + DateTime.Now);
                            break;
                        }
                    break;

                    case PerfilIntegration.Vision:
                        
                        // Both args[2] and args[3] are read whatever the operation, so this
                        // profile needs at least four arguments even though each operation uses
                        // only one of them.
                        var varClaveConexionBD = args[2];
                        var varAccion = args[3];

                        var connStringWeldaRio = Configuration.GetConnectionString("ERPContextWeldaRio");

                        var erpCoreContextWeldaRio = DCUtil.CreateOC2(connStringWeldaRio);
                        var dbWeldaRio = UnitOfWorkEFFactory.Create(erpCoreContextWeldaRio);
                        Func<UnitOfWorkEF> factoryWeldaRio = () => UnitOfWorkEFFactory.Create(DCUtil.CreateOC2(connStringWeldaRio));

                        // The model gets an empty string and the connection key; the catalogue
                        // call passes the key again, the documents call passes the action.
                        IntegrationServices IntegrateServWeldaRio = new IntegrationServices(new Integration.Vision.VisionIntegrationModel(dbWeldaRio, factoryWeldaRio, string.Empty, varClaveConexionBD), erpCoreContextWeldaRio, factoryWeldaRio);

                        switch (operacion)
                        {
                            case "IntegrarCatalogos":
                                LogFileHelper.WriteLine("Integración de datos maestros iniciada a las " + DateTime.Now);
                                await IntegrateServWeldaRio.IntegrateMasterDataVision(varClaveConexionBD);
                                LogFileHelper.WriteLine("Integración de datos maestros finalizada correctamente a las " + DateTime.Now);
                            break;
                            case "IntegrarDocumentos":
                                LogFileHelper.WriteLine("Integración de documentos con VISION iniciada a las " + DateTime.Now);
                                await IntegrateServWeldaRio.IntegrateDocumentsVision(varAccion);
                                LogFileHelper.WriteLine("Integración de documentos con VISION finalizada correctamente a las " + DateTime.Now);
                            break;

                        }
                        break;

                    case PerfilIntegration.Oceanic:

                        // As with Vision, four arguments are required; the same Vision methods of
                        // IntegrationServices are then called.
                        var varClaveConexionBD2 = args[2];
                        var varAccion2 = args[3];

                        // Oceanic reads the "ERPContextPruebaWeldaRio" connection and passes no
                        // integration model, so the services run only with the context and the
                        // factory.
                        var connStringOceanic = Configuration.GetConnectionString("ERPContextPruebaWeldaRio");                        

                        var erpCoreContextOceanic = DCUtil.CreateOC2(connStringOceanic);                        
                        // Oceanic builds no shared unit of work; only the factory supplies them.
                        Func<UnitOfWorkEF> factoryOceanic = () => UnitOfWorkEFFactory.Create(DCUtil.CreateOC2(connStringOceanic));

                        IntegrationServices IntegrateServOceanic = new IntegrationServices(null, erpCoreContextOceanic, factoryOceanic);

                        switch (operacion)
                        {
                            case "IntegrarCatalogos":
                                LogFileHelper.WriteLine("Integración de datos maestros Oceanic iniciada a las " + DateTime.Now);
                                await IntegrateServOceanic.IntegrateMasterDataVision(varClaveConexionBD2);
                                LogFileHelper.WriteLine("Integración de datos maestros Oceanic finalizada correctamente a las " + DateTime.Now);
                            break;
                            case "IntegrarDocumentos":
                                LogFileHelper.WriteLine("Integración de documentos con OCEANIC iniciada a las " + DateTime.Now);
                                await IntegrateServOceanic.IntegrateDocumentsVision(varAccion2);
                                LogFileHelper.WriteLine("Integración de documentos con OCEANIC finalizada correctamente a las " + DateTime.Now);
                            break;

                        }
                        break;

                    case PerfilIntegration.Woocommerce:

                        // args[2] names the connection string and args[3] becomes the database
                        // name shown in the notification email.
                        var connStringWooc = Configuration.GetConnectionString(args[2]);
                        databaseName = args[3];

                        var erpCoreContextWooc = DCUtil.CreateOC2(connStringWooc);
                        var dbWooc = UnitOfWorkEFFactory.Create(erpCoreContextWooc);
                        Func<UnitOfWorkEF> factoryDbWooc = () => UnitOfWorkEFFactory.Create(DCUtil.CreateOC2(connStringWooc));

                        senderNotityingEmail = BaseEmailService.GetNotificationCompanyEmailAddress(dbWooc);

                        // The shop's REST address and API key from appsettings.json ("WooCommerce": Url, ConsumerKey, ConsumerSecret).
                        string ConsumerKey = Configuration["WooCommerce:ConsumerKey"];
                        string ConsumerSecret = Configuration["WooCommerce:ConsumerSecret"];
                        string UrlBasePath = Configuration["WooCommerce:Url"];

                        var wcObject = new WooCommerceNET.WooCommerce.v3.WCObject(new WooCommerceNET.RestAPI(UrlBasePath, ConsumerKey, ConsumerSecret));

                        // The model is built by WooCommerceModelFactory from the same URL and keys
                        // read above.
                        IntegrationServices IntegraServB2BWooc = new IntegrationServices(Integration.Factory.WooCommerceModelFactory.GetWooCommerceIntegrationModel(dbWooc, factoryDbWooc, UrlBasePath, ConsumerKey, ConsumerSecret), erpCoreContextWooc, factoryDbWooc);

                        switch (operacion)
                        {
                            // Operations here are "Inventario" and "Pedidos", unlike the
                            // "IntegrarCatalogos"/"IntegrarDocumentos" names used by AX and
                            // Vision.
                            case "Inventario":
                                LogFileHelper.WriteLine("Integración de Inventario con WooCommerce iniciada a las " + DateTime.Now);
                                await IntegraServB2BWooc.IntegrateWoocommerceInventario();
                                LogFileHelper.WriteLine("Integración de datos maestros finalizada correctamente a las " + DateTime.Now);
                                break;

                            case "Pedidos":
                                LogFileHelper.WriteLine("Integración de Órdenes de Pedido con WooCommerce iniciada a las " + DateTime.Now);
                                await IntegraServB2BWooc.IntegrateWoocommercePedidos();
                                LogFileHelper.WriteLine("Integración de Pedidos finalizada correctamente a las " + DateTime.Now);
                                break;
                        }

                        break;

                    case PerfilIntegration.Cafe:

                        // Cafe needs six arguments: connection name, database name, the book
                        // action (given to both the model factory and the master-data call) and
                        // the folio-task action used for documents.
                        var connStringB2BCafe = Configuration.GetConnectionString(args[2]);
                        databaseName = args[3];
                        var accionlibrocafe = args[4];
                        var accionfoliotarea = args[5];
                        var erpCoreContextB2BCafe = DCUtil.CreateOC2(connStringB2BCafe);
                        var dbB2BCafe = UnitOfWorkEFFactory.Create(erpCoreContextB2BCafe);
                        Func<UnitOfWorkEF> factoryDbB2BCafe = () => UnitOfWorkEFFactory.Create(DCUtil.CreateOC2(connStringB2BCafe));

                        senderNotityingEmail = BaseEmailService.GetNotificationCompanyEmailAddress(dbB2BCafe);
                        IntegrationServices IntegraServB2BCafe = new IntegrationServices(Integration.Factory.CafeIntegrationModelFactory.GetCafeIntegrationModel(dbB2BCafe, factoryDbB2BCafe, accionlibrocafe), erpCoreContextB2BCafe, factoryDbB2BCafe);
                        
                        switch (operacion)
                        {
                            // Operation names here are "Catalogos" and "Documentos".
                            case "Catalogos":
                                LogFileHelper.WriteLine("Integración de datos maestros iniciada a las " + DateTime.Now);
                                await IntegraServB2BCafe.IntegrateMasterDataCafe(databaseName, accionlibrocafe);
                                LogFileHelper.WriteLine("Integración de datos maestros finalizada correctamente a las " + DateTime.Now);
                            break;
                            case "Documentos":
                                LogFileHelper.WriteLine("Integración de documentos con CAFÉ iniciada a las " + DateTime.Now);
                                await IntegraServB2BCafe.IntegrateDocumentsCafe(databaseName, accionfoliotarea);
                                LogFileHelper.WriteLine("Integración de documentos con CAFÉ finalizada correctamente a las " + DateTime.Now);
                                break;
                        }
                        break;
                    case PerfilIntegration.Pellarel:               
                        // args[2] is a short environment key mapped to a connection string name;
                        // e.g. "local.cyrivik_stage" reads ERPContext_Local_cyrivik_stage. An
                        // unknown key, or a name missing from appsettings.json, leaves the string
                        // empty and throws below.
                        var principalConnectionParam = args[2];

                        string connStringPellarel = null;
                        switch (principalConnectionParam)
                        {
                            case "local.cyrivik":
                                connStringPellarel = Configuration.GetConnectionString("ERPContext_Local_cyrivik");
                                break;
                            case "cyrivik":
                                connStringPellarel = Configuration.GetConnectionString("ERPContext_cyrivik");
                                break;
                            case "cyrivik_stage":
                                connStringPellarel = Configuration.GetConnectionString("ERPContext_cyrivik_stage");
                                break;
                            case "local.cyrivik_stage":
                                connStringPellarel = Configuration.GetConnectionString("ERPContext_Local_cyrivik_stage");
                                break;
                            case "cyrivik_dev":
                                connStringPellarel = Configuration.GetConnectionString("ERPContext_cyrivik_dev");
                                break;
                            case "local.cyrivik_dev":
                                connStringPellarel = Configuration.GetConnectionString("ERPContext_Local_cyrivik_dev");
                                break;
                        }
                        if (string.IsNullOrEmpty(connStringPellarel))
                            throw new ApplicationException("No se encontró un nombre de conexión correspondiente a la base de datos " + principalConnectionParam);

                        var erpCoreContextPellarel = DCUtil.CreateOC2(connStringPellarel);
                        
                        // databaseName comes from the context's connection, not from an argument.
                        databaseName = erpCoreContextPellarel.Database.GetDbConnection().Database;
                        var dbPellarel = UnitOfWorkEFFactory.Create(erpCoreContextPellarel);
                        Func<UnitOfWorkEF> factoryDbPellarel = () => UnitOfWorkEFFactory.Create(DCUtil.CreateOC2(connStringPellarel));
                        

                        // The sender is looked up before AlwaysNotifyEmail is set, so whenever
                        // this profile reaches the email step the sender was assigned here.
                        senderNotityingEmail = BaseEmailService.GetNotificationCompanyEmailAddress(dbPellarel);
                        // Pellarel sends the log by email after every run, whether it succeeded or
                        // failed.
                        AlwaysNotifyEmail = true;

                        var databaseNameComplement = erpCoreContextPellarel.Database.GetDbConnection().Database;
                        
                        SpecialCompanySettings _settings = new SpecialCompanySettings(dbPellarel, null);
                        // AlwaysNotifyEmail is already true, so if this throws the log is still
                        // emailed to the default recipients, without the "Error " prefix since
                        // anyError stays false.
                        if (string.IsNullOrEmpty(_settings.ConfiguracionIntegracionPellarel.Value))
                            throw new ApplicationException("No se ha definido una configuración de integración con Pellarel definida en parametros especiales");


                        // The JSON configuration supplies both the model's connection settings and
                        // the notification recipients.
                        var vconfigval = Fennetix.Common.Serialization.JsonSerialization.Deserialize<PellarelConnectionConfiguration>(_settings.ConfiguracionIntegracionPellarel.Value);
                        Integration.Pellarel.PellarelIntegrationModel rem = new Integration.Pellarel.PellarelIntegrationModel(dbPellarel, factoryDbPellarel, vconfigval);
                        
                        // The defaults are cleared only when the configuration lists recipients;
                        // an empty list keeps them.
                        if (vconfigval.NotityEventToRecipients.Any())                        
                            recipientsNotification.Clear();                        
                                                
                        foreach (var notifRecipient in vconfigval.NotityEventToRecipients)
                        {
                            // Dictionary.Add throws ArgumentException on a repeated address; the
                            // catch records it, and the email, still sent because
                            // AlwaysNotifyEmail is true, goes only to the recipients added before
                            // the repeat.
                            recipientsNotification.Add(notifRecipient.Email, notifRecipient.Name);
                        }

                        IntegrationServices IntegraServ = new IntegrationServices(rem, erpCoreContextPellarel, factoryDbPellarel);
                        // Only "Pedidos" is handled; with another operation nothing runs and the
                        // flags stay false, yet the log is still emailed.
                        switch (operacion)
                        {
                            case "Pedidos":
                                LogFileHelper.WriteLine("Integración de Órdenes de Pedido con Pellarel iniciada a las " + DateTime.Now + " para la compañía " + principalConnectionParam);
                                await IntegraServ.IntegratePellarelPedidos();

                                // Only Pellarel reads these result flags. Every other profile
                                // leaves them false, so those profiles never send email.
                                anyErrorOrValidationFailed = IntegraServ.AnyErrorOrValidationFailed;
                                anyError = IntegraServ.AnyError;

                                // A failed or invalid run ends with a "con problemas" line; break
                                // leaves the switch before the success line is written.
                                if (anyErrorOrValidationFailed)
                                {
                                    LogFileHelper.WriteLine("Integración de Pedidos finalizada con problemas a las " + DateTime.Now);
                                    break;
                                }

                                LogFileHelper.WriteLine("Integración de Pedidos finalizada correctamente a las " + DateTime.Now);
                                break;
                        }

                        break;
                }

                
            }
            catch (Exception e1)

            {
                // Exceptions from any profile land here. The message goes to a separate text file,
                // not the HTML log, so an emailed log does not contain it.
                var pathLog = DefaultPathLogIntegration;                
                // The name is the four-digit year, the full month name in the current culture, the
                // day and the time to the second, then "logerror.txt"; two failures in the same
                // second append to one file.
                var saveto = pathLog + DateTime.Now.ToString("yyyyMMMMdd_HHmmss") + "logerror.txt";
                string messagex = e1.Message;
                // Joins the exception chain outermost first with single spaces; e.g. "A" wrapping
                // "B" yields "A B".
                while (e1.InnerException != null)
                {
                    e1 = e1.InnerException;
                    messagex = messagex + " " + e1.Message;
                }                
                // AppendAllText creates the file if it is missing; each message starts on a new
                // line.
                File.AppendAllText(saveto, Environment.NewLine + messagex);


            }
            finally
            {
                // Runs after success or a caught exception, closing the HTML and releasing the
                // listener before the log is read for email. The early returns above never reach
                // this.
                LogFileHelper.WriteLine("</body></html>");
                LogFileHelper.FinalizeLog();
            }
            try
            {

                // Only Pellarel can trigger this, since no other profile sets either flag.
                // File.Exists returns false for a null path, so a log that never began is not
                // sent.
                if ((anyErrorOrValidationFailed || AlwaysNotifyEmail) && File.Exists(LogFileHelper.CurrentPathFileText))
                {
                    // Read after FinalizeLog has closed the listener, so its buffered text is in
                    // the file.
                    var emailContent = File.ReadAllText(LogFileHelper.CurrentPathFileText);
                    BaseEmailService emailService = new BaseEmailService();

                    // Example: operation "Pedidos", profile Pellarel and anyError true give "Error
                    // Integración 'Pedidos' Pellarel->PRITELOR, " followed by the current time.
                    var subjectMessage = $"{(anyError ? "Error " : string.Empty)}Integración '{operacion}' {PerfilIntegracion.ToString()}->PRITELOR, {DateTime.Now}";
                    await emailService.ReportIntegrationError(senderNotityingEmail, databaseName, emailContent, recipientsNotification, subjectMessage);
                }
            }
            catch (Exception e2)
            {
                // Failures while reading the log or sending the email are recorded the same way as
                // integration failures, in another logerror.txt file.
                var pathLog = DefaultPathLogIntegration;
                var saveto = pathLog + DateTime.Now.ToString("yyyyMMMMdd_HHmmss") + "logerror.txt";
                string messagex = e2.Message;
                while (e2.InnerException != null)
                {
                    e2 = e2.InnerException;
                    messagex = messagex + " " + e2.Message;
                }
                File.AppendAllText(saveto, Environment.NewLine + messagex);

            }

        }



    }
}
