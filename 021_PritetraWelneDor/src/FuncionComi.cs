using System;
using System.Collections.Generic;
using System.Linq;
using Fennetix.Common.Data.Core;
using ERP.BOL.Implementations.Comisiones;
using ERP.BOL.Interfaces.Comisiones;
using ERP.Constants;
using ERP.Entities;
using ERP.Entities.Results;
namespace Pritetra.WelneDor
{
    /// <summary>
    /// Función de comisión
    /// </summary>
    public class FuncionComi
    {
        #region Instancias
        private string _nombre;
        private string _descripcion;
        private TipoDatoVar _TipoDato;
        private Type _Tipo;

        private static FuncionComi _VentasVend;
        private static FuncionComi _MetaVenta;
        private static FuncionComi _MetaRecaudo;
        private static FuncionComi _MetaRecaudoDinamica;
        private static FuncionComi _VentaKilos;
        private static FuncionComi _PCumplimientoMeta;
        private static FuncionComi _Recaudo;
        private static FuncionComi _RecaudoItem;
        private static FuncionComi _PRecaudo;
        private static FuncionComi _DiasVencimiento;
        private static FuncionComi _DiasQueTardoCancelacionOAbono;
        private static FuncionComi _PUtilidadItem;
        private static FuncionComi _VentasEmpresa;
        private static FuncionComi _MetaVentaEmpresa;
        private static FuncionComi _VentaItem;
        private static FuncionComi _PCumpliMetaGrup;
        private static FuncionComi _ClaseDoc;
        private static FuncionComi _Sueldovariable;
        private static FuncionComi _VentasEmpresaGrupo;
        private static FuncionComi _vrVentasEmpresaLineaInventarios;
        private static FuncionComi _vrVentasEmpresaGrupoInventarios;
        private static FuncionComi _vrVentasEmpresaMarcaInventarios;
        private static FuncionComi _vrVentasEmpresaArticuloEspecifico;
        private static FuncionComi _VendedoresGrupo;
        private static FuncionComi _CobradoresGrupo;
        private static FuncionComi _SaldoDocumento;
        private static FuncionComi _SubtotalFacturaVenta;
        private static FuncionComi _TotalFacturaVenta;
        private static FuncionComi _VentaFacturaContado;
        private static FuncionComi _VentaFacturaCredito;
        private static FuncionComi _VentasTotalesVendedorContado;
        private static FuncionComi _VentasTotalesVendedorCredito;
        private static FuncionComi _NivelDetalleFacturaVentaComisiones;
        private static FuncionComi _VrSubTotalVentaLineaVendedor;
        private static FuncionComi _VrSubTotalVentaGrupoVendedor;
        private static FuncionComi _VrSubTotalVentaMarcaVendedor;
        private static FuncionComi _VrSubTotalVentaArticuloVendedor;
        private static FuncionComi _VrSubTotalVentaGrupoDelVendedor;
        private static FuncionComi _VrAbonoGrupoDelVendedor;
        private static FuncionComi _VrSubTotalVentaBodegaVendedor;
        private static FuncionComi _VrSubTotalVentaProveedorVendedor;
        private static FuncionComi _GrupoTercero;
        private static FuncionComi _GrupoVendedorRecado;
        private static FuncionComi _LineaInventario;
        private static FuncionComi _ValorDescuentoFactura;
        private static FuncionComi _ValorDescuentoTotalPorProveedor;
        private static FuncionComi _PorcentajeDescuentoItemFactura;
        private static FuncionComi _PorcentajeUtilidadPorProveedor;
        private static FuncionComi _PorcentajeDescuentoPorProveedor;
        private static FuncionComi _ValorDescuentoItemFactura;
        private static FuncionComi _ArticuloID;
        private static FuncionComi _Tipodoc;
        private static FuncionComi _BodegaID;
        private static FuncionComi _CantidadVentaItem;
        private static FuncionComi _listprecioID;
        private static FuncionComi _listprecioRelaID;
        private static FuncionComi _AntiguedadCliente;
        private static FuncionComi _AntiguedadClienteRela;
        private static FuncionComi _CodigosFormasDePagoRecaudo;
        private static FuncionComi _CodigosFormasDePagoVenta;
        private static FuncionComi _DiasMora;
        private static FuncionComi _DimensionMeta;
        private static FuncionComi _ClaseMeta;
        private static FuncionComi _DescuentoEnRecaudo;
        private static FuncionComi _RetencionEnRecaudo;

        #endregion

        #region Constructor

        /// <summary>
        /// Every entry must be created before the Coleccion.Add block below, because each Add goes
        /// through a public property that returns the backing field. An Add placed before its
        /// assignment would store null.
        /// </summary>
        static FuncionComi()
        {
            _VentasVend = new FuncionComi("VentasVend", "Ventas netas que realizó el vendedor en el periodo a evaluar, sin incluir el iva", TipoDatoVar.NumDecimal);
            _MetaVenta = new FuncionComi("MetaVenta", "Meta de venta para el vendedor que se define el la regla a la que pertenece ésta fórmula", TipoDatoVar.NumDecimal);
            _MetaRecaudo = new FuncionComi("MetaRecaudo", "Meta de recaudo para el vendedor que se define el la regla a la que pertenece ésta fórmula", TipoDatoVar.NumDecimal);
            _MetaRecaudoDinamica = new FuncionComi("MetaRecaudoDinamica", "Meta de recaudo para el cobrador, definida en las metas para el cobrador en el periodo anterior, o actual si la nómina se liquida en el mismo periodo", TipoDatoVar.NumDecimal);
            _VentaKilos = new FuncionComi("VentaKilos", "Venta en kilos", TipoDatoVar.NumDecimal);
            _PCumplimientoMeta = new FuncionComi("PCumplimientoMeta", "Porcentaje de cumplimiento de la meta individual del vendedor", TipoDatoVar.NumDecimal);
            _Recaudo = new FuncionComi("Recaudo", "Recaudo total en el periodo a evaluar, de la cartera correspondiente al vendedor", TipoDatoVar.NumDecimal);
            _RecaudoItem = new FuncionComi("RecaudoItem", "Valor del recaudo del item de la factura específica que se evaluará", TipoDatoVar.NumDecimal);
            _PRecaudo = new FuncionComi("PRecaudo", "Porcentaje de cumplimiento de recaudo", TipoDatoVar.NumDecimal);
            _DiasVencimiento = new FuncionComi("DiasVencimiento", "Dias que lleva vencida la factura a partir de que termina el último plazo otorgado para el pago inicial o cancelación total de la factura", TipoDatoVar.NumDecimal);
            _DiasQueTardoCancelacionOAbono = new FuncionComi("DiasQueTardoCancelacionOAbono", "Dias que tardó la cancelación o abono de la factura de venta desde la fecha de su expedición", TipoDatoVar.NumDecimal);
            _PUtilidadItem = new FuncionComi("PUtilidadItem", "Porcentaje de utilidad de un ítem de venta realizado por un vendedor", TipoDatoVar.NumDecimal);
            _VentasEmpresa = new FuncionComi("VentasEmpresa", "Ventas totales netas que realizó la empresa en el periodo a evaluar", TipoDatoVar.NumDecimal);
            _MetaVentaEmpresa = new FuncionComi("MetaVentaEmpresa", "Meta de venta de la empresa, basada en la sumatoria de las reglas activas", TipoDatoVar.NumDecimal);
            _VentaItem = new FuncionComi("VentaItem", $"Valor de la venta de un item específico que se evaluará (Esto es dentro del detalle de cada factura). No aplica sino para las fórmulas que se trabajan con el detalle de la factura:{NivelDetalleFacturaVentaRecaudoComisiones.DetalleAlItem}", TipoDatoVar.NumDecimal);
            _PCumpliMetaGrup = new FuncionComi("PCumpliMetaGrup", "Porcentaje de cumplimiento de la meta por grupo de vendedor que se evalua", TipoDatoVar.NumDecimal);
            _ClaseDoc = new FuncionComi("ClaseDoc", "Clase de documento", TipoDatoVar.Cadena);
            _Sueldovariable = new FuncionComi("Sueldovariable", "Sueldo variable", TipoDatoVar.NumDecimal);
            _VentasEmpresaGrupo = new FuncionComi("VentasEmpresaGrupo", "Ventas empresa por grupo de vendedores", TipoDatoVar.NumDecimal);
            _vrVentasEmpresaLineaInventarios = new FuncionComi("vrVentasEmpresaLineaInventarios", "Ventas empresa por Línea de Inventarios. De acuerdo a la línea puesta en la regla definida", TipoDatoVar.NumDecimal);
            _vrVentasEmpresaGrupoInventarios = new FuncionComi("vrVentasEmpresaGrupoInventarios", "Ventas empresa por Grupo de Inventarios. De acuerdo al grupo puesto en la regla definida", TipoDatoVar.NumDecimal);
            _vrVentasEmpresaMarcaInventarios = new FuncionComi("vrVentasEmpresaMarcaInventarios", "Ventas empresa por Marca de Inventarios. De acuerdo a la marca puesta en la regla definida", TipoDatoVar.NumDecimal);
            _vrVentasEmpresaArticuloEspecifico = new FuncionComi("vrVentasEmpresaArticuloEspecifico", "Ventas empresa por Artículo específico. De acuerdo al Artículo puesto en la regla definida", TipoDatoVar.NumDecimal);
            _VendedoresGrupo = new FuncionComi("VendedoresGrupo", "Vendedores por grupo", TipoDatoVar.NumDecimal);
            _CobradoresGrupo = new FuncionComi("CobradoresGrupo", "Cobradores o Vendedores por grupo", TipoDatoVar.NumDecimal);
            _SaldoDocumento = new FuncionComi("SaldoDocumento", "Saldo del documento en cartera", TipoDatoVar.NumDecimal);
            _SubtotalFacturaVenta = new FuncionComi("SubtotalFacturaVenta", $"Valor sin IVA de la factura de venta que originó la cartera no aplica para el nivel de detalle en la fórmula {NivelDetalleFacturaVentaRecaudoComisiones.DetalleAlItem} ", TipoDatoVar.NumDecimal);
            _TotalFacturaVenta = new FuncionComi("TotalFacturaVenta", "Valor TOTAL de la factura de venta que originó la cartera", TipoDatoVar.NumDecimal);
            _VentaFacturaContado = new FuncionComi("VentaFacturaContado", "Valor venta por factura de contado (Una sóla factura) ", TipoDatoVar.NumDecimal);
            _VentaFacturaCredito = new FuncionComi("VentaFacturaCredito", "Valor venta por factura a crédito (Una sola factura) ", TipoDatoVar.NumDecimal);
            _VentasTotalesVendedorContado = new FuncionComi("VentasTotalesVendedorContado", "Valor total ventas por vendedor de contado", TipoDatoVar.NumDecimal);
            _VentasTotalesVendedorCredito = new FuncionComi("VentasTotalesVendedorCredito", "Valor total ventas por vendedor a crédito", TipoDatoVar.NumDecimal);
            _NivelDetalleFacturaVentaComisiones = new FuncionComi("NivelDetalleFacturaVentaComisiones", "Nivel de detalle al cual se calcularán las comisiones en ventas: 1: a cada item, 2: Al total de cada factura, 3: Al total de las ventas del vendedor, 4: Al total de las ventas de la empresa", TipoDatoVar.NumDecimal);
            _VrSubTotalVentaLineaVendedor = new FuncionComi("VrSubTotalVentaLineaVendedor", "Ventas por ésta línea de inventario por vendedor (Parametrizar en ésta regla la línea de artículo)", TipoDatoVar.NumDecimal);
            _VrSubTotalVentaGrupoVendedor = new FuncionComi("VrSubTotalVentaGrupoVendedor", "Ventas por éste Grupo de inventarios por vendedor (Parametrizar en ésta regla el Grupo de artículo)", TipoDatoVar.NumDecimal);
            _VrSubTotalVentaMarcaVendedor = new FuncionComi("VrSubTotalVentaMarcaVendedor", "Ventas por ésta Marca por vendedor (Parametrizar en ésta regla la Marca de artículo)", TipoDatoVar.NumDecimal);
            _VrSubTotalVentaArticuloVendedor = new FuncionComi("VrSubTotalVentaArticuloVendedor", "Ventas por éste Artículo por vendedor (Parametrizar en ésta regla el artículo)", TipoDatoVar.NumDecimal);
            _VrSubTotalVentaGrupoDelVendedor = new FuncionComi("VrSubTotalVentaGrupoDelVendedor", "Ventas por el grupo de terceros al que pertenece el vendedor (Parametrizar Grupo vendedor en ésta regla)", TipoDatoVar.NumDecimal);
            _VrAbonoGrupoDelVendedor = new FuncionComi("VrAbonoGrupoDelVendedor", "Abonos por el grupo de terceros al que pertenece el vendedor (Parametrizar Grupo vendedor en ésta regla)", TipoDatoVar.NumDecimal);
            _VrSubTotalVentaBodegaVendedor = new FuncionComi("VrSubTotalVentaBodegaVendedor", "Ventas por Bodega por vendedor (Parametrizar en ésta regla la Bodega)", TipoDatoVar.NumDecimal);
            _VrSubTotalVentaProveedorVendedor = new FuncionComi("VrSubTotalVentaProveedorVendedor", "Ventas por proveedor que hace un vendedor vendedor (Parametrizar en ésta regla con el proveedorID en las reglas de Artículos de la respectiva Regla)", TipoDatoVar.NumDecimal);
            _GrupoTercero = new FuncionComi("GrupoTercero", "Grupo del tercero, puede ser del Vendedor o de un Cliente, devuelve un resultado texto", TipoDatoVar.Cadena);
            _GrupoVendedorRecado = new FuncionComi("GrupoVendedorRecado", "Grupo del vendedor o cobrador, devuelve un resultado texto", TipoDatoVar.Cadena);
            _LineaInventario = new FuncionComi("LineaInventario", "Línea de inventario del Artículo o producto, devuelve un resultado texto", TipoDatoVar.Cadena);
            _ValorDescuentoFactura = new FuncionComi("ValorDescuentoFactura", "Valor de descuento total de la factura respectiva.", TipoDatoVar.NumDecimal);
            _ValorDescuentoTotalPorProveedor = new FuncionComi("ValorDescuentoTotalPorProveedor", "Valor de descuento total por proveedor, ésta fórmula requiere que se parametrice un proveedorID en la respectiva Regla.", TipoDatoVar.NumDecimal);
            _PorcentajeDescuentoItemFactura = new FuncionComi("PorcentajeDescuentoItemFactura", "Porcentaje de descuento del item de la factura respectiva.", TipoDatoVar.NumDecimal);
            _PorcentajeUtilidadPorProveedor = new FuncionComi("PorcentajeUtilidadPorProveedor", "Porcentaje utilidad promediada total por Proveedor, esta fórmula requiere que se ponga un proveedorID en la respectiva Regla", TipoDatoVar.NumDecimal);
            _PorcentajeDescuentoPorProveedor = new FuncionComi("PorcentajeDescuentoPorProveedor", "Porcentaje descuento total por Proveedor, esta fórmula requiere que se ponga un proveedorID en la respectiva Regla", TipoDatoVar.NumDecimal);
            _ValorDescuentoItemFactura = new FuncionComi("ValorDescuentoItemFactura", "Valor de descuento del item de la factura respectiva.", TipoDatoVar.NumDecimal);
            _ArticuloID = new FuncionComi("ArticuloID", "Código del artículo", TipoDatoVar.Cadena);
            _Tipodoc = new FuncionComi("Tipodoc", "Tipo de documento o código del mismo, con el que se realizó la venta", TipoDatoVar.Cadena);
            _BodegaID = new FuncionComi("BodegaID", "Código de la bodega, con la que se realizó la venta", TipoDatoVar.Cadena);
            _CantidadVentaItem = new FuncionComi("CantidadVentaItem", "Cantidad venta del artículo del detalle de la factura", TipoDatoVar.NumDecimal);
            _listprecioID = new FuncionComi("listprecioID", "Identificador de Lista de precios usada en la factura de venta, esta lista de precios es a nivel general de la factura y no a nivel de detalle", TipoDatoVar.Cadena);
            _listprecioRelaID = new FuncionComi("listprecioRelaID", "Identificador de Lista de precios relacionada  con la factura de venta que originó el recibo de caja, esta lista de precios es a nivel general de la factura y no a nivel de detalle", TipoDatoVar.Cadena);
            _AntiguedadCliente = new FuncionComi("AntiguedadCliente", "Antiguedad del cliente", TipoDatoVar.NumDecimal);
            _AntiguedadClienteRela = new FuncionComi("AntiguedadClienteRela", "Antiguedad del cliente relacionado con la factura de venta del recibo de caja", TipoDatoVar.NumDecimal);
            _CodigosFormasDePagoRecaudo = new FuncionComi("CodigosFormasDePagoRecaudo", "Códigos de la(s) formas de pago que aplican en el recaudo", TipoDatoVar.Cadena);
            _CodigosFormasDePagoVenta = new FuncionComi("CodigosFormasDePagoVenta", "Códigos de la(s) formas de pago que aplican en la venta", TipoDatoVar.Cadena);
            _DiasMora = new FuncionComi("DiasMora", "Dias de mora o de vencida la factura de venta, solo aplica para las comisiones en Recaudos", TipoDatoVar.NumDecimal);
            _DimensionMeta = new FuncionComi("DimensionMeta", "Dimension Meta, seleccione un numero: 0:Vendedor o Cobrador, 1:Marca, 2:Grupo, 3:Artículo", TipoDatoVar.NumDecimal);
            _ClaseMeta = new FuncionComi("ClaseMeta", "Clase Meta. Seleccione un número así: 0: VentasValores, 1: Recaudo, 2: VentasCantidad, 3:VentasPeso, 4:PedidosValores, 5:PedidosCantidad, 6:PedidosPeso, 7:EfectividadVisitas,\t8:VentasUtilidad", TipoDatoVar.NumDecimal);
            _DescuentoEnRecaudo = new FuncionComi("DescuentoEnRecaudo", "Descuento en recaudo", TipoDatoVar.NumDecimal);
            _RetencionEnRecaudo = new FuncionComi("RetencionEnRecaudo", "Retención en recaudo", TipoDatoVar.NumDecimal);


            // Only the entries added here can be found by GetFuncionComi. Their order is the order
            // in which Coleccion lists them. Names are compared exactly, so each Nombre must stay
            // unique or the later entry can never be found.
            Coleccion.Add(VentasVend);
            Coleccion.Add(VentasTotalesVendedorContado);
            Coleccion.Add(VentasTotalesVendedorCredito);
            Coleccion.Add(VentaFacturaContado);
            Coleccion.Add(VentaFacturaCredito);
            Coleccion.Add(MetaVenta);
            Coleccion.Add(PCumplimientoMeta);
            Coleccion.Add(Recaudo);
            Coleccion.Add(RecaudoItem);
            Coleccion.Add(PRecaudo);
            Coleccion.Add(DiasVencimiento);
            Coleccion.Add(DiasMora);
            Coleccion.Add(DiasQueTardoCancelacionOAbono);
            Coleccion.Add(PUtilidadItem);
            Coleccion.Add(VentasEmpresa);
            Coleccion.Add(MetaVentaEmpresa);
            Coleccion.Add(VentaItem);
            Coleccion.Add(PCumpliMetaGrup);
            Coleccion.Add(ClaseDoc);
            Coleccion.Add(CodigosFormasDePagoRecaudo);
            Coleccion.Add(CodigosFormasDePagoVenta);
            Coleccion.Add(Sueldovariable);
            Coleccion.Add(MetaRecaudo);
            Coleccion.Add(VentaKilos);
            Coleccion.Add(VentasEmpresaGrupo);
            Coleccion.Add(vrVentasEmpresaLineaInventarios);
            Coleccion.Add(vrVentasEmpresaGrupoInventarios);
            Coleccion.Add(vrVentasEmpresaMarcaInventarios);
            Coleccion.Add(vrVentasEmpresaArticuloEspecifico);
            Coleccion.Add(VendedoresGrupo);
            Coleccion.Add(SaldoDocumento);
            Coleccion.Add(SubtotalFacturaVenta);
            Coleccion.Add(TotalFacturaVenta);
            Coleccion.Add(NivelDetalleFacturaVentaComisiones);
            Coleccion.Add(VrSubTotalVentaLineaVendedor);
            Coleccion.Add(VrSubTotalVentaGrupoVendedor);
            Coleccion.Add(VrSubTotalVentaMarcaVendedor);
            Coleccion.Add(VrSubTotalVentaArticuloVendedor);
            Coleccion.Add(VrSubTotalVentaBodegaVendedor);
            Coleccion.Add(VrSubTotalVentaGrupoDelVendedor);
            Coleccion.Add(VrAbonoGrupoDelVendedor);
            Coleccion.Add(GrupoTercero);
            Coleccion.Add(LineaInventario);
            Coleccion.Add(ValorDescuentoFactura);
            Coleccion.Add(PorcentajeDescuentoItemFactura);
            Coleccion.Add(ValorDescuentoItemFactura);
            Coleccion.Add(VrSubTotalVentaProveedorVendedor);
            Coleccion.Add(PorcentajeUtilidadPorProveedor);
            Coleccion.Add(ValorDescuentoTotalPorProveedor);
            Coleccion.Add(PorcentajeDescuentoPorProveedor);
            Coleccion.Add(ArticuloID);
            Coleccion.Add(CantidadVentaItem);
            Coleccion.Add(Tipodoc);
            Coleccion.Add(BodegaID);
            Coleccion.Add(listprecioID);
            Coleccion.Add(listprecioRelaID);
            Coleccion.Add(AntiguedadCliente);
            Coleccion.Add(AntiguedadClienteRela);
            Coleccion.Add(ClaseMeta);
            Coleccion.Add(DimensionMeta);
            Coleccion.Add(DescuentoEnRecaudo);
            Coleccion.Add(RetencionEnRecaudo);
            Coleccion.Add(GrupoVendedorRecado);

        }
        /// <summary>
        /// Private, so the static constructor is the only place entries are created. Nombre is the
        /// key used by GetValor and GetFuncionComi, and it cannot change after construction.
        /// </summary>
        private FuncionComi(string nom, string desc, TipoDatoVar tipo)
        {
            _nombre = nom;
            _descripcion = desc;
            _TipoDato = tipo;
        }
        #endregion

        #region Propiedades
        /// <summary>
        /// Nombre de función
        /// </summary>
        public string Nombre
        {
            get { return _nombre; }
        }

        /// <summary>
        /// Descripción de función
        /// </summary>
        public string Descripcion
        {
            get { return _descripcion; }
        }

        /// <summary>
        /// Tipo de datos
        /// </summary>
        public TipoDatoVar TipoDato
        {
            get { return _TipoDato; }
        }

        /// <summary>
        /// Tipo de la función
        /// </summary>
        public Type Tipo
        {
            // Computed once and cached in _Tipo. A TipoDato with no case below leaves _Tipo null,
            // so the switch runs again on every read and the property returns null.
            get
            {
                if (_Tipo == null)
                {
                    switch (TipoDato)
                    {
                        case TipoDatoVar.Booleano:
                            _Tipo = typeof(Boolean);
                            break;
                        case TipoDatoVar.Cadena:
                            _Tipo = typeof(String);
                            break;
                        case TipoDatoVar.NumDecimal:
                            _Tipo = typeof(Decimal);
                            break;
                    }
                }
                return _Tipo;
            }
        }

        #endregion

        /// <summary>
        /// Obtiene el valor de la variable de comisión indicada
        /// </summary>
        public static Object GetValor(string nombre, DatosParaFormulComision info)
        {
            // The checks run top to bottom and the first name that matches returns. Numeric
            // results come back boxed as object, so callers have to unbox to the type that matches
            // TipoDato.
            try
            {
                // Returns an empty string, not null, when there is no recaudo or it has no group.
                // Text comparisons in a formula therefore always receive a string.
                if (nombre == GrupoVendedorRecado.Nombre) return info.Recaudo != null && info.Recaudo.grupovendID != null ? info.Recaudo.grupovendID : "";
                if (nombre == GrupoTercero.Nombre) return info.Venta != null && info.Venta.grupovendID != null ? info.Venta.grupovendID : "";
                if (nombre == LineaInventario.Nombre) return info.Venta.lineaID;
                if (nombre == ValorDescuentoFactura.Nombre) return info.Venta.vrdtofactura ?? 0;
                if (nombre == ValorDescuentoItemFactura.Nombre) return info.Venta.vrdto ?? 0;
                // pdto is stored as a whole percentage and handed to formulas as a fraction. For
                // example, 15 becomes 0.15, and a null pdto gives 0.
                if (nombre == PorcentajeDescuentoItemFactura.Nombre) return (info.Venta.pdto ?? 0) / 100;
                if (nombre == ArticuloID.Nombre) return info.Venta.articuloID;
                if (nombre == CantidadVentaItem.Nombre) return info.Venta.cantidadpres;
                if (nombre == Tipodoc.Nombre) return info.Venta.tipo;
                if (nombre == BodegaID.Nombre) return info.Venta.bodegaID;
                if (nombre == PorcentajeDescuentoPorProveedor.Nombre)
                {
                    // The filter below keeps an article when one of its mapped provider values is
                    // one of the rule's provider IDs, for example P1 or P2. A null provider value is
                    // replaced by "@@@" so that it cannot match a rule row without a provider.
                    String[] regProveedores = info.Regla.reglaarts.Select(reg => reg.proveedorID).ToArray();
                    Decimal resultado = info.ListadoVentasVendedor.Where(res => info.ProveedoresArt.Where(xx => xx.Key == res.articuloID).Select(xx => xx.Value ?? "@@@").Any(p => regProveedores.Contains(p))).Sum(t => t.vrsubtotal ?? 0);
                    Decimal Denominador = info.ListadoVentasVendedor.Where(res => info.ProveedoresArt.Where(xx => xx.Key == res.articuloID).Select(xx => xx.Value ?? "@@@").Any(p => regProveedores.Contains(p))).Sum(t => t.vrdto ?? 0);
                    return Math.Round((resultado != 0 ? Denominador / resultado * 100 : 0), 2) / 100;
                }
                if (nombre == PorcentajeUtilidadPorProveedor.Nombre)
                {
                    String[] regProveedores = info.Regla.reglaarts.Select(reg => reg.proveedorID).ToArray();
                    Decimal Numerador = info.ListadoVentasVendedor.Where(res => info.ProveedoresArt.Where(xx => xx.Key == res.articuloID).Select(xx => xx.Value ?? "@@@").Any(p => regProveedores.Contains(p))).Sum(t => t.vrsubtotal ?? 0);
                    Decimal Denominador = info.ListadoVentasVendedor.Where(res => info.ProveedoresArt.Where(xx => xx.Key == res.articuloID).Select(xx => xx.Value ?? "@@@").Any(p => regProveedores.Contains(p))).Sum(t => t.vrcostotal ?? 0);
                    return Math.Round((Numerador != 0 ? (Numerador - Denominador) / Numerador : 0), 2);
                }
                if (nombre == ValorDescuentoTotalPorProveedor.Nombre)
                {
                    // Same provider filter as the other per-provider variables. The result is the
                    // sum of item discounts (vrdto) over the seller's matching sales, with a null
                    // vrdto counted as 0.
                    String[] regProveedores = info.Regla.reglaarts.Select(reg => reg.proveedorID).ToArray();
                    return info.ListadoVentasVendedor.Where(res => info.ProveedoresArt.Where(xx => xx.Key == res.articuloID).Select(xx => xx.Value ?? "@@@").Any(p => regProveedores.Contains(p))).Sum(t => t.vrdto ?? 0);
                }

                if (nombre == VentasVend.Nombre)
                {
                    // Returns 0 when there is no venta, so the variable can still be used in
                    // recaudo-only evaluations.
                    return info.Venta != null ? info.Venta.vrtotventaNeta ?? 0 : 0;
                }
                if (nombre == MetaVenta.Nombre)
                {
                    // Takes the first goal whose items include this seller, then that seller's
                    // valormeta. If no goal has the seller, the default value of valormeta's type
                    // is returned.
                    return info.ReglaartMetas.Where(t => t.meta.metaitems != null && t.meta.metaitems.Any(t2 => t2.vendedorID == info.vendedorID)).Select(t => t.meta.metaitems.Where(t2 => t2.vendedorID == info.vendedorID).Select(t2 => t2.valormeta).FirstOrDefault()).FirstOrDefault();
                }
                if (nombre == PCumplimientoMeta.Nombre)
                {
                    // Reads valormeta from the first goal that lists this seller. The result
                    // is used as the denominator below.
                    Decimal metaValor = info.ReglaartMetas.Where(t => t.meta.metaitems != null && t.meta.metaitems.Any(t2 => t2.vendedorID == info.vendedorID)).Select(t => t.meta.metaitems.Where(t2 => t2.vendedorID == info.vendedorID).Select(t2 => t2.valormeta).FirstOrDefault()).FirstOrDefault();
                    Decimal ventasValor = info.Venta.vrtotventaNeta ?? 0;
                    // With no net sales, compliance is 0 and no division takes place.
                    if (ventasValor == 0) return 0;
                    // Rounded to 2 decimals. For example, sales 1500 against a goal of 1000 give
                    // 1.50. A goal of 0 or less makes the sales divide by themselves, which gives
                    // 1.
                    return Decimal.Round(ventasValor / ((metaValor > 0) ? metaValor : ventasValor), 2);
                }
                if (nombre == Recaudo.Nombre)
                {
                    return info.Recaudo != null ? info.Recaudo.RecaudoTotalPeriodo : 0;

                }
                if (nombre == DiasVencimiento.Nombre)
                {
                    return info.Recaudo.DiasVencidaFactura;
                }
                if (nombre == DiasMora.Nombre)
                {
                    return info.Recaudo.diasmora;
                }
                if (nombre == DiasQueTardoCancelacionOAbono.Nombre)
                {
                    return info.Recaudo.dias;
                }
                if (nombre == RecaudoItem.Nombre)
                {
                    return info.Recaudo.vrabono;
                }
                if (nombre == PRecaudo.Nombre)
                {
                    return info.Recaudo.pRecaudoPeriodo;
                }
                if (nombre == PUtilidadItem.Nombre)
                {
                    return info.Venta.putilidaditem;
                }
                if (nombre == VentasEmpresa.Nombre)
                {
                    return info.VentaGlobal;
                }
                if (nombre == MetaVentaEmpresa.Nombre)
                {
                    return info.MetaVentaGlobal;
                }
                if (nombre == VentaItem.Nombre)
                {
                    return info.Venta != null ? info.Venta.vrsubtotal ?? 0 : 0;
                }
                if (nombre == PCumpliMetaGrup.Nombre)
                {
                    // Rounded to 4 decimals. For example, 250000 / 300000 gives 0.8333. A
                    // MetaVentaGlobal of 0 throws DivideByZeroException, which reaches the caller
                    // wrapped by the catch below.
                    return Math.Round(info.VentaGlobal / info.MetaVentaGlobal, 4);
                }
                if (nombre == ClaseDoc.Nombre)
                {
                    return info.Venta.clasedoc;
                }
                if (nombre == CodigosFormasDePagoRecaudo.Nombre)
                {
                    return info.Recaudo.fpagoID;
                }
                if (nombre == CodigosFormasDePagoVenta.Nombre)
                {
                    return info.Venta.formasdepagocodigoAGG;
                }
                if (nombre == MetaRecaudo.Nombre)
                {
                    return info.Recaudo.CxCPeriodo;
                }
                if (nombre == VentaKilos.Nombre)
                {
                    return info.Venta.cantidadkilos;
                }
                if (nombre == VendedoresGrupo.Nombre)
                {
                    return info.Venta.vendedoresgrupo;
                }
                if (nombre == CobradoresGrupo.Nombre)
                {
                    return info.Recaudo.vendedoresgrupo;
                }
                if (nombre == VentasEmpresaGrupo.Nombre)
                {
                    return info.Venta.vrsubtotal;
                }
                if (nombre == SaldoDocumento.Nombre)
                {
                    return info.Recaudo.saldo ?? 0;
                }
                if (nombre == SubtotalFacturaVenta.Nombre)
                {
                    // When a recaudo is present, its subtotal takes priority, with null counted as
                    // 0. Otherwise the subtotal of the invoice on the venta is used.
                    return info.Recaudo != null ? (info.Recaudo.vrsubtotal ?? 0) : info.Venta.vrsubtotalfactura;
                }
                if (nombre == TotalFacturaVenta.Nombre)
                {
                    // When a recaudo is present, its total takes priority over the venta's invoice
                    // total.
                    return info.Recaudo != null ? info.Recaudo.vrtotal : info.Venta.vrtotalfactura;
                }
                if (nombre == VentasTotalesVendedorContado.Nombre)
                {
                    return info.Venta.vrtotContadoVendedor;
                }
                if (nombre == VentasTotalesVendedorCredito.Nombre)
                {
                    return info.Venta.vrtotCreditoVendedor;
                }
                if (nombre == VentaFacturaContado.Nombre)
                {
                    // Returns 0 when there is no venta, in the same way as VentaFacturaCredito
                    // below.
                    return info.Venta != null ? info.Venta.vrContadoFactura : 0;
                }
                if (nombre == VentaFacturaCredito.Nombre)
                {
                    return info.Venta != null ? info.Venta.vrCreditoFactura : 0;
                }
                if (nombre == NivelDetalleFacturaVentaComisiones.Nombre)
                {
                    // A rule with no niveldetalle set is treated as level 1, which the description
                    // defines as item level.
                    return info.Regla.niveldetalle == null ? 1 : info.Regla.niveldetalle;
                }
                if (nombre == VrSubTotalVentaLineaVendedor.Nombre)
                {
                    // A sale matches when its lineaID is one of the rule's line IDs, for example L1
                    // or L2. A null lineaID is replaced by "@@@" so that it cannot match a rule row
                    // without a line.
                    String[] LineasRegla = info.Regla.reglaarts.Select(reg => reg.lineaID).ToArray();
                    return info.ListadoVentasVendedor.Where(res => LineasRegla.Contains(res.lineaID == null ? "@@@" : res.lineaID)).Sum(t => t.vrsubtotal ?? 0);
                }
                if (nombre == VrSubTotalVentaProveedorVendedor.Nombre)
                {

                    String[] regProveedores = info.Regla.reglaarts.Select(reg => reg.proveedorID).ToArray();
                    // Sums vrsubtotal over the seller's sales whose article maps to one of the
                    // rule's providers.
                    return info.ListadoVentasVendedor.Where(res => info.ProveedoresArt.Where(xx => xx.Key == res.articuloID).Select(xx => xx.Value ?? "@@@").Any(p => regProveedores.Contains(p))).Sum(t => t.vrsubtotal ?? 0);
                }
                if (nombre == VrSubTotalVentaGrupoVendedor.Nombre)
                {
                    // With no child groups, the result is 0 rather than a sum over an empty set.
                    if (info.GruposHijos == null) return 0m;
                    Decimal subtotal = 0;
                    // Adds up the seller's subtotal for each child group in turn. For example,
                    // groups G1 = 100 and G2 = 50 give 150. A sale counts only for the group equal
                    // to its grupoID.
                    foreach (String grupo in info.GruposHijos)
                    {
                        subtotal = info.ListadoVentasVendedor.Where(res => res.grupoID == grupo).Sum(t => t.vrsubtotal ?? 0) + subtotal;
                    }
                    return subtotal;
                }
                if (nombre == VrSubTotalVentaMarcaVendedor.Nombre)
                {
                    String[] MarcasRegla = info.Regla.reglaarts.Select(reg => reg.marcaID).ToArray();
                    // Same matching as for lines, applied to the rule's brands. A null marcaID is
                    // replaced by "@@@".
                    return info.ListadoVentasVendedor.Where(res => MarcasRegla.Contains(res.marcaID == null ? "@@@" : res.marcaID)).Sum(t => t.vrsubtotal ?? 0);
                }
                if (nombre == VrSubTotalVentaArticuloVendedor.Nombre)
                {
                    String[] ArticulosRegla = info.Regla.reglaarts.Select(reg => reg.articuloID).ToArray();
                    // Same matching, applied to the rule's articles. A null articuloID is replaced
                    // by "@@@".
                    return info.ListadoVentasVendedor.Where(res => ArticulosRegla.Contains(res.articuloID == null ? "@@@" : res.articuloID)).Sum(t => t.vrsubtotal ?? 0);
                }
                if (nombre == VrSubTotalVentaBodegaVendedor.Nombre)
                {
                    String[] BodegasRegla = info.Regla.reglaarts.Select(reg => reg.bodegaID).ToArray();
                    String Bodegas = String.Join(",", BodegasRegla);
                    return null;
                }

                if (nombre == vrVentasEmpresaLineaInventarios.Nombre)
                {
                    String[] LineasRegla = info.Regla.reglaarts.Select(reg => reg.lineaID).ToArray();
                    // Company-wide version of the line filter. It reads ListadoVentasEmpresa
                    // instead of the seller's list and uses the same matching and "@@@" rules.
                    return info.ListadoVentasEmpresa.Where(res => LineasRegla.Contains(res.lineaID == null ? "@@@" : res.lineaID)).Sum(t => t.vrsubtotal ?? 0);
                }
                if (nombre == vrVentasEmpresaGrupoInventarios.Nombre)
                {
                    if (info.GruposHijos == null) return 0m;
                    Decimal subtotal = 0;
                    // Company-wide version of the per-group sum. Each child group adds its own
                    // subtotal.
                    foreach (String grupo in info.GruposHijos)
                    {
                        subtotal = info.ListadoVentasEmpresa.Where(res => res.grupoID == grupo).Sum(t => t.vrsubtotal ?? 0) + subtotal;
                    }
                    return subtotal;
                }
                if (nombre == vrVentasEmpresaMarcaInventarios.Nombre)
                {
                    String[] MarcasRegla = info.Regla.reglaarts.Select(reg => reg.marcaID).ToArray();
                    // Company-wide version of the brand filter, with the same matching.
                    return info.ListadoVentasEmpresa.Where(res => MarcasRegla.Contains(res.marcaID == null ? "@@@" : res.marcaID)).Sum(t => t.vrsubtotal ?? 0);
                }
                if (nombre == vrVentasEmpresaArticuloEspecifico.Nombre)
                {
                    String[] ArticulosRegla = info.Regla.reglaarts.Select(reg => reg.articuloID).ToArray();
                    // Company-wide version of the article filter, with the same matching.
                    return info.ListadoVentasEmpresa.Where(res => ArticulosRegla.Contains(res.articuloID == null ? "@@@" : res.articuloID)).Sum(t => t.vrsubtotal ?? 0);
                }

                if (nombre == VrSubTotalVentaGrupoDelVendedor.Nombre)
                {
                    // The seller group comes from the rule, not from the seller being evaluated.
                    // The sum therefore covers all company sales of that group.
                    string grupovendID = info.Regla.grupovendID;
                    return info.ListadoVentasEmpresa.Where(res => res.grupovendID == grupovendID).Sum(t => t.vrsubtotal ?? 0);
                }

                if (nombre == VrAbonoGrupoDelVendedor.Nombre)
                {
                    // Same as the sales version, but it sums abonos from company collections. A
                    // null vrabono is counted as 0.
                    string grupovendID = info.Regla.grupovendID;
                    return info.ListadoRecaudosEmpresa.Where(res => res.grupovendID == grupovendID).Sum(t => t.vrabono ?? 0);
                }

                if (nombre == listprecioID.Nombre)
                {
                    // A missing price list is returned as an empty string so that text comparisons
                    // always get a string.
                    if (info.Venta.listprecioID == null) return "";
                    return info.Venta.listprecioID;
                }

                if (nombre == listprecioRelaID.Nombre)
                {
                    return info.Recaudo.listprecioID;
                }

                if (nombre == AntiguedadCliente.Nombre)
                {
                    return info.Venta.AntiguedadClienteEnMeses;
                }

                if (nombre == AntiguedadClienteRela.Nombre)
                {
                    return info.Recaudo.AntiguedadClienteEnMeses;
                }


                if (nombre == DescuentoEnRecaudo.Nombre)
                    return info.Recaudo.vrdescuentos;

                if (nombre == RetencionEnRecaudo.Nombre)
                    return info.Recaudo.vrretenciones;
                // This exception is raised inside the try, so it is also wrapped by the catch
                // below. An unknown name reaches the caller as "Error calculando comisiones" with
                // this message as the inner exception.
                throw new ApplicationException("No se encontró la función '" + nombre + "' función especificada no existe");
            }
            catch (Exception ex)
            {
                // Every failure, including null references on Venta, Recaudo or Regla, surfaces as
                // an ApplicationException. The message carries the variable name and the original
                // error is kept as the inner exception.
                throw new ApplicationException("Error calculando comisiones " + nombre, ex);
            }
        }

        /// <summary>
        /// Obtiene la función de comisión asociada al nombre seleccionado
        /// </summary>
        public static FuncionComi GetFuncionComi(string nombre)
        {
            // Returns null when no entry has this exact, case-sensitive name. Only entries added
            // in the static constructor are searched.
            return Coleccion.Where(fc => fc.Nombre == nombre).FirstOrDefault();
        }

        #region Funciones
        /// <summary>
        /// Ventas netas que realizó el vendedor en el periodo a evaluar, sin incluir el iva
        /// </summary>
        public static FuncionComi VentasVend
        {
            get { return _VentasVend; }
        }

        /// <summary>
        /// Meta de venta para el vendedor que se define el la regla a la que pertenece ésta fórmula
        /// </summary>
        public static FuncionComi MetaVenta
        {
            get { return _MetaVenta; }
        }

        /// <summary>
        /// Meta de recaudo para el vendedor que se define el la regla a la que pertenece ésta fórmula
        /// </summary>
        public static FuncionComi MetaRecaudo
        {
            get { return _MetaRecaudo; }
        }

        /// <summary>
        /// Meta de recaudo para el cobrador, definida en las metas para el cobrador en el periodo anterior, o actual si la nómina se liquida en el mismo periodo
        /// </summary>
        public static FuncionComi MetaRecaudoDinamica
        {
            get { return _MetaRecaudoDinamica; }
        }

        /// <summary>
        /// Ventas kilos
        /// </summary>
        public static FuncionComi VentaKilos
        {
            get { return _VentaKilos; }
        }

        /// <summary>
        /// Porcentaje de cumplimiento de la meta individual del vendedor
        /// </summary>
        public static FuncionComi PCumplimientoMeta
        {
            get { return _PCumplimientoMeta; }
        }

        /// <summary>
        /// Recaudo total en el periodo a evaluar, de la cartera correspondiente al vendedor
        /// </summary>
        public static FuncionComi Recaudo
        {
            get { return _Recaudo; }
        }

        /// <summary>
        /// Valor del recaudo del item de la factura específica que se evaluará
        /// </summary>
        public static FuncionComi RecaudoItem
        {
            get { return _RecaudoItem; }
        }

        /// <summary>
        /// Porcentaje de cumplimiento de recaudo
        /// </summary>
        public static FuncionComi PRecaudo
        {
            get { return _PRecaudo; }
        }

        /// <summary>
        /// Dias que lleva vencida la factura a partir de que termina el último plazo otorgado para el pago inicial o cancelación total de la factura
        /// </summary>
        public static FuncionComi DiasVencimiento
        {
            get { return _DiasVencimiento; }
        }

        /// <summary>
        /// Dias que tardó la cancelación o abono de la factura de venta desde la fecha de su expedición
        /// </summary>
        public static FuncionComi DiasQueTardoCancelacionOAbono
        {
            get { return _DiasQueTardoCancelacionOAbono; }
        }

        /// <summary>
        /// Porcentaje de utilidad de un ítem de venta realizado por un vendedor
        /// </summary>
        public static FuncionComi PUtilidadItem
        {
            get { return _PUtilidadItem; }
        }

        /// <summary>
        /// Ventas totales netas que realizó la empresa en el periodo a evaluar
        /// </summary>
        public static FuncionComi VentasEmpresa
        {
            get { return _VentasEmpresa; }
        }

        /// <summary>
        /// Meta de venta de la empresa, basada en la sumatoria de las reglas activas
        /// </summary>
        public static FuncionComi MetaVentaEmpresa
        {
            get { return _MetaVentaEmpresa; }
        }

        /// <summary>
        /// Valor de la venta de un item específico que se evaluará (Esto es dentro del detalle de cada factura). No aplica sino para las fórmulas que se trabajan con el detalle de la factura
        /// </summary>
        public static FuncionComi VentaItem
        {
            get { return _VentaItem; }
        }
        /// <summary>
        /// Porcentaje de cumplimiento de la meta por grupo de vendedor que se evalua
        /// </summary>
        public static FuncionComi PCumpliMetaGrup
        {
            get { return _PCumpliMetaGrup; }
        }

        /// <summary>
        /// Clase de documento
        /// </summary>
        public static FuncionComi ClaseDoc
        {
            get { return _ClaseDoc; }
        }

        /// <summary>
        /// Sueldo variable
        /// </summary>
        public static FuncionComi Sueldovariable
        {
            get { return _Sueldovariable; }
        }

        /// <summary>
        /// Ventas empresa por grupo de vendedores
        /// </summary>
        public static FuncionComi VentasEmpresaGrupo
        {
            get { return _VentasEmpresaGrupo; }
        }

        /// <summary>
        /// Ventas empresa por Línea de Inventarios. De acuerdo a la línea puesta en la regla definida
        /// </summary>
        public static FuncionComi vrVentasEmpresaLineaInventarios
        {
            get { return _vrVentasEmpresaLineaInventarios; }
        }

        /// <summary>
        /// Ventas empresa por Grupo de Inventarios. De acuerdo al grupo puesto en la regla definida
        /// </summary>
        public static FuncionComi vrVentasEmpresaGrupoInventarios
        {
            get { return _vrVentasEmpresaGrupoInventarios; }
        }

        /// <summary>
        /// Ventas empresa por Marca de Inventarios. De acuerdo a la marca puesta en la regla definida
        /// </summary>
        public static FuncionComi vrVentasEmpresaMarcaInventarios
        {
            get { return _vrVentasEmpresaMarcaInventarios; }
        }

        /// <summary>
        /// Ventas empresa por Artículo específico. De acuerdo al Artículo puesto en la regla definida
        /// </summary>
        public static FuncionComi vrVentasEmpresaArticuloEspecifico
        {
            get { return _vrVentasEmpresaArticuloEspecifico; }
        }

        /// <summary>
        /// Vendedores por grupo
        /// </summary>
        public static FuncionComi VendedoresGrupo
        {
            get { return _VendedoresGrupo; }
        }

        /// <summary>
        /// Cobradores o Vendedores por grupo
        /// </summary>
        public static FuncionComi CobradoresGrupo
        {
            get { return _CobradoresGrupo; }
        }

        /// <summary>
        /// Saldo del documento en cartera
        /// </summary>
        public static FuncionComi SaldoDocumento
        {
            get { return _SaldoDocumento; }
        }

        /// <summary>
        /// Valor sin IVA de la factura de venta que originó la cartera no aplica para el nivel de detalle al item
        /// </summary>
        public static FuncionComi SubtotalFacturaVenta
        {
            get { return _SubtotalFacturaVenta; }
        }

        /// <summary>
        /// Valor TOTAL de la factura de venta que originó la cartera
        /// </summary>
        public static FuncionComi TotalFacturaVenta
        {
            get { return _TotalFacturaVenta; }
        }

        /// <summary>
        /// Valor venta por factura de contado (Una sóla factura) 
        /// </summary>
        public static FuncionComi VentaFacturaContado
        {
            get { return _VentaFacturaContado; }
        }

        /// <summary>
        /// Valor venta por factura a crédito (Una sola factura) 
        /// </summary>
        public static FuncionComi VentaFacturaCredito
        {
            get { return _VentaFacturaCredito; }
        }

        /// <summary>
        /// Valor total ventas por vendedor de contado
        /// </summary>
        public static FuncionComi VentasTotalesVendedorContado
        {
            get { return _VentasTotalesVendedorContado; }
        }

        /// <summary>
        /// Valor total ventas por vendedor a crédito
        /// </summary>
        public static FuncionComi VentasTotalesVendedorCredito
        {
            get { return _VentasTotalesVendedorCredito; }
        }

        /// <summary>
        /// Nivel de detalle al cual se calcularán las comisiones en ventas: 1: a cada item, 2: Al total de cada factura, 3: Al total de las ventas del vendedor, 4: Al total de las ventas de la empresa
        /// </summary>
        public static FuncionComi NivelDetalleFacturaVentaComisiones
        {
            get { return _NivelDetalleFacturaVentaComisiones; }
        }

        /// <summary>
        /// Ventas por ésta línea de inventario por vendedor (Parametrizar en ésta regla la línea de artículo)
        /// </summary>
        public static FuncionComi VrSubTotalVentaLineaVendedor
        {
            get { return _VrSubTotalVentaLineaVendedor; }
        }

        /// <summary>
        /// Ventas por éste Grupo de inventarios por vendedor (Parametrizar en ésta regla el Grupo de artículo)
        /// </summary>
        public static FuncionComi VrSubTotalVentaGrupoVendedor
        {
            get { return _VrSubTotalVentaGrupoVendedor; }
        }

        /// <summary>
        /// Ventas por ésta Marca por vendedor (Parametrizar en ésta regla la Marca de artículo)
        /// </summary>
        public static FuncionComi VrSubTotalVentaMarcaVendedor
        {
            get { return _VrSubTotalVentaMarcaVendedor; }
        }

        /// <summary>
        /// Ventas por éste Artículo por vendedor (Parametrizar en ésta regla el artículo)
        /// </summary>
        public static FuncionComi VrSubTotalVentaArticuloVendedor
        {
            get { return _VrSubTotalVentaArticuloVendedor; }
        }

        /// <summary>
        /// Ventas por el grupo de terceros al que pertenece el vendedor (Parametrizar Grupo vendedor en ésta regla)
        /// </summary>
        public static FuncionComi VrSubTotalVentaGrupoDelVendedor
        {
            get { return _VrSubTotalVentaGrupoDelVendedor; }
        }

        /// <summary>
        /// Abonos por el grupo de terceros al que pertenece el vendedor (Parametrizar Grupo vendedor en ésta regla)
        /// </summary>
        public static FuncionComi VrAbonoGrupoDelVendedor
        {
            get { return _VrAbonoGrupoDelVendedor; }
        }

        /// <summary>
        /// Ventas por Bodega por vendedor (Parametrizar en ésta regla la Bodega)
        /// </summary>
        public static FuncionComi VrSubTotalVentaBodegaVendedor
        {
            get { return _VrSubTotalVentaBodegaVendedor; }
        }

        /// <summary>
        /// Ventas por proveedor que hace un vendedor vendedor (Parametrizar en ésta regla con el proveedorID en las reglas de Artículos de la respectiva Regla)
        /// </summary>
        public static FuncionComi VrSubTotalVentaProveedorVendedor
        {
            get { return _VrSubTotalVentaProveedorVendedor; }
        }

        /// <summary>
        /// Grupo del tercero, puede ser del Vendedor o de un Cliente, devuelve un resultado texto
        /// </summary>
        public static FuncionComi GrupoTercero
        {
            get { return _GrupoTercero; }
        }

        /// <summary>
        /// Grupo del Vendedor con el que se realizó un recaudo en el mismo periodo de nómina a la que está definida ésta comsiión.
        /// </summary>
        public static FuncionComi GrupoVendedorRecado
        {
            get
            {
                return _GrupoVendedorRecado;
            }
        }

        /// <summary>
        /// Línea de inventario del Artículo o producto, devuelve un resultado texto
        /// </summary>
        public static FuncionComi LineaInventario
        {
            get { return _LineaInventario; }
        }

        /// <summary>
        /// Valor de descuento total de la factura respectiva.
        /// </summary>
        public static FuncionComi ValorDescuentoFactura
        {
            get { return _ValorDescuentoFactura; }
        }

        /// <summary>
        /// Valor de descuento total por proveedor, ésta fórmula requiere que se parametrice un proveedorID en la respectiva Regla.
        /// </summary>
        public static FuncionComi ValorDescuentoTotalPorProveedor
        {
            get { return _ValorDescuentoTotalPorProveedor; }
        }

        /// <summary>
        /// Porcentaje de descuento del item de la factura respectiva.
        /// </summary>
        public static FuncionComi PorcentajeDescuentoItemFactura
        {
            get { return _PorcentajeDescuentoItemFactura; }
        }

        /// <summary>
        /// Porcentaje utilidad promediada total por Proveedor, esta fórmula requiere que se ponga un proveedorID en la respectiva Regla
        /// </summary>
        public static FuncionComi PorcentajeUtilidadPorProveedor
        {
            get { return _PorcentajeUtilidadPorProveedor; }
        }

        /// <summary>
        /// Porcentaje descuento total por Proveedor, esta fórmula requiere que se ponga un proveedorID en la respectiva Regla
        /// </summary>
        public static FuncionComi PorcentajeDescuentoPorProveedor
        {
            get { return _PorcentajeDescuentoPorProveedor; }
        }

        /// <summary>
        /// Valor de descuento del item de la factura respectiva.
        /// </summary>
        public static FuncionComi ValorDescuentoItemFactura
        {
            get { return _ValorDescuentoItemFactura; }
        }


        /// <summary>
        /// Código del artículo
        /// </summary>
        public static FuncionComi ArticuloID
        {
            get { return _ArticuloID; }
        }

        /// <summary>
        /// Tipo de documento o código del mismo, con el que se realizó la venta
        /// </summary>
        public static FuncionComi Tipodoc
        {
            get { return _Tipodoc; }
        }

        /// <summary>
        /// Código de la bodega, con la que se realizó la venta
        /// </summary>
        public static FuncionComi BodegaID
        {
            get { return _BodegaID; }
        }

        /// <summary>
        /// Cantidad venta del artículo del detalle de la factura
        /// </summary>
        public static FuncionComi CantidadVentaItem
        {
            get { return _CantidadVentaItem; }
        }

        /// <summary>
        /// Identificador de Lista de precios usada en la factura de venta, esta lista de precios es a nivel general de la factura y no a nivel de detalle
        /// </summary>
        public static FuncionComi listprecioID
        {
            get { return _listprecioID; }
        }

        /// <summary>
        /// Identificador de Lista de precios relacionada  con la factura de venta que originó el recibo de caja, esta lista de precios es a nivel general de la factura y no a nivel de detalle
        /// </summary>
        public static FuncionComi listprecioRelaID
        {
            get { return _listprecioRelaID; }
        }

        /// <summary>
        /// Antiguedad del cliente
        /// </summary>
        public static FuncionComi AntiguedadCliente
        {
            get { return _AntiguedadCliente; }
        }

        /// <summary>
        /// Antiguedad del cliente relacionado con la factura de venta del recibo de caja
        /// </summary>
        public static FuncionComi AntiguedadClienteRela
        {
            get { return _AntiguedadClienteRela; }
        }

        /// <summary>
        /// Códigos de la(s) formas de pago que aplican en el recaudo
        /// </summary>
        public static FuncionComi CodigosFormasDePagoRecaudo
        {
            get { return _CodigosFormasDePagoRecaudo; }
        }

        /// <summary>
        /// Códigos de la(s) formas de pago que aplican en la venta
        /// </summary>
        public static FuncionComi CodigosFormasDePagoVenta
        {
            get { return _CodigosFormasDePagoVenta; }
        }

        /// <summary>
        /// Dias de mora o de vencida la factura de venta, solo aplica para las comisiones en Recaudos
        /// </summary>
        public static FuncionComi DiasMora
        {
            get { return _DiasMora; }
        }

        /// <summary>
        /// Dimensión Meta, seleccione un numero: 0:Vendedor o Cobrador, 1:Marca, 2:Grupo, 3:Artículo
        /// </summary>
        public static FuncionComi DimensionMeta
        {
            get { return _DimensionMeta; }
        }

        /// <summary>
        /// Clase Meta. Seleccione un número así: 0: VentasValores, 1: Recaudo, 2: VentasCantidad, 3:VentasPeso, 4:PedidosValores, 5:PedidosCantidad, 6:PedidosPeso, 7:EfectividadVisitas,	8:VentasUtilidad
        /// </summary>
        public static FuncionComi ClaseMeta
        {
            get { return _ClaseMeta; }
        }

        /// <summary>
        /// Descuento en recaudo
        /// </summary>
        public static FuncionComi DescuentoEnRecaudo
        {
            get { return _DescuentoEnRecaudo; }
        }

        /// <summary>
        /// Retención en recaudo 
        /// </summary>
        public static FuncionComi RetencionEnRecaudo
        {
            get { return _RetencionEnRecaudo; }
        }

        #endregion

        private static List<FuncionComi> _Coleccion;
        /// <summary>
        /// Colección de Funciones de Comisión
        /// </summary>
        public static List<FuncionComi> Coleccion { get {
            // The list is created on first access. This also covers the first access from the
            // static constructor's Add calls.
            if (_Coleccion == null)
            {
                _Coleccion = new List<FuncionComi>();
            }
            return _Coleccion;
        } }
        }
    }
