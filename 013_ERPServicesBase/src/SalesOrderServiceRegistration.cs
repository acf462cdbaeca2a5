using AutoMapper;
using ERP.DAL;
using ERP.DAL.Repositories;
using ERP.Mappers;
using Microsoft.Extensions.DependencyInjection;

namespace ERP.Services.Base
{
    /// <summary>
    /// Registration of the sales-order intake. NewSalesOrderService is handed its IMapper and an
    /// IServiceProvider from which it asks for a new UnitOfWorkEF (the document factory's unit-of-work
    /// creator); the maps it uses (documento/SalesHeaderDto, itart/SalesProductLineDto,
    /// itfpago/SalesPaymentLineDto and the product DTOs) are those of 020's EntityToDtoProfile.
    /// </summary>
    public static class SalesOrderServiceRegistration
    {
        /// <summary>The mapper built from 020's EntityToDtoProfile.</summary>
        public static IMapper CreateEntityToDtoMapper()
        {
            return new MapperConfiguration(cfg => cfg.AddProfile<EntityToDtoProfile>()).CreateMapper();
        }

        /// <summary>
        /// Registers the mapper with EntityToDtoProfile, NewSalesOrderService, and the unit of work on the ERP
        /// database named by <paramref name="connectionString"/>: transient, as the service's creator asks the
        /// provider for a new one on each call (the scope disposes them).
        /// </summary>
        public static IServiceCollection AddNewSalesOrderService(this IServiceCollection services, string connectionString)
        {
            services.AddSingleton(_ => CreateEntityToDtoMapper());
            services.AddTransient(_ => UnitOfWorkEFFactory.Create(DCUtil.CrearOC(connectionString)));
            services.AddScoped(sp => new NewSalesOrderService(
                sp.GetRequiredService<UnitOfWorkEF>(), sp, sp.GetRequiredService<IMapper>()));
            return services;
        }
    }
}
