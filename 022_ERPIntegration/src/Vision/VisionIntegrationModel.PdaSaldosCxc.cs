using ERP.DAL;
using ERP.DAL.Core;
using ERP.Entities;
using ERP.Integration.Core;
using ERP.Integration.EntitiesTrack;
using Microsoft.VisualBasic;
using FileHelpers;
using Fennetix.Common.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Newtonsoft.Json;
using System.Net.Http;
using ERP.DAL.Repositories;
using Fennetix.Common.Synchronization;
using ERP.Constants;

namespace ERP.Integration.Vision
{
    public partial class VisionIntegrationModel : IntegrationModelBase
    {
        public List<pdasaldoscxcTrack> GetPdasaldoscxc(bool initial_synchronization, int last_sync_version, DateTime? LastDateSync = null)
        {
            string _FileName = PathFile + "CADMAE2.TXT";
            FileHelperEngine<vision_tmpCartera> engine = new FileHelperEngine<vision_tmpCartera>();
            
            var _Carteras = engine.ReadFileAsList(_FileName);
            // Rows are ordered by invoice number so that repeated invoices sit next to each other,
            // which the installment numbering loop below relies on. Only the last ten characters
            // of the number are kept for matching documents, while numexterno keeps the full
            // value. A day past the end of its month is capped at that month's last day. Mora is
            // the number of days from the due date to now, so it is negative for invoices not yet
            // due. Plazo is the number of days from the document date to the due date.
            var _Carteras2 = _Carteras.OrderBy(r => r.numero).Select(r => new pdasaldoscxcTrack()
                {
                    tipo = "FV",
                    numero = r.numero.Right(10),
                    fechadoc = VisionDate(r.fecha),
                    terceroID = r.clienteID,
                    vendedorID = r.vendedorID,
                    vrtotal = r.vrtotal,
                    vrsubtotal = r.vrsubtotal,
                    vriva = r.vriva,
                    fechaven = VisionDate(r.fechaven),
                    cuentaID = "130505001",
                    mora = (int)DateHelper.DateDiff(DateHelper.DateInterval.Day, 
                             VisionDate(r.fechaven), DateTime.Now),
                    plazo = (int)DateHelper.DateDiff(DateHelper.DateInterval.Day, 
                             VisionDate(r.fecha), VisionDate(r.fechaven)),
                    cuota = "0001",
                    numexterno = r.numero
                }
            ).ToList();
            
            string _auxnro = "";
            string _auxcuo = "";

            // Consecutive rows with the same full invoice number get increasing installment
            // numbers. For example, three rows for one invoice become "0001", "0002" and "0003".
            // The first row of each invoice keeps "0001".
            foreach (var _r in _Carteras2)
            {
                if (_auxnro == _r.numexterno)
                {
                    // This builds on the previous row's installment number, so the rows must stay
                    // in the order set above.
                    _r.cuota = (_auxcuo.Val() + 1).ToString().PadLeft(4, '0').PadRight(4, '0');
                }

                _auxnro = _r.numexterno;
                _auxcuo = _r.cuota;
            }

            // The document, customer and device tables are loaded into memory so that the joins
            // below run in memory.
            var docs = base.UOW.DocumentoRepo.GetQuery().Select(doc => new { doc.tipo, doc.numero, doc.id }).ToList();
            var tervs = base.UOW.TerceroRepo.GetQuery().Select(ter => new { ter.id, ter.repvendID, ter.idpadre }).ToList();
            var pdas = base.UOW.pdaRepo.GetQuery().Select(p => p).ToList();

            // Realizo el join de Carteras con Documentos, terceros y Pdas.
            var result = _Carteras2.Join(docs, r => new { r.tipo, r.numero }, doc => new { doc.tipo, doc.numero }, (r, doc) => new { r, doc })
                                   .Join(tervs, a => a.r.vendedorID, terv => terv.repvendID, (a, terv) => new { a, terv })
                                   .Join(pdas, a => a.terv.id, pda => pda.vendedorID, (a, pda) => new pdasaldoscxcTrack
                                   {
                                        cuentaID = a.a.r.cuentaID,
                                        cuota = a.a.r.cuota,
                                        codpda = pda.codigo,
                                        fechadoc = a.a.r.fechadoc,
                                        fechaven = a.a.r.fechaven,
                                        mora = a.a.r.mora,
                                        numero = a.a.r.numero,
                                        tipo = a.a.r.tipo,
                                        plazo = a.a.r.plazo,
                                        saldo = a.a.r.vrtotal,
                                        vriva = a.a.r.vriva,
                                        vrtotal = a.a.r.vrtotal,
                                        vrsubtotal = a.a.r.vrsubtotal,
                                        terceroID = a.a.r.terceroID,
                                        vendedorID = a.terv.id,
                                        sincronizado = false,
                                        action = "INSERT",
                                        docrelaID = a.a.doc.id,
                                    }).ToList();

            return result.ToList();
        }
    }
}
