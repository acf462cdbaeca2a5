/*
 * Builds AutoMapper mappers that turn mobile document entities (a documento with its itart,
 * itfpago, itcontab and cheque parts) into server-side entity types. GetDocumentoMapper targets
 * the staging _aux types, while GetDocumentoMapperV2 targets the persisted types and keeps device
 * ids out of the id columns. Neither method touches instance state, so they can be called in any
 * order after construction. The constructors only forward their arguments to UserBasedService.
 */
using AutoMapper;
using Fennetix.Common.Serialization;
using ERP.DAL.Core;
using ERP.Entities.Mobile;
using ERP.Services.Base.Core;
using Microsoft.Data.SqlClient;
using System.Net.Http;

namespace ERP.Services.Base;

public partial class DocumentServices: UserBasedService
{
    public DocumentServices(ERPContext OC, int userLicenseID) : base(OC, userLicenseID)
    {
    }

    public DocumentServices(int userLicenseID) : base(userLicenseID)
    {
    }
    public DocumentServices(HttpRequestMessage request) : base(request)
    {

    }

    /// <summary>
    /// Each call builds and compiles a fresh MapperConfiguration, so a caller mapping many
    /// documents can keep the returned IMapper rather than calling this again.
    /// </summary>
    public IMapper GetDocumentoMapper()
    {
        var config = new MapperConfiguration(cfg =>
        {
            // The child collections need explicit MapFrom because their destination names carry an
            // _aux suffix that AutoMapper's name matching would not pair with itarts, itfpagos and
            // itcontabs. The element maps registered below convert each item. The tax-rate members
            // are ignored, so they stay at the destination's defaults.
            cfg.CreateMap<ERP.Entities.Mobile.documento, ERP.Entities.documento_aux>()
            .ForMember(dest => dest.itart_aux, b => { b.MapFrom(src => src.itarts); })
            .ForMember(dest => dest.itfpago_aux, b => { b.MapFrom(src => src.itfpagos); })
            .ForMember(dest => dest.itcontab_aux, b => { b.MapFrom(src => src.itcontabs); })
            .ForMember(dest => dest.tarica, b => { b.Ignore(); })
            .ForMember(dest => dest.tarete_iva, b => { b.Ignore(); })
            .ForMember(dest => dest.taretecree, b => { b.Ignore(); })
            .ForMember(dest => dest.tarete_tareteID, b => { b.Ignore(); })
            ;

            // articulo is ignored, so the mapped item keeps only the fields that share names with
            // the mobile item and does not get that reference filled.
            cfg.CreateMap<ERP.Entities.Mobile.itart, ERP.Entities.itart_aux>()
                .ForMember(dest => dest.articulo, b => { b.Ignore(); })
            ;

            cfg.CreateMap<ERP.Entities.Mobile.itfpago, ERP.Entities.itfpago_aux>()
                .ForMember(dest => dest.fpago, b => { b.Ignore(); })
                .ForMember(dest => dest.bancotransacbancaria, b => { b.Ignore(); })
            ;

            cfg.CreateMap<ERP.Entities.Mobile.itcontab, ERP.Entities.itcontab_aux>()
                .ForMember(dest => dest.documento, b => { b.Ignore(); })
                .ForMember(dest => dest.tercero, b => { b.Ignore(); })
            ;

            // The cheque map is registered identically in both configurations, and the server
            // entity type is used directly because no _aux type exists for it here.
            cfg.CreateMap<ERP.Entities.Mobile.cheque, ERP.Entities.cheque>()
                .ForMember(dest => dest.banco, b => { b.Ignore(); })
            ;

        });

        return config.CreateMapper();
    }
    /// <summary>
    /// Unlike GetDocumentoMapper, child collections keep the same names, but they are still listed
    /// explicitly alongside the many ignored references.
    /// </summary>
    public IMapper GetDocumentoMapperV2()
    {
        var config = new MapperConfiguration(cfg =>
        {
            // Targets the persisted document entity, not the staging type used by
            // GetDocumentoMapper. The id, tax-rate, document-type, data-area, city, country and
            // price references are ignored so lookups keep their server-side values and are not
            // overwritten from device data.
            cfg.CreateMap<ERP.Entities.Mobile.documento, ERP.Entities.documento>()
            .ForMember(dest => dest.id, b => { b.Ignore(); })
            .ForMember(dest => dest.itarts, b => { b.MapFrom(src => src.itarts); })
            .ForMember(dest => dest.itfpagos, b => { b.MapFrom(src => src.itfpagos); })
            .ForMember(dest => dest.itcontabs, b => { b.MapFrom(src => src.itcontabs); })
            .ForMember(dest => dest.itartimptos, b => { b.Ignore(); })
            .ForMember(dest => dest.tarica, b => { b.Ignore(); })
            .ForMember(dest => dest.tareteiva, b => { b.Ignore(); })
            .ForMember(dest => dest.taretecree, b => { b.Ignore(); })
            .ForMember(dest => dest.tarete, b => { b.Ignore(); })
            .ForMember(dest => dest.tipodoc, b => { b.Ignore(); })
            .ForMember(dest => dest.areadatos, b => { b.Ignore(); })
            .ForMember(dest => dest.ciudad, b => { b.Ignore(); })
            .ForMember(dest => dest.pais, b => { b.Ignore(); })
            .ForMember(dest => dest.precio, b => { b.Ignore(); })
            ;

            // id is ignored and the device's id goes into originalID instead. For example, a
            // mobile item with id 7 yields an itart whose originalID is 7 and whose id is left at
            // its default.
            cfg.CreateMap<ERP.Entities.Mobile.itart, ERP.Entities.itart>()
                .ForMember(dest => dest.id, destcfg => { destcfg.Ignore(); })
                .ForMember(dest => dest.articulo, b => { b.Ignore(); })
                .ForMember(dest => dest.originalID, b => { b.MapFrom(src => src.id); })
            ;

            // The device id is ignored and, unlike items, is not kept anywhere on the payment row.
            cfg.CreateMap<ERP.Entities.Mobile.itfpago, ERP.Entities.itfpago>()
                .ForMember(dest => dest.id, destcfg => { destcfg.Ignore(); })
                .ForMember(dest => dest.fpago, b => { b.Ignore(); })
                .ForMember(dest => dest.bancotransacbancaria, b => { b.Ignore(); })
            ;

            // documento is ignored so the line does not get a back-reference from mapping. The
            // parent collection mapping supplies the link instead.
            cfg.CreateMap<ERP.Entities.Mobile.itcontab, ERP.Entities.itcontab>()
                .ForMember(dest => dest.id, destcfg => { destcfg.Ignore(); })
                .ForMember(dest => dest.documento, b => { b.Ignore(); })
                .ForMember(dest => dest.tercero, b => { b.Ignore(); })
            ;

            cfg.CreateMap<ERP.Entities.Mobile.cheque, ERP.Entities.cheque>()
                .ForMember(dest => dest.banco, b => { b.Ignore(); })
            ;

        });
        return config.CreateMapper();
    }
}
