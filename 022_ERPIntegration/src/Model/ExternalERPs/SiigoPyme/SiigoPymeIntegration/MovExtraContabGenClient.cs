/*
 * Turns stored documents into spreadsheet rows and writes them to an xlsx file. Each item line of
 * a document becomes one MovExtraContabGenTemplate row. ExportarBloqueDocumentos loads each
 * requested document with its related data and passes it to ConvertirPedido. It then writes every
 * collected row to one sheet named "Docs" at the given path and saves through the shared unit of
 * work. ConvertirPedido only changes each tracked document's flow state in memory, so those
 * changes are stored by that final SaveChanges.
 */
using Fennetix.Common.DataIO.Excel;
using ERP.Constants;
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Integration.Dtos.SiigoPyme;
using ERP.Integration.Dtos.SiigoPyme.Templates;
using Microsoft.EntityFrameworkCore;

namespace ERP.Integration.Model.ExternalERPs.SiigoPyme.SiigoPymeIntegration
{
    public class MovExtraContabGenClient
    {
        private readonly UnitOfWorkEF _UoW;
        public MovExtraContabGenClient(UnitOfWorkEF unitOfWorkEF)
        {
            _UoW = unitOfWorkEF;
        }
        public async Task<List<MovExtraContabGenTemplate>> ConvertirPedido(documento doc)
        {
            var list = new List<MovExtraContabGenTemplate>();
            // The query runs only when the foreach enumerates it. Include loads articulo, which
            // supplies the cost center, description, line, group and location for each row.
            var ItemsDoc = _UoW.DC.itart.Where(i => i.documentID == doc.id).Include(a => a.articulo);
            var NIT = "";
            int sucursal = 0;
            // With no parent customer, NIT is terceroID1 and sucursal stays 0. Otherwise NIT comes
            // from the parent, and the branch is the text after the first underscore: "900123_2"
            // gives 2. With no underscore, IndexOf returns -1 and the whole ID is parsed.
            if(doc.tercero.idpadre==null)
            {
                NIT = doc.terceroID1;
            }
            else
            {
                NIT = doc.tercero.idpadre;
                int posicion = doc.terceroID1.IndexOf('_');
                sucursal = Convert.ToInt32(doc.terceroID1.Substring(posicion + 1));
            }

            foreach (var item in ItemsDoc) 
            {
                var MovcontabGenTemplate = new MovExtraContabGenTemplate();
                MovcontabGenTemplate.TipoComprobante = 'Z';
                MovcontabGenTemplate.CodigoComprobante = Convert.ToInt32(doc.tipo);
                MovcontabGenTemplate.Numerocomprobante = Convert.ToInt64(doc.numero);
                MovcontabGenTemplate.AnoDoc = doc.fecha.Year;
                MovcontabGenTemplate.MesDoc = doc.fecha.Month;
                MovcontabGenTemplate.DiaDoc = doc.fecha.Day;
                MovcontabGenTemplate.AnoPactadoEntrega = (!doc.fechaentrega.HasValue) ? doc.fecha.Year : doc.fechaentrega.Value.Year;
                MovcontabGenTemplate.MesPactadoEntrega = (!doc.fechaentrega.HasValue) ? doc.fecha.Month : doc.fechaentrega.Value.Month;
                MovcontabGenTemplate.DiaPactadoEntrega = (!doc.fechaentrega.HasValue) ? doc.fecha.Day : doc.fechaentrega.Value.Day;
                MovcontabGenTemplate.VendedorID = Convert.ToInt32(doc.vendedorID);
                MovcontabGenTemplate.CiudadID = (doc.tercero.ciudadID == null) ? 0 : Convert.ToInt32(doc.tercero.ciudadID);
                // The list is created per call, so Secuencia counts 1, 2, 3… within this document
                // only.
                MovcontabGenTemplate.Secuencia = list.Count + 1;
                // The article cost center defaults to 1 when missing, while the document-type cost
                // center defaults to 0.
                MovcontabGenTemplate.CCostoID = (item.articulo.ccostoID == null) ? 1 : Convert.ToInt32(item.articulo.ccostoID);
                MovcontabGenTemplate.SubCCostoID = (doc.tipodoc.ccostoID == null) ? 0 : Convert.ToInt32(doc.tipodoc.ccostoID);
                MovcontabGenTemplate.NIT = Convert.ToInt64(NIT);
                MovcontabGenTemplate.Sucursal = sucursal;
                MovcontabGenTemplate.Descripcion = item.articulo.detalle;
                // Uses the first payment form's detail, or null when the document has none.
                MovcontabGenTemplate.FPago = doc.itfpagos.FirstOrDefault()?.fpago.detalle;
                MovcontabGenTemplate.LineaID = Convert.ToInt32(item.articulo.lineaID);
                // Keeps only the last 4 characters of grupoID ("0010203" becomes "0203", then 203)
                // and the last 6 of articuloID. A shorter string makes Substring throw.
                MovcontabGenTemplate.GrupoID = Convert.ToInt32(item.articulo.grupoID.Substring(item.articulo.grupoID.Length-4));
                MovcontabGenTemplate.ArticuloID = Convert.ToInt32(item.articuloID.Substring(item.articuloID.Length - 6));
                // Prefers cantidadoriginal. If both quantities are null, reading Value throws.
                MovcontabGenTemplate.Cantidad = (!item.cantidadoriginal.HasValue) ? item.cantidad.Value : item.cantidadoriginal.Value;
                // A stored total of 0 is recomputed as vrunit times Cantidad, for example 2.5 × 4
                // = 10.
                MovcontabGenTemplate.ValorSecuencia = (item.vrtotal == 0) ? item.vrunit * MovcontabGenTemplate.Cantidad : item.vrtotal;
                MovcontabGenTemplate.BodegaID = Convert.ToInt32(item.bodegaID);
                MovcontabGenTemplate.UbicacionID = (item.articulo.ubica == null) ? 0 : Convert.ToInt32(item.articulo.ubica);
                MovcontabGenTemplate.CantidadFactorConversion = (decimal)item.factorpres;
                // The delivered quantity is the current cantidad, or 0 when it is null.
                MovcontabGenTemplate.CantidadEntregada = item.cantidad.GetValueOrDefault();
                MovcontabGenTemplate.ValorCantidadEntregada = item.vrtotal;
                MovcontabGenTemplate.Comentario = doc.observac;
                list.Add(MovcontabGenTemplate);
            }
            // Only marks the tracked entity. Nothing is saved here.
            doc.estadofludoc = EstadosFludoc.EnviadoAERPExterno.Codigo;
            return list;
        }
        
        public async Task ExportarBloqueDocumentos(List<int> documentIds, string ruta)
        {
            try
            {
                var movContabGenTemplates = new List<MovExtraContabGenTemplate>();

                // Rows are appended in the order the IDs are given.
                foreach (var documentId in documentIds)
                {
                    // ConvertirPedido reads tipodoc, tercero and itfpagos.fpago from the document,
                    // so they are loaded eagerly here.
                    var doc = _UoW.DC.documento
                        .Include(d => d.tipodoc)
                        .Include(d => d.tercero) // ConvertirPedido reads the customer (loaded lazily before EF Core)
                        .Include(d => d.itfpagos).ThenInclude(i => i.fpago)
                        .FirstOrDefault(d => d.id == documentId);

                    var list = await ConvertirPedido(doc);

                    movContabGenTemplates.AddRange(list);

                }

                // FileMode.Create replaces any existing file at ruta.
                using (var fs = new FileStream(ruta, FileMode.Create))
                {
                    using (var excelFileManager = new ExcelFileManager(fs, "Docs", ExcelVersion.Xlsx2007))
                    {
                        excelFileManager.BeginWrite();
                        // All rows are written in one call after BeginWrite.
                        excelFileManager.EndWrite(movContabGenTemplates, null);

                    }
                }
                // Runs only after every conversion and the file write have finished. An exception
                // before this point leaves the documents' new state unsaved.
                _UoW.DC.SaveChanges();

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
