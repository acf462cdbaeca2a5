/*
 * Builds and saves an in-memory sheet of goal items for one goal, held in
 * MetaItemPlanillaAddEditResults. The search methods store brand, group, article and seller lists.
 * The generate and combine methods read the Seleccionado flags on those stored objects to add rows
 * for each seller, or for each seller paired with a brand, group or article. Deletes hand a row's
 * MetaItem to the repository and drop the row, and SaveGoals turns rows with Id 0 into metaitem
 * entities and bulk-saves them. CurrentMetaResult must be set before AddNewMetaItemResult or
 * SaveGoals, and a search must run before the method that reads its list. PaymentsManager forwards
 * payables filters to the third-party repository.
 */
using Fennetix.Common.Serialization;
using ERP.Constants;
using ERP.DAL.Core;
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Entities.Results;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace ERP.Sales
{
    public partial class GoalManager
    {
        /// <summary>
        /// Used directly for the raw article query, while UoW wraps this same context, so
        /// repository calls and that query share one context.
        /// </summary>
        ERPContext OC;
        UnitOfWorkEF UoW;
        public MetaResult CurrentMetaResult { get; set; }
        /// <summary>
        /// The working sheet. It is created empty in the constructor and is only cleared or changed
        /// in place, so callers holding this list see every change.
        /// </summary>
        public List<MetaItemResult> MetaItemPlanillaAddEditResults { get; set; }
        public List<SearchMarcaResult> SearchedMarcaResults { get; set; }
        public List<SearchGrupoResult> SearchedGrupoResults { get; set; }
        public List<FindArticulo_Result> SearchedArticuloResults { get; set; }
        public List<ERP.Entities.DTO.vendedorDTO> SearchedVendedorDTOs { get; set; }

        public GoalManager(ERPContext OC)
        {
            this.OC = OC;
            UoW = new UnitOfWorkEF(OC);
            MetaItemPlanillaAddEditResults = new List<MetaItemResult>();
        }     

        /// <summary>
        /// Passes the arguments straight to the repository and returns the rows without touching
        /// the sheet.
        /// </summary>
        public async Task<List<MetaItemResult>> GetMetaItemResults(int? metaID, DateTime? FechaFiltroMetaPrimerDia, DateTime? FechaFiltroMetaUltimoDiaMes)
        {
            return await UoW.MetaItemRepo.GetMetaItemResults(metaID, FechaFiltroMetaPrimerDia, FechaFiltroMetaUltimoDiaMes);
        }

        /// <summary>
        /// Clears and refills the existing list instead of assigning a new one, so references
        /// already given out stay valid and show the loaded rows.
        /// </summary>
        public async Task LoadMetaItemForEditAsResults(int metaID, DateTime fDesde, DateTime fHasta)
        {
            var metaItemResults = await UoW.MetaItemRepo.GetMetaItemResults(metaID, fDesde, fHasta, true);
            MetaItemPlanillaAddEditResults.Clear();
            foreach (var metaItResult in metaItemResults)
            {
                MetaItemPlanillaAddEditResults.Add(metaItResult);
            }
        }

        /// <summary>
        /// Es para cargar y llenar la planilla con todos los vendedores (no relaciona con articulo ni marca).
        /// </summary>
        public List<MetaItemResult> GenerateMetaItemWithAllSalespersonResults(int metaID, DateTime fDesde, DateTime fHasta)
        {
            // SearchedVendedorDTOs is only assigned by SearchVendedorDTOs, so that search has to
            // run first.
            var VendedoresDTOSeleccionado = SearchedVendedorDTOs.Where(t => t.Seleccionado).ToList();
            if (VendedoresDTOSeleccionado.Any())
            {
                int _metaID = metaID;
                foreach (var selectedVendedor in VendedoresDTOSeleccionado)
                {
                    // Skips sellers already on the sheet by VendedorID, so calling this twice with
                    // the same selection adds nothing the second time.
                    if (!MetaItemPlanillaAddEditResults.Any(t => t.VendedorID == selectedVendedor.id))
                    {
                        MetaItemResult mitResult = new MetaItemResult()
                        {
                            VendedorID = selectedVendedor.id,
                            VendedorNombre = selectedVendedor.nombrecompleto,
                            MetaID = _metaID,
                            Fdesde = fDesde,
                            Fhasta = fHasta
                        };
                        MetaItemPlanillaAddEditResults.Add(mitResult);
                    }
                }
            }
            // Returns the sheet itself, not a copy. When no seller is selected it comes back
            // unchanged.
            return MetaItemPlanillaAddEditResults;
        }

        public void AddNewMetaItemResult(MetaItemResult metaItemOrignResult, DateTime fechaDesde,DateTime fechaHasta)
        {
            // DimensionMeta is stored as an int and cast here. Each check below compares only the
            // keys for that dimension: under VendedorMarca, seller 5 with brand 3 already present
            // blocks another 5/3 row, but 5/4 is added.
            DimensionMeta dimensionMeta = (DimensionMeta)CurrentMetaResult.DimensionMeta;
            if (dimensionMeta == DimensionMeta.Vendedor && MetaItemPlanillaAddEditResults.Any(t => t.VendedorID == metaItemOrignResult.VendedorID))
            {
                return;
            }
            if (dimensionMeta == DimensionMeta.VendedorMarca && MetaItemPlanillaAddEditResults.Any(t => t.VendedorID == metaItemOrignResult.VendedorID && t.MarcaID == metaItemOrignResult.MarcaID))
            {
                return;
            }
            if (dimensionMeta == DimensionMeta.VendedorGrupo && MetaItemPlanillaAddEditResults.Any(t => t.VendedorID == metaItemOrignResult.VendedorID && t.GrupoID == metaItemOrignResult.GrupoID))
            {
                return;
            }
            if (dimensionMeta == DimensionMeta.VendedorArticulo && MetaItemPlanillaAddEditResults.Any(t => t.VendedorID == metaItemOrignResult.VendedorID && t.ArticuloID == metaItemOrignResult.ArticuloID))
            {
                return;
            }

            // The clone, not the passed object, gets the current goal's Id and the given dates
            // before it joins the sheet.
            var item = CloneHelper.Clone<MetaItemResult>(metaItemOrignResult,null, null, true);
            item.MetaID = CurrentMetaResult.Id;
            item.Fdesde = fechaDesde;
            item.Fhasta = fechaHasta;
            MetaItemPlanillaAddEditResults.Add(item);            
        }
        public async Task<List<SearchMarcaResult>> SearchMarcaResults(string searchText)
        {
            SearchedMarcaResults = await UoW.MarcaRepo.SearchMarcaResults(searchText);
            return SearchedMarcaResults;
        }
        public async Task<List<SearchGrupoResult>> SearchGrupoResults(string searchText)
        {
            SearchedGrupoResults = await UoW.GrupoRepo.SearchGrupoResults(searchText);
            return SearchedGrupoResults;
        }
        public async Task<List<FindArticulo_Result>> SearchArticuloResults(string searchText)
        {
            // Wraps the text for a contains match: "tor" becomes "%tor%" and matches any active
            // article whose detalle or codigo holds "tor".
            var patron = $"%{searchText}%";
            // FromSqlInterpolated sends patron as a query parameter. Price, POS price and stock
            // come back as the constant 0.0, and list price and brand IDs come back as null, so
            // these rows carry no pricing.
            var listArt = await OC.Set<FindArticulo_Result>().FromSqlInterpolated($"SELECT codigo, codigo2, detalle, null listprecioID, 0.0 precio, 0.0 precioPOS, null marcaID, 0.0 existencia from dbo.articulo WHERE (detalle Like {patron} Or codigo Like {patron}) And inactivo = 0").ToListAsync();
            SearchedArticuloResults = listArt;
            return SearchedArticuloResults;
        }

        public async Task <List<ERP.Entities.DTO.vendedorDTO>> SearchVendedorDTOs(string searchText)
        {
            SearchedVendedorDTOs = await UoW.TerceroRepo.GetVendedoresAsync(searchText, false, false);
            return SearchedVendedorDTOs;
        }

        /// <summary>
        /// The null-conditional calls are needed because each list stays null until its search has
        /// run.
        /// </summary>
        public void CleanSearchedResults()
        {
            SearchedMarcaResults?.Clear();
            SearchedVendedorDTOs?.Clear();
            SearchedGrupoResults?.Clear();
            SearchedArticuloResults?.Clear();
        }

        public void CombineMarcaConVendedorSobreMetaItemResults(int metaID, DateTime fDesde, DateTime fHasta)
        {
            // Requires SearchMarcaResults to have run. With no brand selected the method returns
            // at once, and rows without a brand are kept.
            var marcasSeleccionadas = SearchedMarcaResults.Where(t => t.Seleccionado).ToList();
            if (marcasSeleccionadas.Any())
            {
                int _metaID = metaID;
                // Takes the distinct sellers before any rows are added, so the new brand rows do
                // not feed back into the loop.
                var vendedoresActuales = MetaItemPlanillaAddEditResults.Select(t => new { t.VendedorID, t.VendedorNombre }).Distinct().ToList();

                foreach (var marca in marcasSeleccionadas)
                {
                    foreach (var vend in vendedoresActuales)
                    {
                        // If the same VendedorID appears with two names, Distinct keeps both
                        // pairs, but this check stops the second pair from adding a duplicate row.
                        if (!MetaItemPlanillaAddEditResults.Any(t => t.VendedorID == vend.VendedorID && t.MarcaID == marca.Codigo))
                        {
                            MetaItemResult mit = new MetaItemResult()
                            {
                                VendedorID = vend.VendedorID,
                                VendedorNombre = vend.VendedorNombre,
                                MetaID = _metaID,
                                Fdesde = fDesde,
                                Fhasta = fHasta,
                                MarcaID = marca.Codigo,
                                MarcaNombre = marca.Nombre
                            };
                            MetaItemPlanillaAddEditResults.Add(mit);
                        }
                    }
                }

                // Iterates a snapshot because removing from the list being enumerated would throw.
                // Example: seller rows A and B with brands M1 and M2 selected become A-M1, A-M2,
                // B-M1 and B-M2, and the plain A and B rows are removed.
                foreach (var metaIt in MetaItemPlanillaAddEditResults.ToList())
                {
                    if (metaIt.MarcaID == null)
                    {
                        MetaItemPlanillaAddEditResults.Remove(metaIt);
                    }
                }
            }
        }

        public void CombineGrupoConVendedorSobreMetaItemResults(int metaID, DateTime fDesde, DateTime fHasta)
        {
            // Same flow as the brand combine, keyed on GrupoID. It needs SearchGrupoResults to
            // have run, and nothing changes when no group is selected.
            var gruposSeleccionados = SearchedGrupoResults.Where(t => t.Seleccionado).ToList();
            if (gruposSeleccionados.Any())
            {
                int _metaID = metaID;
                var vendedoresActuales= MetaItemPlanillaAddEditResults.Select(t => new {t.VendedorID, t.VendedorNombre }).Distinct().ToList();

                foreach (var grupo in gruposSeleccionados)
                {
                    foreach (var vend in vendedoresActuales)
                    {
                        if (!MetaItemPlanillaAddEditResults.Any(t => t.VendedorID == vend.VendedorID && t.GrupoID == grupo.Codigo))
                        {
                            MetaItemResult mit = new MetaItemResult()
                            {
                                VendedorID = vend.VendedorID,
                                VendedorNombre = vend.VendedorNombre,
                                MetaID = _metaID,
                                Fdesde = fDesde,
                                Fhasta = fHasta,
                                GrupoID=grupo.Codigo,
                                GrupoNombre=grupo.Nombre
                            };
                            MetaItemPlanillaAddEditResults.Add(mit);
                        }
                    }
                }

                // Removes every row left without a group, including seller-only rows and any rows
                // keyed on another dimension.
                foreach (var metaIt in MetaItemPlanillaAddEditResults.ToList())
                {
                    if (metaIt.GrupoID == null)
                    {
                        MetaItemPlanillaAddEditResults.Remove(metaIt);
                    }
                }
            }
        }


        public void CombineArticuloConVendedorSobreMetaItemResults(int metaID, DateTime fDesde, DateTime fHasta)
        {
            // Same flow keyed on ArticuloID, using codigo as the article key. It needs
            // SearchArticuloResults to have run.
            var articulosSeleccionados = SearchedArticuloResults.Where(t => t.Seleccionado).ToList();
            if (articulosSeleccionados.Any())
            {
                int _metaID = metaID;
                var vendedoresActuales = MetaItemPlanillaAddEditResults.Select(t => new { t.VendedorID, t.VendedorNombre }).Distinct().ToList();

                foreach (var art in articulosSeleccionados)
                {
                    foreach (var vend in vendedoresActuales)
                    {
                        if (!MetaItemPlanillaAddEditResults.Any(t => t.VendedorID == vend.VendedorID && t.ArticuloID == art.codigo))
                        {
                            MetaItemResult mit = new MetaItemResult()
                            {
                                VendedorID = vend.VendedorID,
                                VendedorNombre = vend.VendedorNombre,
                                MetaID = _metaID,
                                Fdesde = fDesde,
                                Fhasta = fHasta,
                                ArticuloID= art.codigo,
                                GrupoNombre = art.detalle
                            };
                            MetaItemPlanillaAddEditResults.Add(mit);
                        }
                    }
                }

                // Rows without an article are removed through a snapshot, as in the other
                // combines.
                foreach (var metaIt in MetaItemPlanillaAddEditResults.ToList())
                {
                    if (metaIt.ArticuloID == null)
                    {
                        MetaItemPlanillaAddEditResults.Remove(metaIt);
                    }
                }
            }
        }

        /// <summary>
        /// A null argument is ignored. A row whose MetaItem is null is only taken off the sheet,
        /// and a row that has one also hands it to the repository's Remove.
        /// </summary>
        public void DeleteMetaItem(MetaItemResult metaItREs)
        {
            if(metaItREs == null)
            {
                return;
            }
            if (metaItREs.MetaItem != null)
            {
                UoW.MetaItemRepo.Remove(metaItREs.MetaItem);
            }
            if (MetaItemPlanillaAddEditResults.Contains(metaItREs))
            {
                MetaItemPlanillaAddEditResults.Remove(metaItREs);
            }
        }

        public void DeleteMetaItemAll()
        {
            if (MetaItemPlanillaAddEditResults == null)
            {
                return;
            }
            // Walks a snapshot so each row can be removed while the loop runs, and empties the
            // sheet.
            foreach (var metIt in MetaItemPlanillaAddEditResults.ToList())
            {
                if (metIt.MetaItem != null)
                {
                    UoW.MetaItemRepo.Remove(metIt.MetaItem);
                }
                if (MetaItemPlanillaAddEditResults.Contains(metIt))
                {
                    MetaItemPlanillaAddEditResults.Remove(metIt);
                }
            }            
        }

        /// <summary>
        /// Must run after CurrentMetaResult is set. Rows missing the key their dimension needs are
        /// first removed like DeleteMetaItem, then the remaining rows with Id 0 are inserted.
        /// </summary>
        public async Task SaveGoals()
        {
            List<MetaItemResult> itemsACombinar = new();
            foreach (var metIt in MetaItemPlanillaAddEditResults.ToList())
            {
                // Only the three paired dimensions prune rows. For Vendedor or any other value,
                // the default case keeps every row.
                switch (CurrentMetaResult.DimensionMeta)
                {
                    case (int)DimensionMeta.VendedorMarca:
                        if (metIt.MarcaID == null)
                        {
                            itemsACombinar.Add(metIt);
                        }
                        break;
                    case (int)DimensionMeta.VendedorArticulo:
                        if (metIt.ArticuloID == null)
                        {
                            itemsACombinar.Add(metIt);
                        }
                        break;
                    case (int)DimensionMeta.VendedorGrupo:
                        if (metIt.GrupoID == null)
                        {
                            itemsACombinar.Add(metIt);
                        }
                        break;
                    default:
                        break;
                }
            }
            foreach (var metaItREs in itemsACombinar)
            {
                if (metaItREs.MetaItem != null)
                {
                    UoW.MetaItemRepo.Remove(metaItREs.MetaItem);
                }
                if (MetaItemPlanillaAddEditResults.Contains(metaItREs))
                {
                    MetaItemPlanillaAddEditResults.Remove(metaItREs);
                }
            }

            List<metaitem> itemsCreacion = new();
            foreach (var itemRe in MetaItemPlanillaAddEditResults)
            {
                // Rows with a nonzero Id are not added again, so only new rows reach
                // itemsCreacion.
                if (itemRe.Id == 0)
                {
                    metaitem miOrg = CloneHelper.CloneTo<metaitem>(itemRe, null, null, true);
                    itemsCreacion.Add(miOrg);
                }
            }
            // The prior Remove calls and these additions are handled together by the bulk save
            // that follows, which is the only save call in GoalManager.
            UoW.MetaItemRepo.Add(itemsCreacion);
            await UoW.BulkSaveChangesAsync(false);
        }
    }

    public class PaymentsManager
    {
        ERPContext OC;
        UnitOfWorkEF UoW;
        public SaldosCXCPTer_Result CurrentItemResult { get; set; }
        public List<SaldosCXCPTer_Result> ItemPlanillaAddEditResults { get; set; }

        public PaymentsManager(ERPContext OC)
        {
            this.OC = OC;
            UoW = new UnitOfWorkEF(OC);
            ItemPlanillaAddEditResults = new List<SaldosCXCPTer_Result>();
        }

        /// <summary>
        /// Every filter is passed unchanged to GetCuentasPorPagar, and nothing is filtered or
        /// validated here.
        /// </summary>
        public async Task<List<ERP.Entities.Results.Payments.PaymentsResult>> GetPaymentsResults(DateTime? Perini, DateTime? Perfin, string cuentas, string terceros,
            string ccostos, string ciudades, string documentos, int? p1, int? p2, int? p3, int? p4, int? p5, bool? vencidas, bool? novencidas, bool? vercuota,
            int? dias, string tipolike, string areadatosID, string empresaID, bool? vercarterasuc, string asunto, string mensaje, string CuentaEmpresa, string ctaCR)
        {
            return await UoW.TerceroRepo.GetCuentasPorPagar(Perini, Perfin, cuentas, terceros, ccostos, ciudades, documentos, p1, p2, p3, p4, p5,
                vencidas, novencidas, vercuota, dias, tipolike, areadatosID, empresaID, vercarterasuc, asunto, mensaje, CuentaEmpresa, ctaCR);
        }

    }

    /// <summary>
    /// Builds a unit of work over the given context and exposes no operations in this class.
    /// </summary>
    public class SalesService
    {
        ERPContext OC;
        UnitOfWorkEF UoW;

        public SalesService(ERPContext OC)
        {
            this.OC = OC;
            UoW = new UnitOfWorkEF(OC);
        }
    }
}
