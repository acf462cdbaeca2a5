/*
 * Reads stored documents and returns them as ERP.Entities.Integration.documento copies with an
 * estadodocumento object describing their status. The two list overloads load only documents whose
 * type's clasedoc is the Pedido class code. They clone those documents with CloneTo and look up
 * each status in the EstadoDocumento dictionary from ConstantsHelper. The two single-document
 * overloads load one row, by type and number or by id, and build the status from the enum name.
 */
using ERP.Constants;
using ERP.DAL.Core;
using ERP.Entities;
using ERP.Entities.Integration;

using System.Net.Http;

using Fennetix.Common.Serialization;

using Microsoft.EntityFrameworkCore;

namespace ERP.Services.Base
{
    public class DocumentoService : UserBasedService
    {
        public DocumentoService(ERPContext OC, int userLicenseID) : base(OC, userLicenseID)
        {
        }

        public DocumentoService(int userLicenseID) : base(userLicenseID)
        {
        }

        public DocumentoService(HttpRequestMessage request) : base(request)
        {
        }

        public IEnumerable<ERP.Entities.Integration.documento> GetDocumentos()
        {
            // ToList runs the query before CloneTo, so cloning works on the loaded entities rather
            // than on the database query.
            IEnumerable<ERP.Entities.Integration.documento> doc = OC.documento.Where(f => f.tipodoc.clasedoc == ClasesComprobante.Pedido.Codigo).ToList().CloneTo<ERP.Entities.Integration.documento>().ToList();
            // enu is a lazy Select, so each SingleOrDefault in the loop re-enumerates the
            // dictionary and builds new EstadoDocumento objects. A status with no dictionary entry
            // leaves estadodocumento null.
            IEnumerable<ERP.Entities.Integration.EstadoDocumento> enu = ConstantsHelper.GetDiccionario<ERP.Constants.EstadoDocumento>().ToList().Select(r => new ERP.Entities.Integration.EstadoDocumento
            {
                id = (short)r.Key,
                nombre = r.Value
            });
            // The loop assigns a member of each iteration variable, so the items are reference
            // objects. Setting estadodocumento here therefore changes the items returned in doc.
            foreach (ERP.Entities.Integration.documento doc_ in doc.ToList())
            {
                ERP.Entities.Integration.EstadoDocumento estadodocumento = enu.SingleOrDefault(f => f.id == doc_.estado);
                doc_.estadodocumento = estadodocumento;
            }

            return doc;
        }

        public IEnumerable<ERP.Entities.Integration.documento> GetDocumentos(DateTime fecha)
        {
            // fecha is matched with ==, so the time part must match too: a midnight fecha does not
            // find a stored value that carries a time of day.
            IEnumerable<ERP.Entities.Integration.documento> doc = OC.documento.Where(f => f.tipodoc.clasedoc == ClasesComprobante.Pedido.Codigo && f.fecha == fecha).ToList().CloneTo<ERP.Entities.Integration.documento>().ToList();
            IEnumerable<ERP.Entities.Integration.EstadoDocumento> enu = ConstantsHelper.GetDiccionario<ERP.Constants.EstadoDocumento>().ToList().Select(r => new ERP.Entities.Integration.EstadoDocumento
            {
                id = (short)r.Key,
                nombre = r.Value
            });
            foreach (ERP.Entities.Integration.documento doc_ in doc.ToList())
            {
                ERP.Entities.Integration.EstadoDocumento estadodocumento = enu.SingleOrDefault(f => f.id == doc_.estado);
                doc_.estadodocumento = estadodocumento;
            }

            return doc;
        }

        public ERP.Entities.Integration.documento GetDocumentos(string tipo, string numero)
        {
            // Applies the same zero padding as the stored numbers, so "45" becomes "0000000045". A
            // null numero throws here.
            numero = numero.PadLeft(10, '0');
            // First throws InvalidOperationException when no document matches, instead of
            // returning null.
            ERP.Entities.documento doc = OC.documento.Where(a => a.tipo == tipo && a.numero == numero).First();
            // nombre is the enum member name from Enum.GetName, not the dictionary text used by
            // the list overloads. It is null when estado has no matching member.
            string estado = Enum.GetName(typeof(ERP.Constants.EstadoDocumento), doc.estado);
            ERP.Entities.Integration.documento doc_ = Fennetix.Common.Serialization.CloneHelper.CloneTo<ERP.Entities.Integration.documento>(doc);
            ERP.Entities.Integration.EstadoDocumento estadodocumento = new ERP.Entities.Integration.EstadoDocumento()
            {
                id = doc.estado,
                nombre = estado
            };
            doc_.estadodocumento = estadodocumento;
            return doc_;
        }

        public ERP.Entities.Integration.documento GetDocumentos(int id)
        {
            // Works like the type-and-number overload but looks the document up by primary key; an
            // unknown id throws from First.
            ERP.Entities.documento doc = OC.documento.Where(a => a.id == id).First();
            string estado = Enum.GetName(typeof(ERP.Constants.EstadoDocumento), doc.estado);
            ERP.Entities.Integration.documento doc_ = Fennetix.Common.Serialization.CloneHelper.CloneTo<ERP.Entities.Integration.documento>(doc);
            ERP.Entities.Integration.EstadoDocumento estadodocumento = new ERP.Entities.Integration.EstadoDocumento()
            {
                id = doc.estado,
                nombre = estado
            };
            doc_.estadodocumento = estadodocumento;
            return doc_;
        }
    }


}
