/*
 * PlatformElement holds the identity shared by catalogue objects: a formatted Id string from XML,
 * the numeric Id derived from it, names, description and status. Each of these is guarded against
 * change once the object is sealed. The file also declares numeric application id enums and the
 * ApplicationType values read by Application.
 */
using Fennetix.Common.Core;
using Fennetix.Common.Core.Extensions;
using System;
using System.Xml.Linq;

namespace Fennetix.Licensing.Constants {
    /// <summary>
    /// Shows name, numeric id and formatted id in the debugger.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("{Name}:  {Id}  ({FormattedId})")]
    public class PlatformElement : SealableObject {
        public PlatformElement() { }
        public PlatformElement(XElement element) {
            // The Id and Name attributes are required; a missing one throws
            // NullReferenceException.
            this.FormattedId = element.Attribute("Id").Value;
            // Dots are stripped before parsing, so "10.01" gives 1001. Non-digits throw
            // FormatException, and values beyond int range throw OverflowException.
            this.Id = Convert.ToInt32(this.FormattedId.Replace(".", ""));
            this.Name = element.Attribute("Name").Value;
            // For an element named EDocuments, reading .Value makes a missing TradeName throw
            // instead of falling back to Name below.
            if (this.Name == "EDocuments") {
                _ = element.Attribute("TradeName").Value;
            }
            this.TradeName = element.Attribute("TradeName")?.Value ?? this.Name;
            this.Description = element.Attribute("Description")?.Value;
            // Enabled is given to EnumHelper as the fallback status.
            this.Status = EnumHelper.GetEnumValue<PlatformElementStatus>(element.Attribute("Status")?.Value, PlatformElementStatus.Enabled);
        }

        private string _formattedId;
        private int _id;
        private string _name;
        private string _tradeName;
        private string _description;
        /// <summary>
        /// Enabled is also the status of elements built without XML.
        /// </summary>
        private PlatformElementStatus _status = PlatformElementStatus.Enabled;

        public string FormattedId {
            get { return this._formattedId; }
            set {
                CheckIfSealed();
                this._formattedId = value;
            }
        }

        public int Id {
            get { return this._id; }
            set {
                CheckIfSealed();
                this._id = value;
            }
        }

        public string Name {
            get { return this._name; }
            set {
                CheckIfSealed();
                this._name = value;
            }
        }

        public string TradeName {
            get { return this._tradeName; }
            set {
                CheckIfSealed();
                this._tradeName = value;
            }
        }

        public string Description {
            get { return this._description; }
            set {
                CheckIfSealed();
                this._description = value;
            }
        }

        public PlatformElementStatus Status {
            get { return this._status; }
            set {
                CheckIfSealed();
                this._status = value;
            }
        }
    }


    /// <summary>
    /// The first two digits of each value match the prefix 10 that GlobalPlatform gives the ERP5
    /// document, as in 1010.
    /// </summary>
    public enum ERP5PlatformApplicationIds {
        ERP = 1010,
        POS = 1020,
        Accounting = 1030,
        PickingWeb = 1040,
        PickingMobile = 1041,
        SalesForceManagement = 1050,
        SalesForceV2B = 1051,
        SalesForceV2BWeb = 1052,
        SalesForceA2B = 1055,
        SalesForceA2BWeb = 1056,
        ServiceManagerManagement = 1080,
        ServiceManager = 1081
    }

    /// <summary>
    /// Begins with 20, the prefix that GlobalPlatform gives the EDocuments document.
    /// </summary>
    public enum EDocumentsPlatformApplicationIds {
        EDocuments = 2010
    }

    /// <summary>
    /// Desktop is first, so it is the enum's default value and the Type of an Application not read
    /// from XML.
    /// </summary>
    public enum ApplicationType {
        Desktop,
        Web,
        App
    }


}
