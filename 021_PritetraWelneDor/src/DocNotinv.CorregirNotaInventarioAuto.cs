/*
 * Finds article and warehouse pairs in Itarts whose quantity went down by more than that
 * warehouse's stock balance, and for those pairs resets approved lines to a presentation quantity
 * taken from their stored original quantity. Current quantities are compared with the original
 * values held by the Entity Framework change tracker on OC. Balances come from
 * InventoryUtility.GetSaldoCant up to a cutoff date. Any failure is rethrown inside a single
 * ApplicationException.
 */
using System;
using System.Linq.Expressions;
using System.Collections.Generic;
using System.Linq;

using ERP.Entities;
using ERP.DAL;
using ERP.Entities.Results;
using ERP.Constants;

using Fennetix.Common.Core;
using Fennetix.Common.Core.InterfazDelegate;
using Fennetix.Common.Core.Utility;
using Fennetix.Common.Core.Security;

using System.Data;
using Microsoft.Data.SqlClient;
using ERP.Core.Constants;
using ERP.Core.Interfaces;
using ERP.Core;
using ERP.Core.DatosIntegracion;
using ERP.Core.Errors;

using ERP.BusinessComponent;
using ERP.DAL.Core;
using Fennetix.Common.Core.Enums;

using Fennetix.Common.Core.Extensions;
using ERP.Entities.Results.SRI;

namespace Pritetra.WelneDor
{
	public partial class DocNotinv : DocumentBuilderItartBase
	{
        #region Funciones "Privadas"

        /// <summary>
        /// areadatosID is passed unchanged to GetBloquearExistencias and defaults to null.
        /// </summary>
        public void ValidarExistenciaNotaInventarioAutoYCorregir(string areadatosID = null)
        {
            try
            {
                // Both lists follow Itarts order and keep duplicates, so the article and warehouse
                // strings line up by position.
                string articulosIDs = string.Join(",", (from it in this.Itarts select it.articuloID).ToArray());
                string BodegasIDs = string.Join(",", (from it in this.Itarts select it.bodegaID).ToArray());

                #region Cambios Cantidad Reservada
                //4 Nos pide modificar la cantidad reservada cuando el usuario haga un cambio en la cantidad
                var fechaHastaSaldo = this.OC.GetDateTime().FechaUltimoDia();
                // ToList runs the call at once instead of deferring it.
                var disp = OC.GetBloquearExistencias(fechaHastaSaldo, articulosIDs, BodegasIDs, areadatosID, OC.CurrentTransactionStrEnterpriseID).ToList();

                // Lines are grouped by article and warehouse. Lines tracked as Added count as 0
                // original quantity. For example, original 10 and current 4 give a change of -6,
                // and a warehouse balance of 5 lets the group through because 5 < 6. Service
                // articles are filtered out, and a null cantidad throws on Value. The query is
                // deferred, so both balances are fetched for each group only when the loop below
                // reaches it.
                var disponibilidadProv = (from a in Itarts
                                          group a by new { art = a.articulo, bodegaID = a.bodegaID } into g
                                          select new { g, cantidad = g.Sum(it => it.cantidad.Value) }
                        ).Select(a => new { bud = a, CantidadOriginal = a.g.Sum(it => (decimal)((OC.Entry(it).State == Microsoft.EntityFrameworkCore.EntityState.Modified || OC.Entry(it).State == Microsoft.EntityFrameworkCore.EntityState.Unchanged) ? OC.Entry(it).OriginalValues["cantidad"] : 0m)) })
                                        .Select(a => new { bug = a, CantidadRealCompara = a.bud.cantidad - a.CantidadOriginal })
                                        .Select(a => new { buj = a, SaldoGeneral = InventoryUtility.GetSaldoCant(OC, a.bug.bud.g.Key.art.codigo, null, fechaHastaSaldo, null, true) })
                                        .Select(a => new { bum = a, SaldoPorBodega = InventoryUtility.GetSaldoCant(OC, a.buj.bug.bud.g.Key.art.codigo, a.buj.bug.bud.g.Key.bodegaID, fechaHastaSaldo, null, true) })
                                        .Where(a => a.bum.buj.CantidadRealCompara < 0 && a.SaldoPorBodega < Math.Abs(a.bum.buj.CantidadRealCompara) && a.bum.buj.bug.bud.g.Key.art.tipo != TiposArticulo.Servicio.Codigo)
                                        .Select(a => new { a.bum.buj.bug.bud.g.Key.art.codigo, detalle = a.bum.buj.bug.bud.g.Key.art.detalle, str1 = (string)null, dec1 = a.bum.buj.bug.bud.cantidad, dec2 = a.bum.buj.bug.bud.cantidad, dec3 = a.bum.buj.CantidadRealCompara, dec4 = a.bum.buj.bug.CantidadOriginal, a.bum.buj.bug.bud.g.Key.bodegaID, a.bum.SaldoGeneral, a.SaldoPorBodega });

                foreach (var sald in disponibilidadProv)
                {//Caso la diferencia es negativa
                    // Lines with the largest quantities are visited first.
                    var itartsTemp = Itarts
                        .Where(it =>
                            sald.codigo == it.articulo.codigo &&
                            sald.bodegaID == it.bodegaID)
                        .OrderByDescending(t => t.cantidad);

                    decimal tot = 0;
                    foreach (var iT in itartsTemp)
                    {
                        // tot adds each visited line's quantity as it stands after the call. With
                        // a balance of 5 and unchanged quantities 3, 2 and 1, the first two lines
                        // are visited and the 1 is skipped once tot reaches 5.
                        if (tot < sald.SaldoPorBodega)
                        {
                            if (iT.estadoproceso == (int)EstadoProceso.Aprobado)
                                SetCantidadPres(iT.cantidadoriginal.GetValueOrDefault() / iT.factorpres, iT, true);
                            tot += iT.cantidad.Value;
                        }
                    }
                }
                #endregion

            }
            catch (Exception ex)
            {
                // The caught exception is kept as the InnerException.
                throw new ApplicationException("Error validando existencias de inventario.", ex);
            }
        }

        #endregion Funciones "Privadas"

    }



}
