/*
 * Edits the option values of one attribute type. Load fills the list from the repository.
 * AddNewWithValorTexto builds a new text value, adds it to the context and appends it to the list.
 * Delete removes an entry from the repository and the list. Nothing here saves, so changes stay
 * pending in the unit of work. Load must run before adding, because the list is null until then.
 */
using ERP.DAL.Core;
using ERP.DAL.MappingHandler.Processor.EDM_X_DTO_RES;
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Entities.Results.Article;
using FluentValidation.Results;
using System.Collections.Generic;


namespace Pritetra.WelneDor.ViewModels
{
    public class ArtOpcionesValorTipoAtributoCrudViewModel : Fennetix.Common.Core.BindableBase
    {

        ERPContext DC;
        UnitOfWorkEF UOW;
        int tipoatributoID;

        private List<ArtOpcionesValorTipoAtributoResult> _artopcionesvalortipoatributoListVm;
        public List<ArtOpcionesValorTipoAtributoResult> artopcionesvalortipoatributoListVm
        {
            get { return _artopcionesvalortipoatributoListVm; }
            set
            {
                _artopcionesvalortipoatributoListVm = value;
                // Change notification fires only when the whole list is replaced. Add and Remove
                // on the list raise no notification.
                OnPropertyChanged("artopcionesvalortipoatributoListVm");
            }
        }


        public ArtOpcionesValorTipoAtributoCrudViewModel(UnitOfWorkEF UoW, int tipoatributoID)
        {
            this.UOW = UoW;
            this.DC = UoW.DC;
            this.tipoatributoID = tipoatributoID;
        }



        public void Load()
        {
            artopcionesvalortipoatributoListVm = UOW.ArtOpcionesValorTipoAtributoRepo.GetArtOpcionesValorTextoTipoatributoResults1(tipoatributoID);
        }


        public ArtOpcionesValorTipoAtributoResult AddNewWithValorTexto()
        {
            artvalor nvalor = new artvalor
            {
                entidadderivada = 4350
            };
            // The value and its text part point at each other before the link row is built with
            // orden 0.
            artvalortexto luboptexto = new artvalortexto { artvalor = nvalor };
            nvalor.artvalortexto = luboptexto;
            artopcionesvalortipoatributo nuboptipo = new artopcionesvalortipoatributo
            {
                artvalor = nvalor,
                tipoatributoID = tipoatributoID,
                orden = 0
            };
            // The new row is only tracked by the context and is not saved here.
            DC.artopcionesvalortipoatributo.Add(nuboptipo);
            ArtOpcionesValorTipoAtributoResult UbicDiferenciastbxResult = new ArtOpcionesValorTipoAtributoResult(nuboptipo);
            artopcionesvalortipoatributoListVm.Add(UbicDiferenciastbxResult);
            return UbicDiferenciastbxResult;
        }

        public void Delete(ArtOpcionesValorTipoAtributoResult VM)
        {
            // A null selection is ignored.
            if (VM == null)
                return;
            UOW.ArtOpcionesValorTipoAtributoRepo.Remove(VM.artopcionvalortipoatributo);
            artopcionesvalortipoatributoListVm.Remove(VM);
        }

    }
}
