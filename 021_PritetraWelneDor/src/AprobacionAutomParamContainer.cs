/*
 * Resolves, once at construction, the distribution-center settings an automatic approval run
 * needs: mainly which document type an order or quotation converts into, and which one a
 * nonconformity return uses. The constructor loads LogisticsDistributionCenterSettings from the
 * unit of work and copies the flags that steer the choice. It then fills only the properties that
 * match the flow state passed in. A required setting that comes out null or empty raises an
 * ApplicationException, so an instance built for a handled state carries a non-empty document
 * type.
 */
using ERP.Constants;
using ERP.Core;
using ERP.DAL.Repositories;
using Microsoft.EntityFrameworkCore;
using System;

namespace Pritetra.WelneDor
{
    public partial class AprobacionAutomParamContainer
    {
        #region Propiedades
        /// <summary>
        /// Settings loaded once by the constructor; the conversion types, flags and return
        /// warehouse below are all read from this instance.
        /// </summary>
        public LogisticsDistributionCenterSettings ParametrosCEDI;
        public SalesOrderApprovalFlowSetting approvalFlowSett { get; set; }
        public string DatosEmpresaActualEmpresa { get; set; }
        public bool EstadoCotizacion { get; set; }
        public string TipdocSegmenta { get; set; }
        public string TipdocConversionPedidoAFacturaID { get; set; }
        public string TipdocConversionFacturaORemisionADevolucionID { get; set; }
        bool CEDICyrivik { get; set; }
        public string BodegaDevolucionID { get; set; }
        public bool GenerarRemisionParaDespachoPedidoDeVenta { get; set; }
        #endregion

        #region Constructores
        public AprobacionAutomParamContainer(UnitOfWorkEF UoW, string estadofldoc = null, bool estadoCotizacion = false, string tipdocConversionPedidoAFacturaID = null)
        {
            ParametrosCEDI = new LogisticsDistributionCenterSettings(UoW, null, false);
            // Name of the database the EF connection points at, taken from the underlying
            // DbConnection's Database property.
            DatosEmpresaActualEmpresa = UoW.DC.Database.GetDbConnection().Database;
            TipdocSegmenta = ParametrosCEDI.TipodocPredetSegmentaPedidos.Value;
            EstadoCotizacion = estadoCotizacion;

            CEDICyrivik = ParametrosCEDI.CEDICyrivik.Value;
            GenerarRemisionParaDespachoPedidoDeVenta = ParametrosCEDI.GenerarRemisionParaDespachoPedidoDeVenta.Value;

            // Only the two invoice-conversion states and the nonconformity return state set a
            // conversion type; for any other value, null included, both conversion IDs and
            // BodegaDevolucionID stay null.
            if (estadofldoc == EstadosFludoc.PedidoAFactura.Codigo || estadofldoc == EstadosFludoc.CotizacionAFactura.Codigo)
            {
                // Quotations keep the caller's document type and fall back to the
                // quotation-to-invoice default only when the argument is null or empty.
                if (estadoCotizacion)
                {
                    TipdocConversionPedidoAFacturaID = tipdocConversionPedidoAFacturaID;

                    if (string.IsNullOrEmpty(tipdocConversionPedidoAFacturaID))
                    {
                        TipdocConversionPedidoAFacturaID = ParametrosCEDI.Tipodocpredetcotizaafactura.Value;
                        if (string.IsNullOrEmpty(TipdocConversionPedidoAFacturaID))
                        {
                            throw new ApplicationException("No se ha definido un tipo de documento predeterminado para la conversión de cotización a factura. Configúrelo en Parametros de empresa, centro de distribución");
                        }
                    }
                }
                else
                {
                    // When orders are dispatched through a remission, the remission type from
                    // settings is used and any tipdocConversionPedidoAFacturaID argument is
                    // ignored, although the result lands in the same property.
                    if (GenerarRemisionParaDespachoPedidoDeVenta)
                    {
                        TipdocConversionPedidoAFacturaID = ParametrosCEDI.TipodocPedidoARemisionParaDespachoPedido.Value;
                        if (string.IsNullOrEmpty(TipdocConversionPedidoAFacturaID))
                        {
                            throw new ApplicationException("No se ha definido un tipo de documento predeterminado para la conversión de pedido a remision para despacho. Configúrelo en Parametros de empresa, centro de distribución");
                        }
                    }
                    else
                    {
                        // Same fallback as the quotation branch, but the default comes from the
                        // order-to-invoice setting.
                        TipdocConversionPedidoAFacturaID = tipdocConversionPedidoAFacturaID;
                        if (string.IsNullOrEmpty(tipdocConversionPedidoAFacturaID))
                        {
                            TipdocConversionPedidoAFacturaID = ParametrosCEDI.Tipodocpredetpediafactura.Value;
                            if (string.IsNullOrEmpty(TipdocConversionPedidoAFacturaID))
                            {
                                throw new ApplicationException("No se ha definido un tipo de documento predeterminado para la conversión de pedido a factura. Configúrelo en Parametros de empresa, centro de distribución");
                            }
                        }

                    }

                }
            }
            else if (estadofldoc == EstadosFludoc.DevueltoInconformidad.Codigo)
            {
                // A return from a remission needs both a document type and a return warehouse;
                // BodegaDevolucionID is filled only on this path.
                if (GenerarRemisionParaDespachoPedidoDeVenta)
                {
                    TipdocConversionFacturaORemisionADevolucionID = ParametrosCEDI.TipodocpredetRemisionDespachoADevolucionDR.Value;
                    if (string.IsNullOrEmpty(TipdocConversionFacturaORemisionADevolucionID))
                    {
                        throw new ApplicationException("No se ha definido un tipo de documento predeterminado para la conversión de [remision para despacho] a devolución. Configúrelo en Parametros de empresa, centro de distribución");
                    }
                    BodegaDevolucionID = ParametrosCEDI.BodegaDevolucionesVentaCEDI.Value;
                    if (string.IsNullOrEmpty(BodegaDevolucionID))
                    {
                        throw new ApplicationException("No se ha establecido la bodega predeterminada para devoluciones.  Configúrelo en Parametros de empresa, centro de distribución");
                    }
                }
                else
                {
                    // Without remission dispatch only the invoice-to-return document type is
                    // required, and BodegaDevolucionID stays null.
                    TipdocConversionFacturaORemisionADevolucionID = ParametrosCEDI.TipodocpredetlegalizaDV.Value;
                    if (string.IsNullOrEmpty(TipdocConversionFacturaORemisionADevolucionID))
                    {
                        throw new ApplicationException("No se ha definido un tipo de documento predeterminado para la conversión de factura a devolución. Configúrelo en Parametros de empresa, centro de distribución");
                    }

                }

            }
        }
        #endregion

    }
}
