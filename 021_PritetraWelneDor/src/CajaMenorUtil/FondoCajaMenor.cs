/*
 * Builds one reimbursement accounting document from the expense items attached to a petty cash
 * fund, and lists those items as flat view rows. Reembolsar adds one debit line per item and one
 * payment line for their sum. It then flags the fund as reimbursed and hands the document to
 * DocSaveManager. Both methods work through the context owned by the unit of work given at
 * construction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ERP.DAL.Core;
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Constants;
using ERP.Sales;
using Microsoft.EntityFrameworkCore.ChangeTracking;

namespace Pritetra.WelneDor.CajaMenorUtil
{
    public class FondoCajaMenor
    {
        /// <summary>
        /// The fund whose items Reembolsar posts and whose reembolsado flag it sets.
        /// </summary>
        cajamenor cajamenor;
        /// <summary>
        /// This is the same instance as UoW.DC, so a document added here is saved by the
        /// DocSaveManager built on UoW.
        /// </summary>
        ERPContext DC;
        private readonly UnitOfWorkEF UoW;

        public FondoCajaMenor(UnitOfWorkEF UoW, cajamenor cajamenor)
        {
            this.UoW = UoW;
            this.DC = UoW.DC;
            this.cajamenor = cajamenor;
        }

        /// <summary>
        /// Returns true once the save completes, and any failure surfaces as an exception rather
        /// than false. fpagocontrap supplies the payment form code for the single itfpago line.
        /// </summary>
        public async System.Threading.Tasks.Task<bool> Reembolsar(tipodoc tipdoc, DateTime fechareembolso, fpago fpagocontrap)
        {
            var tipodoc = tipdoc;
            var documento = new documento();
            var cuenta = fpagocontrap.cuentaID;

            try
            {
                documento.tipodoc = tipodoc;
                documento.areadatosID = tipodoc.areadatosID;
                documento.observac = string.Format("Reembolso de caja menor a fecha {0}", fechareembolso.ToString("dd-MMM-yyyy"));
                documento.revisado = false;
                documento.anulado = false;
                documento.fecha = fechareembolso;
                // The number is the type's current consecutive left-padded to ten digits, for
                // example consec 42 gives 0000000042.
                documento.numero = tipodoc.consec.ToString().PadLeft(10, '0');
                documento.ccostoID = tipodoc.ccostoID;
                documento.terceroID1 = cajamenor.responsableID;

                
                DC.documento.Add(documento);

                decimal vrtotal = 0;

                // Items with a zero value are skipped, but negative values are still posted and
                // lower the total.
                foreach (var itcm in cajamenor.itcajamenores.ToList())
                {
                    if (itcm.valor!=0)
                    {
                        var concepto = itcm.concepto;

                        if (string.IsNullOrEmpty(concepto.cuentaID))
                        {
                            // Thrown inside the try, so the caller receives it as the inner
                            // exception of the generic creation error below.
                            throw new ApplicationException(string.Format("El concepto {0}-{1} no tiene un código contable definido", concepto.codigo, concepto.detalle));
                        }

                        var NatCuenta = concepto.cuenta.nat;


                        var itcontab = new itcontab();
                        itcontab.areadatosID = documento.areadatosID;
                        itcontab.terceroID = itcm.proveedorID;
                        itcontab.cuentaID = concepto.cuentaID;
                        itcontab.ccostoID = itcm.ccostoID;
                        itcontab.debito = itcm.valor;
                        itcontab.credito = 0;
                        itcontab.@base = itcm.vrbase;
                        itcontab.base2 = itcm.vrivanodesc;
                        itcontab.detalle = itcm.detalle;

                        //Cuadramos sumando positivo el total de los débitos para que sea igual al abono de la factura
                        vrtotal += itcm.valor;

                        documento.itcontabs.Add(itcontab);
                    }                  
                }

                documento.vrtotal = (decimal)vrtotal;

                var itfpago = new itfpago();
                itfpago.areadatosID = documento.areadatosID;
                itfpago.num = "0001";
                itfpago.fpagoID = fpagocontrap.codigo;
                // The payment line carries the whole debit sum so the document balances, for
                // example items of 30000 and 12500 give debits of 42500 and one itfpago of 42500.
                itfpago.vrfpago = (decimal)vrtotal;
                documento.itfpagos.Add(itfpago);
            }
            catch (Exception ex)
            {
                throw new ApplicationException("Error creando nuevo comprobante", ex);
            }

            // Set before saving, so if the save throws, the flag stays true on the in-memory
            // entity.
            cajamenor.reembolsado = true;

            try
            {
                DocSaveManager DSM = new DocSaveManager(this.UoW, documento);
                await DSM.SaveDocumentAsync(true, TipoConsecNuevoDoc.Todos);
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return true;
        }

        /// <summary>
        /// Returns the given item unchanged, or a blank one marked as new with id -1 when null is
        /// passed.
        /// </summary>
        public itcajamenor GetItcajamenor(itcajamenor itcajameno)
        {
            if (itcajameno == null)
            {
                itcajameno = new itcajamenor();
                itcajameno.id = -1; //nuevo 
            }

            return itcajameno;
        }


        /// <summary>
        /// Obtiene la lista de los ítems de la caja menor como un DTO resumido
        /// </summary>
        /// <param name="cajamenor"></param>
        /// <returns></returns>
        public List<itcajamenorView> ItcajamenorViewLista(cajamenor cajamenor)
        {
            // Every tracked itcajamenor in the context is detached, not only this fund's items, so
            // unsaved edits to any of them are dropped before the reload.
            foreach (var item in DC.ChangeTracker.Entries<itcajamenor>().ToList())
            {
                cajamenor.itcajamenores.Remove(item.Entity);
                item.State = Microsoft.EntityFrameworkCore.EntityState.Detached;
            }

            DC.Entry<cajamenor>(cajamenor)
                .Collection(t => t.itcajamenores)
                .Load();


            // concepto and tercero are dereferenced directly, so each item needs them reachable,
            // while a null ccosto just gives a null nomcosto.
            return cajamenor.itcajamenores.Select(itcj => new itcajamenorView
            {
                EntidadSubyacente = itcj,
                id = itcj.id,
                cajamenorID = itcj.cajamenorID,
                conceptoID = itcj.conceptoID,
                nomconcepto = itcj.conceptoID + " - " + itcj.concepto.detalle,
                ccostoID = itcj.ccostoID,
                nomcosto = itcj.ccosto != null ? (itcj.ccostoID + " - " + itcj.ccosto.nombre) : null,
                detalle = itcj.detalle,
                fecha = itcj.fecha,
                proveedorID = itcj.proveedorID,
                nomproveedor = itcj.proveedorID + " - " + itcj.tercero.nombrecompleto,
                numexterno = itcj.numexterno,
                valor = itcj.valor,
                vrbase = itcj.vrbase,
                vrivanodesc = itcj.vrivanodesc

            }).ToList();
        }
    }
}
