using AutoMapper;
using ERP.DAL.Core;
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Entities.Mobile;
using Microsoft.EntityFrameworkCore;

namespace ERP.Services.Base
{
    /// <summary>
    /// Servicio para el manejo de Rutas
    /// </summary>
    public class RouteServices
    {
        private ERPContext OC;
        private UnitOfWorkEF UoW;

        /// <summary>
        /// Constructor de la clase
        /// </summary>
        /// <param name="OC">Contexto del esquema</param>
        public RouteServices(ERPContext OC)
        {
            // The unit of work shares this context, so repository changes are saved by
            // OC.SaveChanges below.
            this.OC = OC;
            this.UoW = new UnitOfWorkEF(this.OC);
        }

        /// <summary>
        /// Obtiene el mapeador de las entidades de los seguimientos de las rutas
        /// </summary>
        /// <returns>Nuevo mapeador</returns>
        private IMapper GetSeguimientoRutaMapper()
        {
            // A new mapper configuration is built on every call; only mobile-to-entity mapping of
            // seguimientoruta is defined.
            var configuration = new MapperConfiguration(cfg =>
            {
                cfg.CreateMap<Entities.Mobile.seguimientoruta, Entities.seguimientoruta>();
            });

            return configuration.CreateMapper();
        }

        /// <summary>
        /// Actualiza o Guarda los datos de los seguimientos de rutas
        /// </summary>
        /// <param name="seguimientosMobile"></param>
        public void UpdateFollowRouteFromMobile(List<Entities.Mobile.seguimientoruta> seguimientosMobile)
        {
            var mapper = GetSeguimientoRutaMapper();

            foreach (Entities.Mobile.seguimientoruta seguimiento in seguimientosMobile)
            {
                var seguimientoruta = mapper.Map<Entities.seguimientoruta>(seguimiento);
                UoW.RutaVenRepo.UpdateTrackingRouteForVendor(seguimientoruta);
            }

            // A single save after the loop; records staged earlier are persisted together or not
            // at all, and an empty list saves nothing new.
            OC.SaveChanges();
        }
    }
}
