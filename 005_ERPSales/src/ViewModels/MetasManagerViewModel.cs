/*
 * Holds the state of a monthly sales-goal screen. Goals load through the unit of work's
 * repository. Item loading, searches, row generation, deletion, evaluation and saving go to a
 * GoalManager built on the same EF context. Every item operation uses the calendar month around
 * FechaFiltroMeta. Set CurrentMetaResult, then call InitializeGoalManager before any member that
 * reads GoalManag. Excel export and import go through MetaItemIntegrationManager over the
 * edit-sheet rows.
 */
#region Using
using Fennetix.Common.Core.Extensions;
using Fennetix.Common.MVVM;
using ERP.Constants;
using ERP.DAL.Core;
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Entities.DTO;
using ERP.Entities.Results;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ERP.Integration.Core;
using ERP.Core.IntegrationIO;




using System.Threading.Tasks;
#endregion

namespace ERP.Sales.ViewModels;

/// <summary>
/// The primary-constructor parameters seed the fields below, and OC is the context of the injected
/// unit of work.
/// </summary>
public class MetasManagerViewModel(UnitOfWorkEF UoW, Func<UnitOfWorkEF> createUoWEF) : ViewModelBase
{
    #region Atributos
    public ERPContext OC = UoW.DC;
    private readonly UnitOfWorkEF UoW = UoW;
    private readonly Func<UnitOfWorkEF> CreateUoWEF = createUoWEF;
    private List<MetaResult> _metaResults = [];
    /// <summary>
    /// Starts as null, unlike _metaResults, so MetaItemResults stays null until
    /// LoadMetaItemsResults runs.
    /// </summary>
    private List<MetaItemResult> _metaItemResults = null;
    #endregion

    #region PROPIEDADES

    /// <summary>
    /// Null until InitializeGoalManager runs. The searches, commands and pass-through list
    /// properties below read it, so using them earlier throws NullReferenceException.
    /// </summary>
    public GoalManager GoalManag;

    public List<MetaResult> MetaResults
    {
        get => _metaResults;
        set
        {
            _metaResults = value;
            OnPropertyChanged();
        }
    }

    public List<MetaItemResult> MetaItemResults
    {
        get => _metaItemResults;
        set
        {
            _metaItemResults = value;
            OnPropertyChanged(nameof(MetaItemResults));
        }
    }

    /// <summary>
    /// este maneja la meta seleccionada para ser editada
    /// </summary>
    public MetaResult CurrentMetaResult { get; set; }

    /// <summary>
    /// Casts the selected goal's dimension, so it throws when no goal is selected.
    /// </summary>
    public DimensionMeta EntidadMedicionMetaActual => (DimensionMeta)CurrentMetaResult.DimensionMeta;
    public bool BusquedaExplicitaPorVendedor { get; set; }

    /// <summary>
    /// Meta seleccionada en la tabla de resultados de metas, es la que se va a añadir para ser modificada sus metas para los vendedores
    /// deberia estar filtrada por los miembros del equipo del usuario logueado
    /// </summary>
    public MetaItemResult MetaItemSeleccionadaResult { get; set; }

    private DateTime _fechaFiltroMeta;

    public DateTime FechaFiltroMeta
    {
        get => _fechaFiltroMeta;
        set
        {
            // Only a different date raises PropertyChanged.
            if (_fechaFiltroMeta != value)
            {
                _fechaFiltroMeta = value;
                OnPropertyChanged();
            }
        }
    }

    /// <summary>
    /// Together with the next property, this widens the filter date to its whole calendar month,
    /// and these two bounds are what the load, generate, combine, evaluate and import calls
    /// receive.
    /// </summary>
    public DateTime FechaFiltroMetaPrimerDia => new(FechaFiltroMeta.Year, FechaFiltroMeta.Month, 1);

    /// <summary>
    /// DaysInMonth accounts for leap years, so a leap-year February ends on day 29.
    /// </summary>
    public DateTime FechaFiltroMetaUltimoDiaMes => new(FechaFiltroMeta.Year, FechaFiltroMeta.Month, DateTime.DaysInMonth(FechaFiltroMeta.Year, FechaFiltroMeta.Month));

    public List<MetaItemResult> MetaItemPlanillaAddEditResults => GoalManag.MetaItemPlanillaAddEditResults;

    /// <summary>
    /// Reads GoalManag's list, so it needs InitializeGoalManager first.
    /// </summary>
    public string StatusMetaItemPlanillaResultRowCount => $"{MetaItemPlanillaAddEditResults.Count} registros";

    public string NombreMetaSeleccionada
    {
        get
        {
            if (CurrentMetaResult != null)
            {
                // Enum.GetName returns null when the stored value matches no DimensionMeta member,
                // leaving the dimension blank in the text.
                var nombreDimension = Enum.GetName(typeof(DimensionMeta), CurrentMetaResult.DimensionMeta);
                return $"{CurrentMetaResult.Nombre}, Dimension: {nombreDimension}, Clase: {CurrentMetaResult.NombreClaseMeta}";
            }
            return "(Meta no seleccionada) no hay meta";
        }
    }

    public string NombreEntidadMetaSeleccionada
    {
        get
        {
            if (CurrentMetaResult != null)
            {
                return Enum.GetName(typeof(DimensionMeta), CurrentMetaResult.DimensionMeta);
            }
            return "No seleccionada, no hay meta";
        }
    }

    public List<SearchMarcaResult> SearchedMarcaResults => GoalManag.SearchedMarcaResults;

    public List<SearchGrupoResult> SearchedGrupoResults => GoalManag.SearchedGrupoResults;

    public List<FindArticulo_Result> SearchedArticuloResults => GoalManag.SearchedArticuloResults;

    public List<vendedorDTO> SearchedVendedorDTOs => GoalManag.SearchedVendedorDTOs;

    #endregion

    #region METODOS / NO CAMBIAN LOS ESTADOS
    public void InitializeGoalManager()
    {
        // GoalManag receives the goal selected at this moment. Reassigning CurrentMetaResult later
        // does not reach GoalManag, so select the goal before calling this.
        GoalManag = new GoalManager(OC);
        GoalManag.CurrentMetaResult = CurrentMetaResult;
    }

    #endregion

    #region METODOS / CAMBIAN LOS ESTADOS

    /// <summary>
    /// Este metodo limpia los cambios en el ERPContext
    /// </summary>
    public void CleanChangeTrackerERPContext()
    {
        // ToList snapshots the tracked entries because detaching them changes the tracker while it
        // is enumerated. Detaching drops all pending changes, so a later save will not write them.
        foreach (var entry in OC.ChangeTracker.Entries().ToList()) entry.State = EntityState.Detached;
    }

    /// <summary>
    /// Este metodo llama el metodo del repositorio que carga la consulta de metas
    /// </summary>
    /// <returns></returns>
    public async Task LoadMetasResults()
    {
        // Goals are filtered by the raw FechaFiltroMeta, not by the month bounds used for items.
        var metasResults = await UoW.MetaRepo.GetMetaResults(null, FechaFiltroMeta);

        // Refills the existing list in place, keeping the same list instance bound.
        MetaResults.Clear();
        foreach (var metaResult in metasResults)
            MetaResults.Add(metaResult);
    }

    /// <summary>
    /// Consulta de metas+metaitems con filtro por Meta
    /// </summary>
    /// <param name="metaID"></param>
    /// <returns></returns>
    public async Task LoadMetaItemsResults(int metaID)
    {
        MetaItemResults = await GoalManag.GetMetaItemResults(metaID, FechaFiltroMetaPrimerDia, FechaFiltroMetaUltimoDiaMes);
        OnPropertyChanged(nameof(MetaItemResults));
    }

    public async Task LoadMetaItemForEditAsResults(int metaID)
    {
        await GoalManag.LoadMetaItemForEditAsResults(metaID, FechaFiltroMetaPrimerDia, FechaFiltroMetaUltimoDiaMes);
        // MetaItemPlanillaAddEditResults has no setter, so the view model raises the notification
        // itself after the load.
        OnPropertyChanged(nameof(MetaItemPlanillaAddEditResults));
    }

    #region METODOS / AGREGAR METAITEMS


    /// <summary>
    /// True only when the edit sheet already holds at least one row.
    /// </summary>
    public bool EsValidadoAgregarDimension()
    {
        //Seleccion de Dimension sigue siendo no posible si en la consulta de MetaItmes no hay ningun vendedor,  
        if (MetaItemPlanillaAddEditResults.Any()) return true;

        return false;
    }



    public bool EsValidoAgregarDesdePlantilla()
    {
        // Adding from a template only requires a selected goal.
        if (CurrentMetaResult == null) return false;
        return true;
    }

    #endregion

    #region METODOS / BUSCAR LISTAS
    public void LimpiarResultadosBusqueda()
    {
        GoalManag.CleanSearchedResults();
    }

    /// <summary>
    /// Busca resultados de marcas
    /// </summary>
    /// <param name="searchText"></param>
    public async Task<List<SearchMarcaResult>> SearchMarcaResults(string searchText)
    {
        // Each search fills GoalManag's result list, and the method then returns that same list
        // through the pass-through property, so the view and the caller share one instance.
        await GoalManag.SearchMarcaResults(searchText);
        return SearchedMarcaResults;
    }

    /// <summary>
    /// Busca resultados de grupos
    /// </summary>
    /// <param name="searchText"></param>
    public async Task<List<SearchGrupoResult>> SearchGrupoResults(string searchText)
    {
        await GoalManag.SearchGrupoResults(searchText);
        return SearchedGrupoResults;
    }

    /// <summary>
    /// Busca resultados de articulos con codigo y nombre
    /// </summary>
    /// <param name="searchText"></param>
    public async Task<List<FindArticulo_Result>> SearchArticuloResults(string searchText)
    {
        await GoalManag.SearchArticuloResults(searchText);
        return SearchedArticuloResults;
    }

    /// <summary>
    /// Busca resultados de vendedores
    /// </summary>
    /// <param name="searchText"></param>
    public async Task<List<vendedorDTO>> SearchVendedorDTOs(string searchText)
    {
        await GoalManag.SearchVendedorDTOs(searchText);
        return SearchedVendedorDTOs;
    }
    #endregion

    #region Vendedor

    public void AdicionarVendedorSobreMetaItemCommand()
    {
        // Requires a selected goal. The edit sheet is announced afterwards so bound views re-read
        // it.
        GoalManag.GenerateMetaItemWithAllSalespersonResults(CurrentMetaResult.Id, FechaFiltroMetaPrimerDia, FechaFiltroMetaUltimoDiaMes);
        OnPropertyChanged(nameof(MetaItemPlanillaAddEditResults));
    }
    #endregion

    #region Marca
    public void CombinarMarcaConVendedorSobreMetaItemCommand()
    {
        SearchedMarcaResults.Where(t => t.Seleccionado).ToList();

        var metaID = CurrentMetaResult.Id;

        // Requires CurrentMetaResult. The combination runs on GoalManag's own state for the month
        // window.
        GoalManag.CombineMarcaConVendedorSobreMetaItemResults(metaID, FechaFiltroMetaPrimerDia, FechaFiltroMetaUltimoDiaMes);
    }
    #endregion

    #region Grupo
    public void CombinarGrupoConVendedorSobreMetaItemCommand()
    {
        SearchedGrupoResults.Where(t => t.Seleccionado).ToList();

        var metaID = CurrentMetaResult.Id;


        GoalManag.CombineGrupoConVendedorSobreMetaItemResults(metaID, FechaFiltroMetaPrimerDia, FechaFiltroMetaUltimoDiaMes);
    }
    #endregion

    #region Articulo
    public void CombinarArticuloConVendedorSobreMetaItemCommand()
    {
        SearchedArticuloResults.Where(t => t.Seleccionado).ToList();
        var metaID = CurrentMetaResult.Id;
        GoalManag.CombineArticuloConVendedorSobreMetaItemResults(metaID, FechaFiltroMetaPrimerDia, FechaFiltroMetaUltimoDiaMes);
    }
    #endregion

    #region Eliminar
    public void DeleteMetaItemCommand()
    {
        // Passes the row picked in the results table, which is null when nothing is picked.
        GoalManag.DeleteMetaItem(MetaItemSeleccionadaResult);
    }
    #endregion

    #region Evaluar
    public async Task EvaluateGoals()
    {
        // Evaluation covers every goal currently in MetaResults over the month window.
        await GoalManag.EvaluateGoalsAndSaveChanges(MetaResults, FechaFiltroMetaPrimerDia, FechaFiltroMetaUltimoDiaMes);
    }
    #endregion
    #region Guardar
    public async Task SaveGoalsCommand()
    {
        await GoalManag.SaveGoals();
    }

    public void DeleteAllMetaItems()
    {
        // Also used by the Excel import to empty the sheet before loading.
        GoalManag.DeleteMetaItemAll();
    }
    #endregion
    #endregion

    #region Excel
    public void ExportMetaItemResultsToExcel(string pathFileName)
    {
        // FileMode.Create overwrites an existing file, and the using block closes the stream once
        // ExportFromMetaItemResults returns.
        using (FileStream fStream = new FileStream(pathFileName, FileMode.Create))
        {
            MetaItemIntegrationManager metasIntegration = new(UoW, CreateUoWEF);
            metasIntegration.ExportFromMetaItemResults(fStream, MetaItemPlanillaAddEditResults, false);
        }
    }
    #endregion
    #region Excel
    
    public async Task<MetaItemIntegrationManager> ImportFromExcelAsMetaItemResults(string pathFileName)
    {
        // FileMode.Open throws if the file does not exist.
        using (FileStream fStream = new FileStream(pathFileName, FileMode.Open))
        {
            MetaItemIntegrationManager metasIntegration = new(UoW, CreateUoWEF);

            var metaLoadedItems = await metasIntegration.ImportAsMetasItemResults(fStream);

            //Aca se preparan los resultados para la vista
            DeleteAllMetaItems();

            // The sheet is emptied only after the read finishes, so an import that throws leaves
            // the current rows in place. Each loaded item is then added with the current month
            // bounds.
            foreach (var msi in metaLoadedItems)
            {
                GoalManag.AddNewMetaItemResult(msi, FechaFiltroMetaPrimerDia, FechaFiltroMetaUltimoDiaMes);
            }

            // The manager is returned after the using block closes the stream.
            return metasIntegration;

        }


    }


    #endregion



}
