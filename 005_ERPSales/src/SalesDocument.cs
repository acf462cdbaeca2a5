using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using ERP.Entities;
using ERP.DAL;
using ERP.DAL.Core;
using ERP.Constants;
using ERP.Entities.Results.Sales;
using ERP.Entities.Results.Sales.Promotions;
using ERP.Entities.Results.AccountsReceivable;
using ERP.Entities.Results.Inventory;
using ERP.Core;
using ERP.DAL.Repositories;
using ERP.Entities.ViewModels.Sales;
using ERP.Core.Exceptions;
using ERP.Integration.Core.Exceptions;
using Fennetix.Common.Core;
using Fennetix.Common.Data.Core.Repositories;
using static ERP.Constants.Productionconstants;
using Fennetix.Common.Serialization;
using ERP.Entities.Dtos.AccountsReceivable;
using Fennetix.Common.Synchronization.Interfaces;
using ERP.Integration.Core.FidelizacionClienteIntegration;

namespace ERP.Sales
{
    /// <summary>
    /// Clase que contiene el documento de ventas
    /// </summary>
    public partial class SalesDocument : DocumentBuilderItartBase
    {
        /// <summary>
        /// Repositorios
        /// </summary>

        #region Repositorios

        private IRepository<listprecio> listprecioRep;

        private IRepository<cliente> clienteRep;

        private IPromocionRepository promocionRep;

        #endregion Repositorios

        /// <summary>
        /// Lista de artkits modificados como componentes del kit
        /// </summary>
        public List<artkit> ArtsKitModificado;

        /// <summary>
        /// Existencia GLOBAL del articulo, cuando se consulta en Saldos de Itart de GestionUsuario
        /// </summary>
        public decimal _existenciaGlobalActual;

        /// <summary>
        /// Indica si la consulta del Stock del artículo es en línea
        /// </summary>
        public bool _consultarSaldoItartEnLinea = false;

        /// <summary>
        /// Valor que indica que aún no se ha consultado el dpto de la ciudad del cliente
        /// </summary>
        private const string strdptoClienteNotFound = "-0x1";

        public const string IdClientesVarios = "222222222";

        public const string IdClientesVarios2 = "99999999";

        public Func<CarteraInfoResult, bool> LlamarHabilitacionCupoPorUsuario;

        public Action<string> LlamarMensajeCarteraVencidaPermitidaTemporal;

        private decimal? _CarteraActual;

        private decimal _CupoCliente;

        public bool AplicoReteFuenteARegSimple { get; set; }

        public bool PermitidoSobrepasarCupo { get; set; }

        public bool? UsarPreConIVA { get; set; }

        /// <summary>
        /// Indica si el precio incluye IVA; si no se ha definido se toma del tipo de documento
        /// </summary>
        private bool PrecioConIVA
        {
            get
            {
                // The document's explicit setting wins; when it is null the document type's
                // preconiva flag applies.
                return UsarPreConIVA ?? TipDoc.preconiva;
            }
        }

        public bool ValidarVrTotalCero { get; set; } = true;

        /// <summary>
        /// Indica si se aplicarán las validaciones para establecer los topes máximos de dto por segmento
        /// </summary>
        public bool PermitirValidarTopesDto { get; set; }

        public bool DenegadoSuperarDtoMaximo { get; set; }

        public bool SobreescribirDtomanualAlSuperarTope { get; set; } = true;

        public List<PromoSorteoResult> SorteosGenerados { get; set; } = new List<PromoSorteoResult>();

        public bool ElimItemsEspecialAlAplicarPromos { get; set; } = true;

        public List<Tuple<string, object, string>> InfoValidaciones { get; set; } = new List<Tuple<string, object, string>>();

        /// <summary>
        /// Constructor del documento sin los parametros que se utilizan para ubicar la página
        /// </summary>
        /// <param name="uow">Contexto de base de datos</param>
        /// <param name="tipodocID">Código del Tipo de Documento</param>
        /// <param name="machineName">Nombre de la máquina</param>
        public SalesDocument(IUnitOfWork uow, string tipodocID, string machineName, Func<IUnitOfWork> delegateCreateUoW = null) :
            base(uow, tipodocID, machineName, delegateCreateUoW)
        {

        }

        /// <summary>
        /// Constructor del documento con el documentoID
        /// </summary>
        /// <param name="uow">Contexto de base de datos</param>
        /// <param name="documentoID">Código del documento</param>
        public SalesDocument(IUnitOfWork uow, int documentoID, Func<IUnitOfWork> delegateCreateUoW = null) : base(uow, documentoID, delegateCreateUoW)
        {
            // Documents loaded by id recompute their temporary aggregates and mark promotions as
            // applied, so loading does not apply promotions again.
            CalcAgregadosInicialesTemp();
            CalcAgregadosTemp();
            PromocionesAplicadas = true;
        }

        /// <summary>
        /// Constructor del documento con el documento
        /// </summary>
        /// <param name="uow">Contexto de base de datos</param>
        /// <param name="doc">Documento a cargar</param>
        public SalesDocument(IUnitOfWork uow, documento doc, Func<IUnitOfWork> delegateCreateUoW) : base(uow, doc, delegateCreateUoW)
        {
            Totalizar = true;
            SetListPrecioPredeterminada();
            CargarVariantes();
            PromocionesAplicadas = true; //  Evitar el recálculo de las promociones
            // Credit-limit overrides start off for a loaded document and must be granted again.
            PermitidoSobrepasarCupo = false; //Se debe cargar los cupos habilitados desde el documento cargado
        }

        public SalesDocument(IUnitOfWork uow, DocumentBuilderElements elements) : base(uow, elements)
        {

        }

        public SalesDocument(IUnitOfWork uow, string serializedDocument) : base(uow, serializedDocument)
        {

        }

        public override void InitializeRepositories()
        {
            base.InitializeRepositories();

            listprecioRep = UOW.GetRepository<listprecio>();
            clienteRep = UOW.GetRepository<cliente>();

            tarbomRep = UOW.GetRepository<tarbomb>();
            tarivaRep = UOW.GetRepository<tariva>();
            presentacionRep = UOW.GetRepository<presentacion>();

            TerceroRep = (ITerceroRepository)UOW.GetRepository<tercero>();
            articuloRep = (IArticuloRepository)UOW.GetRepository<articulo>();
            articulobaseRep = (IArticulobaseRepository)UOW.GetRepository<articulobase>();
            promocionRep = (IPromocionRepository)UOW.GetRepository<promocion>();
            grupoRep = (IGrupoRepository)UOW.GetRepository<grupo>();
        }

        public override void InitializeDocumentBuilder()
        {
            base.InitializeDocumentBuilder();

            string[] IdsParamConfigToExclude = Array.Empty<string>();
            // This parameter is left out of the settings dictionary; Add throws if two parameters
            // share an id.
            IdsParamConfigToExclude = new string[] { "DatosPedidosRedencionAIntegrar" };

            var consultaParamConf = UOW.GetRepository<paramconfig>().GetQuery(t => !IdsParamConfigToExclude.Contains(t.id));

            Dictionary<string, string> diccParamConf = new Dictionary<string, string>();

            foreach (paramconfig paramconfig in consultaParamConf)
            {
                diccParamConf.Add(paramconfig.id, paramconfig.valor);
            }

            SalesCompanySett = new SalesCompanySettings(UOW, diccParamConf);
            InventoryCompanySett = new InventoryCompanySettings(UOW, diccParamConf);
        }

        public override void DefaultValuesForNewDocument()
        {
            base.DefaultValuesForNewDocument();

            SetVendedor(TipDoc.vendedorID);

            SetListPrecioPredeterminada();

            SetReteFuentePredet();
            SetCREEempresa();
        }

        protected override void LoadFromDocumentBuilderElements(DocumentBuilderElements elements)
        {
            base.LoadFromDocumentBuilderElements(elements);

            Documento.listprecioID = elements.ListPrecioID;
            Cliente = elements.Cliente;
            CurrentNewItart = elements.CurrentNewItart;
            ArticulosBaseVariantes = elements.ArticulosBaseVariantes;

            CalcAgregadosInicialesTemp();
            CalcAgregadosTemp();
        }

        public override DocumentBuilderElements CreateDocumentBuilderElements()
        {
            DocumentBuilderElements elements = base.CreateDocumentBuilderElements();

            elements.ListPrecioID = Documento.listprecioID;
            elements.Cliente = Cliente;
            elements.CurrentNewItart = CurrentNewItart;
            elements.ArticulosBaseVariantes = ArticulosBaseVariantes;

            elements.SalesCompanySettings = SalesCompanySett.GetSerializedLoadedValues();

            elements.InventoryCompanySettings = InventoryCompanySett.GetSerializedLoadedValues();

            return elements;
        }

        public override void SetBodegaDocumento(string? bodegaID = null)
        {
            base.SetBodegaDocumento(bodegaID);
        }

        #region Propiedades

        /// <summary>
        /// Almacena el valor en cadena del Dpto de la ciudad del cliente que hace parte del documento
        /// </summary>
        private string _dptocliente = strdptoClienteNotFound;
        /// <summary>
        /// Codigo del dpto correspondiente a la ciudad
        /// Carga perezosa
        /// </summary>
        public string Dptocliente
        {
            get
            {
                //  Si no se ha consultado al dpto de la ciudad relacionada con el cliente aún
                if (_dptocliente == strdptoClienteNotFound)
                {
                    //  Si el documento tiene un cliente
                    if (Documento.tercero != null)
                    {
                        //  Se agrega una validación por si el cliente es nulo
                        if (!string.IsNullOrEmpty(Documento.tercero.ciudadID))
                        {
                            //  Se le asigna a la variable "_dptocliente" el valor del dpto de la ciudad del cliente que hace parte del documento
                            _dptocliente = Documento.tercero.ciudad.dptoID;
                        }
                    }
                }
                return _dptocliente;
            }
        }

        /// <summary>
        /// Mostrar Dialog para mostrar saldos de los artículos en las bodegas
        /// </summary>
        public bool MostrarSaldoBodItem { get; set; }

        /// <summary>
        /// Propiedad que indica si el cálculo horizontal(itart) y vertical(datos totales del documento/addup) están habilitados
        /// </summary>
        public bool Totalizar { get; set; }

        /// <summary>
        /// Almacena el cálculo de acuerdo a la configuración de cantidades/pesos pedidos, reservados, despachados.
        /// </summary>
        private bool _PermiteCalcAgregadosTemp = true;
        /// <summary>
        /// Propiedad que indica si se deben calcular las columnas calculadas cantidad de pedidos, cantidad a reservar y cantidad a despachar
        /// </summary>
        public bool PermiteCalcAgregadosTemp
        {
            get { return _PermiteCalcAgregadosTemp; }
            set
            {
                _PermiteCalcAgregadosTemp = value;
                if (value)
                {
                    CalcAgregadosTemp();
                }
            }
        }

        /// <summary>
        /// Propiedad que indica si el documento debe calcular las cajas
        /// </summary>
        public bool PermiteCalcularCajas { get; set; } = true;

        /// <summary>
        /// Indica si se debe determinar el peso total del documento
        /// </summary>
        public bool PermiteTotalizarPeso { get; set; } = true;

        /// <summary>
        /// Propiedad que indica si durante el calculo no se deben calcular los campos de valor
        /// </summary>
        public bool NoCalcularCamposValor { get; set; }

        /// <summary>
        /// Propiedad que indica si se permite que se aplique el redondeo a centavos
        /// </summary>
        public bool RedondeoBaseVentaAZERO { get; set; } = true;

        #region Lista de precios
        /// <summary>
        /// Nombre de la lista de precios
        /// </summary>
        public string NomListprecio
        {
            get
            {
                string nomlistprecio = "(No definida)";
                if (!string.IsNullOrEmpty(Documento.listprecioID))
                    nomlistprecio = listprecioRep.GetById<string>(Documento.listprecioID).nombre;
                return nomlistprecio;
            }
        }

        public bool ListPredetCliente { get; set; }

        #endregion

        public bool PromocionesActivadas { get; set; } = true;

        private bool? _PuedeCambiarPrecios;
        public bool PuedeCambiarPrecios
        {
            get
            {
                // The price-change flag is looked up once per client and cached; with no client or
                // no record it reads as false.
                if (!_PuedeCambiarPrecios.HasValue)
                {
                    var idcliente = Cliente?.id;
                    var cliente = clienteRep.GetById<string>(idcliente);
                    _PuedeCambiarPrecios = cliente?.cambiaprecio;
                }
                return _PuedeCambiarPrecios ?? false;
            }
        }

        /// <summary>
        /// Variables para almacenar cantidades negativas y positivas de las filas que no sean promocionales
        /// </summary>
        private decimal _cantPositiva = 0, _cantNegativa = 0;

        /// <summary>
        /// Propiedad que indica si se deben aplicar las promociones al calcular el documento, una vez han sido aplicadas la próxima vez que se calcule el documento no serán aplicadas de nuevo,
        /// para volver a calcular las promociones se debe establecer esta propiedad en false
        /// </summary>
        private bool _PromocionesAplicadas;
        public bool PromocionesAplicadas
        {
            get { return _PromocionesAplicadas; }
            set
            {
                _PromocionesAplicadas = value;
                OnPromocionesAplicadasChanged(value);
            }
        }

        /// <summary>
        /// Evento para avisar que está cambiando el estado de PromocionesAplicadas
        /// </summary>
        public event Action<bool> PromocionesAplicadasChanged;
        public void OnPromocionesAplicadasChanged(bool e)
        {
            PromocionesAplicadasChanged?.Invoke(e);
        }

        /// <summary>
        /// Almacena el tercero principal del documento, donde se almacenará la configuración JSON; es "Cliente"
        /// </summary>
        public tercero TerceroPrincipal
        {
            get { return Cliente; }
        }

        public bool RetenersiempreACliente
        {
            get
            {
                bool retenersiempre = false;
                tercero terceroPrincipal = TerceroPrincipal;
                if (terceroPrincipal != null)
                {
                    retenersiempre = terceroPrincipal.retetodo;
                }
                return retenersiempre;
            }
        }

        /// <summary>
        /// Subtotal del documento relacionado cuando el documento es una devolución en venta
        /// </summary>
        public decimal? VrBaseDocrela
        {
            get
            {
                if (ClasesComprobante.GrupoDevolucionesVenta.Contains(InfoClaseDoc.Codigo) && Documento.docrela1 != null)
                {
                    return Documento.docrela1.vrsubtotal;
                }
                return null;
            }
        }

        /// <summary>
        /// Valor gravado del documento relacionado cuando el documento es una devolución en venta
        /// </summary>
        public decimal? VrGravadoDocrela
        {
            get
            {
                if (ClasesComprobante.GrupoDevolucionesVenta.Contains(InfoClaseDoc.Codigo) && Documento.docrela1 != null)
                {
                    return Documento.docrela1.vrgravado;
                }
                return null;
            }
        }

        /// <summary>
        /// Obtiene el total bruto del documento referenciado
        /// </summary>
        private decimal _TotalBruto;
        public decimal TotalBruto
        {
            get
            {
                return _TotalBruto;
            }
            set
            {
                if (value != _TotalBruto)
                {
                    _TotalBruto = value;
                    OnPropertyChanged("TotalBruto");
                }
            }
        }

        /// <summary>
        /// Totaliza los descuentos realizados proveninetes de: Ítem, Promoción, Manual
        /// </summary>
        public decimal TotalDescuentos
        {
            get
            {
                return Documento.vrdto;
            }
        }

        /// <summary>
        /// Propiedad que almacena el valor total positivo de los ítems (No Kits) llamado por el método "InfoValidacionesMetodoCalcHorizD".
        /// </summary>
        public decimal CantPositiva
        {
            get
            {
                return _cantPositiva;
            }
            set
            {
                if (value != _cantPositiva)
                {
                    _cantPositiva = value;
                    OnPropertyChanged("CantPositiva");
                }
            }
        }

        /// <summary>
        /// Propiedad que almacena el valor total negativo de los ítems (No Kits) llamado por el método "InfoValidacionesMetodoCalcHorizD".
        /// </summary>
        public decimal CantNegativa
        {
            get
            {
                return _cantNegativa;
            }
            set
            {
                if (value != _cantNegativa)
                {
                    _cantNegativa = value;
                    OnPropertyChanged(nameof(CantNegativa));
                }
            }
        }

        public bool DocNoCalcIva
        {
            get
            {
                return TipDoc.noiva || Cliente != null && Cliente.noiva;
            }
        }

        /// <summary>
        /// Indica si el tipo de documento es una devolución en venta
        /// </summary>
        public bool esDevolVenta
        {
            get
            {
                return ClasesComprobante.GrupoDevolucionesVenta.Contains(TipDoc.clasedoc);
            }
        }

        /// <summary>
        /// Propiedad que almacena el valor de Total de las filas del documento.
        /// </summary>
        public decimal Filas
        {
            get
            {
                return Itarts.Count();
            }
        }
        /// <summary>
        /// Propiedad que almacena el cliente asociado al documento; se carga en el segmento 41.
        /// </summary>
        private tercero _cliente;


        /// <summary>
        /// Cliente del documento.
        /// </summary>
        public tercero Cliente
        {
            get
            {
                if (!string.IsNullOrEmpty(Documento.terceroID1))
                {
                    if (_cliente == null || _cliente.id != Documento.terceroID1)
                    {
                        // The client is loaded again only when the document's terceroID1 changes,
                        // and its city and groups are attached for Dptocliente and other readers.
                        // When terceroID1 is empty the cached client is cleared.
                        _cliente = TerceroRep.Get(t => t.id.Equals(Documento.terceroID1));
                        _cliente.ciudad = UOW.GetRepository<ciudad>().Get(c => c.codigo.Equals(_cliente.ciudadID));
                        _cliente.tergrupos = UOW.GetRepository<tergrupo>().GetQuery(t => t.terceroID.Equals(_cliente.id)).ToList();
                    }
                }

                if (string.IsNullOrEmpty(Documento.terceroID1))
                {
                    _cliente = null;
                }

                return _cliente;
            }
            set
            {
                _cliente = value;
                Documento.tercero = value;

                OnPropertyChanged("Cliente");
            }
        }

        /// <summary>
        /// Establecerá el valor del cliente del documento dependiendo de la identificación indicada
        /// </summary>
        /// <param name="clienteID">Identificación</param>
        public void SetCliente(string clienteID)
        {
            tercero cliente = UOW.GetRepository<tercero>().GetById(clienteID);
            SetCliente(cliente, false);
        }
        public void SetTercero2(tercero ter2)
        {
        }

        /// <summary>
        /// Establecerá el valor del cliente del documento dependiendo de la identificación indicada
        /// </summary>
        /// <param name="cli">Entidad</param>
        /// <param name="validarCambioDeClienteSiHayItems">Validación si el clienteID actual y el anterior son iguales</param>
        public void SetCliente(tercero cli, bool validarCambioDeClienteSiHayItems = false)
        {
            // The non-short-circuit & evaluates both sides; when validation is asked for, the
            // client cannot change once the document has lines.
            if (Itarts.Count() > 0 & validarCambioDeClienteSiHayItems)
            {
                throw new NoPermitidoCambiarClienteEnFacturaException("No se puede cambiar el cliente, porque ya se encuentran artículos en la lista");
            }

            if (cli == null)
            {
                Documento.terceroID1 = null;
            }

            if (cli != null && Documento.terceroID1 != cli.id)
            {
                Documento.terceroID1 = cli.id;
            }

            Cliente = cli;

            // A detached client is stored but skips every follow-up, so price list, payment terms,
            // taxes and salesperson are not refreshed for it.
            if (TerceroRep.GetRepositoryEntityState(Cliente) == RepositoryEntityState.Detached)
            {
                return;
            }

            // The cached department is reset so it is read again for the new client.
            _dptocliente = strdptoClienteNotFound;

            if (_cliente != null)
            {
                //  Aplica lista de precios del cliente
                SetListPrecioPredeterminada();

                //  Aplica la condición de pago del cliente
                SetCondicionPagoCliente(_cliente, true);

                SetFormadePagoPredeterminada();

                // Clearing the cached value makes PuedeCambiarPrecios read the new client's
                // cambiaprecio, and PermitidoSobrepasarCupo goes back to false so credit-limit
                // overrides do not carry over.
                _PuedeCambiarPrecios = null;

                PermitidoSobrepasarCupo = false;

                SetImpuestosCliente();

                SetVendedorPredeterminadoCliente(_cliente);
            }
        }

        private tercero _vendedor;
        public tercero Vendedor
        {
            get { return Documento.vendedor; }
            set
            {
                // The salesperson is locked once lines exist, unless changing is permitted or the
                // document is already in the Modified state.
                if (
                        Itarts.Count() > 0 && !PermitidoCambiarVendedor && DocumentoRep.GetRepositoryEntityState(Documento) != RepositoryEntityState.Modified)
                {
                    throw new ValidationException("No se puede cambiar el vendedor, porque ya se encuentran artículos en la lista. \nDebe añadir un vendedor predeterminado para el tipo de comprobante");
                }

                Documento.vendedor = value;
                Documento.vendedorID = value?.id;

                var reprelevendedor = value?.repvendID;
                Documento.repvendID = reprelevendedor;

                OnPropertyChanged("Vendedor");
            }
        }

        public bool PermitidoCambiarVendedor { get; set; }

        public void SetVendedor(string vendedorID)
        {
            tercero vendedor = UOW.GetRepository<tercero>().GetById(vendedorID);
            SetVendedor(vendedor);
        }
        public void SetVendedor(tercero vendedor)
        {
            Vendedor = vendedor;
        }
        public bool PuedeCambiarCliente()
        {
            return !SalesCompanySett.NoPermitirCambiarClienteEnVentas.Value;
        }

        public bool ContainsArt(string artID)
        {
            if (SalesCompanySett.BonificacionManual.Value == true)
            {
                // With manual bonuses on, a second non-special line of the same article is still
                // allowed, and only a third is rejected. Without them, any existing non-special
                // line counts as a duplicate.
                return Itarts.Where(i => i.articuloID == artID && !(i.especial ?? false)).Count() > 1;
            }
            else
            {
                return Itarts.Where(i => i.articuloID == artID && !(i.especial ?? false)).Count() > 0;
            }
        }

        public bool ContainsArtReal(string artID)
        {
            return Itarts.Where(i => i.articuloID == artID).Any();
        }

        /// <summary>
        /// Crea un itart con el artículo pasado como parámetro y la cantidad de forma asíncrona
        /// </summary>
        /// <param name="artID">Código del artículo para agregar</param>
        /// <param name="cant">Cantidad del artículo para agregar</param>
        /// <param name="ordenpadre">Orden padre del artículo</param>
        /// <returns>Itart agregado</returns>
        public async Task<itart> CreateItartX_EXPERIMENTAL_TEMPORAL(string artID, decimal cant = 1, int? ordenpadre = null)
        {
            var art = await articuloRep.FirstOrDefaultAsync(a => a.codigo == artID);

            return CreateItart(art, cant, ordenpadre);
        }
        private itart CommonCreateItart(articulo art, decimal cant = 1, int? ordenpadre = null)
        {
            itart newit =
                new itart
                {
                    cantidadpres = cant,
                    areadatosID = Documento.areadatosID,
                    ordenpadre = ordenpadre
                };

            return newit;
        }
        /// <summary>
        /// Crea un itart con el artículo pasado como parámetro y la cantidad
        /// </summary>
        /// <param name="art">Artículo para agregar</param>
        /// <param name="cant">Cantidad del artículo para agregar</param>
        /// <param name="ordenpadre">Orden padre del artículo</param>
        /// <returns>Itart agregado</returns>
        public itart CreateItart(articulo art, decimal cant, int? ordenpadre = null)
        {
            itart newit = CommonCreateItart(art, cant, ordenpadre);

            SetArticulo(art, newit);

            return newit;
        }

        /// <summary>
        /// Crea un itart con el servicio pasado como parámetro y la cantidad
        /// </summary>
        /// <param name="serv">Servicio para agregar</param>
        /// <param name="cant">Cantidad del artículo para agregar</param>
        /// <param name="ordenpadre">Orden padre del artículo</param>
        /// <returns>Itart agregado</returns>
        public itart CreateItart(articulo serv, decimal valorprecio, decimal cant, int? ordenpadre = null)
        {
            itart newit = CommonCreateItart(serv, cant, ordenpadre);
            newit.vrprecio = valorprecio;
            // vrprecio keeps the full price, while vrunit is rounded to 2 decimals.
            newit.vrunit = decimal.Round(valorprecio, 2);

            SetArticulo(serv, newit);

            return newit;
        }

        /// <summary>
        /// Crea y agrega un itart con el artículo pasado como parámetro y la cantidad
        /// </summary>
        /// <param name="artID">Código del artículo para agregar</param>
        /// <param name="cant">Cantidad del artículo para agregar</param>
        /// <param name="editando">Editando</param>
        /// <param name="ordenpadre">Orden padre del artículo</param>
        /// <returns>Itart agregado</returns>
        public itart AddItart(string artID, decimal cant = 1, bool editando = true, int? ordenpadre = null)
        {
            itart newit = CreateItart(artID, cant, ordenpadre);

            AddItart(newit);

            return newit;
        }

        /// <summary>
        /// Crea y agrega un itart con el artículo pasado como parámetro y la cantidad
        /// </summary>
        /// <param name="art">Artículo para agregar</param>
        /// <param name="cant">Cantidad del artículo para agregar</param>
        /// <param name="editando">Editando</param>
        /// <param name="ordenpadre">Orden padre del artículo</param>
        /// <returns>Itart agregado</returns>
        public itart AddItart(articulo art, decimal cant = 1, bool editando = true, bool validarRepetidos = true, int? ordenpadre = null, bodega BodKitVenta = null)
        {
            itart newit = CreateItart(art, cant, ordenpadre);

            AddItart(newit, validarRepetidos, false, procesarComponentesKit: true, BodegaKitVent: BodKitVenta);

            return newit;
        }

        /// <summary>
        /// Crea y agrega un itart con el servicio pasado como parámetro y la cantidad
        /// </summary>
        /// <param name="serv">Artículo para agregar</param>
        /// <param name="cant">Cantidad del artículo para agregar</param>
        /// <param name="editando">Editando</param>
        /// <param name="ordenpadre">Orden padre del artículo</param>
        /// <returns>Itart agregado</returns>
        public itart AddItart(articulo serv, decimal valorprecio, decimal cant, bool editando = true, bool validarRepetidos = true, int? ordenpadre = null)
        {
            if (serv == null)
            {
                throw new ArgumentNullException("serv", "No se especificó un servicio para agregarlo al documento");
            }

            if (serv.tipo != TiposArticulo.Servicio.Codigo)
            {
                throw new ValidationException("No se especificó un articulo de tipo servicio");
            }

            itart newit = CreateItart(serv, cant, ordenpadre);

            //  Se debe hacer esto antes de añadirlo al documento, para que se pueda calcular el horizontal
            SetVrUnit(decimal.Round(valorprecio, 2), newit, false);

            AddItart(newit, validarRepetidos);

            return newit;
        }

        /// <summary>
        /// Agregar un itart ya creado al documento
        /// </summary>
        /// <param name="it">Itart</param>
        /// <param name="validarRepetidos">Validar si los artículos repetidos se agregan o no</param>
        /// <param name="procesarArticulo">Indica si se requiere ejecutar el método que corro la logica comercial aparte del precio</param>
        /// <param name="procesarComponentesKit">Indica si se requiere ejecutar el método que inserta los componentes de kit si este es un kit</param>
        public void AddItart(itart it, bool validarRepetidos = true, bool procesarArticulo = false, bool procesarComponentesKit = true, bodega BodegaKitVent = null)
        {
            // Adding a line that is already in the document does nothing, so no second change
            // event or recalculation runs.
            if (Itarts.Contains(it))
            {
                return;
            }

            if (validarRepetidos && !string.IsNullOrEmpty(it.articuloID))
            {
                //  Se debe utilar el método "ContainsArt" para que en caso de tipo de comprobantes que tienen la configuración
                //  de Bonificaciones manuales lo tenga que tener en cuenta para permitir repetidos.
                if (!(it.especial ?? false) && ContainsArt(it.articuloID))
                {
                    throw new ValidationException("El artículo ya se encuentra en la lista y no se puede repetir");
                }
            }

            //  Para solucionar el problema de itarts con orden x defecto en 0 -> Esto porque no es obligatorio.
            if (it.orden == 0)
            {
                // A new line with orden 0 takes one more than the current maximum, so kit children
                // that point to their parent by orden get a distinct parent. An empty document
                // starts at 1.
                var maxItartOrden = Itarts.Any() ? Itarts.Max(its => its.orden) : 0;
                it.orden = maxItartOrden + 1;
            }

            // The line is set to pending and linked to the document and the repository before any
            // pricing, warehouse or kit step, because those steps read it through the document.
            it.estadoproceso = (short)estado_proceso_itart.Pendiente;
            Documento.itarts.Add(it);
            ItartRep.Add(it);
            it.documento = Documento;


            if (procesarArticulo)
            {
                ProcesarArticulo(it);
            }

            // When lines carry their own warehouse, the kit's sale warehouse takes precedence and
            // its stock info is refreshed. A line still without a warehouse falls back to the
            // document type's warehouse.
            if (TipDoc.bodegaitem)
            {
                if (BodegaKitVent != null)
                {
                    it.bodega = BodegaKitVent;
                    it.bodegaID = BodegaKitVent.codigo;

                    PonerInfoStock(it);
                }

                if (string.IsNullOrEmpty(it.bodegaID))
                {
                    it.bodegaID = TipDoc.bodegaID;
                }
            }

            OnDetailChanged(DetailChangeType.Added, it);

            //para facturas y devoluciones pos, los itarts se recalculan si tienen promociones cuando se agregan al documento
            //en lugar de ponerle codigo para controlar esto, el item se calcula totalmente separado
            if (TipDoc.clasedoc == ClasesComprobante.FacturaPOS.Codigo ||
                TipDoc.clasedoc == ClasesComprobante.DevolucionEnVentaPOS.Codigo ||
                TipDoc.clasedoc == ClasesComprobante.CotizacionPOS.Codigo)
            {
                OnCalculoHorzItartExecuted(it);
            }

            // Totals are recalculated and withholdings recomputed before kit components are added,
            // and each component added runs the same steps again.
            CalculoVerticalItart();

            CalcularRetenciones(true);

            // Component expansion comes last, so the kit line already has its orden and belongs to
            // the document when children are linked to it.
            if (procesarComponentesKit)
            {
                AgregarComponentesKit(it, BodegaKitVent);
            }
        }

        public void RemoveAllItarts()
        {
            try
            {
                // Automatic change detection is off during the bulk removal and is turned back on
                // in finally, followed by one DetectChanges and one vertical total, even if a
                // removal throws.
                OC.ChangeTracker.AutoDetectChangesEnabled = false;

                // The list is copied because RemoveItart takes lines out of Documento.itarts while
                // this loop runs.
                foreach (var it in Documento.itarts.ToList())
                {
                    RemoveItart(it, true, false);
                }
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                OC.ChangeTracker.AutoDetectChangesEnabled = true;
                OC.ChangeTracker.DetectChanges();
                CalculoVerticalItart();
            }
        }

        /// <summary>
        /// Versión que utiliza los impuestos de la colección "Itartimptos" del objeto "Itart"
        /// </summary>
        public override void RemoveItart(itart it, bool ignoreCheckChildItem = false, bool totalize = true)
        {
            if (it == null)
            {
                return;
            }

            // Kit children can only be removed through their parent, or by a caller that passes
            // ignoreCheckChildItem, as RemoveAllItarts and this recursion do.
            if (!ignoreCheckChildItem)
            {
                if (it.ordenpadre.HasValue)
                {
                    throw new ValidationException("No se puede eliminar directamente un item que hace parte de un kit.");
                }
            }

            //  Si el itart hace parte de un kit, se eliminarán sus artículos hijos también
            var itartChildren = Itarts.Where(t => t.ordenpadre.HasValue && t.ordenpadre.GetValueOrDefault(0) == it.orden).ToList();
            if (itartChildren.Any())
            {
                foreach (var child in itartChildren)
                {
                    RemoveItart(child, true, false);
                }
            }

            Documento.itarts.Remove(it);
            // documentID is set to -1 once the line has been taken out of the document's
            // collection.
            it.documentID = -1;

            if (ItartRep.GetRepositoryEntityState(it) == RepositoryEntityState.Detached)
            {
                ItartRep.Detach(it);
            }
            else
            {
                ItartRep.Remove(it);
            }

            AgregarOQuitarValidacion(it);

            if (!EsCajaIndependiente)
            {
                // The line's tax rows are removed only when the document is not an independent
                // cash register; the list is copied first because RemoveItartImpto changes the
                // collection.
                foreach (itartimpto it2 in Documento.itartimptos.Where(t => t.itart == it).ToList())
                {
                    RemoveItartImpto(it2, false);
                }
            }

            //  Disparar evento de cambio en la colección Itarts del documento
            OnDetailChanged(DetailChangeType.Removed, it);

            if (totalize)
            {
                CalculoVerticalItart();
            }
        }

        /// <summary>
        /// Dependiendo si el artículo del itart es kit o no este cargará los componentes del kit como itars
        /// </summary>
        /// <param name="it"></param>
        private void AgregarComponentesKit(itart it, bodega BodKitVenta = null)
        {
            if (it.tipoit == (short)itart_tipoit.KIT)
            {
                // A kit line in either of these programmed-billing report states expands no
                // components.
                if (it.estadofactuprog == (int)estado_factu_prog_itart.rep_recibida || it.estadofactuprog == (int)estado_factu_prog_itart.rep_enviada)
                {
                    //*Se niega al ser un reporte de kit pérdida de produccion
                    return;
                }

                var kit = it.articulo;

                if (ArtsKitModificado != null && ArtsKitModificado.Any())
                {
                    foreach (var akit in ArtsKitModificado)
                    {
                        // Modified components keep their quantity as given, with no substitution
                        // for zero, so a zero or negative quantity here carries straight through
                        // to the child line.
                        var cant = akit.cantidad * it.cantidadpres;

                        // Each modified component's article is fetched directly from the EF
                        // context by code, and First throws if the code does not exist.
                        var art2 = ((UnitOfWorkEF)UOW).DC.articulo.First(a => a.codigo == akit.articuloID);

                        // Children are added with duplicate checking off and with the kit line's
                        // orden as ordenpadre; RemoveItart depends on that link to delete them
                        // along with the kit.
                        AddItart(art2, cant, true, false, it.orden, BodKitVenta);
                    }
                }
                else
                {
                    foreach (var compKit in ((UnitOfWorkEF)UOW).DC.artkit
                        .Include(t => t.articulo)
                        .Where(ak => ak.kitID == kit.codigo)
                        .ToList())
                    {
                        // A kit component with zero or negative quantity counts as one unit per
                        // kit, so a kit of 3 with a component quantity of 0 adds 3 of that
                        // component rather than none.
                        var cant = (compKit.cantidad <= 0 ? 1 : compKit.cantidad) * it.cantidadpres;

                        AddItart(compKit.articulo, cant, true, false, it.orden, BodKitVenta);
                    }
                }
            }
        }

        #endregion

        #region Cambios en colecciones

        /// <summary>
        /// Método que se ejecuta cuando ocurre un cambio en la colección asociada a Itarts del documento
        /// </summary>
        /// <param name="sender">Colección que ha cambiado</param>
        /// <param name="e">Datos del evento</param>
        protected override void Itarts_Changed(object sender, NotifyCollectionChangedEventArgs e)
        {
            bool aplicarcambio = false;
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    aplicarcambio = true;
                    break;
                case NotifyCollectionChangedAction.Remove:
                    aplicarcambio = true;
                    // On removal the totals are recalculated here only while Totalizar is set.
                    if (Totalizar) CalculoVerticalItart(); //lo que se esté removiendo dentro del documento se totaliza
                    break;
            }

            OnPropertyChanged("Filas");

            // Any add or remove on the line collection clears PromocionesAplicadas, so promotions
            // are applied again at the next calculation.
            if (aplicarcambio & PromocionesAplicadas)
            {
                PromocionesAplicadas = false;
            }
        }

        public event EventHandler<itart> CalculoHorzItartExecuted;

        /// <summary>
        /// Dispara el evento que se ejecuta cuando el cálculo horizontal de un ítem termina de llevarse a cabo
        /// </summary>
        /// <param name="itartCalculated">Ítem al que se le calcularon los impuestos</param>
        public void OnCalculoHorzItartExecuted(itart itartCalculated)
        {
            CalculoHorzItartExecuted?.Invoke(this, itartCalculated);
        }

        #endregion Cambios en colecciones
    }
}
