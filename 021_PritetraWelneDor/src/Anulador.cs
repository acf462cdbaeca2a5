/*
 * Counts and bulk-updates the annulled flag of `documento` rows within a date range, optionally
 * narrowed by type and by a range of document numbers. Each method builds its own unit of work
 * from the supplied delegate and disposes the data context and unit of work in `finally`, so
 * callers need not clean up. ContarDocs counts the rows that AnularVarios would change for the
 * same arguments.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using ERP.DAL.Core;
using ERP.DAL.Repositories;

namespace Pritetra.WelneDor
{
    public class Anulador
    {
        /// <summary>
        /// With `anular` true it counts documents not yet annulled; with false it counts annulled
        /// ones.
        /// </summary>
        public static int ContarDocs(Func<UnitOfWorkEF> delegateCreateUoW, DateTime fdesde, DateTime fhasta, string tipoDocID, string ConsecDesde, string ConsecHasta, bool anular)
        {
            UnitOfWorkEF uow = delegateCreateUoW();
            var dc = uow.DC;
            try
            {
                // The query is deferred, so each optional filter below is composed onto it and
                // only `Count()` runs it against the database.
                var resp = (from d in dc.documento
                            where d.fecha >= fdesde && d.fecha <= fhasta && d.anulado == (!anular)
                            select d);

                if (!string.IsNullOrEmpty(tipoDocID))
                    resp = (from d in resp
                            where d.tipo == tipoDocID
                            select d);

                if (!string.IsNullOrEmpty(ConsecDesde))
                {
                    // A non-numeric bound makes `Convert.ToDecimal` throw a `FormatException`,
                    // which the catch block rethrows.
                    decimal ConsecDesdeInt = Convert.ToDecimal(ConsecDesde);
                    resp = (from d in resp
                            where Convert.ToDecimal(d.numero) >= ConsecDesdeInt
                            select d);
                }
                if (!string.IsNullOrEmpty(ConsecHasta))
                {
                    decimal ConsecHastaInt = Convert.ToDecimal(ConsecHasta);
                    resp = (from d in resp
                            where Convert.ToDecimal(d.numero) <= ConsecHastaInt
                            select d);
                }

                return resp.Count();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // The context is disposed before the unit of work that supplied it.
                dc.Dispose();
                uow.Dispose();
            }
        }

        public static int AnularVarios(Func<UnitOfWorkEF> delegateCreateUoW, DateTime fdesde, DateTime fhasta, string tipoDocID, string ConsecDesde, string ConsecHasta, bool Anular = true)
        {
            UnitOfWorkEF uow = delegateCreateUoW();
            var dc = uow.DC;
            try
            {

                var parameters = new List<object>();
                // The `anulado <> {0}` condition skips rows already in the target state, so the
                // returned count covers only rows that actually change.
                var strSql = "UPDATE documento set anulado = {0} WHERE anulado <> {0} and fecha >= {1} and fecha <= {2}";
                parameters.Add(Anular);
                parameters.Add(fdesde);
                parameters.Add(fhasta);

                if (!string.IsNullOrEmpty(ConsecDesde))
                {
                    // The next placeholder index is the current parameter count: with
                    // `ConsecDesde` and `tipoDocID` given, the number bound becomes `{3}` and the
                    // type becomes `{4}`.
                    strSql = strSql + " and numero >= {" + parameters.Count + "}";
                    // The number bounds are bound as the given strings, not converted to decimals
                    // as in ContarDocs.
                    parameters.Add(ConsecDesde);
                }

                if (!string.IsNullOrEmpty(ConsecHasta))
                {
                    strSql = strSql + " and numero <= {" + parameters.Count + "}";
                    parameters.Add(ConsecHasta);
                }

                if (!string.IsNullOrEmpty(tipoDocID))
                {
                    strSql = strSql + " and tipo= {" + parameters.Count + "}";
                    parameters.Add(tipoDocID);
                }


                // Returns the number of rows the UPDATE affected.
                return dc.Database.ExecuteSqlRaw(strSql, parameters.ToArray());
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                dc.Dispose();
                uow.Dispose();
            }
            
        }




    }
}
