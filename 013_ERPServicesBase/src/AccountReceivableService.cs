/*
 * Reads and writes account-receivable balance rows (pdasaldoscxc) as AccountReceivableBalance
 * objects. Reading projects the table straight into the DTO through an AutoMapper configuration
 * built on each call. The batch write first loads lookup lists of known document types, third
 * parties, branches, accounts and documents. A first pass then creates missing document types and
 * documents and saves them, and a second pass links each balance to its document and inserts or
 * updates its row before saving again. Results and errors go into the inherited RequestResponses
 * list instead of being thrown to the caller.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net.Http;
using System.Reflection.Metadata;
using System.Threading.Tasks;
using AutoMapper;
using AutoMapper.QueryableExtensions;
using ERP.Constants;
using ERP.Constants.Others;
using ERP.DAL;
using ERP.DAL.Core;
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Entities.Integration;
using ERP.Integration.Dtos;
using Microsoft.EntityFrameworkCore;
using documento = ERP.Entities.documento;

namespace ERP.Services.Base
{
    public class AccountReceivableService : UserBasedService
    {
        /// <summary>
        /// Each constructor only forwards to the matching base constructor, which supplies UOW, OC
        /// and the response list used below.
        /// </summary>
        public AccountReceivableService(ERPContext OC, int userLicenseID) : base(OC, userLicenseID)
        {
        }
        public AccountReceivableService(int userLicenseID) : base(userLicenseID)
        {
        }
        public AccountReceivableService(HttpRequestMessage request) : base(request) { }
        public async Task<List<AccountReceivableBalance>> GetMobileAccountReceivableBalances()
        {
            // ProjectTo turns the mapping into the query itself, so the columns are selected in
            // SQL instead of whole entities being loaded and then mapped.
            return await new MapperConfiguration(cfg =>
            {
                cfg.CreateMap<pdasaldoscxc, AccountReceivableBalance>().ReverseMap();
            }).CreateMapper().ProjectTo<AccountReceivableBalance>(UOW.pdasaldoscxcRepo.GetQuery()).ToListAsync();
        }
        public async Task<List<RequestResponse>> CreateOrUpdateInBatch(List<AccountReceivableBalance> accountReceivableBalances)
        {
            try
            {
                // One mapper serves both directions needed later: copying a DTO onto an existing
                // entity, and creating a new entity from a DTO.
                var mapper = new MapperConfiguration(cfg => { cfg.CreateMap<AccountReceivableBalance, pdasaldoscxc>().ReverseMap(); }).CreateMapper();
                List<int> entityIds = accountReceivableBalances.Select(x => x.id).ToList();
                // Existing balance rows whose ids match the batch; the second pass uses this list
                // to choose between update and insert.
                List<pdasaldoscxc> pdasaldoscxcs = await UOW.pdasaldoscxcRepo.GetQuery(t => entityIds.Contains(t.id)).ToListAsync();

                // This list is not made distinct, which is harmless because it is only used with
                // Contains.
                List<string> tipodocIds = accountReceivableBalances.Select(t => t.tipo).ToList();
                List<string> tipodocIdsYaExistentes = await UOW.TipoDocRepo.GetQuery(t => tipodocIds.Contains(t.codigo)).Select(t => t.codigo).ToListAsync();

                List<string> terceroIds = accountReceivableBalances.Select(t => t.terceroID).Distinct().ToList();
                List<string> terceroIdsYaExistentes = await UOW.TerceroRepo.GetQuery(t => terceroIds.Contains(t.id)).Select(t => t.id).ToListAsync();

                List<string> sucursalIds = accountReceivableBalances.Select(t => t.sucursalID).Distinct().ToList();
                // Branch ids are checked against the third-party table, so a sucursalID is
                // accepted only when it matches an existing third-party id.
                List<string> sucursalIdsYaExistentes = await UOW.TerceroRepo.GetQuery(t => sucursalIds.Contains(t.id)).Select(t => t.id).ToListAsync();

                List<string> cuentaIds = accountReceivableBalances.Select(t => t.cuentaid).Distinct().ToList();
                List<string> cuentaIdsYaExistentes = await UOW.CuentaRepo.GetQuery(t => cuentaIds.Contains(t.codigo)).Select(t => t.codigo).ToListAsync();

                List<string> vendedorIds = accountReceivableBalances.Select(t => t.vendedorID).Distinct().ToList();
                List<string> vendedorIdsYaExistentes = await UOW.TerceroRepo.GetQuery(t => vendedorIds.Contains(t.id)).Select(t => t.id).ToListAsync();

                List<string> numerosIds = accountReceivableBalances.Select(t => t.numero).Distinct().ToList();

                // Types and numbers are filtered independently, so the result can hold cross
                // pairs; every later match therefore compares both tipo and numero.
                var documentosYaExistentes = await UOW.DocumentoRepo.GetQuery(t => tipodocIds.Contains(t.tipo) && numerosIds.Contains(t.numero))
                    .Select(t => new { t.id, t.tipo, t.numero, t.fecha }).ToListAsync();

                int registrosActualizados = 0;
                int registrosCreados = 0;
                // HashSet.Add returns false for a pair already seen, so if two balances share tipo
                // and numero only the first creates a document, and its date and total are the
                // ones used.
                var documentosNuevos = new HashSet<(string tipo, string numero)>();
                // This separate context is only used for the period check and is disposed when the
                // method finishes.
                using (var OCYA = InjectERPContext())
                {
                    foreach (AccountReceivableBalance accountReceivableBalance in accountReceivableBalances)
                    {
                        // Balances whose account or third party is unknown are skipped without any
                        // message and are not counted in the summary.
                        if (cuentaIdsYaExistentes.Contains(accountReceivableBalance.cuentaid) && terceroIdsYaExistentes.Contains(accountReceivableBalance.terceroID))
                        {
                            // An empty or null branch is allowed; only a non-empty branch must
                            // exist.
                            if(String.IsNullOrEmpty(accountReceivableBalance.sucursalID) || sucursalIdsYaExistentes.Contains(accountReceivableBalance.sucursalID)) {
                                if (!tipodocIdsYaExistentes.Contains(accountReceivableBalance.tipo))
                                {
                                    string clase = ClasesComprobante.FacturaDeVenta.Codigo;
                                    // Unknown types are created only when they start with 'F' (a
                                    // null tipo throws here and is caught below). Other unknown
                                    // types skip the balance, so it gets no new document.
                                    if (!accountReceivableBalance.tipo.StartsWith('F')) continue;
                                    tipodoc nuevoTipodoc = new tipodoc()
                                    {
                                        codigo = accountReceivableBalance.tipo,
                                        nombre = $"Factura de venta {accountReceivableBalance.tipo}",
                                        clasedoc = clase,
                                        consec = 1
                                    };
                                    UOW.TipoDocRepo.Add(nuevoTipodoc);
                                    // For example, with two balances of a new type "FV", the first
                                    // creates the type and the second finds "FV" here and goes
                                    // straight to the document check.
                                    tipodocIdsYaExistentes.Add(nuevoTipodoc.codigo);
                                }
                                if (!documentosYaExistentes.Any(t => t.tipo == accountReceivableBalance.tipo && t.numero == accountReceivableBalance.numero)
                                    && documentosNuevos.Add((accountReceivableBalance.tipo, accountReceivableBalance.numero)))
                                {
                                    documento nuevoDocumento = new documento()
                                    {
                                        tipo = accountReceivableBalance.tipo,
                                        numero = accountReceivableBalance.numero,
                                    };
                                    UOW.DocumentoRepo.Add(nuevoDocumento);
                                    nuevoDocumento.fecha = accountReceivableBalance.fechadoc;
                                    nuevoDocumento.estado = (short)EstadosOperacion.ACTIVA;
                                    nuevoDocumento.terceroID1 = accountReceivableBalance.terceroID;
                                    // These lists have to cover the new document so that the query
                                    // after the first save returns it.
                                    if (!tipodocIds.Contains(accountReceivableBalance.tipo)) tipodocIds.Add(accountReceivableBalance.tipo);
                                    if (!numerosIds.Contains(accountReceivableBalance.numero)) numerosIds.Add(accountReceivableBalance.numero);

                                    // A date with no period aborts the whole batch. The exception
                                    // is reported by the catch block, and nothing from this batch
                                    // has been saved through OC yet.
                                    if (PeriodoRepositoryEF.VerificarExistePeriodo(nuevoDocumento.fecha, OCYA))
                                    {
                                        nuevoDocumento.periodoID = UOW.PeriodosRepo.ObtenerPeriodo(nuevoDocumento.fecha).id;
                                    }
                                    else
                                    {
                                        throw new InvalidOperationException($"No fue posible crear u obtener un periodo contable para la fecha {nuevoDocumento.fecha}");
                                    }

                                    nuevoDocumento.vrtotal = accountReceivableBalance.vrtotal;
                                    string fpagoID = "1";
                                    // Each new document gets exactly one payment line with orden
                                    // 1, carrying the balance's full total, due date and
                                    // installment number.
                                    itfpago itfpago = new itfpago()
                                    {
                                        areadatosID = accountReceivableBalance.areadatosID,
                                        ccostoID = null,
                                        fechaven = accountReceivableBalance.fechaven,
                                        fpagoID = fpagoID,
                                        num = accountReceivableBalance.cuota,
                                        orden = 1,
                                        vrfpago = accountReceivableBalance.vrtotal
                                    };

                                    nuevoDocumento.itfpagos.Add(itfpago);
                                }
                            }
                            

                        }
                    }

                    // The first save stores the new types and documents so that the following
                    // query can read their ids. No transaction in this method joins it with the
                    // second save, so a later failure leaves them stored.
                    OC.SaveChanges();

                    // SingleOrDefault below throws if two stored documents share the same tipo and
                    // numero, and that failure is reported for the whole batch.
                    documentosYaExistentes = await UOW.DocumentoRepo.GetQuery(t => tipodocIds.Contains(t.tipo) && numerosIds.Contains(t.numero))
                        .Select(t => new { t.id, t.tipo, t.numero, t.fecha }).ToListAsync();
                    foreach (AccountReceivableBalance accountReceivableBalance in accountReceivableBalances)
                    {
                        string tipo = accountReceivableBalance.tipo;
                        string numero = accountReceivableBalance.numero;
                        var docRelacion = documentosYaExistentes.SingleOrDefault(t => t.tipo == tipo && t.numero == numero);

                        // The filters from the first pass are applied again, because a balance can
                        // find an existing document even though its account, third party or branch
                        // is unknown.
                        if (docRelacion == null) continue;
                        if (!cuentaIdsYaExistentes.Contains(accountReceivableBalance.cuentaid) || !terceroIdsYaExistentes.Contains(accountReceivableBalance.terceroID)) continue;
                        if (!String.IsNullOrEmpty(accountReceivableBalance.sucursalID) && !sucursalIdsYaExistentes.Contains(accountReceivableBalance.sucursalID)) continue;
                        // The link is set on the DTO before mapping, so the mapped entity carries
                        // the document id.
                        accountReceivableBalance.docrelaID = docRelacion.id;

                        pdasaldoscxc pdasaldoscxc = pdasaldoscxcs.SingleOrDefault(t => t.id == accountReceivableBalance.id);

                        if (pdasaldoscxc != null)
                        {
                            mapper.Map(accountReceivableBalance, pdasaldoscxc);
                            // The marker is set after mapping so that whatever the DTO carries
                            // cannot override what this method did.
                            pdasaldoscxc.action = "UPDATE";
                            registrosActualizados++;
                        }
                        else
                        {
                            pdasaldoscxc = mapper.Map<pdasaldoscxc>(accountReceivableBalance);
                            pdasaldoscxc.action = "INSERT";
                            OC.pdasaldoscxc.Add(pdasaldoscxc);
                            registrosCreados++;
                        }
                    }

                    // The second save stores the balance rows; the success message below is only
                    // added once it succeeds.
                    OC.SaveChanges();
                    // The counts cover only balances that passed every filter, not the size of the
                    // incoming list.
                    AddRequestResponse(new RequestResponse("0", ResponseTypeMessage.Success, $"Terceros actualizados en lote exitosamente. {registrosActualizados} actualizadas, {registrosCreados} creadas"));
                }

            }
            catch (Exception ex)
            {
                // Errors have an empty code, and the inner exception text is appended when there
                // is one.
                AddRequestResponse(new RequestResponse("", ResponseTypeMessage.Error, $"{ex.Message} {ex.InnerException?.Message}"));
            }

            // Returns the base class's accumulated list, which holds either the success message or
            // the error entry added above.
            return RequestResponses;
        }
    }
}
