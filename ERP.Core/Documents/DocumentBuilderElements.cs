using ERP.Entities;

namespace ERP.Core
{
    /// <summary>
    /// The state of a document builder in a form that can be serialized and kept as a draft (mobile
    /// sales app): the document with its lines and payments and what the builder loaded for it.
    /// </summary>
    public class DocumentBuilderElements
    {
        public Guid? DocumentTempID { get; set; }
        public DateTime? DocumentTempDate { get; set; }
        public string TipodocID { get; set; }
        public tipodoc Tipodoc { get; set; }
        public documento Documento { get; set; }
        public List<itart> Itarts { get; set; } = new List<itart>();
        public List<itfpago> Itfpagos { get; set; } = new List<itfpago>();
        public bool IsNewDocument { get; set; }
        public string MachineName { get; set; }
        /// <summary>Payment line being entered (see DocumentBuilderBase.CurrentNewItfpago).</summary>
        public itfpago CurrentNewItfpago { get; set; }

        // Sales documents
        public string ListPrecioID { get; set; }
        public tercero Cliente { get; set; }
        public itart CurrentNewItart { get; set; }
        public List<articulobase> ArticulosBaseVariantes { get; set; } = new List<articulobase>();
        /// <summary>Values of the sales settings as loaded (JSON id -> valor).</summary>
        public string SalesCompanySettings { get; set; }
        /// <summary>Values of the inventory settings as loaded (JSON id -> valor).</summary>
        public string InventoryCompanySettings { get; set; }
    }

    /// <summary>Text form of document builders (drafts kept in a cache).</summary>
    public static class DocumentBuilderSerialization
    {
        private static readonly Newtonsoft.Json.JsonSerializerSettings settings = new Newtonsoft.Json.JsonSerializerSettings
        {
            ReferenceLoopHandling = Newtonsoft.Json.ReferenceLoopHandling.Ignore,
            PreserveReferencesHandling = Newtonsoft.Json.PreserveReferencesHandling.Objects,
            NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore,
            MaxDepth = 16,
        };

        public static string SerializeDocumentBuilder(DocumentBuilderElements elements) => Newtonsoft.Json.JsonConvert.SerializeObject(elements, settings);

        public static DocumentBuilderElements DeSerializeDocumentBuilder(string serialized)
        {
            if (string.IsNullOrWhiteSpace(serialized)) throw new ArgumentException("Documento serializado vacío.", nameof(serialized));
            return Newtonsoft.Json.JsonConvert.DeserializeObject<DocumentBuilderElements>(serialized, settings);
        }
    }
}
