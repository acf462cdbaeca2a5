/*
 * Row and header view models for sales orders and their lines, which raise change notifications
 * through BindableUI for data binding. Each line model wraps an itart entity and, when it is
 * built, parses the order's and the line's extra-data strings into Cyrivik objects. Most Cyrivik
 * properties read and write those objects, while the relation ids come from the entity's
 * itpedreladoccedi link. The parameterless instance serves only as a loader: it queries
 * sales-order lines still free for a purchase order and turns them into line models with no order
 * model. When a line belongs to a PedidoVentaViewModel, selecting a parent line (one with no
 * ordenpadre) selects or clears each line in that order's ItartsPedidoVentaVM whose ordenpadre
 * equals its orden.
 */
namespace Pritetra.WelneDor.ViewModels
{
#region USINGS - INI
using Fennetix.Common.Core;
using ERP.Constants;
using ERP.Core.ConsultasVariables;
using ERP.Core.DatosExtra;
using ERP.Core.Local;
using ERP.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using Microsoft.EntityFrameworkCore;
#endregion USINGS - FIN
	/// <summary>
	/// Row model for one sales-order line. It wraps the itart entity and its Cyrivik extra data,
	/// and it needs the parent order view model for sub-line selection.
	/// </summary>
	public class ItartPedidoVentaViewModel : BindableUI
	{
		#region VARS & PROS - INI
		private bool _sel;
		private int? _causalDevolucionID;
		private int? _accionReversionVenta;
		private string _cyrivikTipoNumOrdenCompra;
		private DateTime? _cyrivikFechaOrdenCompra;
		public ERP.Entities.itart It { get; set; } //Itart asociado al Itart de ventas
		public ERP.Core.DatosExtra.ItartPedidoVentaCyrivikDatosExtra ItartPedidoCyrivikDatosEx { get; set; }
		public ERP.Core.DatosExtra.PedidoVentaCyrivikDatosExtra     PedidoCyrivikDatosEx { get; set; }
		public PedidoVentaViewModel PedidoVM { get; set; }
		#endregion VARS & PROS - FIN.
		#region CONSTRUCTOR - INI.
		/// <summary>
		/// itped must not be null, because its datosextra is read below; PedidoVM may be null, and
		/// then selection does not cascade and the parent lookup cannot be used.
		/// </summary>
		public ItartPedidoVentaViewModel(PedidoVentaViewModel PedidoVM, string pedidoDatosextra, ERP.Entities.itart itped)
		{
			It = itped;
			this.PedidoVM = PedidoVM;
			// Missing or unreadable order extra data yields an empty object, so the Cyrivik
			// getters never meet a null container.
			PedidoCyrivikDatosEx = ERP.Core.DatosExtra.DatosExtraHelper.FindObject<ERP.Core.DatosExtra.PedidoVentaCyrivikDatosExtra>(pedidoDatosextra);
			if (PedidoCyrivikDatosEx == null)
				PedidoCyrivikDatosEx = new ERP.Core.DatosExtra.PedidoVentaCyrivikDatosExtra();

			// Same fallback for the line's own extra data. Edits through the Cyrivik setters
			// change only this object and are not written back to It.datosextra here.
			ItartPedidoCyrivikDatosEx = ERP.Core.DatosExtra.DatosExtraHelper.FindObject<ERP.Core.DatosExtra.ItartPedidoVentaCyrivikDatosExtra>(It.datosextra);
			if (ItartPedidoCyrivikDatosEx == null)
				ItartPedidoCyrivikDatosEx = new ERP.Core.DatosExtra.ItartPedidoVentaCyrivikDatosExtra();
		}
		/// <summary>
		/// Loader host: the purchase-order screens build the row models of sales-order lines
		/// through LoadItartsPedidoVentaVMs and LoadItartVentasDisponiblesToCompra.
		/// </summary>
		public ItartPedidoVentaViewModel()
		{
		}

		/// <summary>
		/// One row model per sales-order line given (its document, customer, article and warehouse
		/// loaded), with the order's type, number, external number, date and customer and the
		/// line's article and warehouse names. No order view model is attached (PedidoVM is null),
		/// so selecting a line does not cascade to sub-lines.
		/// </summary>
		public Task<List<ItartPedidoVentaViewModel>> LoadItartsPedidoVentaVMs(IEnumerable<ERP.Entities.itart> itartsPedidoVenta)
		{
			// A line with no document gets null for each header field and is handed a null order
			// extra-data string. Its fecha falls back to DateTime.MinValue, and its
			// tiponumeropedido becomes "-" because null interpolates as empty; with tipo "PV" and
			// numero "100" it would read "PV-100".
			var vms = itartsPedidoVenta.Select(it => new ItartPedidoVentaViewModel(null, it.documento?.datosextra, it)
			{
				Tipo = it.documento?.tipo,
				Numero = it.documento?.numero,
				NumExterno = it.documento?.numexterno,
				fecha = it.documento?.fecha ?? default,
				clienteID = it.documento?.terceroID1,
				nomcliente = it.documento?.tercero?.nombrecompleto,
				tiponumeropedido = $"{it.documento?.tipo}-{it.documento?.numero}",
				nomarticulo = it.articulo?.detalle,
				nombodega = it.bodega?.nombre
			}).ToList();
			// All the work runs synchronously, so the returned task is already completed.
			return Task.FromResult(vms);
		}

		/// <summary>
		/// Sales-order lines a purchase order to the supplier fkTercero can still take: lines of
		/// sales orders not cancelled, not tied to a purchase order yet, whose article the supplier
		/// provides (provart); the supplier's reference of the article is shown with each line.
		/// </summary>
		public async Task<List<ItartPedidoVentaViewModel>> LoadItartVentasDisponiblesToCompra(ERP.DAL.Repositories.UnitOfWorkEF UoW, string fkTercero)
		{
			// The supplier's article rows are loaded into memory first, so their ids can go into
			// the line query and their references can be matched afterwards.
			var provarts = await UoW.DC.provart.Where(p => p.proveedorID == fkTercero).ToListAsync();
			// Distinct drops repeated article ids. If the supplier has no provart rows, this list
			// is empty and the line query returns no lines.
			var articuloIDs = provarts.Select(p => p.articuloID).Distinct().ToList();
			// The includes load the customer, article and warehouse that LoadItartsPedidoVentaVMs
			// reads for the names. A line qualifies when it has no relation record at all, or has
			// one whose purchase-order line id is still null.
			var its = await UoW.DC.itart
				.Include(t => t.documento).ThenInclude(d => d.tercero)
				.Include(t => t.articulo)
				.Include(t => t.bodega)
				.Where(t => t.documento.tipodoc.clasedoc == ClasesComprobante.Pedido.Codigo
					&& !t.documento.anulado && t.estado != (short)EstadoDocumento.Anulado
					&& (t.itpedreladoccedi == null || t.itpedreladoccedi.itordcompraID == null)
					&& articuloIDs.Contains(t.articuloID))
				.ToListAsync();
			var vms = await LoadItartsPedidoVentaVMs(its);
			foreach (var vm in vms)
				vm.refprovee = provarts.FirstOrDefault(p => p.articuloID == vm.articuloID)?.refprovee;
			return vms;
		}
		#endregion CONSTRUCTOR - FIN.
		#region CODE - INI.
		public bool sel
		{
			get => _sel;
			set
			{
				// Returning when the value is unchanged stops repeated notifications, and it also
				// ends the cascade on child lines that already hold the new value.
				if (_sel == value) return;

				_sel = value;
				OnPropertyChanged(nameof(sel));

				// Si es ID principal el que modifica selección y tiene hijas ajusta la selección de las mismas
				if (!It.ordenpadre.HasValue && PedidoVM != null)
				{
					// Lines with no parent map to -1, so they match only if this line's orden is
					// -1. Children found here have ordenpadre set, so their own setters do not
					// cascade any further.
					var lstItartHijos = PedidoVM.ItartsPedidoVentaVM.Where(t => t.OrdenPadre.GetValueOrDefault(-1) == It.orden).ToList();
					if (lstItartHijos.Any())
						foreach (var item in lstItartHijos)
							item.sel = value;
				}
			}
		}
		public int id => It.id;

		public ERP.Entities.documento documento => It.documento;
		public int documentID => It.documentID;
		public string Tipo { get; set; }
		public string Numero { get; set; }
		public string NumExterno { get; set; }
		public DateTime fecha { get; set; }
		public string clienteID { get; set; }
		public string nomcliente { get; set; }
		public string tiponumeropedido { get; set; }
		public string articuloID => It.articuloID;
		public string nomarticulo { get; set; }
		public string refprovee { get; set; }
		public string presentacion => It.presentacion;
		public string bodegaID => It.bodegaID;
		public string nombodega { get; set; }
		public decimal cantidadpres => It.cantidadpres;
		public decimal cantidadsugerida => It.cantidadsugerida.GetValueOrDefault(0);
		/// <summary>
		/// Child lines find their parent by comparing their ordenpadre with this value, so changing
		/// it leaves those children unlinked unless their ordenpadre changes too. The It
		/// notification is raised because the wrapped entity itself was modified.
		/// </summary>
		public int orden
		{
			get => It.orden;
			set
			{
				if (It.orden != value)
				{
					It.orden = value;
					OnPropertyChanged(nameof(orden));
					OnPropertyChanged(nameof(It));
				}
			}
		}
		public int? OrdenPadre => It.ordenpadre;
		public ItartPedidoVentaViewModel ItartPedidoVentaPadreVM 
		{
			get
			{
				// SingleOrDefault throws if two lines in the order share the parent's orden, so
				// each orden must be unique within ItartsPedidoVentaVM.
				if (It.ordenpadre.HasValue)
					return PedidoVM.ItartsPedidoVentaVM.SingleOrDefault(t => t.orden == It.ordenpadre);
				return null;
			}
		}
		public string estadonom { get; set; }
		public int DiasEstadoActual
		{
			get
			{
				// Sin fecha de estado retorna 0
				var fechaestado = It.fechaestado;
				if (fechaestado == null) return 0;

				// Calcular días de éste estado
				return (int)DateHelper.DateDiff(DateHelper.DateInterval.Day, fechaestado, DateTime.Now);
			}
		}
		public string DespachoDirecto
		{
			get
			{
				// A null despachodirecto counts as false, so only an explicit true shows "D".
				if (It.despachodirecto.GetValueOrDefault() == false) return string.Empty;
				return "D";
			}
		}
		/// <summary>
		/// Held only in this view model and not in It. The setter raises a notification on every
		/// assignment, even when the value is unchanged.
		/// </summary>
		public int? CausalDevolucionID
		{
			get => _causalDevolucionID;
			set
			{
				_causalDevolucionID = value;
				OnPropertyChanged(nameof(CausalDevolucionID));
			}
		}
		/// <summary>
		/// Like CausalDevolucionID, this lives only in the view model and notifies on every set.
		/// </summary>
		public int? AccionReversionVenta
		{
			get => _accionReversionVenta;
			set
			{
				_accionReversionVenta = value;
				OnPropertyChanged(nameof(AccionReversionVenta));
			}
		}
		#region viewModel Datos Extra Cyrivik
		public bool CyrivikDespachado
		{
			get => ItartPedidoCyrivikDatosEx.Despachado;
			set
			{
				if (ItartPedidoCyrivikDatosEx.Despachado != value)
				{
					ItartPedidoCyrivikDatosEx.Despachado = value;
					OnPropertyChanged(nameof(CyrivikDespachado));
				}
			}
		}
		public string CyrivikNumeroGuia
		{
			get => ItartPedidoCyrivikDatosEx.NumeroGuia;
			set
			{
				if (ItartPedidoCyrivikDatosEx.NumeroGuia != value)
				{
					ItartPedidoCyrivikDatosEx.NumeroGuia = value;
					OnPropertyChanged(nameof(CyrivikNumeroGuia));
				}
			}
		}
		/// <summary>
		/// Unlike the string setters, the date setters here and below write and notify without
		/// first checking for a change.
		/// </summary>
		public DateTime? CyrivikFechaDespacho
		{
			get => ItartPedidoCyrivikDatosEx.FechaDespacho;
			set
			{
				ItartPedidoCyrivikDatosEx.FechaDespacho = value;
				OnPropertyChanged(nameof(CyrivikFechaDespacho));
			}
		}
		public DateTime? CyrivikFechaEntrega
		{
			get => ItartPedidoCyrivikDatosEx.FechaEntrega;
			set
			{
				ItartPedidoCyrivikDatosEx.FechaEntrega = value;
				OnPropertyChanged(nameof(CyrivikFechaEntrega));
			}
		}
		public string CyrivikNumeroExternoRemisionFactura
		{
			get => ItartPedidoCyrivikDatosEx.NumExternoRemisionFactura;
			set
			{
				if (ItartPedidoCyrivikDatosEx.NumExternoRemisionFactura != value)
				{
					ItartPedidoCyrivikDatosEx.NumExternoRemisionFactura = value;
					OnPropertyChanged(nameof(CyrivikNumeroExternoRemisionFactura));
				}
			}
		}
		public string CyrivikNumeroExternoRemision
		{
			get => ItartPedidoCyrivikDatosEx.NumExternoRemision;
			set
			{
				if (ItartPedidoCyrivikDatosEx.NumExternoRemision != value)
				{
					ItartPedidoCyrivikDatosEx.NumExternoRemision = value;
					OnPropertyChanged(nameof(CyrivikNumeroExternoRemision));
				}
			}
		}
		/// <summary>
		/// The city, city id and campaign are read-only views of the line's extra data, while the
		/// program name comes from the order's extra data.
		/// </summary>
		public string CyrivikCiudad => ItartPedidoCyrivikDatosEx.Ciudad;

		public string CyrivikCiudadID => ItartPedidoCyrivikDatosEx.CodCiudad;

		public string CyrivikNomCampana => ItartPedidoCyrivikDatosEx.Campana;

		public string CyrivikNomPrograma => PedidoCyrivikDatosEx.Programa;

		/// <summary>
		/// Held in this view model's own field, not in either extra-data object, so its value is
		/// not part of the parsed datosextra.
		/// </summary>
		public string CyrivikTipoNumeroOrdenCompra
		{
			get => _cyrivikTipoNumOrdenCompra;
			set
			{
				if (_cyrivikTipoNumOrdenCompra != value)
				{
					_cyrivikTipoNumOrdenCompra = value;
					OnPropertyChanged(nameof(CyrivikTipoNumeroOrdenCompra));
				}
			}
		}

		public DateTime? CyrivikFechaOrdenCompra
		{
			get => _cyrivikFechaOrdenCompra;
			set
			{
				_cyrivikFechaOrdenCompra = value;
				OnPropertyChanged(nameof(CyrivikFechaOrdenCompra));
			}
		}

		/// <summary>
		/// Writes and notifies on every assignment, with no equality check.
		/// </summary>
		public string CyrivikNomTransportador
		{
			get => ItartPedidoCyrivikDatosEx.NomTransportador;
			set
			{
				ItartPedidoCyrivikDatosEx.NomTransportador = value;
				OnPropertyChanged(nameof(CyrivikNomTransportador));
			}
		}

		public string CyrivikNombrePersonaRecibe
		{
			get => ItartPedidoCyrivikDatosEx.NombrePersonaRecibe;
			set
			{
				if (ItartPedidoCyrivikDatosEx.NombrePersonaRecibe != value)
				{
					ItartPedidoCyrivikDatosEx.NombrePersonaRecibe = value;
					OnPropertyChanged(nameof(CyrivikNombrePersonaRecibe));
				}
			}
		}

		public string CyrivikDocumentoPersonaRecibe
		{
			get => ItartPedidoCyrivikDatosEx.DocumentoPersonaRecibe;
			set
			{
				if (ItartPedidoCyrivikDatosEx.DocumentoPersonaRecibe != value)
				{
					ItartPedidoCyrivikDatosEx.DocumentoPersonaRecibe = value;
					OnPropertyChanged(nameof(CyrivikDocumentoPersonaRecibe));
				}
			}
		}

		/// <summary>
		/// All three ids are null when the line has no itpedreladoccedi relation record, and also
		/// when that record leaves the field empty.
		/// </summary>
		public int? CyrivikRemisionRecepcionOrdenCompraID => It.itpedreladoccedi?.itremicompraID;

		public int? CyrivikRemisionDespachoPedidoID => It.itpedreladoccedi?.itremidespID;

		public int? CyrivikCompraID => It.itpedreladoccedi?.itcompraID;

		// The purchase-order reception screen reads the same data under the loyalty program's name
		// (Valemas); these are the Cyrivik members above under that name.
		public ERP.Core.DatosExtra.ItartPedidoVentaCyrivikDatosExtra ItartPedidoValemasDatosEx => ItartPedidoCyrivikDatosEx;
		public string ValemasNumeroExternoRemisionFactura => CyrivikNumeroExternoRemisionFactura;
		public int? ValemasRemisionDespachoPedidoID => CyrivikRemisionDespachoPedidoID;
		public int? ValemasCompraID => CyrivikCompraID;

		#endregion viewModel Datos Extra Cyrivik
		#endregion CODE - FIN.
	}

	public class PedidoVentaViewModel : BindableUI
    {
        private bool _selecciona;
        /// <summary>
        /// A notification is raised only when the value actually changes.
        /// </summary>
        public bool Selecciona
        {
            get => _selecciona;
            set
            {
                if (_selecciona != value)
                {
                    _selecciona = value;
                    OnPropertyChanged(nameof(Selecciona));
                }
            }
        }
        public int documentID { get; set; }
        public string tipo { get; set; }
        public string numero { get; set; }
        public int numeroint { get; set; }
        public string numexterno { get; set; }
        public DateTime fecha { get; set; }
        public bool despachodirecto { get; set; }
        public DateTime? logfecreo { get; set; }
        public byte[] versionfila { get; set; }
        public string terceroID { get; set; }
        public string nomcliente { get; set; }
        public decimal vrsubtotal { get; set; }
        public decimal vriva { get; set; }
        public decimal vrtotal { get; set; }
        public int estadodoc { get; set; }
        public string nomestadodoc { get; set; }
        public string datosextra { get; set; }
		public int nitems { get; set;}
#region USUARIO LEE PEDIDO DE VENTAS QUE NO MUESTRA T0D0 - INI
        public int diasestadodoc { get; set; }
	    public ERP.Constants.EstadoProcesoSistema estadoproceso { get; set; }
#endregion USUARIO LEE PEDIDO DE VENTAS QUE NO MUESTRA T0D0 - FIN
		/// <summary>
		/// The collection instance is created once and exposed without a setter, so bindings and
		/// the line models' selection cascade keep working on the same object while lines are added
		/// or removed.
		/// </summary>
		private System.Collections.ObjectModel.ObservableCollection<ItartPedidoVentaViewModel> _itartsPedidoVentaVM = new System.Collections.ObjectModel.ObservableCollection<ItartPedidoVentaViewModel>();
        public System.Collections.ObjectModel.ObservableCollection<ItartPedidoVentaViewModel> ItartsPedidoVentaVM => _itartsPedidoVentaVM;

#region VARS & PROS - INI
        public bool ItpedsRemovidosPorFiltroImportacionSoloExcel { get; set; }
#endregion VARS & PROS - FIN
	}
}
