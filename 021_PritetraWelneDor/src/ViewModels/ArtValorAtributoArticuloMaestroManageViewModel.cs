/*
 * Manages the attribute values attached to one master base article and filters them by a selected
 * attribute. Load fetches three things: all attributes, this article's values and every text
 * option. It then selects the first attribute, and that selection narrows the values and options.
 * The add methods register new entities in the shared context and append their wrappers to both
 * value lists. Delete blocks removal of saved values that variant combinations still use. Load
 * must run before a non-null attribute is selected or any add or delete, because the full lists
 * stay null until then.
 */
using ERP.DAL.Core;
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Entities.Results.Article;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using Fennetix.Common.Core;

namespace Pritetra.WelneDor.ViewModels
{
	public class ArtValorAtributoArticuloMaestroManageViewModel : BindableBase
    {
		/// <summary>
		/// Taken from UOW, so entities added here and removals made through the repository share
		/// one change tracker.
		/// </summary>
		ERPContext DC;
		UnitOfWorkEF UOW;
		/// <summary>
		/// Master article whose values are loaded and which every new value row is assigned to.
		/// </summary>
		private int articulobasemaestroID;

		/// <summary>
		/// Every value row of the master article, across all attributes; the filtered list is
		/// rebuilt from it on each attribute change.
		/// </summary>
		List<ArtValorAtributoArticuloMaestroResult> _artvaloratributoarticulomaestroListVm;
		List<ArtValorAtributoArticuloMaestroResult> _artvaloratributoarticulomaestroFilterListVm;
        public List<ArtValorAtributoArticuloMaestroResult> artvaloratributoarticulomaestroFilterListVm
		{
			get { return _artvaloratributoarticulomaestroFilterListVm; }
			set
			{
				_artvaloratributoarticulomaestroFilterListVm = value;
				OnPropertyChanged("artvaloratributoarticulomaestroFilterListVm");
			}
		}
		List<ArtAtributoBusquedaResult> _artatributoResultBusquedaListVm;
		public List<ArtAtributoBusquedaResult> artatributoResultBusquedaListVm
		{
			get { return _artatributoResultBusquedaListVm; }
			set
			{
				_artatributoResultBusquedaListVm = value;
				OnPropertyChanged("artatributoResultBusquedaListVm");
			}
		}

		/// <summary>
		/// Text options for every attribute type, loaded once by Load and filtered locally
		/// afterwards.
		/// </summary>
		List<ArtOpcionesValorTextoAtributo_Result> _artopcionesvalortipoatributoAllListResult;

        List<ArtOpcionesValorTextoAtributo_Result> _artopcionesvalortipoatributoFilterListResult;
		public List<ArtOpcionesValorTextoAtributo_Result> artopcionesvalortipoatributoFilterListResult
		{
			get
			{
				if(CurrentAtributoVM == null)
				{
                    _artopcionesvalortipoatributoFilterListResult = new List<ArtOpcionesValorTextoAtributo_Result>();
				}
                    // Builds a new list on each read from the options already narrowed by
                    // CurrentAtributoVM.
                    _artopcionesvalortipoatributoFilterListResult = _artOpcionesTextoFilterByAttributeListResult.ToList();
                return _artopcionesvalortipoatributoFilterListResult;
            }
		}

		 ArtAtributoBusquedaResult _CurrentAtributoVM;
		public ArtAtributoBusquedaResult CurrentAtributoVM
		{
			get { return _CurrentAtributoVM; }
			set
			{
                // While no attribute is selected, any assignment goes through, including null.
                if (_CurrentAtributoVM == null || !_CurrentAtributoVM.Equals(value))
                {
					_CurrentAtributoVM = value;
					if(_CurrentAtributoVM == null)
					{
                        // Clearing the selection empties both filtered lists, so nothing from the
                        // previous attribute stays visible.
                        artvaloratributoarticulomaestroFilterListVm = new List<ArtValorAtributoArticuloMaestroResult>();
                        _artOpcionesTextoFilterByAttributeListResult = new List<ArtOpcionesValorTextoAtributo_Result>();
						return;
					}
					// For example, an attribute with id 7 keeps only rows whose atributoID is 7.
					artvaloratributoarticulomaestroFilterListVm = _artvaloratributoarticulomaestroListVm.Where(t => t.atributoID == _CurrentAtributoVM.id).ToList();

					// Options are matched on the attribute's type rather than its id, so
					// attributes of the same type share options.
					_artOpcionesTextoFilterByAttributeListResult = _artopcionesvalortipoatributoAllListResult.Where(t => t.tipoatributoID == _CurrentAtributoVM.tipoatributoID).ToList();
					OnPropertyChanged("artopcionesvalortipoatributoFilterListResult");

					OnPropertyChanged("CurrentAtributoVM");
				}
			}
		}

		/// <summary>
		/// Starts empty so the options getter can be read before Load has run.
		/// </summary>
		List<ArtOpcionesValorTextoAtributo_Result> _artOpcionesTextoFilterByAttributeListResult = new List<ArtOpcionesValorTextoAtributo_Result>();

        public ArtValorAtributoArticuloMaestroManageViewModel(UnitOfWorkEF UoW, int articulobasemaestroID)
		{
			UOW = UoW;
			DC = UoW.DC;
			this.articulobasemaestroID = articulobasemaestroID;
		}

		public void Load()
		{
			artatributoResultBusquedaListVm = UOW.ArtAtributoRepo.GetatributoBusquedaResults();
            _artvaloratributoarticulomaestroListVm = UOW.ArtValorAtributoArticuloMaestroRepo.GetvaloratributoArticuloMaestroResults(articulobasemaestroID);
			_artopcionesvalortipoatributoAllListResult = UOW.ArtOpcionesValorTipoAtributoRepo.GetArtOpcionesValorTextoTipoatributoResults();
			// If no attributes exist, this passes null, which still sets the filtered value list
			// to an empty list.
			CurrentAtributoVM = artatributoResultBusquedaListVm.FirstOrDefault();
		}

		public ArtValorAtributoArticuloMaestroResult AddNewWithValorTexto(int atributoID, string texto = null)
		{
            artvaloratributoarticulomaestro newItem = new artvaloratributoarticulomaestro
            {
				articulobasemaestroID = articulobasemaestroID,
				atributoID = atributoID,
            };
			// Each text value gets its own new artvalor with an empty artvalortexto.
			newItem.artvalor = new artvalor
			{
				entidadderivada = 4350,
				artvalortexto = new artvalortexto(),
			};
            // Null or empty text leaves valortexto at its default.
            if (!String.IsNullOrEmpty(texto))
            {
				newItem.artvalor.artvalortexto.valortexto = texto;
            }
			DC.artvaloratributoarticulomaestro.Add(newItem);
			var VM = new ArtValorAtributoArticuloMaestroResult(newItem);
			// The wrapper joins the filtered list even if atributoID differs from the current
			// attribute's id.
			_artvaloratributoarticulomaestroFilterListVm.Add(VM);
            _artvaloratributoarticulomaestroListVm.Add(VM);
            return VM;
        }

		/// <summary>
		/// Unlike the text variant, this creates no artvalor for the new row.
		/// </summary>
		public ArtValorAtributoArticuloMaestroResult AddNewWithValorID(int atributoID)
		{
            artvaloratributoarticulomaestro newItem = new artvaloratributoarticulomaestro
            {
                articulobasemaestroID = articulobasemaestroID,
                atributoID = atributoID,
            };
            DC.artvaloratributoarticulomaestro.Add(newItem);
            var VM = new ArtValorAtributoArticuloMaestroResult(newItem);
            _artvaloratributoarticulomaestroFilterListVm.Add(VM);
            _artvaloratributoarticulomaestroListVm.Add(VM);
            return VM;
        }

        public void Delete(ArtValorAtributoArticuloMaestroResult VM)
        {
            if(VM == null)
            {
                return;
            }
            // Rows still in the Added state are not yet stored, so no combination can reference
            // them and the query is skipped.
            if (DC.Entry(VM.artvaloratributoarticulomaestro).State != EntityState.Added)
            {
                // Joins combinations to their variant articles and looks for variants of this
                // master that use the same attribute and value pair.
                if (DC.artvariantecombinacion.Join(DC.articulobase, artvariancombi => artvariancombi.articulobasevarianteID, artvariante => artvariante.id, (artvariancombi, artvariante) => new { artvariancombi, artvariante }).Where(x => x.artvariante.articulobasepadreID == VM.artvaloratributoarticulomaestro.articulobasemaestroID &&
                x.artvariancombi.atributoID == VM.atributoID &&
                x.artvariancombi.valorID == VM.valorID).Select(x => x.artvariancombi).Any())
                {
					throw new ApplicationException("No se puede elminar este registro porque ya se usa en las combinaciones");
                }
            }

			// The row leaves both lists only after the usage check passes, so a thrown exception
			// leaves the lists unchanged.
			UOW.ArtValorAtributoArticuloMaestroRepo.Remove(VM.artvaloratributoarticulomaestro);
			_artvaloratributoarticulomaestroFilterListVm.Remove(VM);
			_artvaloratributoarticulomaestroListVm.Remove(VM);
        }

    }
    /// <summary>
    /// Wraps a variant combination entity; each setter writes straight through to the entity and
    /// then raises change notification.
    /// </summary>
    public class artvariantecombinacionViewModel : BindableBase
    {
        public artvariantecombinacion artvariantecombinacion { get; set; }
        public artvariantecombinacionViewModel(artvariantecombinacion artvariantecombinacion)
        {
            this.artvariantecombinacion = artvariantecombinacion;
        }
        public int id { get { return artvariantecombinacion.id; } }
        public int atributoID { get { return artvariantecombinacion.atributoID; } set { artvariantecombinacion.atributoID = value; OnPropertyChanged("atributoID"); } }
        public int articulobasevarianteID { get { return (int)artvariantecombinacion.articulobasevarianteID; } set { artvariantecombinacion.articulobasevarianteID = value; OnPropertyChanged("articulobasevarianteID"); } }
        /// <summary>
        /// The code is stored as a string: "42" reads as 42, a null string reads as 0 and
        /// non-numeric text throws.
        /// </summary>
        public int codigo_externo { get { return Convert.ToInt32(artvariantecombinacion.codigo_externo); } set { artvariantecombinacion.codigo_externo = value.ToString(); OnPropertyChanged("codigo_externo"); } }
        public int valorID { get { return artvariantecombinacion.valorID; } set { artvariantecombinacion.valorID = value; OnPropertyChanged("valorID"); } }
    }
}
