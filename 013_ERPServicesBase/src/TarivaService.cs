/*
 * Exposes create, read, update, delete and batch upsert operations for VAT rate records (tariva),
 * keyed by their codigo string. Reads query the OC context and map entities to Integration DTOs
 * with an AutoMapper configuration built on each call. Single-record writes look up the row by
 * codigo, change it, call SaveChanges at once, and record a RequestResponse through the inherited
 * AddRequestResponse. Every write method returns the inherited RequestResponses list. The batch
 * method loads existing rows through UOW.TarIvaRepo and saves after each item.
 */
using AutoMapper;
using ERP.DAL;
using ERP.DAL.Core;
using ERP.Entities;
using ERP.Entities.Integration;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Fennetix.Common.Serialization;
using Microsoft.EntityFrameworkCore;
using ERP.Constants.Others;
using tariva = ERP.Entities.tariva;

namespace ERP.Services.Base
{
    public class TarivaService : UserBasedService
    {
        #region CONSTRUCTORES

        /// <summary>
        /// Constructor de la clase
        /// </summary>
        /// <param name="OC">Contexto de la base de datos</param>
        /// <param name="userLicenseID">ID usuario licencia</param>
        public TarivaService(ERPContext OC, int userLicenseID)
            : base(OC, userLicenseID)
        {
        }

        public TarivaService(int userLicenseID)
            : base(userLicenseID)
        {
        }

        public TarivaService(HttpRequestMessage request)
            : base(request)
        {
        }
        #endregion
        #region METODOS

        #region ERP

        /// <summary>
        /// Obtiene la lista de tarifas de IVA
        /// </summary>
        /// <returns>Lista de tarifas de IVA</returns>
        public IEnumerable<Entities.Integration.tariva> GetTarivas()
        {
            // The mapper is rebuilt on every call, so each call pays the configuration cost.
            IMapper iMapper = new MapperConfiguration(cfg => cfg.CreateMap<tariva, Entities.Integration.tariva>()).CreateMapper();

            // Loads every row into memory before mapping. No filter, such as by empresaID, is
            // applied here.
            List<tariva> entities = (from s in OC.tariva
                                        select s).ToList();

            return iMapper.Map<List<Entities.Integration.tariva>>(entities);
        }


        /// <summary>
        /// Obtiene una tarifa de iva en especifico
        /// </summary>
        /// <param name="codigo">Codigo interno (PK)</param>
        /// <returns>Tarifa de IVA</returns>
        public Entities.Integration.tariva GetTariva(string codigo)
        {
            IMapper iMapper = new MapperConfiguration(cfg => cfg.CreateMap<tariva, Entities.Integration.tariva>()).CreateMapper();

            // SingleOrDefault returns null when no row matches. It throws if two rows share the
            // same codigo, and that exception reaches the caller because this method has no catch.
            var entity = (from t in OC.tariva
                          where t.codigo == codigo
                          select t).SingleOrDefault();

            if (entity != null)
            {
                return iMapper.Map<Entities.Integration.tariva>(entity);
            }
            else
            {
                return null;
            }
        }





        /// <summary>
        /// Inserts only when no row with the same codigo exists. A duplicate is reported with
        /// ResponseTypeMessage.Existing and leaves the data untouched.
        /// </summary>
        public async Task<List<RequestResponse>> InsertTariva(Entities.Integration.tariva iva)

        {
            try
            {
                // Only codigo decides whether the record already exists. No other field takes part
                // in the check.
                var tariva = OC.tariva.Where(a => a.codigo == iva.codigo).FirstOrDefault();

                if(tariva is null)
                {
                    // Each field is copied by hand rather than through AutoMapper. A new column on
                    // tariva must be added here and also in updatetariva.
                    tariva tarifa_iva = new tariva();
                    tarifa_iva.codigo = iva.codigo;
                    tarifa_iva.nombre = iva.nombre ;
                    tarifa_iva.piva = iva.piva ;
                    tarifa_iva.ctaivaventaID = iva.ctaivaventaID ;
                    tarifa_iva.ctaivadevventaID = iva.ctaivadevventaID ;
                    tarifa_iva.ctaivacompraID = iva.ctaivacompraID;
                    tarifa_iva.ctaivadevcompraID = iva.ctaivadevcompraID ;
                    tarifa_iva.baseminima = iva.baseminima ;
                    tarifa_iva.ctaivaconsumoID = iva.ctaivaconsumoID ;
                    tarifa_iva.esinc = iva.esinc;
                    tarifa_iva.empresaID = iva.empresaID;
                    tarifa_iva.clase = iva.clase ;
                    tarifa_iva.orden = iva.orden;
                    tarifa_iva.aplica_envio = iva.aplica_envio;
                    tarifa_iva.paisID = iva.paisID ;
                    tarifa_iva.estado_provincia_dpto = iva.estado_provincia_dpto;
                    tarifa_iva.compuesto = iva.compuesto ;
                    tarifa_iva.codigo_externo = iva.codigo_externo ;
                    tarifa_iva.ctaivaasumidoID = iva.ctaivaasumidoID ;

                    OC.tariva.Add(tarifa_iva);
                    OC.SaveChanges();
                    AddRequestResponse(new RequestResponse(iva.codigo, ResponseTypeMessage.Successful, "Tarifa de IVA creada exitosamente"));
                    // Returns early so that the Existing response below is not added after a
                    // successful insert.
                    return RequestResponses;
                }


                AddRequestResponse(new RequestResponse(iva.codigo, ResponseTypeMessage.Existing, "Tarifa de IVA ya existente"));
            }
            catch (Exception ex)
            {
                // Any failure, including one raised by SaveChanges, is turned into an Error
                // response carrying the exception message and an empty key. The method still
                // returns normally.
                AddRequestResponse(new RequestResponse("", ResponseTypeMessage.Error, ex.Message));
                
            }
            return RequestResponses;
        }

        /// <summary>
        /// Finds the row by codigo and overwrites every other field with the DTO's values,
        /// including nulls. codigo itself is not changed.
        /// </summary>
        public async Task<List<RequestResponse>> updatetariva(Entities.Integration.tariva iva)

        {
            try
            {
                var tabla_resultante = OC.tariva.Where(a => a.codigo == iva.codigo).FirstOrDefault();

                if (tabla_resultante != null)
                {
                    tabla_resultante.nombre = iva.nombre;
                    tabla_resultante.piva = iva.piva;
                    tabla_resultante.ctaivaventaID = iva.ctaivaventaID;
                    tabla_resultante.ctaivadevventaID = iva.ctaivadevventaID;
                    tabla_resultante.ctaivacompraID = iva.ctaivacompraID;
                    tabla_resultante.ctaivadevcompraID = iva.ctaivadevcompraID;
                    tabla_resultante.baseminima = iva.baseminima;
                    tabla_resultante.ctaivaconsumoID = iva.ctaivaconsumoID;
                    tabla_resultante.esinc = iva.esinc;
                    tabla_resultante.empresaID = iva.empresaID;
                    tabla_resultante.clase = iva.clase;
                    tabla_resultante.orden = iva.orden;
                    tabla_resultante.aplica_envio = iva.aplica_envio;
                    tabla_resultante.paisID = iva.paisID;
                    tabla_resultante.estado_provincia_dpto = iva.estado_provincia_dpto;
                    tabla_resultante.compuesto = iva.compuesto;
                    tabla_resultante.codigo_externo = iva.codigo_externo;
                    tabla_resultante.ctaivaasumidoID = iva.ctaivaasumidoID;

                    // Update marks the whole entity as modified, so SaveChanges writes all
                    // columns, not only the changed ones.
                    OC.tariva.Update(tabla_resultante);
                    OC.SaveChanges();
                    AddRequestResponse(new RequestResponse(iva.codigo, ResponseTypeMessage.Successful, "Tarifa de IVA actualizada exotosamente"));
                    return RequestResponses;
                }


                // This branch runs when no row matches codigo. It records a Successful response
                // and changes nothing.
                AddRequestResponse(new RequestResponse(iva.codigo, ResponseTypeMessage.Successful, "Tarifa de IVA existente"));
            }
            catch (Exception ex)
            {
                AddRequestResponse(new RequestResponse("", ResponseTypeMessage.Error, ex.Message));
                
            }
            return RequestResponses;
        }

        public async Task<List<RequestResponse>> Deletetariva(string codigo)

        {
            try
            {
                // First throws when no row matches. In that case the catch records an Error
                // response instead of a success.
                var tabla_resultante = OC.tariva.Where(a => a.codigo == codigo).First();

                
                    
                // This check passes whenever First returned, because First either returns a row or
                // throws.
                if (tabla_resultante is not null)
                {
                    OC.tariva.Remove(tabla_resultante);
                    OC.SaveChanges();
                    
                }
                // Reached only after a row was found and removed.
                AddRequestResponse(new RequestResponse(codigo, ResponseTypeMessage.Successful, "Tarifa de IVA eliminada exitosamente"));

                
            }
            catch (Exception ex)
            {
                AddRequestResponse(new RequestResponse("", ResponseTypeMessage.Error, ex.Message));
               
            }

            return RequestResponses;
        }

        /// <summary>
        /// Upserts a list of DTOs by codigo and records one summary response for the whole batch.
        /// </summary>
        public async Task<List<RequestResponse>> CreateOrUpdateInBatch(List<Entities.Integration.tariva> tarivasDtos)
        {
            try
            {
                // This map goes from DTO to entity, the opposite direction of the read methods.
                var _tarivaMapper = new MapperConfiguration(cfg =>
                        cfg.CreateMap<Entities.Integration.tariva, tariva>()).CreateMapper();



                var entityIds = tarivasDtos.Select(x => x.codigo).ToList();

                // Fetches every matching row in one query. Codes not found here are treated as new
                // records.
                var existing = await UOW.TarIvaRepo.GetQuery(t => entityIds.Contains(t.codigo)).ToListAsync();
                // cont counts updated rows and contpost counts created ones. For example, three
                // DTOs of which two codes already exist give cont 2 and contpost 1.
                int cont = 0;
                int contpost = 0;



                foreach (var tarivaDto in tarivasDtos)
                {
                    // SingleOrDefault throws if the DTO's codigo matches more than one loaded row.
                    // The catch rethrows it, which stops the remaining items.
                    var tariva = existing.SingleOrDefault(t => t.codigo == tarivaDto.codigo);

                    if (tariva != null)
                    {
                        // Maps onto the existing instance in place rather than creating a new
                        // object.
                        _tarivaMapper.Map<Entities.Integration.tariva, tariva>(tarivaDto, tariva);
                        cont= cont + 1;
                        // SaveChanges runs once per item, so items processed before a failure stay
                        // saved.
                        OC.SaveChanges();
                    }
                    else
                    {
                        
                        // New records are copied with CloneTo rather than the mapper used for
                        // updates.
                        tariva = tarivaDto.CloneTo<tariva>();
                        OC.tariva.Add(tariva);
                        OC.SaveChanges();
                        contpost = contpost  + 1;
                    }

                }
                // Uses "0" as the key because the response covers the whole batch, not a single
                // record.
                AddRequestResponse(new RequestResponse("0", ResponseTypeMessage.Successful, $"Tarifas de iva actualizados en lote exitosamente. {cont} tarifas actualizadas, {contpost} tarifas creadas"));

            }
            catch (Exception)
            {
                // Unlike the other write methods, errors are rethrown here rather than recorded as
                // Error responses.
                throw;
            }

            return RequestResponses;
        }

  
        #endregion
        #endregion
    }
}
