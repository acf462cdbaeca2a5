using Fennetix.Common.Core.Entities;
using Fennetix.Common.Core.Entities.Utility;
using ERP.Core;
using ERP.Core.Taxes;
using ERP.Core.Exceptions;
using ERP.Constants;
using ERP.DAL;
using ERP.DAL.Core;
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Entities.DTO.Sales.Prices;
using ERP.Entities.Results.Article;
using ERP.Entities.Results.Sales.Prices;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Fennetix.Common.Core.Extensions;
using Fennetix.Common.Core.FormatStrings;

namespace Pritetra.WelneDor.Precios
{
    /// <summary>
    /// Builds proposed prices per article and price list from the pricing models, keeps them as
    /// tracked entities in DC until they are confirmed, postponed, discarded or undone, and reports
    /// progress through ProgresoTarea.
    /// </summary>
    public class UtilModeloPrecios
    {
        private ERPContext DC;
        private UnitOfWorkEF UoW;
        public InfoPrecioEmpresa infoprecioemp { get; set; } //parámetros del proceso
        private List<ModeloPrecioResult> ModelosPrevm { get; set; }
        private List<ModeloPrecioResult> ModelosPreIvm { get; set; }
        private List<ModeloPrecioResult> ModelosPreDvm { get; set; }
        private List<ListprecioResult> listasPreciovm { get; set; }
        private List<ArtsModeloPreResult> artsmodelosprevm { get; set; }
        private InventoryCompanySettings ParametrosInventario;
        public List<string> listpreExcluye { get; set; } = new List<string>();

        //atributos propiedades etc.. información que se debe cargar para realizar procesos..
        public List<PrecioDTO> preciosDTO { get; set; }
        public List<PresentacionResult> PresentacionResults { get; set; }
        public List<PrecioDTO> PreciosFiltrDTO { get; set; }
        private List<artcostoarticulo> TablaCostos { get; set; }
        private List<arthistocompra> TablaArtHistoCompras { get; set; }
        public bool EmpresaPreciosIvaIncluido { get; set; } //if empresa tendrá precios con iva incluido..
        public bool UtilizarFactor2 { get; set; } //de datos por defecto podrá tomar esto del documento tipo de inventario en el que se basa esta función  pero tmb se puede definir para el fomulario...
        public List<ArticuloResult> articulosVmProcesarList { get; set; } //datos iniciales a procesar
        public string[] listpreciosfiltradaID { get; set; }
        public string tipodocID { get; set; }
        public int? DocIdFiltrado { get; set; } //documento origen del proceso
        private documento DocFiltrado { get; set; }
        public decimal? CompraPdtoCondicionado { get; set; } //aplica para estrategia de compra de prod condicionado 


        #region Constructor y eventos
        public UtilModeloPrecios(UnitOfWorkEF UoW)
        {
            this.UoW = UoW;
            this.DC = UoW.DC;
            this.infoprecioemp = UtilPrecios.GetInfoPrecioEmpresa(UoW);
            // The cast throws if PredetPreciosPOS is null. This flag decides whether the shown old
            // and new prices are valormiva or valor.
            this.EmpresaPreciosIvaIncluido = (bool)infoprecioemp.PredetPreciosPOS;
            preciosDTO = new List<PrecioDTO>();
            PreciosFiltrDTO = new List<PrecioDTO>(); //lista para mostrar en formulario
            ParametrosInventario = new InventoryCompanySettings(UoW);
        }
        public event ProgresoTareaDeleg ProgresoTarea;
        public delegate void ProgresoTareaDeleg(string mensaje, int porcen);
        public class InfoProcesoGenPrecios
        {
            public string mensaje { get; set; }
            public int progreso { get; set; }
            public InfoProcesoGenPrecios(string mensaje, int progreso)
            {
                this.mensaje = mensaje;
                this.progreso = progreso;
            }
        }
        #endregion

        #region Métodos de inicialización del proeso

        /// <summary>
        /// Loads everything the generation reads from memory: prices, costs, last purchases,
        /// models, list-model links and presentations. It must run before any generation, and
        /// Accion_GenerarActualizacionPreciosDTO always calls it first.
        /// </summary>
        public async Task InicializarEntornoDatos()
        {
            try
            {
                await Task.Run(() =>
                {
                    //decirle a la form que esta operación está en proceso
                    if (ProgresoTarea != null) ProgresoTarea("Cargando datos iniciales...", 0);

                    //definiendo variables internas de procesamiento
                    infoprecioemp = UtilPrecios.GetInfoPrecioEmpresa(UoW);
                    preciosDTO = new List<PrecioDTO>();//para cargar precios seleccionados listado PrecioDTO--
                    TablaCostos = new List<artcostoarticulo>();
                    TablaArtHistoCompras = new List<arthistocompra>();
                    listpreExcluye = new List<string>();
                    PresentacionResults = DC.presentacion.Select(r => new PresentacionResult { articuloID = r.articuloID, esembalaje = r.esembalaje,
                        factor = r.factor, id = r.id, nombrepres = r.nombrepres, predet = r.predet
                    }).ToList();
                    // DocFiltrado is only read in the else branch below, which runs when
                    // DocIdFiltrado is neither null nor 0.
                    DocFiltrado = UoW.DocumentoRepo.GetById(DocIdFiltrado);


                    //definiendo datos para procesamiento (server)
                    if(DocIdFiltrado == null || DocIdFiltrado == 0)
                    {
                        //cargue de datos para ultimas compras
                        TablaArtHistoCompras = DC.arthistocompra.AsNoTracking()
                            .Where(arc => arc.fechahasta == DateTimeFormats.DateToMaximum && arc.proveedorID != null && arc.empresaID == DC.CurrentTransactionEnterpriseID)
                            .OrderByDescending(arc => arc.fechadesde).ToList();
                    } else
                    {
                        TablaArtHistoCompras = DC.arthistocompra.AsNoTracking()
                            .Where(arc => arc.proveedorID == DocFiltrado.tercero.id && arc.fechadesde == DocFiltrado.fecha 
                            && arc.empresaID == DC.CurrentTransactionEnterpriseID).OrderByDescending(arc => arc.fechadesde).ToList();
                    }
                    

                    // Lists without a pricing model are dropped, because no price can be generated
                    // for them.
                    listasPreciovm = UoW.ListPrecioRepo.GetListPreciosResults(soloVendibles: false).Where(lp => lp.modeloprecioID != null).ToList();
                    if (listpreciosfiltradaID != null)
                    {
                        listasPreciovm = listasPreciovm.Where(lp => listpreciosfiltradaID.Contains(lp.codigo)).ToList();
                    }
                    // Models are split by base cost type. Models based on another price list
                    // (ModelosPreDvm) are run in a second pass, after the lists they read from
                    // have been computed.
                    ModelosPrevm = UoW.ModeloPrecioRepo.GetModelosResults().Where(m => listasPreciovm.Select(t => t.modeloprecioID).Contains(m.id)).ToList();
                    ModelosPreIvm = ModelosPrevm.Where(mp => mp.tipocostobase != TipoCostBaseCalcPrecio.ListaDePrecios.Codigo).ToList(); //para ocupar funciones sin trackeados
                    ModelosPreDvm = ModelosPrevm.Where(mp => mp.tipocostobase == TipoCostBaseCalcPrecio.ListaDePrecios.Codigo).ToList();

                    //cargando relacion modelos de precios articulos
                    artsmodelosprevm = UoW.ArtsModeloPreRepo.GetArtsModeloPreResults(); //este lo tengo que mantener en memoria como lista no es repo //proceso eficiente

                    //cargando lista de precios .. SP
                    if (ProgresoTarea != null) ProgresoTarea("Cargando precios...", 0);
                    // A filtered price query is used only for 1 to 2999 articles. An empty list or
                    // a list of 3000 or more loads every price.
                    if (articulosVmProcesarList != null && articulosVmProcesarList.Count >= 1 && articulosVmProcesarList.Count < 3000)
                    {
                        preciosDTO = UoW.PrecioRepo.GetPreciosDTOs(articulos: articulosVmProcesarList.Select(a => a.codigo).ToList());
                    }
                    else
                    {
                        preciosDTO = UoW.PrecioRepo.GetPreciosDTOs();
                    }

                    //cargando costos para usar en fun.. 
                    if (ProgresoTarea != null) ProgresoTarea("Cargando tabla de costos...", 0);
                    TablaCostos = DC.artcostoarticulo.AsNoTracking()
                        .Where(arc => arc.fechahasta == DateTimeFormats.DateToMaximum && arc.empresaID == DC.CurrentTransactionEnterpriseID)
                        .OrderByDescending(arc => arc.fechadesde).ToList();

                    //definiendo el factor que se debe utilizar en la función (dependerá del documento)
                    if (tipodocID != null)
                    {
                        tipodoc tipodoc = UoW.TipoDocRepo.GetById(tipodocID);
                        UtilizarFactor2 = tipodoc.updprecioputil2;
                        if (!string.IsNullOrEmpty(tipodoc.updprecioexclulistprecio))
                        {
                            listpreExcluye = tipodoc.updprecioexclulistprecio.Split(',').ToList();
                        }
                        else
                        {
                            listpreExcluye = new List<string>();
                        }
                    }

                    //Actualizar los precios que corresponden a artículos realmente
                    string articulo = TiposArticulo.Articulo.Codigo;

                    //si la lista de articulos esta vacia carguemosla ..
                    if (articulosVmProcesarList == null || !articulosVmProcesarList.Any())
                    {
                        articulosVmProcesarList = UoW.ArticuloRepo.FindArticuloMetodo2Results(soloVendibles: false, tipo: articulo);
                    }
                });
            }

            catch (Exception ex)
            {
                throw new ApplicationException("Error inicializando variables para procesamiento", ex);
            }
        }
        #endregion

        #region tratamientos
        /// <summary>
        /// The comparison uses precioDTO.vrprecionuevo, not the PrecioNuevo argument. Prices still
        /// in the Added state always report Nuevo with 0%. Example: 100 -&gt; 110 gives Sube 10.00.
        /// 100 -&gt; 90 gives Baja -10.00. A rise from 0 reports 0% to avoid dividing by zero.
        /// </summary>
        public (TendenciaPrecio tendencia, decimal porceTendecia) TendenciaPrecio(PrecioDTO precioDTO, decimal PrecioActual, decimal PrecioNuevo)
        {
            decimal prec = 0;
            if (DC.Entry(precioDTO.precio).State == EntityState.Added)
            {
                return (ERP.Constants.TendenciaPrecio.Nuevo, prec);
            }

            if (precioDTO.vrprecionuevo > PrecioActual)
            {
                prec = PrecioActual != 0 ? ((precioDTO.vrprecionuevo / PrecioActual) - 1) * 100 : 0;
                return (ERP.Constants.TendenciaPrecio.Sube, decimal.Round(prec, 2));
            }

            if (precioDTO.vrprecionuevo < PrecioActual)
            {
                prec = ((precioDTO.vrprecionuevo / PrecioActual) - 1) * 100;
                return (ERP.Constants.TendenciaPrecio.Baja, decimal.Round(prec, 2));
            }

            return (ERP.Constants.TendenciaPrecio.Igual, prec);
        }
        /// <summary>
        /// Only unchanged (stored, unedited) prices are reset so that old and new are equal. Added
        /// or modified prices keep their generated values.
        /// </summary>
        public async Task RefreshPricesWithStore()
        {
            await Task.Run(() =>
            {
                foreach (PrecioDTO precioDTO in preciosDTO)
                {
                    if (DC.Entry(precioDTO.precio).State == EntityState.Unchanged)
                    {
                        precioDTO.vrprecioanterior = (EmpresaPreciosIvaIncluido ? precioDTO.precio.valormiva : precioDTO.precio.valor) ?? 0;
                        precioDTO.vrprecionuevo = precioDTO.vrprecioanterior;  //se deja en un valor inicial
                        precioDTO.tendencia = ERP.Constants.TendenciaPrecio.Igual.ToString(); //cuando el precio sea difente se recalculara..
                    }                    
                }
            }
            );
        }
        /// <summary>
        /// Picks the one list-model link that applies to an article. Priority is article, then
        /// brand, then line, then group, then the catch-all link. Within a level, the last matching
        /// link in the list wins. Returns null when nothing matches, and the article is then
        /// skipped for that model.
        /// </summary>
        public ArtsModeloPreResult GetArtsModelpreAplicable(ArticuloResult artVm, int modelopreID)
        {
            List<ArtsModeloPreResult> listamodelopre = artsmodelosprevm.Where(at => at.modelopreID == modelopreID).ToList(); //filtro inicial para el modelo de precio..preseleccionado antes de ciclo

            List<ArtsModeloPreResult> listamodelovalid = new List<ArtsModeloPreResult>();
            foreach (ArtsModeloPreResult modelovalido in listamodelopre)
            {
                if (ValidarArtModel(artVm, modelovalido))
                {
                    listamodelovalid.Add(modelovalido);
                }
            }
            ArtsModeloPreResult articulo = null;
            ArtsModeloPreResult marca = null;
            ArtsModeloPreResult linea = null;
            ArtsModeloPreResult grupo = null;
            ArtsModeloPreResult todosartg = null;


            foreach (ArtsModeloPreResult artmvalido in listamodelovalid)
            {
                // These checks are independent ifs. A link that sets several fields counts at each
                // of those levels.
                if (artmvalido.articuloID != null)
                {
                    articulo = artmvalido;
                }
                if (artmvalido.marcaID != null)
                {
                    marca = artmvalido;
                }
                if (artmvalido.lineaID != null)
                {
                    linea = artmvalido;
                }
                if (artmvalido.grupoID != null)
                {
                    grupo = artmvalido;
                }
                if (artmvalido.TodosLosArts())
                {
                    todosartg = artmvalido;
                }
            }

            ArtsModeloPreResult resul = null;
            if (articulo != null)
            {
                resul = articulo;
            }
            else if (marca != null)
            {
                resul = marca;
            }
            else if (linea != null)
            {
                resul = linea;
            }
            else if (grupo != null)
            {
                resul = grupo;
            }
            else
            {
                resul = todosartg;
            }
            return resul;
        }
        /// <summary>método valida si el articulo se puede agrupar en un artm.. esto porque artm puede opcionalmente no tener los campos completos (son opcionales)...ej: undefini... sin marca etc..</summary>
        public bool ValidarArtModel(ArticuloResult artVm, ArtsModeloPreResult artMPre)
        {
            // Each field set on the link must match the article. A field left null on the link
            // matches anything.
            if (artMPre.articuloID != null && artVm.codigo != artMPre.articuloID)
                return false;//no aplica el respectivo artm filtrado

            // A group also matches any descendant group of the link's group. Single throws if the
            // link's group code does not exist.
            if (artMPre.grupoID != null && artVm.grupoID != artMPre.grupoID)
            {
                grupo grupo = DC.grupo.Include(t => t.grupos).Single(t2 => t2.codigo == artMPre.grupoID); //para traer los grupos hijos y saber si en la tabla de grupos el grupo actual cae en esos hijos
                var ListID = UoW.GrupoRepo.GetHijosIds(grupo);
                if (!ListID.Contains(artVm.grupoID))
                    return false;
            }
            if (artMPre.lineaID != null && artVm.lineaID != artMPre.lineaID)
                return false;

            if (artMPre.marcaID != null && artVm.marcaID != artMPre.marcaID)
                return false;

            return true;
        }
        /// <summary>
        /// Turns a base cost into a price. Rentabilidad is a margin on price: cost / (1 - f%), so
        /// cost 100 with f 20 gives 125. Utilidad is a markup: for f up to 100, cost + cost*f%, so
        /// f 30 gives 130. Above 100, f works as a multiplier: f 150 gives 150. Those examples take
        /// ToPercent as f/100.
        /// </summary>
        public decimal GetNuevoValor(decimal factorapli, string metodocalc, decimal costoBase, string formularedondeo,
            int factorredondeo, bool redondear = true)
        {
            decimal nuevoValor = 0;

            // A margin of 100% or more would divide by zero or go negative, so from 99.99 upward
            // it is treated as a markup.
            if (metodocalc == metodocalcPrecio.Rentabilidad.Codigo && factorapli > 99.99M)
            {
                metodocalc = metodocalcPrecio.Utilidad.Codigo;
            }

            // A factor of exactly 1 returns the cost unchanged and unrounded.
            if (factorapli != 1)
            {
                if (metodocalc == metodocalcPrecio.Rentabilidad.Codigo)
                {
                    nuevoValor = costoBase / (1 - factorapli.ToPercent());
                }
                else if (metodocalc == metodocalcPrecio.Utilidad.Codigo)
                {
                    if (factorapli > 100)
                    {
                        nuevoValor = costoBase * factorapli.ToPercent();
                    }
                    else
                    {
                        nuevoValor = costoBase + (costoBase * (factorapli).ToPercent());
                    }
                }
                if (redondear)
                {
                    nuevoValor = MatheUtility.RoundCustom(nuevoValor, factorredondeo, formularedondeo); // redondeo de precios..
                }
            }
            else
            {
                nuevoValor = costoBase;
            }

            // A result below zero is clamped to 0. Callers treat 0 as "do not select".
            if (nuevoValor < 0) nuevoValor = 0;

            return nuevoValor;
        }
        #endregion

        #region Métodos necesarios para el proceso generico..




        //proceso para generar precio todos los articulos
        private async Task GenerarPreciosIndependientes(ArticuloResult artVm)
        {
            foreach (var modeloPre in this.ModelosPreIvm)
            {
                await this.GenerarActualizacionPreciosDTOInternal(artVm, modeloPre);
            }
        }

        private async Task GenerarPreciosDependientes(ArticuloResult artVm)
        {
            foreach (var modeloPre in ModelosPreDvm)
            {
                await GenerarActualizacionPreciosDTOInternal(artVm, modeloPre);
            }
        }

        #endregion

        #region Acciones formulario precios
        /// <summary>
        /// Unselected prices are detached so SaveChangesAsync writes only the selected inserts and
        /// updates. A detached price stays out of this save even if it is selected later.
        /// </summary>
        public async Task Accion_ConfirmarCambiosPrecios()
        {
            //1. desmarcar los precioDTOs no seleccionados para evitar que se guarden como cambios..
            if (ProgresoTarea != null) ProgresoTarea("Verificando precios a confirmar..", 0);
            foreach (PrecioDTO pDT in preciosDTO.ToList()) //el ToList con las namecalss el ambito de l@s var, no se pierden dentro del foreach
            {
                if (pDT.sel == false)
                {
                    if (DC.Entry(pDT.precio).State != EntityState.Detached)
                    {
                        DC.Entry(pDT.precio).State = EntityState.Detached;
                    }
                }
            }
            //2. guardar
            try
            {
                if (ProgresoTarea != null) ProgresoTarea("Guardando..", 0);
                await DC.SaveChangesAsync();
            }
            catch (Exception exu)
            {
                throw new ApplicationException("Error guardando cambios de precios", exu);
            }
        }

        public async Task Accion_GenerarActualizacionPreciosDTO()
        {
            //1. inicializar los parametros y variables a usar en el proceso de generación/actualización de precios
            try
            {
                await this.InicializarEntornoDatos();
            }
            catch (Exception e)
            {
                throw new Exception("Error inicializando entorno de datos para el proceso", e);
            }

            if (articulosVmProcesarList == null || articulosVmProcesarList.Count == 0)
            {
                return; //sale del método si no hay artículos para procesar
            }

            // nart is not reset between the two passes, so the progress value runs 0-100 in the
            // first pass and up to 200 in the second. It is reported only at multiples of 20.
            int artsTotal = articulosVmProcesarList.Count;
            int nart = 0;
            int valueProgre = 0;

            try
            {
                foreach (var artvm in this.articulosVmProcesarList)
                {
                    if (artvm != null)
                    {
                        await this.GenerarPreciosIndependientes(artvm);
                        nart++;
                        valueProgre = Convert.ToInt32((double)nart / artsTotal * 100);
                        if (valueProgre % 20 == 0)
                        {
                            if (ProgresoTarea != null) ProgresoTarea("Generando precios..", valueProgre);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw new ApplicationException("Error generando precios [Independientes]", e);
            }

            // This pass must follow the independent pass. Dependent models read valor from
            // preciosDTO entries that the first pass has just created or updated.
            try
            {
                foreach (var artvm in this.articulosVmProcesarList)
                {
                    if (artvm != null)
                    {
                        await this.GenerarPreciosDependientes(artvm);
                        nart++;
                        valueProgre = Convert.ToInt32((double)nart / artsTotal * 100);
                        if (valueProgre % 20 == 0)
                        {
                            if (ProgresoTarea != null) ProgresoTarea("Generando precios fase 2..", valueProgre);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw new ApplicationException("Error generando precios dependientes", e);
            }



            //3. aplicar filtro lista precios si esta definido
            if (listpreciosfiltradaID != null) //aplica cuando se envia como parametro listas de precios a actualizar
            {
                // Filtering by list happens after generation, so dependent lists can still read
                // base lists that are outside the filter.
                this.preciosDTO = this.preciosDTO.Where(p => this.listpreciosfiltradaID.Contains(p.precio.listprecioID)).ToList();
            }

            //4. aplicar filtro de precios pos (para no mostrarlos)
            this.PreciosFiltrDTO = this.preciosDTO.Where(p => p.precio.espos == false).ToList();

            //5 calcular  tendencia precio.. y carga datos UI Masivos
            foreach (var precioDto in this.PreciosFiltrDTO)
            {
                var tendPrecio = this.TendenciaPrecio(precioDto, precioDto.vrprecioanterior, precioDto.vrprecionuevo);
                precioDto.tendencia = tendPrecio.tendencia.ToString();
                precioDto.vrPorcenTendencia = tendPrecio.porceTendecia;
                precioDto.CompraPdtoCondicionado = CompraPdtoCondicionado.GetValueOrDefault();
            }
        }
        private async Task GenerarActualizacionPreciosDTOInternal(ArticuloResult artvm, ModeloPrecioResult modeloPre)
        {
            if (modeloPre == null)
            {
                return;
            }

            await Task.Run(() =>
            {
                //4. generar la nueva lista de precios
                foreach (ListprecioResult lpre in listasPreciovm.Where(lp => lp.modeloprecioID == modeloPre.id).ToList())
                {
                    //4. obtener arts del modelo posible 
                    ArtsModeloPreResult artsModeloValido = GetArtsModelpreAplicable(artvm, modeloPre.id);
                    //segmento de código funciona para buscar/actualziar/insertar los precios a un articulo previamente filtrado ( es como si se recibiera un articulo por parámetro)
                    if (artsModeloValido != null) //se debe validar que no exista otro que tengo mayor prioridad
                    {
                        decimal costobaseT = 0;

                        //cargando el costo base.. validar si se necesitan el IVA no.. no se descontara nada aqui ya que puede que los precios contengan iva  o no..
                        if (modeloPre.tipocostobase == TipoCostBaseCalcPrecio.UltCostCompraNeto.Codigo) //es más eficiente por linq que consultando su arhistocompra.. 
                        {
                            // Needs TablaArtHistoCompras ordered newest first, so the latest
                            // purchase cost is used. A missing row gives cost 0.
                            costobaseT = this.TablaArtHistoCompras.Where(u => u.articuloID == artvm.codigo).Select(u => u.vrcostounitneto).FirstOrDefault(); //tabla de ultimas compras...  se carga en cargar variables que usa este procedimiento..
                        }
                        else if (modeloPre.tipocostobase == TipoCostBaseCalcPrecio.CostoPromedio.Codigo)
                        {
                            // SingleOrDefault throws if an article has more than one open
                            // average-cost row for the current company.
                            costobaseT = this.TablaCostos.Where(t => t.articuloID == artvm.codigo).Select(t => t.vrcostopromedio).SingleOrDefault() ?? 0;
                        }
                        else if (modeloPre.tipocostobase == TipoCostBaseCalcPrecio.ListaDePrecios.Codigo)
                        {
                            // The base is the stored-or-generated valor of the base-unit, non-POS
                            // price in the link's list. SingleOrDefault throws on duplicates.
                            // Since the dependent pass runs second, this value is the already
                            // regenerated one.
                            costobaseT = preciosDTO.Where(pre => pre.precio.articuloID == artvm.codigo &&
                                pre.precio.listprecioID == artsModeloValido.listprecioID && pre.precio.espos == false && pre.precio.presentacionID == null).Select(pre => pre.precio.valor).SingleOrDefault() ?? 0; //se cambio la forma de calcular el Dependiente 01-10-2021
                        }

                        //aplicacion de compra de producto condicionado
                        if (CompraPdtoCondicionado != null)
                        {
                            //11-marzo-2024 se modifica que debe ir el factor de compra incluido en el costo base antes de hallarle el IVA
                            costobaseT = costobaseT - ((costobaseT * CompraPdtoCondicionado) / 100) ?? 0;
                        }

                        var precioGroup = this.preciosDTO.Where(pre => pre.precio.articuloID == artvm.codigo && pre.precio.listprecioID == lpre.codigo);

                        //para no trabajar con los operadores ternarios
                        string formulaRedondeoPrecio = infoprecioemp.FormulaRedondPrecios;
                        int factorRedonderoPrecio = (int)infoprecioemp.FactorRedondPrecio;
                        // The model's rounding overrides the company rounding unless the model
                        // says to inherit it.
                        if (modeloPre.formularedondeo != FormulasRedondeo.HeredadoDeEmpresa.Codigo)
                        {
                            formulaRedondeoPrecio = modeloPre.formularedondeo;
                            factorRedonderoPrecio = modeloPre.factorredondeo;
                        }

                        //cargando precios fue inicializados previamente, buscar si alguno existe si no insertarlos(si no confirmado) y si no actualizar su valor en el objeto...
                        if (precioGroup.Any() == false)
                        {
                            this.NuevoPrecio(artvm, lpre, null, artsModeloValido, costobaseT, modeloPre, formulaRedondeoPrecio, factorRedonderoPrecio);

                            //si existe presentaciones en el articulo , list precio necesita multiplicr el factor y guardarlo en el campo factor de precio
                            foreach (PresentacionResult pres in this.PresentacionResults.Where(t => t.articuloID == artvm.codigo).ToList())
                            {
                                this.NuevoPrecio(artvm, lpre, pres, artsModeloValido, costobaseT, modeloPre, formulaRedondeoPrecio, factorRedonderoPrecio);
                            }
                        }
                        else
                        {
                            //actualizar la información si no se quiere confirmar
                            foreach (PrecioDTO pDTO in precioGroup)
                            {
                                precio precioOtemp = pDTO.precio;

                                object valorcopy = null;
                                object valormivacopy = null;
                                //obteniendo el valor ORIGINAL anterior antes de cambiar el valor (en caso de existir)
                                if (this.DC.Entry(precioOtemp).State == EntityState.Modified)
                                {
                                    valorcopy = this.DC.Entry(precioOtemp).OriginalValues["valor"];
                                    valormivacopy = this.DC.Entry(precioOtemp).OriginalValues["valormiva"];
                                }

                                if (valorcopy == null) valorcopy = precioOtemp.valor;
                                if (valormivacopy == null) valormivacopy = precioOtemp.valormiva;

                                pDTO.costobase = costobaseT * pDTO.factorpres; //multiplicando el costobase por el factor de la presentación en caso de existir (1 si no existe)

                                //actualizando los valores, comprobar aplicacion el iva si el precio fue generado previamente un metodo anterior si el iva esta incluido en costo entonce hay que hallar un nuevo iva de ese precio nuevo..
                                decimal newvalor = 0;
                                // When tomarputilidadprecio is set, the factor stored on the price
                                // is reused. Otherwise the model factor is used and written back
                                // to putilidadauto for later runs.
                                decimal factorapli = !this.UtilizarFactor2 ? (decimal)artsModeloValido.factor : (decimal)artsModeloValido.factor2;
                                if (artsModeloValido.tomarputilidadprecio == true)
                                {
                                    factorapli = (decimal)pDTO.precio.putilidadauto;

                                }

                                string metodocalc = modeloPre.metodocalc;
                                // Computed unrounded. Tax is derived from this raw value below,
                                // and valor is rounded only after that.
                                newvalor = this.GetNuevoValor(factorapli, metodocalc, pDTO.costobase, formulaRedondeoPrecio, factorRedonderoPrecio, false);

                                if (artsModeloValido.tomarputilidadprecio == false) //si no se esta reutilizando la utildiad .. se guarda guarda en la util de ese precio por si en futuros cambios se requiere
                                {
                                    precioOtemp.putilidadauto = factorapli;
                                }

                                pDTO.vrprecioanterior = this.EmpresaPreciosIvaIncluido ? Convert.ToDecimal(valormivacopy)
                                : Convert.ToDecimal(valorcopy);

                                precioOtemp.valor = newvalor;
                                //ahora calcular el iva si esta incluido en costo entonces requiere consultar su valor original antes de cambiarse (valorcopy o valormivacopy )
                                using (UnitOfWorkEF UoW = ERPApplication.Current.CreateNewUnitOfworkWithERPContext())
                                {
                                    using (UoW.DC)
                                    {
                                        // A separate unit of work is created and disposed for each
                                        // row so the tax lookup does not go through this DC.
                                        precioOtemp.valormiva = UtilPrecios.GetCalcPrecio(UoW, precioOtemp.articuloID, (decimal)precioOtemp.valor, null, true, (decimal)artvm.piva,
                                       infoprecioemp, pDTO.factorpres, impoconsumo: (decimal)artvm.impoconsumo);
                                    }
                                }

                                precioOtemp.valor = MatheUtility.RoundCustom((decimal)precioOtemp.valor, factorRedonderoPrecio, formulaRedondeoPrecio);
                                pDTO.vrprecionuevo = EmpresaPreciosIvaIncluido ? (decimal)precioOtemp.valormiva : (decimal)precioOtemp.valor;

                                precioOtemp.restric = listpreExcluye.Contains(precioOtemp.listprecioID) ? true : false;

                                // A row is selected only if the shown price changed and the raw
                                // new value is positive.
                                pDTO.sel = pDTO.vrprecioanterior == pDTO.vrprecionuevo ? false : newvalor > 0; //dependiendo de si cambio el valor o no se selecciona

                                //si genera un valor negativo o es igual después de la actualización desmarcar el precio para no actualizarlo..

                                pDTO.vrcostobaseconIVA = pDTO.costobase + ImpuestosUtil.CalcularVrIvaCosto(costobaseT, artvm.piva); //temporalkmente se usa este pero en realidad necesito los importes
                            }
                        }
                    }
                }
            });
        }
        /// <summary>
        /// Creates an Added price and its DTO for a base unit (pre null) or a presentation.
        /// TendenciaPrecio reports these as Nuevo.
        /// </summary>
        protected void NuevoPrecio(ArticuloResult artvm, ListprecioResult lpre, PresentacionResult pre, ArtsModeloPreResult artsModeloValido, decimal costoBaseT, ModeloPrecioResult modeloPre, string formulaRedondeo, int factorRedondeo)
        {
            precio precionuevo = new precio()
            {
                articuloID = artvm.codigo,
                listprecioID = lpre.codigo,
                presentacionID = pre?.id,
                espos = false
            };

            decimal newvalor = 0;
            decimal factorapli = !this.UtilizarFactor2 ? (decimal)artsModeloValido.factor : (decimal)artsModeloValido.factor2;
            // With a reused factor but no stored price, the factor is 0. Both methods then return
            // the cost, rounded.
            if (artsModeloValido.tomarputilidadprecio == true)
            {
                factorapli = 0;
            }
            int factorpres = 1; //si es sin presentacion el factor es 1 porque para listado de precios el precio base debe ser de 1 und por defecto

            if (precionuevo.presentacionID != null)//si es una presentación el costo y precio deben ser multiplicados por el fator de la presentación
            {
                // The presentation factor is truncated to int. For example, 2.5 becomes 2, which
                // scales cost and tax.
                factorpres = (int)pre.factor;
            }

            costoBaseT = costoBaseT * factorpres; //multiplicando el costobase por el factor de la presentación en caso de existir (1 si no existe)

            string metodocalc = modeloPre.metodocalc;
            newvalor = this.GetNuevoValor(factorapli, metodocalc, costoBaseT, formulaRedondeo, factorRedondeo);

            precionuevo.putilidadauto = factorapli;
            precionuevo.valor = newvalor;

            using (UnitOfWorkEF UoW = ERPApplication.Current.CreateNewUnitOfworkWithERPContext())
            {
                using (UoW.DC)
                {
                    precionuevo.valormiva = UtilPrecios.GetCalcPrecio(UoW, precionuevo.articuloID, (decimal)precionuevo.valor, null, true, (decimal)artvm.piva,
                        infoprecioemp, factorpres, impoconsumo: (decimal)artvm.impoconsumo);
                }
            }

            if (this.listpreExcluye.Contains(precionuevo.listprecioID)) precionuevo.restric = true;

            // Added to DC here, so confirming inserts it unless it is unselected and detached
            // first.
            DC.precio.Add(precionuevo);

            PrecioDTO precioDTOtemp = new PrecioDTO()
            {
                sel = newvalor > 0,
                precio = precionuevo,
                nomarticulo = artvm.detalle,
                costobase = costoBaseT,
                factorpres = factorpres, //este factor termina en la propiedad factor del precio
                nomlistprecio = lpre.nombre,
                nompresentacion = pre == null ? null : pre.nombrepres,
                pivaarticulo = artvm.piva,
                impconsumoArticulo = artvm.impoconsumo,
                CompraPdtoCondicionado= CompraPdtoCondicionado ?? 0,
                ModelPrecioResult = new ModeloPrecioResult() // libreria precioDTO necesita un modelo sea nuevo o no
                {
                    id = modeloPre.id,
                    metodocalc = modeloPre.metodocalc,
                    tipocostobase = modeloPre.tipocostobase,
                    nombre = modeloPre.nombre,
                    factorredondeo = modeloPre.factorredondeo,
                    formularedondeo = modeloPre.formularedondeo,
                    metodocalcnom = metodocalcPrecio.Coleccion[modeloPre.metodocalc].Nombre,
                    tipocostobasenom = TipoCostBaseCalcPrecio.Coleccion[modeloPre.tipocostobase].Nombre
                }
            };

            precioDTOtemp.vrcostobaseconIVA = precioDTOtemp.costobase + ImpuestosUtil.CalcularVrIvaCosto(costoBaseT, artvm.piva);
            precioDTOtemp.vrprecionuevo = EmpresaPreciosIvaIncluido ? (decimal)precioDTOtemp.precio.valormiva : (decimal)precioDTOtemp.precio.valor;

            this.preciosDTO.Add(precioDTOtemp);
        }
        /// <summary>
        /// Postponing saves pending-change logs instead of prices. The article's earlier pending
        /// logs are removed, each selected price gets a new log, and all prices are detached so
        /// only the logs are written. Throws when nothing is selected.
        /// </summary>
        public async Task Accion_AplazarCambiosPrecios(UnitOfWorkEF UoW)
        {
            if (ProgresoTarea != null) ProgresoTarea("Verificando precios a aplazar..", 0);

            //....... guardar los que si se seleccionan para ponerlos para null en su cambio de estado...
            var LArtswithChanges = preciosDTO.Where(it => it.sel).Select(it => it.precio.articuloID).GroupBy(it => it).Select(w => new { articuloID = w.Key }).Select(a => a.articuloID).ToList();
            if (!LArtswithChanges.Any())
                throw new ValidationException("No se encontraron precios seleccionados para aplazar los cambios", null);

            foreach (string lartswt in LArtswithChanges)
                UtilLogPrecios.EliminarLogPrecioPendiente(UoW, lartswt);

            //momentaneamente desmarcar en la general los que estan seleccionados..
            foreach (logpreciopendiente logpT in this.DC.logpreciopendiente.Local.ToList())
            {
                DC.Entry(logpT).State = EntityState.Detached;
            }

            //hallar la fecha de momento en que se confirmo el cambio de precio..
            DateTime fechaMomentoAplica = DC.GetDateTime();

            foreach (var precioDto in preciosDTO)
            {
                if (precioDto.sel == true)
                {
                    logpreciopendiente logPre = new logpreciopendiente
                    {
                        fechahora = fechaMomentoAplica,
                        documentID = null,
                        precioID = DC.Entry(precioDto.precio).State == EntityState.Added ? null : (int?)precioDto.precio.id,
                        costoaplicado = precioDto.costobase,
                        precionuevo = precioDto.precio.valor ?? 0,
                        preciomivanuevo = precioDto.precio.valormiva ?? 0,
                        putilauto = precioDto.precio.putilidadauto,
                        restric = precioDto.precio.restric,
                        articuloID = precioDto.precio.articuloID,
                        presentacionID = precioDto.precio.presentacionID,
                        listprecioID = precioDto.precio.listprecioID,
                        aplazado = true
                    };

                    DC.logpreciopendiente.Add(logPre);
                }
            }

            //descartar los cambios en los precios como si nada se hubiera modificado..
            foreach (PrecioDTO pDT in preciosDTO)
            {
                if (DC.Entry(pDT.precio).State != EntityState.Detached)
                {
                    DC.Entry(pDT.precio).State = EntityState.Detached;
                }
            }

            //guardar cambios
            try
            {
                if (ProgresoTarea != null) ProgresoTarea("Guardando..", 0);
                await DC.SaveChangesAsync();

                //Es casi como anular toda acción en el formulario quedando limpio igual que como esta en el sistema sin cambios..
                this.preciosDTO.Clear();
                this.PreciosFiltrDTO.Clear(); //limpia lo visible en el sistema..
            }
            catch (Exception exu)
            {
                throw new ApplicationException("Error guardando aplazamiento de cambios de precios", exu);
            }
        } //termino metodo

        /// <summary>
        /// Drops selected proposals. Stored prices also lose their pending-change logs. Unselected
        /// rows stay untouched. Throws when nothing is selected.
        /// </summary>
        public async Task Accion_DescartarCambiosPrecios()
        {
            //podrían haber registros nuevos  que no se han insertado sin verse afectado por el trackeo con eliminar los que se modifican...

            if (!preciosDTO.Where(t => t.sel == true).Any())
            {
                throw new ValidationException("No se encontraron precios seleccionados para descartar", null);
            }

            if (ProgresoTarea != null) ProgresoTarea("Verificando precios a descartar..", 0);
            foreach (PrecioDTO pre in preciosDTO.ToList()) //tolsit para línea variable.. ambito del foreach
            {
                //no aplicar descarte de precio a los desmarcados si estan con cambio pendiente
                if (pre.sel == true)
                {
                    // An id of 0 means the price was never inserted, so it has no pending log to
                    // delete.
                    if (pre.precio.id != 0)//si es distinto significa que esta almacenado en la base de datos y se requiere eliminar los cambios pendientes
                    {
                        //aplicativo en background
                        await Task.Run(() =>
                        {
                            //elimnando cambios pendientes..
                            UtilLogPrecios.EliminarLogPrecioPendientePrecioID(UoW, pre.precio.id);
                        });
                    }
                    // preciosDTO.ToList() above is a copy, so removing items from preciosDTO
                    // inside the loop does not break the iteration.
                    preciosDTO.Remove(pre);
                    DC.Entry(pre.precio).State = EntityState.Detached; //Descartar cambios a nivel de entity
                }
            }
            try
            {
                if (ProgresoTarea != null) ProgresoTarea("Guardando..", 0);
                this.PreciosFiltrDTO = this.preciosDTO.Where(p => p.precio.espos == false).ToList();
            }
            catch (Exception exu)
            {
                throw new ApplicationException("Error confirmando descarte de cambios de precios", exu);
            }
        }
        /// <summary>
        /// Detaches and removes every proposal, selected or not, without touching the database.
        /// </summary>
        public void Accion_DeshacerCambios()
        {
            if (ProgresoTarea != null) ProgresoTarea("Deshace cambios..", 0);
            foreach (PrecioDTO pdtoUndo in preciosDTO.ToList())
            {
                preciosDTO.Remove(pdtoUndo);
                DC.Entry(pdtoUndo.precio).State = EntityState.Detached; //Descartar cambios a nivel de entity
            }

            try
            {
                if (ProgresoTarea != null) ProgresoTarea("Guardando..", 0);
                this.PreciosFiltrDTO = this.preciosDTO.Where(p => p.precio.espos == false).ToList();
            }
            catch (Exception exu)
            {
                throw new ApplicationException("Error deshaciendo cambios", exu);
            }
        }

        #endregion

    }
}
