/*
 * Platform turns one platform XML document into sealable collections. It reads every Application
 * and Module descendant, and keeps the module operation trees both as roots and as one flattened
 * list. It also resolves each application's Module objects. Identity comes either from the
 * document root or from a Resource supplied by GlobalPlatform. Seal seals every contained element
 * before the platform itself.
 */
using Fennetix.Common.Core;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Linq;

namespace Fennetix.Licensing.Constants {
    public class Platform : PlatformElement {

        public readonly XDocument SourceXDocument;
        public Platform() : base() { }

        /// <summary>
        /// Identity is copied from the Resource rather than the document root, and then the
        /// document is parsed.
        /// </summary>
        public Platform(XDocument xDoc, Resource resourceInfo) {
            this.FormattedId = resourceInfo.FormattedId;
            this.Id = resourceInfo.Id;
            this.Name = resourceInfo.Name;
            this.TradeName = resourceInfo.TradeName;
            this.Description = resourceInfo.Description;
            this.Status = resourceInfo.Status;
            this.SourceXDocument = xDoc;
            // BuildPlatform is virtual, so a subclass override runs here, before the subclass's
            // own constructor body.
            this.BuildPlatform(xDoc);
        }

        public Platform(XDocument xDoc) : base(xDoc.Root) {
            this.SourceXDocument = xDoc;
            this.BuildPlatform(xDoc);
        }

        private ReadOnlyCollection<Application> _aplications;
        public ReadOnlyCollection<Application> Applications {
            get { return this._aplications; }
            set {
                CheckIfSealed();
                this._aplications = value;
            }
        }

        private ReadOnlyCollection<Module> _modules;
        public ReadOnlyCollection<Module> Modules {
            get { return this._modules; }
            set {
                CheckIfSealed();
                this._modules = value;
            }
        }
        private ReadOnlyCollection<Operation> _rootOperations;
        public ReadOnlyCollection<Operation> RootOperations {
            get { return this._rootOperations; }
            set {
                CheckIfSealed();
                this._rootOperations = value;
            }
        }

        private ReadOnlyCollection<Operation> _operations;
        public ReadOnlyCollection<Operation> Operations {
            get { return this._operations; }
            set {
                CheckIfSealed();
                this._operations = value;
            }
        }

        protected virtual void BuildPlatform(XDocument xDoc) {
            //*** Aplicaciones 
            var apps = xDoc.Descendants("Application").Select(a => new { app = a, apps = new Application(a) }).Select(a => a.apps).ToList();
            this.Applications = new ReadOnlyCollection<Application>(apps);

            //*** Modulos
            var modules = xDoc.Descendants("Module").Select(m => new Module(m)).ToList();
            this.Modules = new ReadOnlyCollection<Module>(modules);

            // RootOperations holds each module's top-level operations; Operations holds every
            // operation at any depth, with parents before children.
            this.RootOperations = new ReadOnlyCollection<Operation>(Operation.GetRootOperations(this.Modules));
            this.Operations = new ReadOnlyCollection<Operation>(Operation.GetAllOperations(this.Modules));

            // Se crea un lazt module list para proporcionar una referencia cruzada
            foreach (var ap in this.Applications) {
                // Splitting on both comma and space yields empty entries for ", ", and these are
                // dropped, so "1001, 1002" gives 1001 and 1002. A non-numeric entry throws
                // FormatException.
                var modulesIds = ap.ModuleIds.Split(',', ' ').Where(mId => !string.IsNullOrEmpty(mId)).Select(mId => Convert.ToInt32(mId)).ToList();
                // Only modules of this same platform are matched; an id with no module here is
                // left out.
                var appModules = this.Modules.Where(m => modulesIds.Contains(m.Id)).ToList();
                ap.SetModules(appModules);
            }
        }

        public override void Seal() {
            foreach (var app in this.Applications) {
                app.Seal();
            }
            foreach (var module in this.Modules) {
                module.Seal();
            }
            // Operations is the flattened list, so nested operations are sealed too.
            foreach (var op in this.Operations) {
                op.Seal();
            }

            base.Seal();
        }
    }
}
