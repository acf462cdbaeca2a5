/*
 * Application is a sealable platform element read from an XML Application element. It keeps its
 * application type and its ModuleIds list in two forms, formatted and dot-free. Later it receives
 * its resolved Module objects from the owning platform through SetModules.
 */
using Fennetix.Common.Core;
using Fennetix.Common.Core.Extensions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml.Linq;

namespace Fennetix.Licensing.Constants {
    public class Application : PlatformElement {

        public Application() : base() { }
        public Application(XElement element, string parentFormattedId = null) : base(element) {
            // A missing Type attribute throws here, because .Value is read without a null check.
            // Desktop is passed to EnumHelper as the fallback value.
            this.Type = EnumHelper.GetEnumValue<ApplicationType>(element.Attribute("Type").Value, ApplicationType.Desktop);
            this.FormattedModuleIds = element.Attribute("ModuleIds")?.Value ?? string.Empty;
            // Dots are removed so Platform.BuildPlatform can split this list and parse each entry
            // as an int; for example "10.01, 10.02" becomes "1001, 1002".
            this.ModuleIds = this.FormattedModuleIds.Replace(".", "");
        }

        private ReadOnlyCollection<Module> _Modules;
        private string _formattedModuleIds;
        private string _moduleIds;
        private ApplicationType _type;

        public ReadOnlyCollection<Module> Modules {
            get { return this._Modules; }
            set {
                CheckIfSealed();
                this._Modules = value;
            }
        }

        public string FormattedModuleIds {
            get { return this._formattedModuleIds; }
            set {
                CheckIfSealed();
                this._formattedModuleIds = value;
            }
        }

        public string ModuleIds {
            get { return this._moduleIds; }
            set {
                CheckIfSealed();
                this._moduleIds = value;
            }
        }

        public ApplicationType Type {
            get { return this._type; }
            set {
                CheckIfSealed();
                this._type = value;
            }
        }

        /// <summary>
        /// Wraps the list read-only through the Modules setter, so it throws once the application
        /// is sealed.
        /// </summary>
        internal void SetModules(IList<Module> modules) {
            this.Modules = new ReadOnlyCollection<Module>(modules);
        }


    }




}
