/*
 * Declares the AutoMapper rules that turn the ERP's database entities into the DTOs of the second
 * integration API, and back again. All rules live in one Profile, whose constructor registers them
 * when AutoMapper builds its configuration. Several maps feed others: tax codes nest inside
 * tax-group details, which nest inside tax groups, which nest inside product variants. Product
 * variants also embed supplier agreements and loyalty-program links. Most members are plain
 * one-to-one renames; the few that reach through navigation properties or compute a value are
 * noted where they occur.
 */
using AutoMapper;
using ERP.Entities;
using ERP.Entities.DTO;


namespace ERP.Mappers
{
	/// <summary>
	/// AutoMapper finds its rules by building Profile subclasses, so this type does nothing until
	/// it is added to a MapperConfiguration, for example through assembly scanning.
	/// </summary>
	public class EntityToDtoProfile : Profile
	{
		/// <summary>
		/// The rules must be registered while the profile is being constructed, because AutoMapper
		/// reads them when the configuration is created. Maps added to this profile later are not
		/// seen.
		/// </summary>
		public EntityToDtoProfile() 
		{
			CreateMapsIntegrationApiV2();
		}

		/// <summary>
		/// Every map here ends with ReverseMap, so each DTO can also be mapped back to its entity.
		/// Maps from a plain member or member chain reverse by writing to that path. Computed
		/// expressions have no path to write back to.
		/// </summary>
		private void CreateMapsIntegrationApiV2()
		{
			// The TaxGroupDetails collection is filled element by element through the
			// grupoimptodetalle map below. Without that map, mapping this member fails.
			CreateMap<grupoimpto, TaxGroupDto>()
				.ForMember(dest => dest.Id, opt => opt.MapFrom(src => src.Id))
				.ForMember(dest => dest.Name, opt => opt.MapFrom(src => src.nombre))
				.ForMember(dest => dest.TaxGroupDetails, opt => opt.MapFrom(src => src.grupoimptodetalles))
				.ReverseMap();


			// TaxCode is a nested object built with the imptoimpuesto map that follows. This makes
			// a full tax group three levels deep: group, details, code.
			CreateMap<grupoimptodetalle, TaxGroupDetailDto>()
				.ForMember(dest => dest.Id, opt => opt.MapFrom(src => src.Id))
				.ForMember(dest => dest.TaxCode, opt => opt.MapFrom(src => src.imptoimpuesto))
				.ReverseMap();

			// The entity spells its key id in lowercase, unlike grupoimpto and grupoimptodetalle,
			// which use Id. Each map names its own source member for this reason.
			CreateMap<imptoimpuesto, TaxCodeDto>()
				.ForMember(dest => dest.Id, opt => opt.MapFrom(src => src.id))
				.ForMember(dest => dest.Code, opt => opt.MapFrom(src => src.codigo))
				.ForMember(dest => dest.Name, opt => opt.MapFrom(src => src.nombre))
				.ReverseMap();

			// Supplier fields come from the related tercero record, not from columns on provart.
			// The identification number is that record's id. AutoMapper's expression mapping
			// returns the member's default value when tercero is null, rather than throwing.
			CreateMap<provart, SupplierPurchaseAgreementDto>()
				.ForMember(dest => dest.Id, opt => opt.MapFrom(src => src.id))
				.ForMember(dest => dest.SupplierIdenticationNumber, opt => opt.MapFrom(src => src.tercero.id))
				.ForMember(dest => dest.SupplierName, opt => opt.MapFrom(src => src.tercero.nombrecompleto))
				.ForMember(dest => dest.SupplierReference, opt => opt.MapFrom(src => src.refprovee))
				.ForMember(dest => dest.IsActive, opt => opt.MapFrom(src => src.activo))
				.ForMember(dest => dest.CostAmount, opt => opt.MapFrom(src => src.vrcosto))
				.ForMember(dest => dest.ShippingCost, opt => opt.MapFrom(src => src.vrcostoflete))
				.ForMember(dest => dest.FromDate, opt => opt.MapFrom(src => src.fechadesde))
				.ForMember(dest => dest.ToDate, opt => opt.MapFrom(src => src.fechahasta))
				.ReverseMap();

			// CostCenterCode is read through the ccosto navigation, and the customer fields
			// through tercero. The DTO exposes the cost center's code, not its key.
			CreateMap<fideprograma, LoyaltyProgramDto>()
				.ForMember(dest => dest.Id, opt => opt.MapFrom(src => src.id))
				.ForMember(dest => dest.Code, opt => opt.MapFrom(src => src.codigo))
				.ForMember(dest => dest.Name, opt => opt.MapFrom(src => src.nombre))
				.ForMember(dest => dest.CostCenterCode, opt => opt.MapFrom(src => src.ccosto.codigo))
				.ForMember(dest => dest.CustomerIdentificationNumber, opt => opt.MapFrom(src => src.tercero.id))
				.ForMember(dest => dest.CustomerName, opt => opt.MapFrom(src => src.tercero.nombrecompleto))
				.ReverseMap();

			// LoyaltyProgramId comes from this row's own foreign key. CostCenterId and
			// LoyaltyProgramCode are read through the fideprograma navigation, and the variant
			// code through articulo. If those navigations are not loaded, those members get
			// default values.
			CreateMap<productloyaltyprogram, ProductVariantLoyaltyProgramDto>()
				.ForMember(dest => dest.Id, opt => opt.MapFrom(src => src.Id))
				.ForMember(dest => dest.LoyaltyProgramId, opt => opt.MapFrom(src => src.loyaltyprogramId))
				.ForMember(dest => dest.ProductVariantCode, opt => opt.MapFrom(src => src.articulo.codigo))
				.ForMember(dest => dest.CostCenterId, opt => opt.MapFrom(src => src.fideprograma.ccostoID))
				.ForMember(dest => dest.LoyaltyProgramCode, opt => opt.MapFrom(src => src.fideprograma.codigo))
				.ForMember(dest => dest.Active, opt => opt.MapFrom(src => src.active))
				.ReverseMap();

			// AttributeValue follows three navigations, artvalor, then artvalortexto, then
			// valortexto. The text is filled only when each of them is loaded. ProductVariantId
			// comes from articulobasemaestroID.
			CreateMap<artvaloratributoarticulomaestro, ProductCustomAttributeValueDto>()
				.ForMember(dest => dest.Id, opt => opt.MapFrom(src => src.id))
				.ForMember(dest => dest.ProductVariantId, opt => opt.MapFrom(src => src.articulobasemaestroID))
				.ForMember(dest => dest.AttributeName, opt => opt.MapFrom(src => src.artatributo.nombre))
				.ForMember(dest => dest.AttributeValue, opt => opt.MapFrom(src => src.artvalor.artvalortexto.valortexto))
				.ReverseMap();

			// This is the richest map. It copies the scalar columns, pulls brand, category, line,
			// accounting-model and tax-group names through their navigations, and nests the tax
			// group with the grupoimpto map. It also fills the supplier-agreement and
			// loyalty-program collections through the provart and productloyaltyprogram maps
			// above. LastCostAmountWithVAT adds the VAT percentage on top of the last cost. For
			// example, ultcosto 200 and piva 19 give 200 + (200 × 19) / 100 = 238.
			CreateMap<articulo, ProductVariantDto>()
				.ForMember(dest => dest.Code, opt => opt.MapFrom(src => src.codigo))
				.ForMember(dest => dest.Name, opt => opt.MapFrom(src => src.detalle))
				.ForMember(dest => dest.ShortName, opt => opt.MapFrom(src => src.nombrecorto))
				.ForMember(dest => dest.ProductType, opt => opt.MapFrom(src => src.tipo))
				.ForMember(dest => dest.Code2, opt => opt.MapFrom(src => src.codigo2))
				.ForMember(dest => dest.SupplierRef, opt => opt.MapFrom(src => src.refprovee))
				.ForMember(dest => dest.IsInactive, opt => opt.MapFrom(src => src.inactivo))
				.ForMember(dest => dest.LastCostAmount, opt => opt.MapFrom(src => src.ultcosto))
				.ForMember(dest => dest.LastCostAmountWithVAT, opt => opt.MapFrom(src => src.ultcosto + ((src.ultcosto * src.tariva.piva) / 100)))
				.ForMember(dest => dest.VATPercentage, opt => opt.MapFrom(src => src.tariva.piva))
				.ForMember(dest => dest.BrandId, opt => opt.MapFrom(src => src.marcaID))
				.ForMember(dest => dest.BrandName, opt => opt.MapFrom(src => src.marca.nombre))
				.ForMember(dest => dest.CategoryId, opt => opt.MapFrom(src => src.grupoID))
				.ForMember(dest => dest.CategoryName, opt => opt.MapFrom(src => src.grupo.nombre))
				.ForMember(dest => dest.ProductLineId, opt => opt.MapFrom(src => src.lineaID))
				.ForMember(dest => dest.ProductLineName, opt => opt.MapFrom(src => src.linea.nombre))
				.ForMember(dest => dest.AccountingModelId, opt => opt.MapFrom(src => src.grupoctasID))
				.ForMember(dest => dest.AccountingModelName, opt => opt.MapFrom(src => src.grupoctas.nombre))
				.ForMember(dest => dest.TaxGroupID, opt => opt.MapFrom(src => src.grupoimptoID))
				.ForMember(dest => dest.TaxGroupName, opt => opt.MapFrom(src => src.grupoimpto.nombre))
				.ForMember(dest => dest.TaxGroup, opt => opt.MapFrom(src => src.grupoimpto))
				.ForMember(dest => dest.WarrantyObservations, opt => opt.MapFrom(src => src.obsgarantia))
				.ForMember(dest => dest.LongDescription, opt => opt.MapFrom(src => src.anexo))
				.ForMember(dest => dest.LongDescription2, opt => opt.MapFrom(src => src.anexo2))
				.ForMember(dest => dest.Weight, opt => opt.MapFrom(src => src.peso))
				.ForMember(dest => dest.Height, opt => opt.MapFrom(src => src.alto))
				.ForMember(dest => dest.Depth, opt => opt.MapFrom(src => src.profundidad))
				.ForMember(dest => dest.Volume, opt => opt.MapFrom(src => src.volumen))
				.ForMember(dest => dest.IsExpiry, opt => opt.MapFrom(src => src.caduca))
				.ForMember(dest => dest.IsHighAmount, opt => opt.MapFrom(src => src.altocosto))
				.ForMember(dest => dest.IsValueVoucher, opt => opt.MapFrom(src => src.esbonovalor))
				.ForMember(dest => dest.SupplierPurchaseAgreements, opt => opt.MapFrom(src => src.provarts))
				.ForMember(dest => dest.ProductVariantLoyaltyPrograms, opt => opt.MapFrom(src => src.productloyaltyprograms))
				.ReverseMap();

			// ArticuloDTO has no rules of its own. IncludeBase makes it reuse every rule of the
			// articulo to ProductVariantDto map, so edits there carry over. There is no ReverseMap
			// here, so this direction works only from entity to DTO.
			CreateMap<articulo, ArticuloDTO>().IncludeBase<articulo, ProductVariantDto>();

			// This map repeats the ProductVariantDto rules, including the VAT-inclusive cost
			// formula, but leaves out the SupplierPurchaseAgreements and
			// ProductVariantLoyaltyPrograms members. Because the rules are duplicated rather than
			// shared through IncludeBase, a change to a common field has to be made in both
			// blocks.
			CreateMap<articulo, ProductVariantDto2>()
				.ForMember(dest => dest.Code, opt => opt.MapFrom(src => src.codigo))
				.ForMember(dest => dest.Name, opt => opt.MapFrom(src => src.detalle))
				.ForMember(dest => dest.ShortName, opt => opt.MapFrom(src => src.nombrecorto))
				.ForMember(dest => dest.ProductType, opt => opt.MapFrom(src => src.tipo))
				.ForMember(dest => dest.Code2, opt => opt.MapFrom(src => src.codigo2))
				.ForMember(dest => dest.SupplierRef, opt => opt.MapFrom(src => src.refprovee))
				.ForMember(dest => dest.IsInactive, opt => opt.MapFrom(src => src.inactivo))
				.ForMember(dest => dest.LastCostAmount, opt => opt.MapFrom(src => src.ultcosto))
				.ForMember(dest => dest.LastCostAmountWithVAT, opt => opt.MapFrom(src => src.ultcosto + ((src.ultcosto * src.tariva.piva) / 100)))
				.ForMember(dest => dest.VATPercentage, opt => opt.MapFrom(src => src.tariva.piva))
				.ForMember(dest => dest.BrandId, opt => opt.MapFrom(src => src.marcaID))
				.ForMember(dest => dest.BrandName, opt => opt.MapFrom(src => src.marca.nombre))
				.ForMember(dest => dest.CategoryId, opt => opt.MapFrom(src => src.grupoID))
				.ForMember(dest => dest.CategoryName, opt => opt.MapFrom(src => src.grupo.nombre))
				.ForMember(dest => dest.ProductLineId, opt => opt.MapFrom(src => src.lineaID))
				.ForMember(dest => dest.ProductLineName, opt => opt.MapFrom(src => src.linea.nombre))
				.ForMember(dest => dest.AccountingModelId, opt => opt.MapFrom(src => src.grupoctasID))
				.ForMember(dest => dest.AccountingModelName, opt => opt.MapFrom(src => src.grupoctas.nombre))
				.ForMember(dest => dest.TaxGroupID, opt => opt.MapFrom(src => src.grupoimptoID))
				.ForMember(dest => dest.TaxGroupName, opt => opt.MapFrom(src => src.grupoimpto.nombre))
				.ForMember(dest => dest.TaxGroup, opt => opt.MapFrom(src => src.grupoimpto))
				.ForMember(dest => dest.WarrantyObservations, opt => opt.MapFrom(src => src.obsgarantia))
				.ForMember(dest => dest.LongDescription, opt => opt.MapFrom(src => src.anexo))
				.ForMember(dest => dest.LongDescription2, opt => opt.MapFrom(src => src.anexo2))
				.ForMember(dest => dest.Weight, opt => opt.MapFrom(src => src.peso))
				.ForMember(dest => dest.Height, opt => opt.MapFrom(src => src.alto))
				.ForMember(dest => dest.Depth, opt => opt.MapFrom(src => src.profundidad))
				.ForMember(dest => dest.Volume, opt => opt.MapFrom(src => src.volumen))
				.ForMember(dest => dest.IsExpiry, opt => opt.MapFrom(src => src.caduca))
				.ForMember(dest => dest.IsHighAmount, opt => opt.MapFrom(src => src.altocosto))
				.ForMember(dest => dest.IsValueVoucher, opt => opt.MapFrom(src => src.esbonovalor))			
				.ReverseMap();

			// Only header-level values are mapped. Product and payment lines are separate maps
			// that point back to the header through documentID. PriceListCode is filled from the
			// listprecioID column.
			CreateMap<documento, SalesHeaderDto>()
				.ForMember(dest => dest.Id, opt => opt.MapFrom(src => src.id))
				.ForMember(dest => dest.SalesType, opt => opt.MapFrom(src => src.tipo))
				.ForMember(dest => dest.SalesNumber, opt => opt.MapFrom(src => src.numero))
				.ForMember(dest => dest.SalesDate, opt => opt.MapFrom(src => src.fecha))
				.ForMember(dest => dest.IsCanceled, opt => opt.MapFrom(src => src.anulado))
				.ForMember(dest => dest.Observation, opt => opt.MapFrom(src => src.observac))
				.ForMember(dest => dest.ExternalNumber, opt => opt.MapFrom(src => src.numexterno))
				.ForMember(dest => dest.ProgramId, opt => opt.MapFrom(src => src.fideprogramaID))
				.ForMember(dest => dest.SubTotalAmount, opt => opt.MapFrom(src => src.vrsubtotal))
				.ForMember(dest => dest.VATAmount, opt => opt.MapFrom(src => src.vriva))
				.ForMember(dest => dest.TotalAmount, opt => opt.MapFrom(src => src.vrtotal))
				.ForMember(dest => dest.Status, opt => opt.MapFrom(src => src.estado))
				.ForMember(dest => dest.ExtraData, opt => opt.MapFrom(src => src.datosextra))
				.ForMember(dest => dest.PriceListCode, opt => opt.MapFrom(src => src.listprecioID))
				.ReverseMap();

			// Each product line carries SalesHeaderId from documentID, and Position comes from
			// orden. The VAT, discount and total amounts are copied as stored, not recalculated.
			// UomFactor and UomQty come from the presentation factor and quantity columns.
			CreateMap<itart, SalesProductLineDto>()
				.ForMember(dest => dest.Id, opt => opt.MapFrom(src => src.id))
				.ForMember(dest => dest.SalesHeaderId, opt => opt.MapFrom(src => src.documentID))
				.ForMember(dest => dest.Position, opt => opt.MapFrom(src => src.orden))
				.ForMember(dest => dest.ProductVariantId, opt => opt.MapFrom(src => src.articuloID))
				.ForMember(dest => dest.UomFactor, opt => opt.MapFrom(src => src.factorpres))
				.ForMember(dest => dest.UomQty, opt => opt.MapFrom(src => src.cantidadpres))
				.ForMember(dest => dest.Weight, opt => opt.MapFrom(src => src.peso))
				.ForMember(dest => dest.UnitPrice, opt => opt.MapFrom(src => src.vrprecio))
				.ForMember(dest => dest.UnitAmount, opt => opt.MapFrom(src => src.vrunit))
				.ForMember(dest => dest.LineTotalAmount, opt => opt.MapFrom(src => src.vrtotal))
				.ForMember(dest => dest.TaxGroupID, opt => opt.MapFrom(src => src.grupoimptoID))
				.ForMember(dest => dest.VATId, opt => opt.MapFrom(src => src.tarivaID))
				.ForMember(dest => dest.VATPercent, opt => opt.MapFrom(src => src.piva))
				.ForMember(dest => dest.VATAmount, opt => opt.MapFrom(src => src.vriva))
				.ForMember(dest => dest.DiscountPercent, opt => opt.MapFrom(src => src.pdto))
				.ForMember(dest => dest.DiscountAmount, opt => opt.MapFrom(src => src.vrdto))
				.ForMember(dest => dest.SpecialDiscountPercent, opt => opt.MapFrom(src => src.pdtoe))
				.ForMember(dest => dest.WarehouseId, opt => opt.MapFrom(src => src.bodegaID))
				
				.ForMember(dest => dest.Status, opt => opt.MapFrom(src => src.estado))
				.ForMember(dest => dest.StatusDate, opt => opt.MapFrom(src => src.fechaestado))
				.ForMember(dest => dest.ExtraData, opt => opt.MapFrom(src => src.datosextra))
				.ForMember(dest => dest.PriceListCode, opt => opt.MapFrom(src => src.listprecioID))
				.ReverseMap();

			// Payment lines link to their header through documentID in the same way as product
			// lines. Each line holds one payment method's key and the amount paid with it.
			CreateMap<itfpago, SalesPaymentLineDto>()
				.ForMember(dest => dest.Id, opt => opt.MapFrom(src => src.id))
				.ForMember(dest => dest.SalesHeaderId, opt => opt.MapFrom(src => src.documentID))
				.ForMember(dest => dest.Position, opt => opt.MapFrom(src => src.orden))
				.ForMember(dest => dest.PaymentMethodId, opt => opt.MapFrom(src => src.fpagoID))
				.ForMember(dest => dest.Amount, opt => opt.MapFrom(src => src.vrfpago))
				.ReverseMap();
		}
	}	
}
