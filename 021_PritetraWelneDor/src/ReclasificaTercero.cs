/*
 * Replaces every foreign-key reference to one tercero with another across the tables that point to
 * tercero and cliente, then may retire the old tercero. Both methods take the relation list from
 * GetTableRelationsResults unless the caller passes one. They turn each relation into a
 * parameterised UPDATE and send them all as one batch through ExecuteSqlRaw, with the new ID as
 * {0} and the old ID as {1}. Reclasificar runs that batch inside a transaction scope, skips some
 * relations when the new tercero already has a row there, and can then delete the old tercero and
 * its dependent rows. ReclasificarFoxBrirotix logs failures to AAlogerror instead of stopping, and
 * only clears the old tercero's codigo.
 */
using ERP.Core.Utils;
using ERP.DAL.Repositories;
using System;
using System.Collections.Generic;
using System.Linq;
using ERP.Entities;
using ERP.DAL.Core;
using System.Data;
using System.Transactions;
using ERP.Entities.Results.SQL;
using Microsoft.EntityFrameworkCore;

namespace Pritetra.WelneDor
{
    /// <summary>
    /// Holds no state; each call works only through the UnitOfWorkEF it receives.
    /// </summary>
    public class ReclasificaTercero
    {
        /// <summary>
        /// Sustituye el contenido de las tablas dependientes al borrar un tercero, de manera que se reemplazan las referencias al tercero borrado por un tercero nuevo
        /// </summary>
        public static int Reclasificar(UnitOfWorkEF UoW, string terceroOldID, string terceroNuevoID, bool eliminaTerceroOld, List<InfoTableRelationsResult> rELAS = null)
        {
            // DC is the same context as UoW.DC and serves the LINQ existence checks below.
            ERPContext DC = UoW.DC;
            int r = 0;
            String sSql;

            try
            {
                // The update batch runs in a ReadCommitted scope; if anything throws before
                // ts.Complete, the scope is disposed uncompleted, so none of the UPDATEs is kept.
                using (TransactionScope ts = TransactionUtil.CrearTransactionScope(System.Transactions.IsolationLevel.ReadCommitted))
                {
                    sSql = string.Empty;
                    // A caller can pass rELAS to reuse one relation list over many calls;
                    // otherwise it is the union of the relations that reference dbo.tercero and
                    // dbo.cliente.
                    if (rELAS == null)
                        rELAS = ((IEnumerable<InfoTableRelationsResult>)UoW.DC.GetTableRelationsResults("tercero", "dbo")).Union((IEnumerable<InfoTableRelationsResult>)UoW.DC.GetTableRelationsResults("cliente", "dbo")).ToList();
                    foreach (InfoTableRelationsResult e in rELAS)
                    {
                        // The skips below apply when terceroNuevoID already has a row in that
                        // table, where moving the old one over would likely give the same key
                        // twice; the old rows are left as they are, and the delete step below
                        // removes or reassigns them.
                        if (e.FKTABLE_NAME == typeof(cliente).Name && e.FK_NAME == "FK_cliente_tercero")
                        {
                            if (DC.cliente.Where(cli => cli.id == terceroNuevoID).Any())
                                continue;
                        }
                        if (e.FKTABLE_NAME == typeof(empleado).Name && e.FK_NAME == "FK_empleado_tercero")
                        {
                            if (DC.empleado.Where(empl => empl.id == terceroNuevoID).Any())
                                continue;
                        }
                        if (e.FKTABLE_NAME == typeof(tergrupo).Name && e.FK_NAME == "FK_tergrupo_tercero")
                        {
                            if (DC.tergrupo.Where(tgrup => tgrup.terceroID == terceroNuevoID).Any())
                                continue;
                        }
                        if (e.FKTABLE_NAME == typeof(rutaentrega).Name && e.FK_NAME == "FK_rutaentrega_tercero")
                        {
                            if (DC.rutaentrega.Where(trut => trut.clienteID == terceroNuevoID).Any())
                                continue;
                        }
                        if (e.FKTABLE_NAME == typeof(tervend).Name && e.FK_NAME == "FK_tervend_tercero")
                        {
                            if (DC.tervend.Where(tvend => tvend.vendedorID == terceroNuevoID).Any())
                                continue;
                        }
                        if (e.FKTABLE_NAME == typeof(tervend).Name && e.FK_NAME == "FK_tervend_cliente")
                        {
                            if (DC.tervend.Where(tvend => tvend.clienteID == terceroNuevoID).Any())
                                continue;
                        }
                        if (e.FKTABLE_NAME == typeof(tercob).Name && e.FK_NAME == "FK_tercob_cliente")
                        {
                            if (DC.tercob.Where(tcob => tcob.clienteID == terceroNuevoID).Any())
                                continue;
                        }
                        if (e.FKTABLE_NAME == typeof(inforiesgodet).Name && e.FK_NAME == "FK_itinforiesgo_tercero")
                        {
                            if (DC.inforiesgodet.Where(triesgo => triesgo.terceroID == terceroNuevoID).Any())
                                continue;
                        }
                        if (e.FKTABLE_NAME == typeof(bodega).Name && e.FK_NAME == "FK_bodega_tercero")
                        {
                            if (DC.bodega.Where(tbod => tbod.responsa == terceroNuevoID).Any())
                                continue;
                        }
                        if (e.FKTABLE_NAME == typeof(codeudor).Name && e.FK_NAME == "FK_codeudor_tercero")
                        {
                            if (DC.codeudor.Where(tcodd => tcodd.deudorID == terceroNuevoID).Any())
                                continue;
                        }
                        if (e.FKTABLE_NAME == typeof(codeudor).Name && e.FK_NAME == "FK_codeudor_tercero1")
                        {
                            if (DC.codeudor.Where(tcodd => tcodd.codeudorID == terceroNuevoID).Any())
                                continue;
                        }
                        if (e.FKTABLE_NAME == typeof(provart).Name && e.FK_NAME == "FK_provart_tercero")
                        {
                            if (DC.provart.Where(pva => pva.proveedorID == terceroNuevoID).Any())
                                continue;
                        }

                        // The doubled braces come out of string.Format as literal {0} and {1},
                        // which ExecuteSqlRaw then binds as parameters; a relation on dbo.tervend,
                        // column clienteID, appends UPDATE dbo.tervend SET clienteID={0} WHERE
                        // clienteID={1}. Only table and column names from the relation metadata go
                        // into the text, never the IDs.
                        sSql += string.Format("UPDATE {0}.{1} SET {2}={{0}} WHERE {2}={{1}}\r\n", e.FKTABLE_OWNER, e.FKTABLE_NAME, e.FKCOLUMN_NAME);
                    }
                    // All statements go in one call with terceroNuevoID as {0} and terceroOldID as
                    // {1}; r takes the affected-row count that ExecuteSqlRaw reports, and that is
                    // what the method returns, so the deletions below are not counted.
                    r += UoW.DC.Database.ExecuteSqlRaw(sSql, terceroNuevoID, terceroOldID);

                    ts.Complete();
                }
            }
            catch (Exception ex)
            {
                // The original error is kept as InnerException, and the deletion step is not
                // reached when the update fails.
                throw new ApplicationException("Error reemplazando tercero en todas las tablas dependientes", ex);
            }

            // This runs after the scope has been completed and disposed, so these statements are
            // not part of that transaction.
            if (eliminaTerceroOld)
            {
                try
                {
                    // Dependent rows are removed first so the deletes of empleado, cliente and
                    // finally tercero are not blocked by rows that still reference the old ID.
                    int result = UoW.DC.Database.ExecuteSqlRaw("Delete from dbo.tergrupo where terceroID={0} ", terceroOldID);
                    result += UoW.DC.Database.ExecuteSqlRaw("Delete from dbo.tervend where clienteID={0} ", terceroOldID);
                    result += UoW.DC.Database.ExecuteSqlRaw("Delete from dbo.tercob where clienteID={0} ", terceroOldID);
                    result += UoW.DC.Database.ExecuteSqlRaw("Delete from dbo.rutaentrega where clienteID={0} ", terceroOldID);
                    result += UoW.DC.Database.ExecuteSqlRaw("Delete from dbo.inforiesgodet where terceroID={0} ", terceroOldID);
                    result += UoW.DC.Database.ExecuteSqlRaw("Delete from dbo.codeudor where deudorID={0} or codeudorID={0} ", terceroOldID);
                    result += UoW.DC.Database.ExecuteSqlRaw("Delete from dbo.provart where proveedorID={0} ", terceroOldID);
                    // bodega rows are not deleted; they are pointed at the new tercero instead.
                    result += UoW.DC.Database.ExecuteSqlRaw("Update dbo.bodega set responsa={0} where responsa={1} ", terceroNuevoID, terceroOldID);
                    result += UoW.DC.Database.ExecuteSqlRaw("Delete from dbo.empleado where id={0} ", terceroOldID);
                    result += UoW.DC.Database.ExecuteSqlRaw("Delete from dbo.cliente where id={0} ", terceroOldID);
                    // tercero goes last because the other tables refer to it.
                    result = UoW.DC.Database.ExecuteSqlRaw("Delete from dbo.tercero where id={0} ", terceroOldID);
                }
                catch (Exception ex)
                {
                    // The old ID is put in the message so a caller can tell which tercero was left
                    // behind after a successful reassignment.
                    throw new ApplicationException(string.Format("Error eliminando el tercero antiguo '{0}' tras finalizar operación de reclasificación", terceroOldID), ex);
                }
            }

            return r;

        }

        // Variante para los cambios de la parte de Fox: no detiene el proceso ante errores y, en lugar de borrar el tercero antiguo, deja su código a NULL para que no se cambien los NIT de los clientes repetidos.
        public static int ReclasificarFoxBrirotix(UnitOfWorkEF UoW, string terceroOldID, string terceroNuevoID, bool eliminaTerceroOld, List<InfoTableRelationsResult> rELAS = null)
        {
            // r stays 0 if the batch fails, because the += runs only after ExecuteSqlRaw returns.
            int r = 0;
            String sSql;

            try
            {
                // Unlike Reclasificar there is no transaction scope here, and only the rutaentrega
                // relation is skipped when the new tercero already has a row; every other relation
                // is updated.
                sSql = string.Empty;
                if (rELAS == null)
                    rELAS = ((IEnumerable<InfoTableRelationsResult>)UoW.DC.GetTableRelationsResults("tercero", "dbo")).Union((IEnumerable<InfoTableRelationsResult>)UoW.DC.GetTableRelationsResults("cliente", "dbo")).ToList();
                foreach (InfoTableRelationsResult e in rELAS)
                {
                    if (e.FKTABLE_NAME == typeof(rutaentrega).Name && e.FK_NAME == "FK_rutaentrega_tercero")
                    {
                        if (UoW.DC.rutaentrega.Where(trut => trut.clienteID == terceroNuevoID).Any())
                            continue;
                    }

                    sSql += string.Format("UPDATE {0}.{1} SET {2}={{0}} WHERE {2}={{1}}\r\n", e.FKTABLE_OWNER, e.FKTABLE_NAME, e.FKCOLUMN_NAME);

                }
                // Same binding as in Reclasificar: terceroNuevoID fills {0} and terceroOldID fills
                // {1} in every statement of the batch.
                r += UoW.DC.Database.ExecuteSqlRaw(sSql, terceroNuevoID, terceroOldID);
            }
            catch (Exception ex)
            {
                // A failed batch is written to dbo.AAlogerror with both IDs and the method carries
                // on; only a failure to write that log row reaches the caller.
                String msg = string.Format("Error reemplazando tercero '{0}' por el nuevo '{1}' en todas las tablas dependientes.", terceroOldID, terceroNuevoID);
                try
                {
                    int result = UoW.DC.Database.ExecuteSqlRaw("INSERT INTO dbo.AAlogerror(excepcion, terceroold, terceronuevoid)VALUES({0},{1},{2})", msg, terceroOldID, terceroNuevoID);
                }
                catch (Exception ex1)
                {
                    throw ex1;
                }
            }

            // This also runs when the update batch failed and was logged, since the catch above
            // does not return.
            if (eliminaTerceroOld)
            {
                try
                {
                    // The old tercero row and anything still pointing to it stay in place.
                    int result = UoW.DC.Database.ExecuteSqlRaw("Update dbo.tercero SET codigo=NULL WHERE id={0} ", terceroOldID);
                }
                catch (Exception ex)
                {
                    // Unlike the first log message, this one appends the exception text to the
                    // description.
                    String msg = string.Format("Error actualizando el campo tercero.codigo  del tercero antiguo '{0}' tras finalizar operación de reclasificación. " + ex.Message, terceroOldID);
                    try
                    {
                        int result = UoW.DC.Database.ExecuteSqlRaw("INSERT INTO dbo.AAlogerror(excepcion, terceroold, terceronuevoid)VALUES({0},{1},{2})", msg, terceroOldID, terceroNuevoID);
                    }
                    catch (Exception ex1)
                    {
                        throw ex1;
                    }
                }
            }

            return r;

        }
    }
}
