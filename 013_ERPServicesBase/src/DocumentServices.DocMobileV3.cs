/*
 * Turns documents sent by mobile devices into stored ERP documents, and serves documents, order
 * histories and status changes back to those devices. CreateDocumentFromDocMobileV3 copies the
 * device header onto a new documento, or onto a reused one for special devices. It numbers the
 * document, prices its lines and saves everything inside one transaction scope. Only after that
 * scope ends does it run the document type's process through ProcessDocument, which rereads the
 * result. The service's shared context OC and its unit of work UOW carry the entities across these
 * steps, while reads toward devices go through the mapper from GetDocumentoADocumentoMovilMapperV2
 * and are then completed by hand.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Transactions;
using ERP.Entities;
using ERP.Core.Exceptions;
using ERP.DAL.Core;
using ERP.Entities.Results;

using ERP.Core;
using ERP.DAL.Repositories;
using ERP.Entities.DTO;

using Pritetra.WelneDor;
using ERP.Entities.Results.Document;
using ERP.Constants;
using ERP.Core.Extensions;
using AutoMapper;
using Microsoft.EntityFrameworkCore;

namespace ERP.Services.Base
{
    public partial class DocumentServices : UserBasedService
    {
        /// <summary>
        /// Builds a fresh AutoMapper configuration on every call, mapping stored entities to the
        /// device model. Ignored destination members stay unset: revisado, tipodoc, each line's
        /// articulo and presentacion, and each payment's fpago and bancotransacbancaria.
        /// GetDocumentById fills tipodoc, articulo and fpago itself after mapping. The
        /// DoNotValidate calls exclude the tax and navigation source members from configuration
        /// validation.
        /// </summary>
        public IMapper GetDocumentoADocumentoMovilMapperV2()
        {
            MapperConfiguration mapperConfiguration = new MapperConfiguration(cfg =>
            {
                cfg.CreateMap<documento, ERP.Entities.Mobile.documento>()
                    .ForMember(dest => dest.revisado, b => b.Ignore())
                    // The table keeps the agent's id; the device's document carries the agent as a third party.
                    .ForMember(dest => dest.agente, m => m.MapFrom(src => src.agente == null ? null : new ERP.Entities.Mobile.tercero { id = src.agente }))
                    .ForMember(dest => dest.itarts, m => m.MapFrom(src => src.itarts))
                    .ForMember(dest => dest.itfpagos, m => m.MapFrom(src => src.itfpagos))
                    .ForMember(dest => dest.itcontabs, m => m.MapFrom(src => src.itcontabs))
                    .ForSourceMember(src => src.tarica, b => b.DoNotValidate())
                    .ForSourceMember(src => src.tareteiva, b => b.DoNotValidate())
                    .ForSourceMember(src => src.taretecree, b => b.DoNotValidate())
                    .ForSourceMember(src => src.tarete, b => b.DoNotValidate())
                    .ForMember(dest => dest.tipodoc, b => b.Ignore());

                cfg.CreateMap<itart, Entities.Mobile.itart>()
                    .ForMember(dest => dest.articulo, b => b.Ignore())
                    .ForMember(dest => dest.presentacion, b => b.Ignore());

                cfg.CreateMap<itfpago, Entities.Mobile.itfpago>()
                    .ForMember(dest => dest.fpago, b => b.Ignore())
                    .ForMember(dest => dest.bancotransacbancaria, b => b.Ignore());

                cfg.CreateMap<itcontab, Entities.Mobile.itcontab>()
                    .ForSourceMember(src => src.documento, b => b.DoNotValidate())
                    .ForSourceMember(src => src.tercero, b => b.DoNotValidate());

                // This cheque map goes from stored cheque to stored cheque, and its bank reference
                // is not copied.
                cfg.CreateMap<cheque, ERP.Entities.cheque>()
                    .ForMember(dest => dest.banco, b => b.Ignore());

            });
            return mapperConfiguration.CreateMapper();
        }

        /// <summary>
        /// Creates or refreshes a stored document from a device document and then runs its
        /// processes. All database writes happen in one TransactionScope that ends with
        /// scope.Complete, and process execution runs only after that block is left. Returns the
        /// document as reread by ProcessDocument. docMobile.itarts must hold at least one line,
        /// because First() is called on it.
        /// </summary>
        public async Task<documento> CreateDocumentFromDocMobileV3(ERP.Entities.Mobile.documento docMobile)
        {
            // Besides the entity-to-device maps, this configuration maps device cheques and device
            // lines back to entities. The device-to-entity itart map ignores articulo, so a mapped
            // line refers to its article only through articuloID.
            MapperConfiguration mapperConfiguration = new MapperConfiguration(cfg =>
            {
                cfg.CreateMap<documento, ERP.Entities.Mobile.documento>()
                    .ForMember(dest => dest.revisado, b => b.Ignore())
                    .ForMember(dest => dest.itarts, m => m.MapFrom(src => src.itarts))
                    .ForMember(dest => dest.itfpagos, m => m.MapFrom(src => src.itfpagos))
                    .ForMember(dest => dest.itcontabs, m => m.MapFrom(src => src.itcontabs))
                    .ForSourceMember(src => src.tarica, b => b.DoNotValidate())
                    .ForSourceMember(src => src.tareteiva, b => b.DoNotValidate())
                    .ForSourceMember(src => src.taretecree, b => b.DoNotValidate())
                    .ForSourceMember(src => src.tarete, b => b.DoNotValidate())
                    .ForMember(dest => dest.tipodoc, b => b.Ignore());

                cfg.CreateMap<itart, Entities.Mobile.itart>()
                    .ForMember(dest => dest.articulo, b => b.Ignore())
                    .ForMember(dest => dest.presentacion, b => b.Ignore());

                cfg.CreateMap<itfpago, Entities.Mobile.itfpago>()
                    .ForMember(dest => dest.fpago, b => b.Ignore())
                    .ForMember(dest => dest.bancotransacbancaria, b => b.Ignore());

                cfg.CreateMap<itcontab, Entities.Mobile.itcontab>()
                    .ForSourceMember(src => src.documento, b => b.DoNotValidate())
                    .ForSourceMember(src => src.tercero, b => b.DoNotValidate());

                cfg.CreateMap<ERP.Entities.Mobile.cheque, ERP.Entities.cheque>()
                    .ForMember(dest => dest.banco, b => b.Ignore());

                cfg.CreateMap<Entities.Mobile.itart, itart>()
                    .ForMember(dest => dest.articulo, b => b.Ignore());

            });
            IMapper mapper = mapperConfiguration.CreateMapper();
            documento documento;
            TipoDocExtensions config;
            // Uses ReadCommitted isolation. The cheque save, the line inserts and the header save
            // made through OC inside this block commit together or not at all.
            using (TransactionScope scope = new TransactionScope(TransactionScopeOption.Required, new TransactionOptions() { IsolationLevel = System.Transactions.IsolationLevel.ReadCommitted, Timeout = new TimeSpan(0, 0, 0, 0) }))
            {



                // An existing document with the device's id is loaded together with its tipodoc.
                // Whether that entity is actually reused is decided by usesequence further down.
                documento = OC.documento.Include(d => d.tipodoc).FirstOrDefault(d => d.id == docMobile.id);
                bool exist = false;

                if (documento != null)
                {
                    // For an existing document, the numbering object is built from its stored
                    // tipodoc.
                    config = new TipoDocExtensions(documento.tipodoc, exist)
                    {
                        consecObj = new ERP.Entities.Extended.tipodocExtended(documento.tipodoc, this.OC)
                    };
                    exist = true;
                }
                else
                {
                    // For a new document, the type is found by the code the device sent, so
                    // docMobile.tipodoc must not be null here.
                    tipodoc _tipodoc = OC.tipodoc.FirstOrDefault(t => t.codigo == docMobile.tipodoc.codigo);
                    config = new TipoDocExtensions(_tipodoc, exist)
                    {
                        consecObj = new ERP.Entities.Extended.tipodocExtended(_tipodoc, this.OC)
                    };
                }

                bool usesequence = false;
                // The service's own unit of work on OC: disposing a new one here would dispose OC,
                // which the processes below still use.
                UnitOfWorkEF uow = this.UOW;
                {
                    // The device is matched by either of its serials. Only a flag of
                    // movil_especial == true switches to usesequence mode; a null flag counts as
                    // false.
                    var movil = OC.movil.FirstOrDefault(m => m.serial1 == docMobile.movil.serial1 || m.serial2 == docMobile.movil.serial2);
                    if (movil != null && movil.movil_especial != null && movil.movil_especial.Value == true)
                        usesequence = true;
                    // Outside usesequence mode every call builds a fresh entity and drops the
                    // loaded one. The new entity gets no id from docMobile, so it is added as a
                    // new row.
                    if (!usesequence)
                        documento = new Entities.documento();

                    documento.prefijo = docMobile.prefijo;
                    documento.fecha = docMobile.fecha;
                    documento.forzarNumeracion = docMobile.forzarNumeracion;
                    //mantener la fecha enviada si el tado es diferente a pendiente, de esa forma se conserva la fecha de disponibilidad
                    if ((int)WorkFlowHelper.GetEquivalentStateForTheOldState(documento.estadofludoc) == (int)EstadoTipoFlujo.Pendiente)
                    {
                        var fechaAgregadaDocMobile = docMobile.fechaent;
                        documento.phora = OC.GetDate();
                        documento.fechaent = fechaAgregadaDocMobile;
                        documento.prioridad = docMobile.prioridad;
                        documento.fecentreal = fechaAgregadaDocMobile;
                    }
                    documento.fecsist = OC.GetDate();
                    documento.vendedorID = docMobile.vendedorID;
                    documento.terceroID = docMobile.terceroID;
                    documento.areaID = docMobile.areaID;

                    documento.tipodocID = docMobile.tipodocID;
                    documento.reftipodoc1 = docMobile.reftipodoc1 ?? null;
                    documento.reftipodoc2 = docMobile.reftipodoc2 ?? null;
                    documento.reftipodoc3 = docMobile.reftipodoc3 ?? null;
                    documento.reftipodoc4 = docMobile.reftipodoc4 ?? null;
                    documento.reftipodoc5 = docMobile.reftipodoc5 ?? null;
                    documento.refnumero1 = docMobile.refnumero1 ?? null;
                    documento.refnumero2 = docMobile.refnumero2 ?? null;
                    documento.refnumero3 = docMobile.refnumero3 ?? null;
                    documento.refnumero4 = docMobile.refnumero4 ?? null;
                    documento.refnumero5 = docMobile.refnumero5 ?? null;
                    documento.refseccion = docMobile.refseccion ?? null;
                    documento.refordenpref = docMobile.refordenpref ?? null;
                    documento.listprecioID = docMobile.listprecioID;
                    documento.observac = docMobile.observac;
                    documento.observacfac = docMobile.observacfac;
                    documento.descuento1 = docMobile.descuento1;
                    documento.descuento2 = docMobile.descuento2;
                    documento.descuento3 = docMobile.descuento3;
                    documento.descuento4 = docMobile.descuento4;
                    documento.descuentofac = docMobile.descuentofac;
                    documento.valorflete = docMobile.valorflete;

                    documento.estadofludoc = docMobile.estadofludoc;

                    // A device state that maps to anything other than Pendiente triggers a
                    // workflow transition, recorded under the current user with the device's
                    // observation. A Pendiente state is only stored.
                    if ((int)WorkFlowHelper.GetEquivalentStateForTheOldState(documento.estadofludoc) != (int)EstadoTipoFlujo.Pendiente)
                        WorkFlowHelper.ChangeStatusDocument(this.OC, documento, WorkFlowHelper.GetEquivalentStateForTheOldState(documento.estadofludoc), this.OC.CurrentUser, docMobile.observac, null);

                    // The name is read straight off GetUserById, so the device's usuariofludocid
                    // must match an existing user.
                    documento.usuariofludocnombre = OC.GetUserById(docMobile.usuariofludocid.ToString()).nombre;
                    documento.usuariofludocid = docMobile.usuariofludocid;
                    documento.fechaestado = OC.GetDate();
                    // A document left in the Error process state is put back to PendienteProceso,
                    // so it is marked pending for processing again.
                    if (documento.estadoproceso == (int)EstadoProceso.Error)
                        documento.estadoproceso = (int)EstadoProceso.PendienteProceso;
                    documento.pendiente = docMobile.pendiente;
                    documento.tiporeferido = docMobile.tiporeferido;
                    documento.ccostoID = docMobile.ccostoID;
                    documento.meta = docMobile.meta;
                    documento.subzona = docMobile.subzona;
                    documento.areadatosID = docMobile.areadatos;
                    documento.refordencom = docMobile.refordencom;
                    documento.viapago = docMobile.viapago;
                    documento.calculan = docMobile.calculan;
                    documento.lugarentrega = docMobile.lugarentrega;
                    // In special-device mode, PeekNextConsec reads the next number and Save stores
                    // the advance for the prefix. Otherwise GetNextConsec supplies it, and a
                    // missing forzarNumeracion defaults to false. Either way, DBConsecutivo then
                    // derives the stored consecutivo from the prefix and that flag.
                    if (usesequence)
                    {
                        documento.pseudoconsec = config.consecObj.PeekNextConsec(documento.prefijo);
                        config.consecObj.Save(documento.prefijo);
                    }
                    else
                    {
                        documento.pseudoconsec = config.consecObj.GetNextConsec(documento.prefijo);
                        if (documento.forzarNumeracion == null)
                            documento.forzarNumeracion = false;
                    }
                    documento.consecutivo = config.consecObj.DBConsecutivo(documento.prefijo, documento.forzarNumeracion ?? false);
                    documento.fpagoID = docMobile.fpagoID;
                    documento.plazoxmedref = docMobile.plazoxmedref;
                    documento.plazoind = docMobile.plazoind;
                    documento.fechaordencom = docMobile.fechaordencom;
                    documento.anulable = docMobile.anulable;
                    documento.plazoadd = docMobile.plazoadd;
                    documento.consignacion = docMobile.consignacion;
                    // Year and month of generation come from the device document's fecha.
                    documento.añogen = docMobile.fecha.Year;
                    documento.mesgen = docMobile.fecha.Month;
                    documento.plazomed = docMobile.plazomed;
                    documento.fechavence = docMobile.fechavence;
                    documento.sucursal = docMobile.sucursal;
                    // Every document saved here starts with these print fields and the "Mobile"
                    // origin tag, and dispositivoLlave records the device's second serial.
                    documento.fechaimp = DateTime.MaxValue;
                    documento.nroimpre = 0;
                    documento.sistemaorigen = "Mobile";
                    documento.dispositivoLlave = docMobile.movil.serial2;
                    // placa and tercero1 are resolved to tracked entities by key. An unknown key
                    // leaves the reference null.
                    if (docMobile.placa != null)
                        documento.placa = OC.placa.FirstOrDefault(x => x.placa1 == docMobile.placa.placa1);
                    if (docMobile.tercero1 != null)
                        documento.tercero1 = OC.tercero.FirstOrDefault(x => x.id == docMobile.tercero1.id);
                    if (docMobile.cheque != null)
                    {
                        var chequeDB = mapper.Map<ERP.Entities.cheque>(docMobile.cheque);
                        // A cheque id is drawn from the branch sequence only for special devices
                        // and only when the device sent no id: the highest cheque id of the branch
                        // plus one. Branch falls back from the document's sucursal to the cheque's
                        // sucursal to 1.
                        if (usesequence && docMobile.cheque.id == 0)
                        {
                            var sucursalCheque = docMobile.sucursal ?? docMobile.cheque.sucursal ?? "1";
                            // Worked example: if branch "2" holds cheques with ids 5 and 9, the
                            // new cheque gets 10; a branch with no cheques starts at 1. The id is
                            // also written back onto the device's cheque.
                            chequeDB.id = docMobile.cheque.id = (OC.cheque.Where(c => c.sucursal == sucursalCheque).Max(c => (int?)c.id) ?? 0) + 1;
                            OC.cheque.Add(chequeDB);
                        }
                        documento.cheque = chequeDB;
                        // The cheque's branch is then set to the document's sucursal, which can be
                        // null even where the id sequence above fell back to another branch.
                        documento.cheque.sucursal = documento.sucursal;
                        OC.cheque.Add(documento.cheque);
                        // This save runs before the document is saved so that the cheque already
                        // has its id when chequeid is copied from it.
                        OC.SaveChanges();
                        documento.chequeid = documento.cheque.id;
                        documento.valorcheque = docMobile.cheque.valor;
                    }
                    documento.sucursalref1 = docMobile.sucursalref1;
                    documento.sucursalref2 = docMobile.sucursalref2;
                    // Only the id is kept, and only when that tercero exists; otherwise agente
                    // becomes null.
                    if (docMobile.agente != null)
                        documento.agente = OC.tercero.FirstOrDefault(x => x.id == docMobile.agente.id)?.id;
                    // Text location fields are stored as empty strings, never null. City and
                    // country are looked up by the code the device sent.
                    documento.ciudad = OC.ciudad.FirstOrDefault(x => x.codigo == docMobile.ciudad);
                    documento.direccion = docMobile.direccion ?? "";
                    documento.lattitud = docMobile.lattitud;
                    documento.longitud = docMobile.longitud;
                    documento.pais = OC.pais.FirstOrDefault(x => x.codigo == docMobile.pais);
                    documento.depto = docMobile.depto ?? "";
                    documento.poblado = docMobile.poblado ?? "";
                    documento.poblado2 = docMobile.poblado2 ?? "";

                    // fechaent is replaced by the current local time when its text under the
                    // current culture equals this literal.
                    if (documento.fechaent.ToString() == "01/01/9999 00:00:00")
                        documento.fechaent = DateTime.Now;
                    if (docMobile.planentrega != null)
                    {
                        // The device's own planentrega object is attached. Its original delivery
                        // is copied from entrega, and it points back to this document through
                        // documentoreferenciaini.
                        documento.planentrega = docMobile.planentrega;
                        documento.planentrega.entregaoriginal = docMobile.planentrega.entrega;

                        docMobile.planentrega.documentoreferenciaini = documento;
                        // When detalle is missing it becomes the sum of the line quantities as
                        // text; quantities 2 and 3 give "5".
                        if (docMobile.planentrega.detalle is null)
                        {
                            docMobile.planentrega.detalle = docMobile.itarts.Sum(x=>x.cantidad).ToString();
                        }
                        // The new alca key is the current maximum plus one; on an empty table it
                        // is 1.
                        documento.planentrega.alca_id = (OC.alca.Max(x => (int?)x.Key) ?? 0) + 1;
                        OC.alca.Add(docMobile.planentrega);
                    }


                    #region Gestion Mobile
                    ("Gestion Mobile incialización").WriteLine();

                    var itFisicPrecBD = OC.GetTable<itfis_precio>().Include(x => x.fisico);
                    var precDB = OC.GetTable<precio>();

                    // The first line drives the warehouse for the whole document. Its article must
                    // exist, since First throws otherwise.
                    var itart1 = docMobile.itarts.First();
                    var articulo1 = OC.articulo.First(x => x.id == itart1.articuloID);

                    // Each device line is mapped to a new itart entity. Every line, and the
                    // header, then get itart1.bodegaID, or config.bodegaID when that is null.
                    foreach (itart itartDB in docMobile.itarts.Select(x => mapper.Map<itart>(x)).ToList())
                    {
                        itartDB.bodegaID = documento.bodegaID = itart1.bodegaID ?? config.bodegaID;

                        // Clearing these navigations keeps the save from inserting anything
                        // attached to them.
                        itartDB.itfacturares = null;
                        itartDB.itfacdes = null;

                        itartDB.fechsist = this.OC.GetDate();

                        // Prices are looked up in this order: first the row for the line's
                        // warehouse, article and the document's price list; then the same
                        // warehouse and article with no price list; then the precio fallback. Each
                        // lookup loads the whole itfis_precio table with its fisico and filters it
                        // in memory.
                        itfis_precio itfis_precioBD = itFisicPrecBD.ToList().FirstOrDefault(x => x.fisico.bodegaID == itartDB.bodegaID && x.fisico.articuloID == itartDB.articuloID && x.listprecioID == documento.listprecioID);

                        if (itfis_precioBD == null)
                        {
                            itfis_precioBD = itFisicPrecBD.ToList().FirstOrDefault(x => x.fisico.bodegaID == itartDB.bodegaID && x.fisico.articuloID == itartDB.articuloID && x.listprecioID == null);
                            if (itfis_precioBD == null)
                            {
                                // The nested condition holds only when listprecioprincID equals
                                // the row's own listprecioID. The fallback therefore takes the
                                // first price of the document's list that is its own principal
                                // list. If there is none, KeyNotFoundException leaves the scope
                                // uncommitted.
                                precio precioitemDB = precDB.ToList().FirstOrDefault(x => x.listprecioID == documento.listprecioID && precDB.ToList().Where(xx => xx.listprecioID == x.listprecioID).Select(xx => xx.listprecioID).Contains(x.listprecioprincID));
                                if (precioitemDB == null)
                                {
                                    throw new KeyNotFoundException("Error al calcular el IVA.1");
                                }
                                else
                                {
                                    // first_or_new supplies the warehouse price record whose
                                    // ivaprecio feeds the VAT calculation, so ivaprecio must have
                                    // a value. The base amount is valormiva, or 0 when it is null.
                                    itfis_precio fisprecioDB = itfis_precio.first_or_new(itartDB.bodegaID??config.bodegaID, itartDB.articuloID, precioitemDB.listprecioID, OC);
                                    itartDB.imp_carteraiva = CalculoIVA.calcIva(precioitemDB.valormiva ?? 0, itartDB.noiva ? 1 : 0, new ValorAIVA(fisprecioDB.ivaprecio.Value), new ValorAIVA(itartDB.iva ?? 0));
                                    ("Gestion Mobile precio cartera 1.2").WriteLine();
                                }
                            }
                            else
                            {
                                // Both itfis_precio branches compute imp_carteraiva the same way.
                                // They use precioprinc, the noiva flag as 1 or 0, the record's
                                // ivaprecio and the line's iva, taking 0 when iva is null.
                                itartDB.imp_carteraiva = CalculoIVA.calcIva((double)itfis_precioBD.precioprinc, itartDB.noiva ? 1 : 0, new ValorAIVA(itfis_precioBD.ivaprecio.Value), new ValorAIVA(itartDB.iva ?? 0));
                                ("Gestion Mobile precio cartera 1.3").WriteLine();
                            }
                        }
                        else
                        {
                            itartDB.imp_carteraiva = CalculoIVA.calcIva((double)itfis_precioBD.precioprinc, itartDB.noiva ? 1 : 0, new ValorAIVA(itfis_precioBD.ivaprecio.Value), new ValorAIVA(itartDB.iva ?? 0));
                            ("Gestion Mobile precio cartera 2").WriteLine();
                        }
                        // The line points at the header and sits in its collection, so a single
                        // save writes both.
                        itartDB.documento = documento;
                        documento.itarts.Add(itartDB);
                        ("Gestion Mobile carte 8.1").WriteLine();
                    }
                    #endregion
                    // A new document is added only here, after its lines point at it through
                    // itartDB.documento, so one save inserts the header and the lines together.
                    // A reused document is already tracked and is updated in place.
                    if (OC.Entry(documento).State == EntityState.Detached)
                        OC.documento.Add(documento);

                    // uow wraps OC, so this save flushes the header, lines, delivery plan and any
                    // other pending changes on OC. scope.Complete lets the transaction commit when
                    // the using block ends.
                    uow.SaveChanges();
                    scope.Complete();
                }
               
            }
            
            #region Procesos

            // This runs after the transaction has ended. procesosDocumento holds at most the
            // document type's configured proceso, and an empty list is still passed to
            // ProcessDocument.
            var procesosDocumento = new List<proceso>();
            // numero and tipo are used only to label the error messages that follow.
            var numero = documento.consecutivo.ToString();
            var tipo = documento.prefijo;

            
            if (config.proceso != null)
            {
                procesosDocumento.Add(config.proceso);
            }

            #region Timbrado
            var issueChildElectronicDocuments = false;
            var issueTributaryDocument = false;
            // Any failure while issuing is rethrown as DocumentNotProcessedException, carrying
            // type-number plus the outer and inner messages.
            try
            {
                if ((config.EsElectronica && issueTributaryDocument) || (issueChildElectronicDocuments))
                {
                    await IssueElectronicDocument(documento.id, tipo, numero);
                }
            }
            catch (Exception ex)
            {
                var message = $"Error al crear el documento electrónico {tipo}-{numero}: {ex.Message}\n{ex.InnerException?.Message}";
                throw new DocumentNotProcessedException(message);
            }
            #endregion
            #endregion


            return await ProcessDocument(procesosDocumento, documento.id, tipo, numero);
        }

        /// <summary>
        /// Loads and runs the task schedulers for the given process ids through ProcessTaskManager.
        /// The run is accepted only if every result reports Procesado. Any other state, or any
        /// exception, becomes DocumentNotProcessedException labelled with tipo-numero. A null list
        /// throws before anything runs. On success the document is reread through a new unit of
        /// work from UoWCreator, which is disposed right after the read.
        /// </summary>
        private async Task<documento> ProcessDocument(List<proceso> procesosDocumento, int documentoID, string tipo, string numero)
        {
            if (procesosDocumento == null)
                throw new DocumentNotProcessedException($"No se pudo procesar el documento: {documentoID}. No se estableció el id de proceso a ejecutar");

            try
            {
                var taskPend = new ProcessTaskManager(UOW, UoWCreator);
                await taskPend.LoadTasksSchedulers(procesosIds: procesosDocumento.Select(t => t.id).ToList());
                foreach (ProcesoResult proceso in taskPend.tareasprogramadasResults)
                    if (proceso.estadonuevo != (int)EstadoProceso.Procesado)
                        throw new Exception("Error ejecutando proceso. " + proceso.resultado);
            }
            catch (Exception ex)
            {
                throw new DocumentNotProcessedException($"Error procesando documento: {tipo}-{numero}. Error: {ex.Message}");
            }

            using (UnitOfWorkEF uow = this.UoWCreator())
            {

                return uow.DocumentoRepo.GetById(documentoID);
                
                
            }
        }

        /// <summary>
        /// Runs the electronic issuance task and then checks the document's enviodocumento records.
        /// No records means issuance failed. Records combined with an Error state on the task
        /// result mean processing failed. A non-null task Logger also counts as failure. The
        /// document is returned only when all three checks pass.
        /// </summary>
        private async Task<documento> IssueElectronicDocument(int documentoID, string tipo, string numero)
        {

            var taskEmision = new ElectronicDocumentIssuanceTask(UOW, UoWCreator);
            var resultado = await taskEmision.Ejecutar();
            UOW.EnvioDocumentoPendienteRepo.Query(p => true);
            var doc = UOW.DocumentoRepo.Query(x => x.id == documentoID, includes: "enviodocumento");

            if (doc.First().enviodocumento.Count == 0)
            {
                throw new DocumentNotProcessedException($"No se pudo emitir el Documento electrónico. Error:{resultado.resultado}");
            }

            if (doc.First().enviodocumento.Count > 0 && resultado.estado == (int)EstadoEnvioDocumento.Error)
            {
                throw new DocumentNotProcessedException($"No se pudo procesar documento electrónico: {tipo}-{numero}. Error:{resultado.resultado}");
            }

            var logger = taskEmision.Logger;

            if (logger != null)
            {
                throw new Exception("Error al crear el documento electrónico: " + logger.detallado);
            }
            return doc.FirstOrDefault();
        }


        
        /// <summary>
        /// Changes the workflow state only if the caller's versionfila still matches the stored
        /// row. The self-join on espejo puts the version test in the WHERE clause. The doubled
        /// braces leave {0}, {1} and {2} in the SQL, and ExecuteSqlRaw binds them as parameters for
        /// docID, estado and versionfila. Zero affected rows, meaning an unknown id or a stale
        /// version, returns false.
        /// </summary>
        public bool ChangeDocumentStatus(int docID, string estado, string observac, byte[] versionfila)
        {
            using (TransactionScope scope = new TransactionScope())
            {
                int resultado = OC.Database.ExecuteSqlRaw($"UPDATE dbo.documento " +
                    $"Set estadofludoc={{1}}, fechafludoc = GETDATE(), sincronizado = 1 FROM documento inner join documento espejo On espejo.id=documento.id WHERE documento.id={{0}} And espejo.versionfila={{2}} " +
                    "", docID, estado, versionfila);
                if (resultado == 0)
                    return false;
                documento documento = OC.documento.Where(d => d.id == docID).FirstOrDefault();
                // Returning here leaves the scope without Complete, so the UPDATE above is not
                // committed when the document has not been processed.
                if (documento.estadoproceso != (int)EstadoProceso.Procesado)
                    return false;
                // The workflow record and the raw UPDATE commit together through the same scope.
                WorkFlowHelper.ChangeStatusDocument(OC, documento, WorkFlowHelper.GetEquivalentStateForTheOldState(estado), OC.CurrentUser, observac);
                OC.SaveChanges();
                scope.Complete();
            }
            return true;
        }

        /// <summary>
        /// Both ids are required; a null or empty value throws ArgumentNullException before
        /// GetCreditNotes is called.
        /// </summary>
        public List<documentoDTO> GetCreditNotesBySellerAndCustomer(string sellerID, string customerID, bool incluirDetalles = false)
        {
            if (String.IsNullOrEmpty(sellerID))
                throw new ArgumentNullException("sellerID", "No se especificó el parametro");
            if (String.IsNullOrEmpty(customerID))
                throw new ArgumentNullException("customerID", "No se especificó el parametro");

            return this.GetCreditNotes(vendedorID: sellerID, clienteID: customerID, incluirDetalles: incluirDetalles);
        }


        public List<documentoDTO> GetSalesOrdersHistoryByCustomer(string clienteID, bool incluirDetalles = false)
        {

            // A null or empty customer id is rejected before the history query runs.
            if (String.IsNullOrEmpty(clienteID))
                throw new ArgumentNullException("clienteID", "No se especificó el parametro");

            return this.GetSalesOrdersHistory(clienteID: clienteID, incluirDetalles: incluirDetalles);
        }

        public List<documentoDTO> GetSalesOrdersHistoryByVendor(string vendedorID, DateTime fechaDesde, DateTime fechaHasta, bool incluirDetalles = false)
        {         
            if (String.IsNullOrEmpty(vendedorID))
                throw new ArgumentNullException("vendedorID", "No se especificó el parametro");
            // Widens the range to whole days. A from-value at 14:30 becomes 00:00:00 of that day,
            // and a to-value at 09:00 becomes 23:59:59 of its day, so both end days are included.
            fechaDesde = new DateTime(fechaDesde.Year, fechaDesde.Month, fechaDesde.Day, 00, 00, 00);
            fechaHasta = new DateTime(fechaHasta.Year, fechaHasta.Month, fechaHasta.Day, 23, 59, 59);
            return this.GetSalesOrdersHistory(vendedorID: vendedorID, incluirDetalles: incluirDetalles, fechaDesde: fechaDesde, fechaHasta: fechaHasta);
        }


        /// <summary>
        /// Método que recupera los datos de un pedido determinado, ideado originalmente para enviar al generador de PDFs
        /// </summary>
        public documentoDTO GetSalesOrderDTOById(int id)
        {
            // An id of 0 is treated as missing.
            if (id == 0)
                throw new ArgumentNullException("id", "No se especificó el parametro");
            
            // SingleOrDefault returns null when no order matches and throws if the history returns
            // more than one.
            return this.GetSalesOrdersHistory(id: id, incluirDetalles: true).SingleOrDefault();
        }

        /// <summary>
        /// Método que recupera los datos de un pedido para atomatrizar proceso
        /// </summary>
        public Entities.Mobile.documento GetDocumentById(int id)
        {
            // An id of 0 is rejected before any query runs.
            if (id == 0)
                throw new ArgumentNullException("id", "No se especificó el parametro");
            // Loads the header, type, taxes, lines and payments. Accounting lines, process, third
            // parties and device are not requested.
            documento documento = UOW.DocumentoRepo.GetWithDetails(id: id, includeDetails: true, 
                includeTipodoc: true, includeTareas: true, includeTareteIva: true, includeItarts: true, includeItcontabs: false, 
                includeFpagos: true, includeProceso: false, includeTerceros1: false, includeTerceros2: false, includeTerceros3: false,
                includeTerceros4: false, includeMovil: false, includeMovilDeviceType: false);

            // The V2 mapper leaves tipodoc, line articles and payment methods unset; the code
            // below fills them.
            var documentoMobil = GetDocumentoADocumentoMovilMapperV2().Map<Entities.Mobile.documento>(documento);
            if (documento.tipodoc != null)
            {
                // The device type carries only these selected fields, and a null eselectronica
                // becomes false.
                documentoMobil.tipodoc = new Entities.Mobile.tipodoc
                {

                    vendedorID = documento.tipodoc.vendedorID,
                    aplicatasacambio = documento.tipodoc.aplicatasacambio,

                    areadatosID = documento.tipodoc.areadatosID,
                    bodegaID = documento.tipodoc.bodegaID,
                    bodegaitem = documento.tipodoc.bodegaitem,
                    ccostoID = documento.tipodoc.ccostoID,
                    clasedoc = documento.tipodoc.clasedoc,

                    codigo = documento.tipodoc.codigo,
                    consec = documento.tipodoc.consec,

                    consecman = documento.tipodoc.consecman,
                    encabe1 = documento.tipodoc.encabe1,

                    encabe2 = documento.tipodoc.encabe2,
                    encabe3 = documento.tipodoc.encabe3,
                    encabe4 = documento.tipodoc.encabe4,
                    eselectronica = documento.tipodoc.eselectronica ?? false,

                    fechresol = documento.tipodoc.fechresol,
                    inactivo = documento.tipodoc.inactivo,
                    listprecioID = documento.tipodoc.listprecioID,

                    nombre = documento.tipodoc.nombre,
                    terceroID = documento.tipodoc.terceroID,
                    tareteID = documento.tipodoc.tareteID,
                    tareteIvaID = documento.tipodoc.tareteIvaID,
                    preconiva = documento.tipodoc.preconiva,
                    noiva = documento.tipodoc.noiva,
                    noimpdoc = documento.tipodoc.noimpdoc
                };
            }
            // Each mapped line is matched to its stored line by id to copy that line's article
            // fields. A line with no match keeps articulo unset.
            foreach (var itartMobile in documentoMobil.itarts)
            {
                var articulo = documento.itarts.FirstOrDefault(it => it.id == itartMobile.id);
                if (articulo != null)
                {
                    itartMobile.articulo = new Entities.Mobile.articulo()
                    {
                        codigo = articulo.articulo.codigo,
                        codigo2 = articulo.articulo.codigo2,
                        anexo = articulo.articulo.anexo,
                        detalle = articulo.articulo.detalle,
                        articulobaseID = articulo.articulo.articulobaseID,
                        cantpeso = articulo.articulo.cantpeso,
                        ccostoID = articulo.articulo.ccostoID,
                        factorpeso = articulo.articulo.factorpeso,
                        tipo = articulo.articulo.tipo,
                        color = articulo.articulo.color,
                        grupoID = articulo.articulo.grupoID,
                        impoconsumo = articulo.articulo.impoconsumo,
                        inactivo = articulo.articulo.inactivo,
                        tareterentaID = articulo.articulo.tareterentaID,
                        lineaID = articulo.articulo.lineaID,
                        marcaID = articulo.articulo.marcaID,
                        peso = articulo.articulo.peso,
                        nombrepres = articulo.articulo.nombrepres,
                        tarivaID = articulo.articulo.tarivaID

                    };
                }
            }

            // Payment lines are matched the same way by id to copy the payment method's fields.
            // Unmatched ones keep fpago unset.
            foreach (var itfpagoMobile in documentoMobil.itfpagos)
            {
                var fpago = documento.itfpagos.FirstOrDefault(it => it.id == itfpagoMobile.id);
                if (fpago != null)
                {
                    itfpagoMobile.fpago = new Entities.Mobile.fpago()
                    {
                        codigo = fpago.fpago.codigo,
                        cuentaID = fpago.fpago.cuentaID,
                        detalle = fpago.fpago.detalle,
                        tipo = fpago.fpago.tipo,
                        tipopago = fpago.fpago.tipopago,
                        encompegr = fpago.fpago.encompegr,
                        enfapos = fpago.fpago.enfapos,
                        enfaventa = fpago.fpago.enfaventa,
                        enpedido = fpago.fpago.enpedido,
                        enrbopag = fpago.fpago.enrbopag
                    };
                }
            }

            return documentoMobil;
        }
    }
}
