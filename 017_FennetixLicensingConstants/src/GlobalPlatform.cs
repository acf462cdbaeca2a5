/*
 * Loads the licensing platform catalogue from four embedded XML documents, once, in the static
 * constructor. Each document first has its ids made unique by CompleteXElementIds. The global
 * document then builds the GlobalPlatform singleton, whose Resource entries give the identity of
 * the three sub-platforms built from the other documents. The combined applications, modules and
 * operations are gathered and checked for duplicate ids, and the whole object graph is sealed
 * read-only. Lookup helpers then find the application that owns a module and build unsealed copies
 * that group selected modules by application.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

using Fennetix.Common.Core;
using Fennetix.Common.Core.Extensions;

namespace Fennetix.Licensing.Constants {
    public sealed class GlobalPlatform : Platform {


        /// <summary>
        /// Assigned only by the static constructor; if that constructor throws, every later use of
        /// the type raises TypeInitializationException.
        /// </summary>
        static GlobalPlatform _instance;

        public static GlobalPlatform Instance {
            get {
                return _instance;
            }
        }

        public GlobalPlatform() : base() { }

        /// <summary>
        /// Goes through Platform's constructor, which calls the overridden BuildPlatform, so
        /// Resources is filled before the base applications and modules are read.
        /// </summary>
        public GlobalPlatform(XDocument globalPlatformXDoc) : base(globalPlatformXDoc) { }

        ReadOnlyCollection<Resource> _resources;
        public ReadOnlyCollection<Resource> Resources {
            get { return this._resources; }
            set {
                CheckIfSealed();
                this._resources = value;
            }
        }


        ReadOnlyCollection<Platform> _allPlatforms;
        public ReadOnlyCollection<Platform> AllPlatforms {
            get { return this._allPlatforms; }
            set {
                CheckIfSealed();
                this._allPlatforms = value;
            }
        }

        ReadOnlyCollection<Application> _allApplications;
        public ReadOnlyCollection<Application> AllApplications {
            get { return this._allApplications; }
            set {
                CheckIfSealed();
                this._allApplications = value;
            }
        }

        ReadOnlyCollection<Module> _allModules;
        public ReadOnlyCollection<Module> AllModules {
            get { return this._allModules; }
            set {
                CheckIfSealed();
                this._allModules = value;
            }
        }

        ReadOnlyCollection<Operation> _allOperations;
        public ReadOnlyCollection<Operation> AllOperations {
            get { return this._allOperations; }
            set {
                CheckIfSealed();
                this._allOperations = value;
            }
        }

        Platform _erp5Platform;
        /// <summary>
        /// This property and the two below have no setters; only the static constructor assigns
        /// their fields.
        /// </summary>
        public Platform ERP5Platform {
            get { return this._erp5Platform; }
        }

        Platform _erpCloudPlatform;
        public Platform ERPCloudPlatform {
            get { return this._erpCloudPlatform; }
        }

        Platform _eDocumentsPlatform;
        public Platform EDocumentsPlatform {
            get { return this._eDocumentsPlatform; }
        }

        static GlobalPlatform() {
            try {
                var xdocGPlat = ResourceHelper.GetXMLDocument("Fennetix.Licensing.Constants.Platform.Data.GlobalPlatform.xml", typeof(GlobalPlatform));
                var xdocERP5Plat = ResourceHelper.GetXMLDocument("Fennetix.Licensing.Constants.Platform.Data.ERP5Platform.xml", typeof(GlobalPlatform));
                var xdocERPCloudPlat = ResourceHelper.GetXMLDocument("Fennetix.Licensing.Constants.Platform.Data.ERPCloudPlatform.xml", typeof(GlobalPlatform));
                var xdocEDocumentsPlat = ResourceHelper.GetXMLDocument("Fennetix.Licensing.Constants.Platform.Data.EDocumentsPlatform.xml", typeof(GlobalPlatform));

                // Se le añaden los formatted Ids
                CompleteXElementIds(xdocGPlat, 1);
                // Each document's number (1, 10, 15, 20) is prepended to its application, module
                // and operation ids. This must happen before parsing, because PlatformElement
                // derives the numeric Id from the Id attribute text.
                CompleteXElementIds(xdocERP5Plat, 10);
                CompleteXElementIds(xdocERPCloudPlat, 15);
                CompleteXElementIds(xdocEDocumentsPlat, 20);


                _instance = new GlobalPlatform(xdocGPlat);
                // Resources[0], [1] and [2] are taken by position, so the order of Resource
                // elements in the global XML decides which identity each sub-platform receives.
                // Fewer than three throws ArgumentOutOfRangeException, which is wrapped below.
                _instance._erp5Platform = new Platform(xdocERP5Plat, _instance.Resources[0]);
                _instance._erpCloudPlatform = new Platform(xdocERPCloudPlat, _instance.Resources[1]);
                _instance._eDocumentsPlatform = new Platform(xdocEDocumentsPlat, _instance.Resources[2]);

                // Must run after all four platforms exist, since it concatenates their
                // collections; a duplicate id stops loading.
                _instance.CollecAndCheckAllElementsOfPlatforms();

                // Sealing comes last so the steps above can still assign fields and collections.
                _instance.Seal();
            } catch (Exception e) {
                // Any failure during loading is wrapped in this one exception, with the cause kept
                // as InnerException.
                throw new Exception("Error cargando los datos de plataforma, revise los archivos ..Platform.xml", e);
            }
        }


        /// <summary>
        /// Reads the Resource elements first, then lets Platform.BuildPlatform read applications,
        /// modules and operations from the same document.
        /// </summary>
        protected override void BuildPlatform(XDocument xDoc) {
            //*** Resources 
            var resources = xDoc.Descendants("Resource").Select(r => new Resource(r)).ToList();
            this.Resources = new ReadOnlyCollection<Resource>(resources);
            base.BuildPlatform(xDoc);

        }

        private void CollecAndCheckAllElementsOfPlatforms() {

            // The global platform itself comes first in AllPlatforms, followed by the three
            // sub-platforms.
            this.AllPlatforms = new ReadOnlyCollection<Platform>(new[] { this, this.ERP5Platform, this.ERPCloudPlatform, this.EDocumentsPlatform });
            this.AllApplications = new ReadOnlyCollection<Application>(Applications.Concat(this.ERP5Platform.Applications).Concat(this.ERPCloudPlatform.Applications).Concat(this.EDocumentsPlatform.Applications).ToList());
            this.AllModules = new ReadOnlyCollection<Module>(this.Modules.Concat(this.ERP5Platform.Modules).Concat(this.ERPCloudPlatform.Modules).Concat(this.EDocumentsPlatform.Modules).ToList());
            this.AllOperations = new ReadOnlyCollection<Operation>(this.Operations.Concat(this.ERP5Platform.Operations).Concat(this.ERPCloudPlatform.Operations).Concat(this.EDocumentsPlatform.Operations).ToList());

            // Se comprueban los codigos unicos
            if (this.AllApplications.Select(a => a.Id).Distinct().Count() != this.AllApplications.Count) {
                // If the distinct count is below the total, an Id repeats somewhere across the
                // four platforms, for example two modules that both resolve to 1001.
                throw new InvalidDataException("Hay ids de aplicación repetidos");
            }
            if (this.AllModules.Select(m => m.Id).Distinct().Count() != this.AllModules.Count) {
                throw new InvalidDataException("Hay ids de modulos repetidos");
            }
            if (this.AllOperations.Select(o => o.Id).Distinct().Count() != this.AllOperations.Count) {
                throw new InvalidDataException("Hay ids de operaciones repetidos");
            }
        }

        /// <summary>
        /// Seals the resources and the sub-platforms. Then base.Seal seals this platform's own
        /// applications, modules and operations, and finally the object itself.
        /// </summary>
        public override void Seal() {
            foreach (var resource in this.Resources) {
                resource.Seal();
            }
            this.ERP5Platform.Seal();
            this.ERPCloudPlatform.Seal();
            this.EDocumentsPlatform.Seal();

            base.Seal();
        }



        /// <summary>
        /// Rewrites Id attributes in place by prepending the platform number as text. With
        /// platformId 10, application Id "10" becomes "1010", ModuleIds " 01,02 " becomes "1001,
        /// 1002" and Module Id "01" becomes "1001". A missing Id attribute throws
        /// NullReferenceException.
        /// </summary>
        public static void CompleteXElementIds(XDocument xDoc, int platformId) {
            foreach (var xApp in xDoc.Descendants("Application")) {
                var newAppId = platformId.ToString() + xApp.Attribute("Id").Value;
                xApp.Attribute("Id").Value = newAppId;

                if (xApp.Attribute("ModuleIds") != null) {
                    var newModuleIds = xApp.Attribute("ModuleIds").Value.Trim().Split(',').Select(s => platformId.ToString() + s.Trim());
                    xApp.Attribute("ModuleIds").Value = string.Join(", ", newModuleIds);
                }
            }

            // Modules are rewritten before operations, so an operation below a module picks up the
            // module's already-prefixed id.
            foreach (var xMod in xDoc.Descendants("Module")) {
                xMod.Attribute("Id").Value = platformId.ToString() + xMod.Attribute("Id").Value;
            }

            // Descendants yields elements in document order, so a parent operation is rewritten
            // before its children. Under module "1001", operation "01" becomes "100101" and its
            // child "02" becomes "10010102".
            foreach (var xOp in xDoc.Descendants("Operation")) {
                var ancestro = xOp;
                // An operation whose parent is neither a Module nor an Operation keeps its Id
                // unprefixed.
                while (ancestro.Parent.Name == "Operation" || ancestro.Parent.Name == "Module") {
                    xOp.Attribute("Id").Value = ancestro.Parent.Attribute("Id").Value + xOp.Attribute("Id").Value;
                    // The loop stops after one prefix unless the parent's Id begins with a dot.
                    if (!ancestro.Parent.Attribute("Id").Value.StartsWith(".")) {
                        break;
                    }
                    ancestro = xOp.Parent;
                }
            }
        }

        /// <summary>
        /// The body is empty, but calling it makes the runtime run the static constructor first if
        /// it has not yet run, so loading errors surface at this call.
        /// </summary>
        public static void CheckPlatformBuilt() {
        }


        /// <summary>
        /// Searches only the global platform's own Applications, not AllApplications, using a
        /// substring test of the module id's digits against FormattedModuleIds. SingleOrDefault
        /// throws InvalidOperationException when two applications match, and no match throws the
        /// exception below.
        /// </summary>
        public Application GetAppOfModule(int moduleID) {
            var app = this.Applications.Where(a => a.FormattedModuleIds.Contains(moduleID.ToString())).SingleOrDefault();
            if (app == null) {
                throw new Exception(string.Format("No se encontró una aplicación para el módulo con código '{0}'", moduleID));
            }
            return app;
        }

        /// <summary>
        /// Serialización en mento optima mediante los objetos aplicacion y módulo de la plataforma sólo
        /// </summary>
        /// <param name="modulesId"></param>
        /// <returns></returns>
        public List<Application> GetGroupedSpecificModules(IEnumerable<int> modulesId) {

            // Keyed by new, unsealed Application copies, because the catalogue objects are sealed
            // and SetModules on them would throw.
            Dictionary<Application, List<Module>> AppModRelationships = new Dictionary<Application, List<Module>>();
            // Only the global platform's modules are considered. Requested ids with no matching
            // module are skipped, and repeated ids have no effect because the loop iterates
            // modules.
            foreach (var mod in this.Modules.Where(m => modulesId.Contains(m.Id)).ToList()) {
                var app = this.GetAppOfModule(mod.Id);
                // Looked up by Id rather than by reference, because each key is a copy, not the
                // catalogue object returned by GetAppOfModule.
                var foundApp = AppModRelationships.Keys.FirstOrDefault(ap => ap.Id == app.Id);
                if (foundApp == null) {
                    // The copy carries only identity and text; Type, Status and FormattedModuleIds
                    // keep their defaults.
                    foundApp = new Application {
                        Id = app.Id,
                        Name = app.Name,
                        TradeName = app.TradeName,
                        Description = app.Description
                    };
                    AppModRelationships.Add(foundApp, new List<Module>());
                }
                AppModRelationships[foundApp].Add(mod);
            }
            foreach (var itm in AppModRelationships) {
                // Module copies hold only Id, Name and Description, so their Operations collection
                // stays empty.
                var modsList = itm.Value.Select(m => new Module {
                    Id = m.Id,
                    Name = m.Name,
                    Description = m.Description
                }).ToList();

                // This works because the key is unsealed; the catalogue application keeps its own
                // Modules unchanged.
                itm.Key.SetModules(modsList);
            }

            return AppModRelationships.Keys.ToList();
        }

    }
}
