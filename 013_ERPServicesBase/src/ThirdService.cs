/*
 * Creates or updates third parties in bulk from integration DTOs, and reads them back through the
 * unit of work. CreateOrUpdateInBatch loads every related row the batch could touch in a few
 * queries, then passes those lists to CreateThirdParty for each DTO. That method updates or adds
 * the tercero and adds any missing price list, payment term, payment method, salesman link or
 * placeholder salesman. It appends each new row to the shared lists, so later DTOs reuse it.
 * Changes are saved once per group, and the outcome is reported as RequestResponse entries rather
 * than thrown.
 */
using AutoMapper;
using ERP.Entities;
using ERP.Entities.Integration;
using ERP.Lic;
using ERP.Constants;
using ERP.Constants.Others;
using ERP.Integration.Dtos;
using Microsoft.EntityFrameworkCore;
using System.Linq.Expressions;

namespace ERP.Services.Base
{
    public class ThirdService : UserBasedService
    {
        public ThirdService(DAL.Core.ERPContext OC, int userLicenseID) : base(OC, userLicenseID)
        {
        }

        public ThirdService(int userLicenseID) : base(userLicenseID)
        {
        }

        public ThirdService(HttpRequestMessage request) : base(request)
        {
        }

        public async Task<List<ThirdParty>> GetThird(string id)
        {
            return await UOW.TerceroRepo.GetThirdByID(id);
        }

        public async Task<IEnumerable<ThirdParty>> GetThirds()
        {
            return await UOW.TerceroRepo.GetThirdPartiesCustomers();
        }

        /// <summary>
        /// On success this adds one Ok entry with the update and create counts. On any exception it
        /// adds one Error entry with the outer and inner messages. Either way it returns the
        /// accumulated RequestResponses.
        /// </summary>
        public async Task<List<RequestResponse>> CreateOrUpdateInBatch(List<ThirdParty> thirdDtos)
        {
            try
            {

                // The mapper is configured again on every call. ThirdParty maps to tercero with
                // Customer copied into cliente, and the other nested types map by matching member
                // names.
                IMapper _thirdMapper = new MapperConfiguration(cfg =>
                {
                    cfg.CreateMap<ThirdParty, tercero>()
                        .ForMember(dest => dest.cliente, opt => opt.MapFrom(src => src.Customer));
                    cfg.CreateMap<Customer, cliente>();
                    cfg.CreateMap<PaymentTerm, condipago>();
                    cfg.CreateMap<SalesmanCustomer, tervend>();
                }).CreateMapper();

                ERP.Core.ThirdCRUDHelper thirdCRUDHelper = new ERP.Core.ThirdCRUDHelper(this.OC);

                var entityIds = thirdDtos.Select(x => x.id).ToList();
                // Existing thirds are loaded with their customer, payment term and salesman links,
                // so mapping updates tracked entities. This list also serves as the lookup cache
                // for the whole batch.
                var existingEntities = await UOW.TerceroRepo.GetQuery(t => entityIds.Contains(t.id)).Include(t => t.cliente).Include(t => t.condipago_condipagoID).Include(t => t.tervend_cliente).ToListAsync();

                // A DTO without a PaymentTerm adds a null ID to this list. DTOs without a Customer
                // do the same in the price-list IDs below.
                var fpagoIds = thirdDtos.Select(t => t.PaymentTerm?.FpagoID).Distinct().ToList();
                var existingFpagos = await UOW.FPagoRepo.GetQuery(t => fpagoIds.Contains(t.codigo)).ToListAsync();

                var condiPagoIds = thirdDtos.Select(t => t.PaymentTerm?.Codigo).Distinct().ToList();
                var existingCondiPagos = await UOW.CondiPagoRepo.GetQuery(t => condiPagoIds.Contains(t.codigo)).ToListAsync();

                var listprecioIds = thirdDtos.Select(t => t.Customer?.listprecioID).Distinct().ToList();
                var existingListPrecios = await UOW.ListPrecioRepo.GetQuery(t => listprecioIds.Contains(t.codigo)).ToListAsync();

                // Salesman and client IDs come from every SalesmanCustomer in the batch. A null
                // SalesmanCustomers list counts as empty.
                var vendedorIds = thirdDtos.SelectMany(t => t.SalesmanCustomers ?? Enumerable.Empty<SalesmanCustomer>(), (t, sc) => sc.vendedorID).ToList();
                var existingVendedores = await UOW.TerceroRepo.GetQuery(t => vendedorIds.Contains(t.id)).ToListAsync();

                var clienteIds = thirdDtos.SelectMany(t => t.SalesmanCustomers ?? Enumerable.Empty<SalesmanCustomer>(), (t, sc) => sc.clienteID).ToList();
                var existingTervends = await UOW.TerVendRepo.GetQuery(t => clienteIds.Contains(t.clienteID)).ToListAsync();

                int thirdsUpdated = 0;
                int thirdsCreated = 0;

                // Groups are ordered by key, true before false, so records without a parent are
                // created and saved first and records with a parent follow in a second batch.
                foreach (var group in thirdDtos.GroupBy(x => x.idpadre == null).ToList().OrderByDescending(t => t.Key))
                {
                    foreach (var thirdDto in group)
                    {
                        // Each DTO adds at most one to either count. Placeholder salesmen created
                        // inside the call are not counted.
                        var result = CreateThirdParty(thirdDto, existingEntities, existingFpagos, existingCondiPagos, existingListPrecios, existingVendedores, existingTervends, _thirdMapper, thirdCRUDHelper);
                        thirdsUpdated += result.Item2;
                        thirdsCreated += result.Item3;
                    }
                    // The cache lists live across both groups, so a row added while handling the
                    // first group is found, not added again, in the second.
                    this.OC.SaveChanges();
                }

                AddRequestResponse(new RequestResponse("0", ResponseTypeMessage.Ok, $"Terceros actualizados en lote exitosamente. {thirdsUpdated} actualizadas, {thirdsCreated} creadas"));
            }
            catch (Exception ex)
            {
                AddRequestResponse(new RequestResponse("", ResponseTypeMessage.Error, ex.Message + " " + ex.InnerException?.Message));
            }

            return RequestResponses;
        }

        private Tuple<tercero, int, int> CreateThirdParty(ThirdParty thirdDto, List<tercero> existingEntities, List<fpago> existingFpagos, List<condipago> existingCondiPagos, List<listprecio> existingListprecios, List<tercero> existingVendedores, List<tervend> existingTervends, IMapper _thirdMapper, ERP.Core.ThirdCRUDHelper thirdCRUDHelper)
        {
            int thirdsUpdated = 0;
            int thirdsCreated = 0;
            // If the batch repeats an ID, the first occurrence is added here and to the cache.
            // Later occurrences then update that new entity instead of creating a duplicate.
            var thirdsDB = existingEntities.SingleOrDefault(t => t.id == thirdDto.id);
            if (thirdsDB != null)
            {
                _thirdMapper.Map(thirdDto, thirdsDB);
                ++thirdsUpdated;
            }
            else
            {
                thirdsDB = _thirdMapper.Map<tercero>(thirdDto);
                // A new third gets a base record from the helper before the context starts
                // tracking it.
                thirdsDB.tercerobase = thirdCRUDHelper.CreateBaseThird();
                OC.tercero.Add(thirdsDB);
                existingEntities.Add(thirdsDB);
                ++thirdsCreated;
            }

            if (thirdDto.Customer?.listprecioID != null)
            {
                var listPrecioID = thirdDto.Customer.listprecioID;
                // Example: listprecioID 7 absent from the database yields a new price list named
                // "Lista Precio 7". Later DTOs with 7 find it in the cache.
                if (!existingListprecios.Select(t => t.codigo).Contains(listPrecioID))
                {
                    var pricelist = new listprecio()
                    {
                        codigo = listPrecioID,
                        nombre = "Lista Precio " + listPrecioID,
                    };
                    UOW.ListPrecioRepo.Add(pricelist);
                    existingListprecios.Add(pricelist);
                }
            }

            if (thirdDto.PaymentTerm != null)
            {
                // An unknown code is mapped from the DTO and attached as a new payment term. A
                // known code that differs from the third's current one is taken from the context's
                // tracked entities, which hold it because the query above loaded it or it was
                // added earlier in the batch. A matching code leaves the reference as it is.
                if (!existingCondiPagos.Select(t => t.codigo).Contains(thirdDto.PaymentTerm.Codigo))
                {
                    var condpag = _thirdMapper.Map<condipago>(thirdDto.PaymentTerm);
                    UOW.CondiPagoRepo.Add(condpag);
                    existingCondiPagos.Add(condpag);
                    thirdsDB.condipago_condipagoID = condpag;
                }
                else if (thirdsDB.condipagoID != thirdDto.PaymentTerm.Codigo)
                {
                    thirdsDB.condipago_condipagoID = UOW.DC.condipago.Local.Single(t => t.codigo == thirdDto.PaymentTerm.Codigo);
                }
            }

            // The payment method comes from whichever term the third now references, whether
            // loaded or just set. An fpagoID not yet cached gets a new payment method with
            // placeholder detail and a fixed account code.
            var FpagoID = thirdsDB.condipago_condipagoID?.fpagoID;
            if (FpagoID != null)
            {
                if (!existingFpagos.Select(t => t.codigo).Contains(FpagoID))
                {
                    var fpag = new fpago()
                    {
                        codigo = FpagoID,
                        detalle = "F.Pago " + FpagoID,
                        cuentaID = "110505"
                    };
                    UOW.FPagoRepo.Add(fpag);
                    existingFpagos.Add(fpag);
                    thirdsDB.condipago_condipagoID.fpago = fpag;
                }

            }

            if (thirdDto.SalesmanCustomers != null)
            {
                foreach (var item in thirdDto.SalesmanCustomers)
                {
                    // A salesman-client link is added only when that exact pair is not already
                    // cached.
                    if (!existingTervends.Any(t => t.vendedorID == item.vendedorID && t.clienteID == item.clienteID))
                    {
                        var tervendEntity = _thirdMapper.Map<tervend>(item);
                        UOW.TerVendRepo.Add(tervendEntity);
                        existingTervends.Add(tervendEntity);
                    }

                    // A salesman found neither among loaded salesmen nor among batch thirds is
                    // created by recursion as a placeholder third. The placeholder has no
                    // SalesmanCustomers, Customer or PaymentTerm, so the nested call only adds and
                    // caches that third, then returns.
                    if (!existingVendedores.Any(t => t.id == item.vendedorID) && !existingEntities.Any(t => t.id == item.vendedorID))
                    {
                        var thirdVendedor = new ThirdParty()
                        {
                            id = item.vendedorID,
                            nombre = "Vendedor virtual " + item.vendedorID,
                            esvendedor = true,
                            direccion = "sin dirección",
                            telefono = "0000000",
                            email = "nodefinido@sincorreo.com",
                            ciudadId = thirdDto.ciudadId,
                            claseid = TiposIdTercero.CodigoInterno.Codigo,
                            tipoctabanco = TipoCuentaBancaria.Ahorros.Codigo
                        };
                        var thirdentity = CreateThirdParty(thirdVendedor, existingEntities, existingFpagos, existingCondiPagos, existingListprecios, existingVendedores, existingTervends, _thirdMapper, thirdCRUDHelper);
                        existingVendedores.Add(thirdentity.Item1);
                    }
                }
            }

            // A third whose creation date is MinValue or MaxValue gets the context's current time.
            // Any other date is kept.
            if (thirdsDB.fechacreacion == DateTime.MinValue || thirdsDB.fechacreacion == DateTime.MaxValue)
            {
                thirdsDB.fechacreacion = this.OC.GetDateTime();
            }
            // Item2 and Item3 are this DTO's update and create counts, each 0 or 1.
            return new Tuple<tercero, int, int>(thirdsDB, thirdsUpdated, thirdsCreated);
        }
    }
}
