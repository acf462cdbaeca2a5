/*
 * Turns the payroll items of one document into accounting lines and saves them. Imputar loads the
 * document and its non-zero items, and for two document subtypes it first merges repeated items.
 * It then calls ImputarEmpleadoDV_DD_SS and ImputarEmpleadoOtrosConceptos, which append to one
 * shared list; the first must run first because it fills TercerosDTO, which the second reads. For
 * the liquidated-benefit classes, ImputarEmpleadoDV_DD_SS calls ProcesoConcepto and AgregarIt to
 * split each amount across consolidated, provision, adjustment and payable accounts, and it adds
 * each contract's net salary payable. The list then goes through FuncionesComunes.SumasIguales
 * into the unit of work and is saved, and thread-static members carry the per-call state from
 * Imputar to the helpers, so a whole run must stay on one thread.
 */
using Fennetix.Common.Core;
using Fennetix.Common.Data.Core;
using ERP.Constants;
using ERP.Entities;
using ERP.DAL.Core;
using ERP.Core.Utils;
using ERP.Core;
using ERP.Entities.Results.Payroll;
using ERP.Entities.Results;
using ERP.DAL.Repositories;
using ERP.DAL.Core.EntityFramework;
using Microsoft.EntityFrameworkCore;
using Fennetix.Common.Serialization;

using System;
using System.Collections.Generic;
using System.Linq;

namespace Pritetra.WelneDor
{
    /// <summary>
    /// All members are static, and the run's state lives in the thread-static members, so Imputar
    /// and the helpers it calls only see each other's values when they run on the same thread.
    /// </summary>
    public class ImpuNomina
    {
        public static string[] subtipodocs { get; set; } = new string[]{
            SubTiposNomina.LiquidacionFinal.Codigo, SubTiposNomina.LiquidacionPrimas.Codigo,
            SubTiposNomina.LiquidacionVacaciones.Codigo, SubTiposNomina.ConsolidarPrestaciones.Codigo };

        /// <summary>
        /// The same six classes that Imputar lists in its local array, joined with commas and no
        /// spaces.
        /// </summary>
        public static string clasesconceptosLiqEspeciales { get; set; } = $"{ClaseConceptoNomina.CesantiasLiquidadas.Codigo},{ClaseConceptoNomina.InteresesCesantiasLiquidados.Codigo},{ClaseConceptoNomina.PrimaLiquidada.Codigo},{ClaseConceptoNomina.VacacionesLiquidadas.Codigo},{ClaseConceptoNomina.VacacionesLiquidadasFactorPrestacional.Codigo},{ClaseConceptoNomina.VacacionesLiquidadasPagadasEnDinero.Codigo}";

        /// <summary>
        /// Holds the codes of the concepts whose class is one of the six liquidated-benefit
        /// classes. The net-pay sum reads it to keep those lines out of the salary payable total.
        /// It has no initializer, so on a given thread it stays null until Imputar has run there.
        /// </summary>
        [ThreadStatic]
        public static string[] conceptosLiquidacionesEspecialesNominaList;
        /// <summary>
        /// Set by Imputar to one configuration whose concept class is VacacionesCausadas, or to
        /// null when there is none.
        /// </summary>
        [field: ThreadStatic]
        public static ctasconceptonomi ctvac { get; set; }
        /// <summary>
        /// Filled by ImputarEmpleadoDV_DD_SS and then read by ImputarEmpleadoOtrosConceptos for the
        /// same items.
        /// </summary>
        [field: ThreadStatic]
        public static List<tercero> TercerosDTO { get; set; }

        //Este delegado devuelve la cuenta de vacaciones por pagar o la de ajustes (de acuerdo a igualdad entre valor liquidado y consolidado)
        public static Func<decimal, decimal, string, string, string> ctaVacaLiquiDelegate = new Func<decimal, decimal, string, string, string>(CambiarCuentaVacaciones);
        /// <summary>
        /// Example: ValorLiquidado 1,000,000 against ValorConsolidado 400,000 returns cuenta2. With
        /// 400,000 against 400,000 it returns cuenta1, because a tie is not greater.
        /// ProcesoConcepto passes the line's current account as cuenta1 and the vacation payable
        /// account as cuenta2.
        /// </summary>
        private static string CambiarCuentaVacaciones(decimal ValorLiquidado, decimal ValorConsolidado, string cuenta1, string cuenta2)
        {
            //Si el valor consolidado es mayor el valor del movimiento, es ajuste
            if (ValorLiquidado > ValorConsolidado)
                return cuenta2;
            else
                return cuenta1;
        }


        /// <summary>
        /// Always returns true and signals every failure as an exception. Lookup errors are thrown
        /// directly, errors while building lines reach the caller unwrapped, and errors while
        /// saving are wrapped in ApplicationException.
        /// </summary>
        public static bool Imputar(int documentoID, Func<UnitOfWorkEF> delegateCreateUoW, UnitOfWorkEF UoWex = null)
        {
            // A unit of work passed in by the caller is reused and left open. Otherwise one is
            // created here and disposed only after a successful save.
            var UoW = UoWex ?? delegateCreateUoW();
            var ctx = UoW.DC;


            // These six classes decide which concept codes go into
            // conceptosLiquidacionesEspecialesNominaList.
            var clasesconceptosLiquidacionesEspecialesNomina = new string[]{
                ERP.Constants.ClaseConceptoNomina.CesantiasLiquidadas.Codigo, 
                ERP.Constants.ClaseConceptoNomina.InteresesCesantiasLiquidados.Codigo,
                ERP.Constants.ClaseConceptoNomina.PrimaLiquidada.Codigo,
                ERP.Constants.ClaseConceptoNomina.VacacionesLiquidadas.Codigo,
                ERP.Constants.ClaseConceptoNomina.VacacionesLiquidadasFactorPrestacional.Codigo,
                ERP.Constants.ClaseConceptoNomina.VacacionesLiquidadasPagadasEnDinero.Codigo
            };


            // These static fields are rewritten on every call and then read by the helper methods.
            // Each thread keeps its own copy, so concurrent calls in the same process do not share them.
            conceptosLiquidacionesEspecialesNominaList = UoW.DC.conceptonomina
            .Where(r => clasesconceptosLiquidacionesEspecialesNomina.Contains(r.clase)).Select(r => r.codigo).ToArray();

            // No OrderBy is applied, so when several configurations match, which one is returned
            // is not defined.
            ctvac = ctx.ctasconceptonomi.Where(r => r.conceptonomina.clase == ClaseConceptoNomina.VacacionesCausadas.Codigo).FirstOrDefault(); //Buscar la cuenta de vacaciones causadas

            // Projects the document together with its type. FirstOrDefault returns null for an
            // unknown ID, and the check below turns that into an exception.
            var doc = ctx.documento.Include(t => t.tipodoc).Where(d => d.id == documentoID)
                .Select(d => new DocumentNominaInfoResult
                {
                    tipo = d.tipo,
                    numero = d.numero,
                    observac = d.observac,
                    documentID = d.id,
                    periodonomi = d.periodonomi,
                    clasedoc = d.tipodoc.clasedoc,
                    anulado = d.anulado,
                    subtipodoc = d.tipodoc.subtipodoc,
                    fecha = d.fecha,
                    Tipodoc = d.tipodoc
                }).FirstOrDefault();

            if (doc == null)
            {
                throw new ApplicationException("No se encontró el documento");
            }

            // Zero-valued items are filtered out in the query, so they never produce lines.
            // Ordering by contract keeps each contract's items together.
            List<itnomi> arc = ctx.itnomi.Include(t => t.contrato.nomina).Include(t => t.conceptonomina.ctasconceptonomis)
                .Include(t => t.conceptonov)
                .Where(it => it.documentID == doc.documentID && it.valor != 0).OrderBy(it => it.contratoID).ToList();

            // doc cannot be null at this point, so the test that matters is arc being empty. That
            // case reuses the not-found message, so a document whose items are all zero is
            // reported as missing. From here on arc holds at least one item.
            if (doc == null || (arc != null && arc.Count() == 0))
            {
                throw new ApplicationException("No se encontró el documento");
            }

            var cc = ERP.Constants.ClasesComprobante.Coleccion[doc.clasedoc].Enumeracion;

            var itc = new List<itcontab>();

            // Filled only for the two NominaIndividualEActualizacion subtypes; every other subtype
            // posts straight from arc.
            List<itnomi> itnomisDoc = new List<itnomi>();

            // A consolidation document gets no merge step; the SQL below runs, and its lines are
            // later built from arc as loaded.
            if (doc.subtipodoc == SubTiposNomina.ConsolidarPrestaciones.Codigo)
            {
                foreach (var c in ctx.conceptonomina.Where(cn => cn.clase == ClaseConceptoNomina.VacacionesLiquidadas.Codigo).ToList())
                {
                    // The {{0}} in the interpolated string becomes a literal {0}, which
                    // ExecuteSqlRaw binds to c.codigo as a parameter. The WHERE clause has no
                    // condition on this document, so it touches matching lines of every document
                    // whose type has subtype 'CP'. Because only rows with a null ref3 are updated,
                    // a row filled with a non-null code is left alone by later passes of the loop.
                    var print = ctx.Database.ExecuteSqlRaw($@"update dbo.itcontab set ref3 ={{0}}
                        from dbo.itcontab ic 
                        inner join dbo.documento d on ic.documentID = d.id
                        inner join dbo.tipodoc td on d.tipo = td.codigo
                        where td.subtipodoc = 'CP'
                        AND LEFT(cuentaID,2)='25' AND ref3 is null and detalle like '%vacaciones%'", c.codigo);
                }
            }
            else
            {
                if (doc.subtipodoc == SubTiposNomina.NominaIndividualEActualizacionR.Codigo)
                {
                    itnomisDoc.AddRange(arc);

                    //En imputar nomina, se va a calcular sumas iguales en varios pasos, empezando por consolidar en un solo movimiento
                    // los registros repetidos de cada contrato
                    var valoresOriginales = itnomisDoc.ToDictionary(t => t, t => t.valor);
                    // The sums use the values in valoresOriginales, the snapshot taken just above,
                    // so a value already summed earlier in this loop is not added again. Only
                    // positive items are rewritten; negative ones keep their own valor and are
                    // still posted.
                    foreach (var it in (from t in itnomisDoc
                                         where t.valor > 0
                                         orderby t.contratoID, t.conceptoID, t.itnomipadreID
                                         select t).ToList())
                    {
                        //ESTO SE HIZO PORQUE OTRAS PETICIONES A LA BASE DE DATOS HABIAN MODIFICADO ESTE ITEM DE DATA
                        ctx.Entry(it).State = EntityState.Unchanged;
                        // When it has no parent, the sum covers every item with the same contract
                        // and concept; when it has one, only items sharing that parent. Example: a
                        // parentless item of 100 whose contract and concept also hold items of 50
                        // and -30 becomes 120.
                        var totCuota = (from t in itnomisDoc
                                        where t.contratoID == it.contratoID 
                                        && t.conceptoID == it.conceptoID 
                                        && (it.itnomipadreID ==null || t.itnomipadreID == it.itnomipadreID)
                                        select valoresOriginales[t]).Sum();
                        it.valor = totCuota;
                    }

                    // Items marked with nota "Delete" are dropped, and so are items whose valor is
                    // now 0. For example, a positive 50 in a group that also holds -50 becomes 0
                    // and is removed.
                    itnomisDoc.RemoveAll(t => t.nota == "Delete" || t.valor == 0);

                    if (itnomisDoc.Count() == 0)
                    {
                        throw new System.ApplicationException($" {doc.tipo}-{doc.numero}, " +
                                                                                $"Éste comprobante no tiene registros con valor para contabilizar");

                    }

                }

                if (doc.subtipodoc == SubTiposNomina.NominaIndividualEActualizacionE.Codigo)
                {
                    itnomisDoc.AddRange(arc);

                    //En imputar nomina, se va a calcular sumas iguales en varios pasos, empezando por consolidar en un solo movimiento
                    // los registros repetidos de cada contrato
                    var valoresOriginales = itnomisDoc.ToDictionary(t => t, t => t.valor);
                    // Same merge as for subtype R, except that every item is rewritten, negatives
                    // included, and nothing is removed afterwards.
                    foreach (var it in (from t in itnomisDoc
                                        orderby t.contratoID, t.conceptoID, t.itnomipadreID
                                        select t).ToList())
                    {
                        //ESTO SE HIZO PORQUE OTRAS PETICIONES A LA BASE DE DATOS HABIAN MODIFICADO ESTE ITEM DE DATA
                        ctx.Entry(it).State = EntityState.Unchanged;
                        var totCuota = (from t in itnomisDoc
                                        where t.contratoID == it.contratoID
                                        && t.conceptoID == it.conceptoID
                                        && (it.itnomipadreID == null || t.itnomipadreID == it.itnomipadreID)
                                        select valoresOriginales[t]).Sum();
                        it.valor = totCuota;
                    }

                    if (itnomisDoc.Count() == 0)
                    {
                        throw new System.ApplicationException($" {doc.tipo}-{doc.numero}, " +
                                                                                $"Éste comprobante no tiene registros con valor para contabilizar");

                    }
                }
            }

            if (arc.Count() > 0)
            {
                if (doc.subtipodoc == SubTiposNomina.NominaIndividualEActualizacionR.Codigo 
                    || doc.subtipodoc == SubTiposNomina.NominaIndividualEActualizacionE.Codigo)
                {
                    // ImputarEmpleadoDV_DD_SS must run first, because it fills TercerosDTO. Its
                    // net-pay totals also see only the lines in itc at that moment, so the pairs
                    // added by the second call stay out of them.
                    ImputarEmpleadoDV_DD_SS(UoW, doc, itnomisDoc, itc);
                    ImputarEmpleadoOtrosConceptos(UoW, doc, itnomisDoc, itc);
                }
                else
                {
                    ImputarEmpleadoDV_DD_SS(UoW, doc, arc, itc);
                    ImputarEmpleadoOtrosConceptos(UoW, doc, arc, itc);
                }

                // Only the list returned by SumasIguales is stored. The lines in itc reach the
                // database only through it.
                var suma = FuncionesComunes.SumasIguales(itc, 2, 2);

                foreach (var reg in suma)
                {
                    // Every stored line is flagged auto, whatever SumasIguales returned.
                    reg.auto = true;

                    reg.debito = reg.debito;
                    reg.credito = reg.credito;

                    UoW.ItContabRepo.Add(reg);
                }

                // Only the persistence steps are inside the try. An error here is wrapped with the
                // account-setup message, and the inner exception keeps the original error.
                try
                {
                    // These contabUtil calls work on ctx directly. EliminarImputacionAuto runs
                    // before BulkSaveChanges, so whatever it does to the document's lines happens
                    // before the new repository lines are written. CalcularSumasIguales runs after
                    // the save.
                    contabUtil.MarcarDocComoImputado(ctx, doc.documentID, false);

                    contabUtil.EliminarImputacionAuto(ctx, doc.documentID);
                    UoW.BulkSaveChanges(false);

                    //Calcular sumas iguales en los documentos contables resultantes
                    contabUtil.CalcularSumasIguales(ctx, doc.documentID);

                    //Probablemente ya se habia generado el documento con anterioridad
                    //Como se usa el context simple en estos casos en relación a documento e itcontab
                    //Puede que alguna propiedad como timp se haya quedado obsoleta
                    //por lo que se recargan los datos en este ambiente
                    var doco = ctx.documento.Local.SingleOrDefault(t => t.id == doc.documentID);
                    if (doco != null)
                    {
                        ctx.Entry(doco).Reload();
                    }

                    // Disposal is skipped when the caller passed UoWex, because the caller still
                    // owns that context.
                    if (UoWex == null)
                    {
                        ctx.Dispose();
                        UoW.Dispose();
                    }

                    return true;
                }
                catch (Exception ex)
                {
                    throw new ApplicationException("Error grabando contabilización de nómina. Vaya los conceptos de nómina y revise que estén alimentadas las cuentas de contabilización de cada concepto que aplica en éste comprobante y las cuentas de Ajustes de los conceptos de prestaciones sociales como por ejemplo Vacaciones disfrutadas", ex);
                }
            }
            else
            {
                return true;
            }
        }
        /// <summary>
        /// Builds the lines for earnings, deductions and social security contract by contract and
        /// appends them to itcontabList. It then adds, per contract, the net salary payable and one
        /// offsetting por pagar line for each liquidated vacaciones, prima, cesantías and intereses
        /// item. The provision, adjustment and payable accounts and the balances passed to
        /// ProcesoConcepto come from the GetNomiResuLiquidaNomina rows of each contract.
        /// </summary>
        public static void ImputarEmpleadoDV_DD_SS(UnitOfWorkEF UoW, DocumentNominaInfoResult doc, List<itnomi> itnomisDoc, List<itcontab> itcontabList)
        {
            var ctx = UoW.DC;
            var _Settings = new PayRollSettings(UoW, null, false);

            //Se saca un listado de contratos con los conceptos de nomina de cada uno
            var allContratos = itnomisDoc.GroupBy(contrat => contrat.contrato).Select(itnomis => new { itnomis, itnomis.Key }).Select(a => new { contrato = a.Key, a.itnomis }).ToList();

            // Shared by all items, but every path that uses it sets it first, because each item in
            // itcx has one of the three handled types.
            string naturaleza = null;

            // Holds every tercero the items name as contract holder, concept tercero or fund
            // tercero. The name lookups in this method and in ImputarEmpleadoOtrosConceptos use
            // First on this list, so an ID missing from it throws.
            TercerosDTO = ctx.tercero.Where(t => itnomisDoc.Select(t2 => t2.contrato.terceroID).Contains(t.id) 
                                            || itnomisDoc.Select(t3 => t3.conceptonomina.terceroID).Contains(t.id) 
                                            || itnomisDoc.Select(t4 => t4.tercerofondoID).Contains(t.id)
                                        ).ToList();

            var mesesPromedioPrimas = _Settings.MesesParaPromediarLiquidacionesPrimas.Value;

            //Si el subtipo de documento es para consolidar Prestaciones
            var esConsolidacion = doc.subtipodoc == SubTiposNomina.ConsolidarPrestaciones.Codigo ? true : false;

            // The procedure runs when any item is liquidated vacaciones, vacaciones paid in cash
            // or prima, or when the document is a final liquidation or a consolidation. Liquidated
            // cesantías in any other subtype do not trigger it on their own.
            if (itnomisDoc.Select(t => t.conceptonomina.clase).Contains(ClaseConceptoNomina.VacacionesLiquidadas.Codigo) ||
                itnomisDoc.Select(t => t.conceptonomina.clase).Contains(ClaseConceptoNomina.VacacionesLiquidadasPagadasEnDinero.Codigo) ||
                itnomisDoc.Select(t => t.conceptonomina.clase).Contains(ClaseConceptoNomina.PrimaLiquidada.Codigo) ||
                doc.subtipodoc == SubTiposNomina.LiquidacionFinal.Codigo ||
                doc.subtipodoc == SubTiposNomina.ConsolidarPrestaciones.Codigo)
            {

                // Arguments in order: document, payroll period, the consolidation flag, the
                // enterprise ID of the current transaction, and false.
                ctx.Database.ExecuteSqlRaw("EXEC dbo.spNomiAjustesFinales {0},{1},{2},{3},{4} ", doc.documentID, doc.periodonomi.id, esConsolidacion, UoW.DC.CurrentTransactionStrEnterpriseID, false); 
            }


            // Read in every case, even when the procedure above did not run. Later lookups use
            // SingleOrDefault per contract, so a contract with more than one row throws.
            var infoajustefinal = ctx.GetNomiResuLiquidaNomina().ToList(); //hacer pedimento de la base de datos

            // These accounts are declared outside the contract loop. A value set for one contract
            // is therefore still there for a later contract that has no item of that class.
            string terceroTitle = null;
            string ctaVacaciones = null;
            string ctaPrima = null;
            string ctaCesantias = null;
            string ctaIntereses = null;

            foreach (var contratIT in allContratos)
            {
                var empleadoID = contratIT.contrato.terceroID.ToString();

                var contrato = contratIT.contrato;
                var itVD = new List<itnomi>();

                var areadatosID = contratIT.contrato.areadatosID;

                // Only earnings, deductions and social security are handled here; every other type
                // is left to ImputarEmpleadoOtrosConceptos.
                var itcx = contratIT.itnomis.Where(it => it.conceptonomina.tipo == TiposConceptoNomina.Devengado.Codigo
                                                        || it.conceptonomina.tipo == TiposConceptoNomina.Deducido.Codigo
                                                        || it.conceptonomina.tipo == TiposConceptoNomina.SeguridadSocial.Codigo
                                                        ).ToList();

                // When a contract has several VacacionesLiquidadas items, the last one seen is
                // kept.
                itnomi itVL = null; //El registro que indica la liquidacion de las vacaciones

                foreach (var itemx in itcx.Where(t => t.contratoID == contratIT.contrato.id))
                {
                    //Si es VL, puede no tener el valor por pagar en la estructura de salario nomina
                    //Como la diferencia pasa a ajustes finales o por pagar, no se hace la posteior imputación
                    //y solo es necesaria sustraer este concepto de la imputación de salario por pagar
                    if (itemx.conceptonomina.clase == ClaseConceptoNomina.VacacionesLiquidadas.Codigo)
                    {
                        itVL = itemx;
                    }

                    if (itemx.conceptonomina.clase == ClaseConceptoNomina.VacacionesLiquidadasPagadasEnDinero.Codigo)
                    {
                        itVD.Add(itemx);
                    }
                }

                // When a VL item is present, VacacionesLiquidadasPagadasEnDinero items are not
                // posted on their own; ProcesoConcepto adds their sum to the VL amount through
                // itVD instead. When there is no VL item, they stay in itcx and are posted under
                // their own class.
                if (itVL != null)
                {//Si hay un registro VL, se sustraen los conceptos que no aplican
                    //para calcular el neto a pagar
                    foreach (var itemx in itVD)
                    {
                        itcx.Remove(itemx);
                    }
                }

                // The employee's name is used in details and is replaced by each line's payee name
                // further down.
                terceroTitle = (from ter in TercerosDTO
                                where ter.id == empleadoID
                                select ter.nombrecompleto).First();

                foreach (var it in itcx) //Procesar concepto por concepto
                {
                    // For loans and payroll advances tied to a related document, the data area
                    // switches to that document's. The variable is not reset, so later items of
                    // the same contract keep that area.
                    if (it.conceptonomina.clase == ERP.Constants.ClaseConceptoNomina.Prestamos.Codigo || it.conceptonomina.clase == ERP.Constants.ClaseConceptoNomina.PagoDeAnticipoDeNominaAlTrabajador.Codigo)
                    {
                        if (it.docrelaID.HasValue)
                        {
                            areadatosID = it.docrela.areadatosID;
                        }
                    }

                    var ConceptoNom = it.conceptonomina;

                    // Loads the account configurations only when the Include in Imputar did not
                    // already bring them.
                    if (!ctx.Entry(ConceptoNom).Collection(t => t.ctasconceptonomis).IsLoaded)
                    {
                        ctx.Entry(ConceptoNom).Collection(t => t.ctasconceptonomis).Load();
                    }

                    var areacostoIDNomina = contratIT.contrato.nomina.areacostoID;
                    // Takes the first configuration, in collection order, whose cost area matches
                    // the payroll's or is empty and which is not an adjustment account. No
                    // ordering is applied, so when an area-specific and a generic configuration
                    // both match, whichever comes first wins.
                    var grpctas = ConceptoNom.ctasconceptonomis.Where(ctaconcept =>
                    {
                        if (
                                ctaconcept.areacostoID == areacostoIDNomina || ctaconcept.areacostoID == null
                                )
                            if ((bool?)ctaconcept.ajuste == false || ctaconcept.ajuste == null)
                                return true;
                            else
                                return false;
                        else
                            return false;

                    }
                    ).Select(ctaconcept =>
                    {
                        return new { ctaconcept.ctadebitoID, ctaconcept.ctacreditoID };
                    }).FirstOrDefault();

                    // A LicenciaSuspensionOComisionNoRemunerada concept with no configuration is
                    // skipped silently; any other class stops the whole posting.
                    if (grpctas == null)
                    {
                        if (it.conceptonomina.clase != ERP.Constants.ClaseConceptoNomina.LicenciaSuspensionOComisionNoRemunerada.Codigo)
                        {
                            throw new Exception($"No hay una cuenta válida para contabilizar el concepto {it.conceptonomina.nombre}, área de costos {contratIT.contrato.nomina.areacostoID}, contrato {contratIT.contrato.id}");
                        }
                    }
                    else
                    {
                        //CUENTAS ESPECIALES
                        if (doc.Tipodoc.subtipodoc == SubTiposNomina.ConsolidarPrestaciones.Codigo)
                        {
                            // Records, per benefit class, the account that the por pagar lines
                            // after this loop use instead of the salary payable account. A
                            // consolidation document takes the debit account and any other
                            // document the credit account. The last item processed of each class
                            // wins.
                            if (it.conceptonomina.clase == ERP.Constants.ClaseConceptoNomina.VacacionesLiquidadas.Codigo)
                            {
                                ctaVacaciones = grpctas.ctadebitoID;
                            }
                            else if (it.conceptonomina.clase == ERP.Constants.ClaseConceptoNomina.VacacionesLiquidadasFactorPrestacional.Codigo)
                            {
                                ctaVacaciones = grpctas.ctadebitoID;
                            }
                            else if (it.conceptonomina.clase == ERP.Constants.ClaseConceptoNomina.VacacionesLiquidadasPagadasEnDinero.Codigo)
                            {
                                ctaVacaciones = grpctas.ctadebitoID;
                            }
                            else if (it.conceptonomina.clase == ERP.Constants.ClaseConceptoNomina.PrimaLiquidada.Codigo)
                            {
                                ctaPrima = grpctas.ctadebitoID;
                            }
                            else if (it.conceptonomina.clase == ERP.Constants.ClaseConceptoNomina.CesantiasLiquidadas.Codigo)
                            {
                                ctaCesantias = grpctas.ctadebitoID;
                            }
                            else if (it.conceptonomina.clase == ERP.Constants.ClaseConceptoNomina.InteresesCesantiasLiquidados.Codigo)
                            {
                                ctaIntereses = grpctas.ctadebitoID;
                            }
                        }
                        else
                        {
                            if (it.conceptonomina.clase == ERP.Constants.ClaseConceptoNomina.VacacionesLiquidadas.Codigo)
                            {
                                ctaVacaciones = grpctas.ctacreditoID;
                            }
                            else if (it.conceptonomina.clase == ERP.Constants.ClaseConceptoNomina.VacacionesLiquidadasFactorPrestacional.Codigo)
                            {
                                ctaVacaciones = grpctas.ctacreditoID;
                            }
                            else if (it.conceptonomina.clase == ERP.Constants.ClaseConceptoNomina.VacacionesLiquidadasPagadasEnDinero.Codigo)
                            {
                                ctaVacaciones = grpctas.ctacreditoID;
                            }
                            else if (it.conceptonomina.clase == ERP.Constants.ClaseConceptoNomina.PrimaLiquidada.Codigo)
                            {
                                ctaPrima = grpctas.ctacreditoID;
                            }
                            else if (it.conceptonomina.clase == ERP.Constants.ClaseConceptoNomina.CesantiasLiquidadas.Codigo)
                            {
                                ctaCesantias = grpctas.ctacreditoID;
                            }
                            else if (it.conceptonomina.clase == ERP.Constants.ClaseConceptoNomina.InteresesCesantiasLiquidados.Codigo)
                            {
                                ctaIntereses = grpctas.ctacreditoID;
                            }
                        }

                        // Amounts are set further down: directly for ordinary concepts, or by
                        // ProcesoConcepto for the benefit classes.
                        var itc = new itcontab();
                        itc.areadatosID = areadatosID;
                        itc.documentID = doc.documentID;
                        itc.auto = true;

                        //Si el concepto es variable puede generar 1 o 2 registro en la imputación, por eso se toma la cuentaID del itnomi
                        //en lugar de las parametrizadas
                        if (!string.IsNullOrEmpty(it.cuentaID))
                        {
                            itc.cuentaID = it.cuentaID;
                            // The side follows the concept's type: an earning is a debit, any other a credit.
                            naturaleza = it.conceptonomina.tipo == ERP.Constants.TiposConceptoNomina.Devengado.Codigo ? "DB" : "CR";
                        }
                        else
                        {
                            // Reached when the item carries no account of its own, so the account
                            // and side come from the configuration according to the concept type.
                            string tipoConcepto = it.conceptonomina.tipo;

                            string cuenta = null;

                            if (tipoConcepto == ERP.Constants.TiposConceptoNomina.Devengado.Codigo)
                            {
                                cuenta = grpctas.ctadebitoID;
                                naturaleza = "DB";
                            }
                            else if (tipoConcepto == ERP.Constants.TiposConceptoNomina.Deducido.Codigo)
                            {
                                // A deduction with no credit account falls back to the debit
                                // account and is posted as a debit. With both accounts empty,
                                // cuenta stays null and the check below throws.
                                cuenta = grpctas.ctacreditoID == null ? grpctas.ctadebitoID : grpctas.ctacreditoID;
                                naturaleza = grpctas.ctacreditoID == null ? "DB" : "CR";
                            }
                            else if (tipoConcepto == ERP.Constants.TiposConceptoNomina.SeguridadSocial.Codigo)
                            {
                                // Social security is posted here only when the configuration has a
                                // credit account and no debit account. Any other configuration is
                                // left to ImputarEmpleadoOtrosConceptos.
                                if (!string.IsNullOrEmpty(grpctas.ctadebitoID) || string.IsNullOrEmpty(grpctas.ctacreditoID))
                                {
                                    continue;
                                }

                                cuenta = grpctas.ctacreditoID;
                                naturaleza = "CR";
                            }

                            // Only an earning with no debit account, or a deduction with neither
                            // account, reaches this point with cuenta null.
                            if (cuenta == null)
                            {
                                throw new Exception(string.Format("No se pudo determinar la cuenta para la imputación contable del concepto de nomina '{0}'. Vaya a los conceptos de nomina y revise la configuración de cuentas para este concepto.", it.conceptonomina.nombre));
                            }

                            itc.cuentaID = Convert.ToString(cuenta);
                        }

                        // ref2 carries the contract ID; the net-pay and por pagar sums below find
                        // a contract's lines through it.
                        itc.ref1 = empleadoID;
                        itc.ref2 = Convert.ToString(contratIT.contrato.id);
                        itc.ref3 = it.conceptonomina.codigo;
                        //Si en el concepto no está el tipo de fondo
                        //el de pago es el mismo empleado. Si no está así mismo en itnomi
                        //el tipo de fondo se pone en itnomi y al empleado hay que generar un fondo a su nombre                        


                        if (it.conceptonomina.tipofondo == null && it.conceptonomina.terceroID == null)
                        {
                            itc.terceroID = empleadoID;
                        }
                        else if (it.conceptonomina.terceroID != null)
                        {
                            itc.terceroID = it.conceptonomina.terceroID;
                        }
                        else
                        {
                            itc.terceroID = it.tercerofondoID;
                        }

                        // The payee is chosen in this order: the employee when the concept names
                        // neither a fund type nor a tercero, otherwise the concept's own tercero
                        // when set, otherwise the fund tercero on the item. A null payee can only
                        // come from that last case.
                        if (itc.terceroID != null)
                        {
                            // terceroTitle keeps this payee's name after the loop ends. The por
                            // pagar details below therefore show the name of the last line's
                            // payee, which may be a fund.
                            terceroTitle = (from ter in TercerosDTO
                                            where ter.id == itc.terceroID
                                            select ter.nombrecompleto).First();
                        }
                        else
                        {
                            throw new Exception(
                                "La contabilización no puede continuar pues falta crear un fondo en el empleado: " +
                                        empleadoID +
                                        " Concepto nómina: " +
                                        it.conceptonomina.codigo + " " +
                                        it.conceptonomina.nombre +
                                        ". O no se preliquidó correctamente, revise que este grabado el tercero fondo en la preliquidación en la itnomi correctamente. Revise también que los fondos vigentes, no tengan fecha de terminación anterior a la fecha de liquidación de ésta nómina");
                        }

                        // Cost center is taken from the concept, then the contract, then the
                        // payroll.
                        if (!string.IsNullOrEmpty(it.conceptonomina.ccostoID))
                        {
                            itc.ccostoID = it.conceptonomina.ccostoID;
                        }
                        else if (!string.IsNullOrEmpty(contrato.ccostoID))
                        {
                            itc.ccostoID = contrato.ccostoID;
                        }
                        else
                        {
                            itc.ccostoID = contrato.nomina.ccostoID;
                        }

                        // The detail is cut to 300 characters and then trimmed.
                        itc.detalle = StringHelper.Left($@"{doc.observac} {it.conceptonomina.nombre} {terceroTitle}", 300).Trim();
                        // An item with no related document points to this document with cuota
                        // 0001; an item with one keeps its own cuota.
                        if (!it.docrelaID.HasValue)
                        {
                            itc.docrelaID = doc.documentID;
                            itc.cuotadocr = "0001";
                        }
                        else
                        {
                            itc.cuotadocr = it.cuota;
                        }

                        // base is copied only when the item has one.
                        if (it.@base != null)
                        {
                            itc.@base = it.@base.Value;
                        }

                        //Si es vacaciones liquidadas, consolidar el valor de las vacaciones consolidadas pendientes
                        //en la cuenta de ajuste y el restante en las de vacaciones por pagar.
                        if (it.conceptonomina.clase == ERP.Constants.ClaseConceptoNomina.VacacionesLiquidadas.Codigo)
                        {
                            // SingleOrDefault returns null when the contract has no row and throws
                            // when it has more than one.
                            var infoa = (from r in infoajustefinal
                                         where r.contratoID == it.contratoID
                                         select r.ctaprovvaID).SingleOrDefault();
                            var infoajusteAjuVA = (from r in infoajustefinal
                                                   where r.contratoID == it.contratoID
                                                   select r.ctaAjuVA).SingleOrDefault();
                            var ctavacaPagar = (from r in infoajustefinal
                                                where r.contratoID == it.contratoID
                                                select r.ctavacacionpagarID).SingleOrDefault();

                            // For the benefit classes ref3 is conceptoID rather than the concept
                            // code, and the por pagar loops below match lines on conceptoID.
                            itc.ref1 = it.contrato.terceroID;
                            itc.ref2 = Convert.ToString(it.contratoID).Trim();
                            itc.ref3 = it.conceptoID;

                            // ProcesoConcepto sets the amounts and adds its own lines, itc among
                            // them, so itc is not added here.
                            ProcesoConcepto(infoajustefinal, it, itc, itcontabList, infoa, infoajusteAjuVA, ctavacaPagar,
                                    doc, itVD);
                        }

                        else if (it.conceptonomina.clase == ERP.Constants.ClaseConceptoNomina.VacacionesLiquidadasFactorPrestacional.Codigo)
                        {
                            // Same lookups as for VacacionesLiquidadas; this class also uses the
                            // vacation accounts.
                            var infoa = (from r in infoajustefinal
                                         where r.contratoID == it.contratoID
                                         select r.ctaprovvaID).SingleOrDefault();

                            var infoajusteAjuVA = (from r in infoajustefinal
                                                   where r.contratoID == it.contratoID
                                                   select r.ctaAjuVA).SingleOrDefault();

                            var ctavacaPagar = (from r in infoajustefinal
                                                where r.contratoID == it.contratoID
                                                select r.ctavacacionpagarID).SingleOrDefault();

                            itc.ref1 = it.contrato.terceroID;
                            itc.ref2 = Convert.ToString(it.contratoID).Trim();
                            itc.ref3 = it.conceptoID;

                            ProcesoConcepto(infoajustefinal, it, itc, itcontabList, infoa, infoajusteAjuVA,
                                        ctavacaPagar,
                                        doc, itVD);
                        }

                        else if (it.conceptonomina.clase == ERP.Constants.ClaseConceptoNomina.VacacionesLiquidadasPagadasEnDinero.Codigo)
                        {
                            var infoa = (from r in infoajustefinal
                                         where r.contratoID == it.contratoID
                                         select r.ctaprovvaID).SingleOrDefault();

                            var infoajusteAjuVA = (from r in infoajustefinal
                                                   where r.contratoID == it.contratoID
                                                   select r.ctaAjuVA).SingleOrDefault();

                            var ctavacaPagar = (from r in infoajustefinal
                                                where r.contratoID == it.contratoID
                                                select r.ctavacacionpagarID).SingleOrDefault();

                            itc.ref1 = it.contrato.terceroID;
                            itc.ref2 = Convert.ToString(it.contratoID).Trim();
                            itc.ref3 = it.conceptoID;

                            ProcesoConcepto(infoajustefinal, it, itc, itcontabList, infoa, infoajusteAjuVA,
                                        ctavacaPagar, doc, itVD);
                        }

                        else if (it.conceptonomina.clase == ERP.Constants.ClaseConceptoNomina.CesantiasLiquidadas.Codigo)
                        {
                            // Cesantías use the cesantía provision, adjustment and payable
                            // columns.
                            var infoa = (from r in infoajustefinal
                                         where r.contratoID == it.contratoID
                                         select r.ctaprovceID).SingleOrDefault();

                            var infoajusteAjuVA = (from r in infoajustefinal
                                                   where r.contratoID == it.contratoID
                                                   select r.ctaAjuCE).SingleOrDefault();

                            var ctacesantiaPagar = (from r in infoajustefinal
                                                    where r.contratoID == it.contratoID
                                                    select r.ctacesantiapagarID).SingleOrDefault();
                            itc.ref1 = it.contrato.terceroID;
                            itc.ref2 = Convert.ToString(it.contratoID).Trim();
                            itc.ref3 = it.conceptoID;

                            ProcesoConcepto(infoajustefinal, it, itc, itcontabList, infoa, infoajusteAjuVA,
                                        ctacesantiaPagar, doc, itVD);
                        }

                        else if (it.conceptonomina.clase == ERP.Constants.ClaseConceptoNomina.InteresesCesantiasLiquidados.Codigo)
                        {
                            // Intereses use their own provision, adjustment and payable columns.
                            var infoa = (from r in infoajustefinal
                                         where r.contratoID == it.contratoID
                                         select r.ctaprovicID).SingleOrDefault();

                            var infoajusteAjuVA = (from r in infoajustefinal
                                                   where r.contratoID == it.contratoID
                                                   select r.ctaAjuIC).SingleOrDefault();

                            var ctainteresesCesantiaPagar = (from r in infoajustefinal
                                                             where r.contratoID == it.contratoID
                                                             select r.ctainterescesantiapagarID).SingleOrDefault();
                            itc.ref1 = it.contrato.terceroID;
                            itc.ref2 = Convert.ToString(it.contratoID).Trim();
                            itc.ref3 = it.conceptoID;

                            ProcesoConcepto(infoajustefinal, it, itc, itcontabList, infoa, infoajusteAjuVA,
                                        ctainteresesCesantiaPagar, doc, itVD);
                        }

                        else if (it.conceptonomina.clase == ERP.Constants.ClaseConceptoNomina.PrimaLiquidada.Codigo)
                        {
                            // Prima uses its own provision, adjustment and payable columns.
                            var infoa = (from r in infoajustefinal
                                         where r.contratoID == it.contratoID
                                         select r.ctaprovprID).SingleOrDefault();

                            var infoajusteAjuVA = (from r in infoajustefinal
                                                   where r.contratoID == it.contratoID
                                                   select r.ctaAjuPR).SingleOrDefault();

                            var ctaprimaPagar = (from r in infoajustefinal
                                                 where r.contratoID == it.contratoID
                                                 select r.ctaprimapagarID).SingleOrDefault();
                            itc.ref1 = it.contrato.terceroID;
                            itc.ref2 = Convert.ToString(it.contratoID).Trim();
                            itc.ref3 = it.conceptoID;

                            ProcesoConcepto(infoajustefinal, it, itc, itcontabList, infoa, infoajusteAjuVA, ctaprimaPagar,
                                        doc, itVD);
                        }

                        else
                        {
                            // For ordinary concepts, a DB line posts a positive valor as a debit
                            // and a negative one as a credit, and a CR line does the reverse.
                            // Example: a deduction of -20,000 with naturaleza CR becomes a debit
                            // of 20,000.
                            if (naturaleza == "DB")
                            {
                                itc.debito = (it.valor > 0) ? it.valor : 0;
                                itc.credito = (it.valor < 0) ? Math.Abs(it.valor) : 0;
                            }
                            else
                            {
                                itc.debito = (it.valor < 0) ? Math.Abs(it.valor) : 0;
                                itc.credito = (it.valor > 0) ? it.valor : 0;
                            }

                            itcontabList.Add(itc);
                        }
                    }
                }

                var nomi = contratIT.contrato.nomina;

                // Loads the payroll's account group when needed; it supplies the salary payable
                // account checked below.
                var nomigrp = ctx.Entry(nomi).Reference((m) => m.grupoctas);
                if (!nomigrp.IsLoaded)
                {
                    nomigrp.Load();
                }

                // Without an account group or a salary payable account the contract cannot close
                // its net pay, so the whole posting stops.
                if (string.IsNullOrEmpty(contratIT.contrato.nomina.grupoctasID))
                {
                    throw new Exception(string.Format("No se encontró un grupo de cuentas asociado al centro de trabajo '{0}'", contrato.nomina.nombre));
                }

                if (string.IsNullOrEmpty(contratIT.contrato.nomina.grupoctas.ctasalariopagarID))
                {
                    throw new Exception(string.Format("No se configuró la cuenta de salarios por pagar, en el grupo de cuentas '{0}'", contrato.nomina.grupoctas.nombre));
                }


                //  Aqui se hace la suma del neto a pagar

                decimal totcredito = 0;
                // Consolidation documents get no net-pay line.
                if (doc.subtipodoc != SubTiposNomina.ConsolidarPrestaciones.Codigo)//Esto no se hace cuand se están consolidando las peestaciones
                {

                    var itcNetoPagar = new itcontab();
                    itcNetoPagar.areadatosID = areadatosID;
                    itcNetoPagar.documentID = doc.documentID;
                    itcNetoPagar.auto = true;

                    itcNetoPagar.ref1 = contratIT.contrato.terceroID;
                    itcNetoPagar.ref2 = Convert.ToString(contratIT.contrato.id);

                    // Goes to the group's salary payable account in the employee's name. Its cost
                    // center is the contract's, with no fallback to the payroll's.
                    itcNetoPagar.cuentaID = contratIT.contrato.nomina.grupoctas.ctasalariopagarID;

                    itcNetoPagar.terceroID = empleadoID;

                    itcNetoPagar.ccostoID = contratIT.contrato.ccostoID;

                    // The net-pay detail is cut to 100 characters, not 300.
                    itcNetoPagar.detalle = StringHelper.Left($@"{doc.observac} Neto de salario por pagar", 100).Trim();

                    itcNetoPagar.docrelaID = doc.documentID;
                    itcNetoPagar.cuotadocr = "0001";

                    // Sums debit minus credit over this contract's lines, leaving out lines whose
                    // ref3 is in conceptosLiquidacionesEspecialesNominaList. Example: a salary
                    // debit of 1,000,000 and a deduction credit of 80,000 give 920,000. That total
                    // is posted below as a credit of 920,000, so the contract nets to zero; a
                    // negative total is posted as a debit.
                    totcredito = (from t in itcontabList
                                  where t.ref2 == Convert.ToString(contratIT.contrato.id).Trim()
                                        && !conceptosLiquidacionesEspecialesNominaList.Contains(t.ref3)
                                  select t.debito - t.credito).Sum();

                    itcNetoPagar.debito = (totcredito < 0) ? Math.Abs(totcredito) : 0;
                    itcNetoPagar.credito = (totcredito > 0) ? totcredito : 0;

                    // A contract whose lines already net to zero gets no net-pay line.
                    if (itcNetoPagar.debito > 0 || itcNetoPagar.credito > 0)
                    {
                        itcNetoPagar.detalle += itcNetoPagar.detalle != null ?
                        $@"{itcNetoPagar.detalle}-C" :
                        $@"-C";

                        itcontabList.Add(itcNetoPagar);
                    }
                }


                #region cuentaprov Nomina

                // Items are matched by contract, so each contract's iteration runs only its own
                // items.
                foreach (var itemx in (from r in itnomisDoc where (r.conceptonomina.clase == ERP.Constants.ClaseConceptoNomina.VacacionesLiquidadas.Codigo
                                || r.conceptonomina.clase == ERP.Constants.ClaseConceptoNomina.VacacionesLiquidadasFactorPrestacional.Codigo
                                || r.conceptonomina.clase == ERP.Constants.ClaseConceptoNomina.VacacionesLiquidadasPagadasEnDinero.Codigo) && r.contratoID == contratIT.contrato.id select r).ToList())
                {
                    // Totals the lines already built for this item, found by conceptoID and
                    // contract. The line built below takes the opposite side of that total, so the
                    // item's lines balance.
                    totcredito = (from t in itcontabList where t.ref3 == itemx.conceptoID && t.ref2 == Convert.ToString(contratIT.contrato.id).Trim() select t.debito - t.credito).Sum();
                    var itcExo = new itcontab();

                    itcExo.areadatosID = areadatosID;
                    itcExo.documentID = doc.documentID;
                    itcExo.auto = true;

                    itcExo.ref1 = contratIT.contrato.terceroID;
                    itcExo.ref2 = Convert.ToString(contratIT.contrato.id);

                    // Defaults to the salary payable account and is replaced by ctaVacaciones when
                    // that is set.
                    itcExo.cuentaID = contratIT.contrato.nomina.grupoctas.ctasalariopagarID;

                    itcExo.terceroID = empleadoID;
                    itcExo.ccostoID = contratIT.contrato.ccostoID;

                    itcExo.docrelaID = doc.documentID;
                    itcExo.cuotadocr = "0001";

                    itcExo.debito = (totcredito < 0) ? Math.Abs(totcredito) : 0;
                    itcExo.credito = (totcredito > 0) ? totcredito : 0;

                    // terceroTitle holds whatever the last item processed left in it.
                    itcExo.detalle = StringHelper.Left($@"Vacaciones liquidadas por pagar : {terceroTitle}", 300).Trim();

                    itcExo.ref1 = itemx.contrato.terceroID;
                    itcExo.ref2 = Convert.ToString(itemx.contratoID).Trim();
                    itcExo.ref3 = itemx.conceptoID;

                    if (ctaVacaciones != null)
                    {
                        itcExo.cuentaID = ctaVacaciones;
                    }

                    // Nothing is added when the item's lines already net to zero.
                    if (itcExo.debito > 0 || itcExo.credito > 0)
                    {
                        itcontabList.Add(itcExo);
                    }
                }

                // Same offset for prima, going to ctaPrima when set; this line sets no cuotadocr.
                foreach (var itemx in (from t in itnomisDoc where t.contratoID == contratIT.contrato.id && t.conceptonomina.clase == ERP.Constants.ClaseConceptoNomina.PrimaLiquidada.Codigo select t).ToList())
                {
                    totcredito = (from t in itcontabList where t.ref3 == itemx.conceptoID && t.ref2 == Convert.ToString(contratIT.contrato.id).Trim() select t.debito - t.credito).Sum();
                    var itcExo = new itcontab();

                    itcExo.areadatosID = areadatosID;
                    itcExo.documentID = doc.documentID;
                    itcExo.auto = true;

                    itcExo.ref1 = contratIT.contrato.terceroID;
                    itcExo.ref2 = Convert.ToString(contratIT.contrato.id);

                    itcExo.cuentaID = contratIT.contrato.nomina.grupoctas.ctasalariopagarID;

                    itcExo.terceroID = empleadoID;
                    itcExo.ccostoID = contratIT.contrato.ccostoID;

                    itcExo.docrelaID = doc.documentID;

                    itcExo.debito = (totcredito < 0) ? Math.Abs(totcredito) : 0;
                    itcExo.credito = (totcredito > 0) ? totcredito : 0;

                    itcExo.detalle = StringHelper.Left($@"Prima liquidada por pagar : {terceroTitle}", 300).Trim();

                    itcExo.ref1 = itemx.contrato.terceroID;
                    itcExo.ref2 = Convert.ToString(itemx.contratoID).Trim();
                    itcExo.ref3 = itemx.conceptoID;

                    if (ctaPrima != null)
                    {
                        itcExo.cuentaID = ctaPrima;
                    }
                    if (itcExo.debito > 0 || itcExo.credito > 0)
                    {
                        itcontabList.Add(itcExo);
                    }
                }

                // Same offset for cesantías, going to ctaCesantias when set.
                foreach (var itemx in (from t in itnomisDoc where t.contratoID == contratIT.contrato.id && t.conceptonomina.clase == ERP.Constants.ClaseConceptoNomina.CesantiasLiquidadas.Codigo select t).ToList())
                {
                    totcredito = (from t in itcontabList where t.ref3 == itemx.conceptoID && t.ref2 == Convert.ToString(contratIT.contrato.id).Trim() select t.debito - t.credito).Sum();
                    var itcExo = new itcontab();
                    itcExo.areadatosID = areadatosID;
                    itcExo.documentID = doc.documentID;
                    itcExo.auto = true;

                    itcExo.ref1 = contratIT.contrato.terceroID;
                    itcExo.ref2 = Convert.ToString(contratIT.contrato.id);

                    itcExo.cuentaID = contratIT.contrato.nomina.grupoctas.ctasalariopagarID;

                    itcExo.terceroID = empleadoID;
                    itcExo.ccostoID = contratIT.contrato.ccostoID;

                    itcExo.docrelaID = doc.documentID;

                    itcExo.debito = (totcredito < 0) ? Math.Abs(totcredito) : 0;
                    itcExo.credito = (totcredito > 0) ? totcredito : 0;
                    itcExo.detalle = StringHelper.Left($@"Cesantías liquidadas por pagar : {terceroTitle}", 300).Trim();
                    itcExo.ref1 = itemx.contrato.terceroID;
                    itcExo.ref2 = Convert.ToString(itemx.contratoID).Trim();
                    itcExo.ref3 = itemx.conceptoID;

                    if (ctaCesantias != null)
                    {
                        itcExo.cuentaID = ctaCesantias;
                    }
                    if (itcExo.debito > 0 || itcExo.credito > 0)
                    {
                        itcontabList.Add(itcExo);
                    }
                }

                // Same offset for intereses sobre cesantías, going to ctaIntereses when set.
                foreach (var itemx in (from t in itnomisDoc
                                       where t.contratoID == contratIT.contrato.id
                                                 && t.conceptonomina.clase ==
                                                         ERP.Constants.ClaseConceptoNomina.InteresesCesantiasLiquidados.Codigo
                                       select t).ToList())
                {
                    totcredito = (from t in itcontabList where t.ref3 == itemx.conceptoID && t.ref2 == Convert.ToString(contratIT.contrato.id).Trim() select t.debito - t.credito).Sum();
                    var itcExo = new itcontab();
                    itcExo.areadatosID = areadatosID;
                    itcExo.documentID = doc.documentID;
                    itcExo.auto = true;
                    itcExo.ref1 = contratIT.contrato.terceroID;
                    itcExo.ref2 = Convert.ToString(contratIT.contrato.id);
                    itcExo.cuentaID = contratIT.contrato.nomina.grupoctas.ctasalariopagarID;

                    itcExo.terceroID = empleadoID;
                    itcExo.ccostoID = contratIT.contrato.ccostoID;
                    itcExo.docrelaID = doc.documentID;

                    itcExo.debito = (totcredito < 0) ? Math.Abs(totcredito) : 0;
                    itcExo.credito = (totcredito > 0) ? totcredito : 0;

                    itcExo.detalle = StringHelper.Left($@"Intereses a las cesantías liquidadas por pagar : {terceroTitle}", 300).Trim();

                    itcExo.ref1 = itemx.contrato.terceroID;
                    itcExo.ref2 = Convert.ToString(itemx.contratoID).Trim();
                    itcExo.ref3 = itemx.conceptoID;

                    if (ctaIntereses != null)
                    {
                        itcExo.cuentaID = ctaIntereses;
                    }
                    if (itcExo.debito > 0 || itcExo.credito > 0)
                    {
                        itcontabList.Add(itcExo);
                    }
                }
                #endregion
            }

        }


        /// <summary>
        /// Posts every concept that is neither an earning nor a deduction, which includes social
        /// security, as a pair of lines: the debit account and the credit account for the same
        /// amount. A negative valor swaps the sides. Social security concepts with only a credit
        /// account are skipped, since ImputarEmpleadoDV_DD_SS posts them. It depends on TercerosDTO
        /// being filled by ImputarEmpleadoDV_DD_SS.
        /// </summary>
        public static void ImputarEmpleadoOtrosConceptos(UnitOfWorkEF UoW, DocumentNominaInfoResult doc, List<itnomi> itnomisDoc, List<itcontab> itcontabList)
        {
            var ctx = UoW.DC;

            //Se saca un listado de contratos con los conceptos de nomina de cada uno
            var allContratos = itnomisDoc.GroupBy(contrat => contrat.contrato).Select(itnomis => new { itnomis, itnomis.Key }).Select(a => new { contrato = a.Key, a.itnomis });

            foreach (var contratIT in allContratos)
            {
                var empleadoID = contratIT.contrato.terceroID.ToString();

                var contrato = contratIT.contrato;

                var areadatosID = contratIT.contrato.areadatosID;

                // Unlike ImputarEmpleadoDV_DD_SS, this takes every type other than earning and
                // deduction.
                var itcx = contratIT.itnomis.Where(it => it.conceptonomina.tipo != TiposConceptoNomina.Devengado.Codigo
                                                        && it.conceptonomina.tipo != TiposConceptoNomina.Deducido.Codigo
                                                        ).ToList();

                // First throws if the employee is not in TercerosDTO. ImputarEmpleadoDV_DD_SS must
                // therefore have filled it for the same items on this thread.
                string terceroTitle = TercerosDTO.Where(ter => ter.id == empleadoID).Select(ter => ter.nombrecompleto).First();

                string empleado = terceroTitle;

                foreach (var it in itcx) //Procesar concepto por concepto
                {
                    // As in ImputarEmpleadoDV_DD_SS, the switched data area stays for the rest of
                    // this contract's items.
                    if (it.conceptonomina.clase == ERP.Constants.ClaseConceptoNomina.Prestamos.Codigo || it.conceptonomina.clase == ERP.Constants.ClaseConceptoNomina.PagoDeAnticipoDeNominaAlTrabajador.Codigo)
                    {
                        if (it.docrelaID.HasValue)
                        {
                            areadatosID = it.docrela.areadatosID;
                        }
                    }

                    var ConceptoNom = it.conceptonomina;

                    if (!ctx.Entry(ConceptoNom).Collection(t => t.ctasconceptonomis).IsLoaded)
                    {
                        ctx.Entry(ConceptoNom).Collection(t => t.ctasconceptonomis).Load();
                    }

                    var areacostoIDNomina = contratIT.contrato.nomina.areacostoID;
                    // Same configuration rule as in ImputarEmpleadoDV_DD_SS: the first
                    // non-adjustment configuration on the payroll's cost area or with no cost
                    // area.
                    var grpctas = ConceptoNom.ctasconceptonomis.Where(ctaconcept =>
                    {
                        if (
                                ctaconcept.areacostoID == areacostoIDNomina || ctaconcept.areacostoID == null
                                )
                            if ((bool?)ctaconcept.ajuste == false || ctaconcept.ajuste == null)
                                return true;
                            else
                                return false;
                        else
                            return false;
                    }
                    ).Select(ctaconcept =>
                    {
                        return new { ctaconcept.ctadebitoID, ctaconcept.ctacreditoID };
                    }).FirstOrDefault();

                    // A missing configuration always throws here; unpaid leave gets no exception
                    // in this method.
                    if (grpctas == null)
                    {
                        throw new Exception(string.Format("No hay una cuenta válida para contabilizar el concepto {0}", it.conceptonomina.nombre));
                    }

                    if (it.conceptonomina.tipo == TiposConceptoNomina.SeguridadSocial.Codigo
                        && string.IsNullOrEmpty(grpctas.ctadebitoID) && !string.IsNullOrEmpty(grpctas.ctacreditoID))
                    {
                        continue;
                    }

                    // Every concept that gets past the social-security skip needs a debit account.
                    if (string.IsNullOrEmpty(grpctas.ctadebitoID))
                    {
                        throw new Exception(string.Format("No se configuró la cuenta débito para la contabilización del concepto '{0}'", it.conceptonomina.nombre));
                    }

                    var itc = new itcontab();
                    itc.areadatosID = areadatosID;
                    itc.documentID = doc.documentID;
                    itc.auto = true;

                    itc.cuentaID = grpctas.ctadebitoID;

                    // Same payee rule as in ImputarEmpleadoDV_DD_SS, applied to both lines of the
                    // pair.
                    if (it.conceptonomina.tipofondo == null && it.conceptonomina.terceroID == null)
                    {
                        itc.terceroID = empleadoID;
                    }
                    else if (it.conceptonomina.terceroID != null)
                    {
                        itc.terceroID = it.conceptonomina.terceroID;
                    }
                    else
                    {
                        itc.terceroID = it.tercerofondoID;
                    }

                    if (itc.terceroID == null)
                    {
                        throw new System.ApplicationException($"No se definió un tercero válido para el concept" +
                                                $@"o '{contrato.numcontrato + " " + terceroTitle}', " +
                                                $@"contrato '{it.conceptonomina.nombre}', crée el concepto en la hoja de vida, ó modifique la fecha de aplicación para que sea incluído dentro de la liquidación actual.");
                    }

                    // empleado now holds the payee's name, which may be a fund's rather than the
                    // employee's.
                    empleado = TercerosDTO.Where(ter => ter.id == itc.terceroID).Select(ter => ter.nombrecompleto).First();

                    itc.ref1 = empleadoID;
                    itc.ref2 = Convert.ToString(contrato.id).Trim();
                    itc.ref3 = it.conceptonomina.codigo;

                    // Cost center is taken from the contract, then the payroll; the concept's own
                    // cost center is not used here.
                    if (!string.IsNullOrEmpty(contrato.ccostoID))
                    {
                        itc.ccostoID = contrato.ccostoID;
                    }
                    else
                    {
                        itc.ccostoID = contrato.nomina.ccostoID;
                    }

                    // Details here are cut to 100 characters.
                    itc.detalle = StringHelper.Left($@"{doc.observac} {it.conceptonomina.nombre} {empleado}", 100).Trim();

                    itc.docrelaID = doc.documentID;
                    itc.cuotadocr = "0001";

                    // A negative item is posted on the opposite sides of a positive one.
                    itc.debito = (it.valor > 0) ? it.valor : 0;
                    itc.credito = (it.valor < 0) ? Math.Abs(it.valor) : 0;

                    // The debit line is added before the credit account is checked. A missing
                    // credit account still throws, and that exception ends Imputar before anything
                    // is saved.
                    itcontabList.Add(itc);

                    #region Contrapartida
                    // The contrapartida posts the same amount on the credit account with the sides
                    // swapped.
                    var itcContrap = new itcontab();
                    itcContrap.areadatosID = areadatosID;
                    itcContrap.documentID = doc.documentID;
                    itcContrap.auto = true;

                    if (string.IsNullOrEmpty(grpctas.ctacreditoID))
                    {
                        throw new Exception(string.Format("No se configuró la cuenta crédito para la contabilización del concepto '{0}'", it.conceptonomina.nombre));
                    }

                    itcContrap.cuentaID = grpctas.ctacreditoID;

                    if (it.conceptonomina.tipofondo == null && it.conceptonomina.terceroID == null)
                    {
                        itcContrap.terceroID = empleadoID;
                    }
                    else if (it.conceptonomina.terceroID != null)
                    {
                        itcContrap.terceroID = it.conceptonomina.terceroID;
                    }
                    else
                    {
                        itcContrap.terceroID = it.tercerofondoID;
                    }

                    if (itcContrap.terceroID == null)
                    {
                        throw new System.ApplicationException($"No se definió un tercero válido para el concept" +
                         $@"o '{contrato.numcontrato + " " + terceroTitle}', " +
                         $@"contrato '{it.conceptonomina.nombre}'");
                    }

                    empleado = TercerosDTO.Where(ter => ter.id == itcContrap.terceroID).Select(ter => ter.nombrecompleto).First();

                    itcContrap.ref1 = empleadoID;
                    itcContrap.ref2 = Convert.ToString(contrato.id);
                    itcContrap.ref3 = it.conceptonomina.codigo;

                    if (!string.IsNullOrEmpty(contrato.ccostoID))
                    {
                        itcContrap.ccostoID = contrato.ccostoID;
                    }
                    else
                    {
                        itcContrap.ccostoID = contrato.nomina.ccostoID;
                    }

                    itcContrap.detalle = StringHelper.Left($@"{doc.observac} {it.conceptonomina.nombre} {empleado}", 100).Trim();

                    itcContrap.docrelaID = doc.documentID;
                    itcContrap.cuotadocr = "0001";

                    // Example: valor 50,000 gives a 50,000 debit on the debit account and a 50,000
                    // credit here. A valor of -50,000 swaps both lines.
                    itcContrap.debito = (it.valor < 0) ? Math.Abs(it.valor) : 0;
                    itcContrap.credito = (it.valor > 0) ? it.valor : 0;

                    itcContrap.detalle += itcContrap.detalle != null ?
                            itcContrap.detalle + "-C" :
                            "-C";

                    itcontabList.Add(itcContrap);
                    #endregion
                }
            }
        }

        public static void NotaReversion(UnitOfWorkEF UoW, DocumentNominaInfoResult doc, List<itnomi> itnomisDoc, List<itcontab> itcontabList)
        {
        }


        /// <summary>
        /// Splits one benefit item's liquidated amount (pasivo) using its contract's balances in
        /// infoajustefinal. The part covered by the consolidated balance goes to itc's account, the
        /// part covered by the provision to ctaprovID, and the rest to ctaajuID. Final liquidation,
        /// consolidation and prima documents also get paired lines for leftover provision and
        /// leftover consolidated balance. Every line carries the item's contract and conceptoID, so
        /// the caller can total and offset them.
        /// </summary>
        protected static void ProcesoConcepto(List<NomiResuLiquidaNomina_Result> infoajustefinal, itnomi it, itcontab itc, List<itcontab> itcontabList, string ctaprovID, string ctaajuID, string ctapagoID, DocumentNominaInfoResult doc, List<itnomi> itVD)
        {
            // gasto takes valorConsolAñosAntVL for the vacation classes and 0 for the rest,
            // contrapart_gasto takes the class's provision column, and pasivo takes the item's
            // valor.
            decimal gasto = 0;
            decimal contrapart_gasto = 0;
            decimal pasivo = 0;

            // Only the paid-in-cash vacation class is added to the VL amount.
            string[] clasesVac = new string[] { ERP.Constants.ClaseConceptoNomina.VacacionesLiquidadasPagadasEnDinero.Codigo };

            if (it.conceptonomina.clase == ERP.Constants.ClaseConceptoNomina.VacacionesLiquidadas.Codigo)
            {
                // Sums over the contract's rows with null counted as 0; a contract with no rows
                // gives 0.
                gasto = infoajustefinal.Where(r => r.contratoID == it.contratoID).Sum(r => r.valorConsolAñosAntVL ?? 0); //Saldo igual al valor de las vacaciones
                contrapart_gasto = infoajustefinal.Where(r => r.contratoID == it.contratoID).Sum(r => r.valorprovVA ?? 0);

                // dvl adds back the VacacionesLiquidadasPagadasEnDinero items that the caller left
                // out of its own posting. Example: VL 800,000 plus a cash item of 200,000 gives
                // pasivo 1,000,000.
                var dvl = (from t in itVD where clasesVac.Contains(t.conceptonomina.clase) && t.contratoID == it.contratoID select t.valor).Sum();
                pasivo = it.valor + dvl;

                var ctavacaPagar = infoajustefinal.Where(r => r.contratoID == it.contratoID).Select(r => r.ctavacacionpagarID).SingleOrDefault();

                // An empty payable account throws only when infoajustefinal has rows and the two
                // periodicities match, or has no rows and they differ. In any other case,
                // including missing doc or contract data, processing continues with an empty
                // account.
                if (string.IsNullOrEmpty(ctavacaPagar))
                {
                    if (infoajustefinal.Count() > 0)
                    {
                        if (doc != null && doc.periodonomi != null && it.contrato != null && it.contrato.nomina != null &&
                               doc.periodonomi.periocidadnominaID == it.contrato.nomina.periocidadnominaID)
                        {
                            throw new Exception($"Id Contrato: {it.contratoID}. No se encontró la información para llenar la cuenta de vacaciones por pagar." +
                            $"La periocidad del centro de trabajo: {it.contrato.nomina.periocidadnominaID}. periocidad del periodo de nómina: {doc.periodonomi.id}. " +
                            $"Periocidad nómina: {doc.periodonomi.periocidadnominaID}. Revise las cuentas de vacaciones del concepto de nómina: {it.conceptoID}. " +
                            $"Recuerde que las vacaciones por pagar no pueden estar marcadas como cuenta de ajuste.");

                        }
                    }
                    else if (doc != null && doc.periodonomi != null && it.contrato != null && it.contrato.nomina != null &&
                            doc.periodonomi.periocidadnominaID != it.contrato.nomina.periocidadnominaID)
                    {
                        throw new Exception($"Id Contrato: {it.contratoID}. No se encontró la información para llenar la cuenta de vacaciones por pagar." +
                         $"La periocidad del centro de trabajo: {it.contrato.nomina.periocidadnominaID} -> no corresponde con la periocidad del periodo de nómina: {doc.periodonomi.id}. " +
                         $"Periocidad nómina: {doc.periodonomi.periocidadnominaID}. Es probable que se haya cambiado el centro de trabajo o la periodicidad. Ajuste o bien el contrato " +
                         $"al centro de trabajo correcto o la periocidad del periodo de nomina respectivo, ambos deben ser iguales o el sistema no puede encontrar información " +
                         $"adecuada para los respectivos procesos.");
                    }
                }

                // Switches to the vacation payable account when pasivo is greater than the negated
                // consolidated balance. Example: pasivo 1,000,000 against gasto -400,000, negated
                // to 400,000, picks ctavacaPagar.
                itc.cuentaID = ctaVacaLiquiDelegate(pasivo, (gasto * -1), itc.cuentaID, ctavacaPagar);
            }
            else if (it.conceptonomina.clase == ERP.Constants.ClaseConceptoNomina.VacacionesLiquidadasFactorPrestacional.Codigo)
            {
                // This class keeps its account, because only VacacionesLiquidadas goes through the
                // delegate. It is also not in the list checked at the end, so it never gets the
                // second set of lines.
                gasto = infoajustefinal.Where(r => r.contratoID == it.contratoID).Sum(r => r.valorConsolAñosAntVL ?? 0); //Saldo igual al valor de las vacaciones
                contrapart_gasto = infoajustefinal.Where(r => r.contratoID == it.contratoID).Sum(r => r.valorprovVA ?? 0);
                pasivo = it.valor;
            }
            else if (it.conceptonomina.clase == ERP.Constants.ClaseConceptoNomina.VacacionesLiquidadasPagadasEnDinero.Codigo)
            {
                gasto = infoajustefinal.Where(r => r.contratoID == it.contratoID).Sum(r => r.valorConsolAñosAntVL ?? 0); //Saldo igual al valor de las vacaciones
                contrapart_gasto = infoajustefinal.Where(r => r.contratoID == it.contratoID).Sum(r => r.valorprovVA ?? 0);
                pasivo = it.valor;
            }
            else if (it.conceptonomina.clase == ERP.Constants.ClaseConceptoNomina.CesantiasLiquidadas.Codigo)
            {
                // For cesantías, intereses and prima there is no consolidated balance, so a
                // positive pasivo posts nothing on itc's own account.
                gasto = 0;
                contrapart_gasto = infoajustefinal.Where(r => r.contratoID == it.contratoID).Sum(r => r.valorprovCE ?? 0);
                pasivo = it.valor;
            }
            else if (it.conceptonomina.clase == ERP.Constants.ClaseConceptoNomina.InteresesCesantiasLiquidados.Codigo)
            {
                gasto = 0;
                contrapart_gasto = infoajustefinal.Where(r => r.contratoID == it.contratoID).Sum(r => r.valorprovIC ?? 0);
                pasivo = it.valor;
            }
            else if (it.conceptonomina.clase == ERP.Constants.ClaseConceptoNomina.PrimaLiquidada.Codigo)
            {
                gasto = 0;
                contrapart_gasto = infoajustefinal.Where(r => r.contratoID == it.contratoID).Sum(r => r.valorprovPR ?? 0);
                pasivo = it.valor;
            }

            // The balances are negated before use, so a stored -400,000 becomes 400,000.
            var gasto_inv = gasto * -1;
            var contrapart_inv = contrapart_gasto * -1;

            // Si el pasivo es menor que el gasto provisionado entonces el pasivo debe ser el ajuste.

            decimal gasto_2 = (pasivo <= gasto_inv) ? pasivo : gasto_inv;

            itc.ref1 = it.contrato.terceroID;
            itc.ref2 = Convert.ToString(it.contratoID).Trim();
            itc.ref3 = it.conceptoID;

            // gasto_2 is the smaller of pasivo and gasto_inv. Example: pasivo 1,000,000 with
            // gasto_inv 400,000 debits 400,000 on itc's account; with gasto_inv 0 and a positive
            // pasivo, nothing is added.
            AgregarIt(gasto_2, itc, itcontabList);

            var itc_contrapart_gasto = new itcontab();

            // AgregarIt has just set itc's amount, so debito and credito are zeroed right after
            // cloning to clear any amount the clone took from itc.
            itc_contrapart_gasto = CloneHelper.Clone<itcontab>(itc, null, null, true);
            itc_contrapart_gasto.cuentaID = ctaprovID;
            itc_contrapart_gasto.debito = 0;
            itc_contrapart_gasto.credito = 0;

            decimal conProvision = 0;

            // A negative contrap_inv is credited to the provision in full. Otherwise the provision
            // covers what gasto_2 left of pasivo, up to contrap_inv. Example: pasivo 1,000,000,
            // gasto_2 400,000 and contrap_inv 500,000 give 500,000, since 500,000 is not above
            // 600,000. With contrap_inv 700,000, the first test gives 600,000 instead.
            if (contrapart_inv < 0)
            {
                conProvision = contrapart_inv;
            }
            else
            {
                conProvision = (contrapart_inv > (pasivo - gasto_2) && (pasivo - gasto_2) >= 0) ? pasivo - gasto_2 :
                    (contrapart_inv > 0 && contrapart_inv <= pasivo) ? contrapart_inv : 0;
            }

            itc_contrapart_gasto.ref1 = it.contrato.terceroID;
            itc_contrapart_gasto.ref2 = Convert.ToString(it.contratoID).Trim();
            itc_contrapart_gasto.ref3 = it.conceptoID;

            AgregarIt(conProvision, itc_contrapart_gasto, itcontabList);

            var itc_gasComplementario = new itcontab();

            itc_gasComplementario = CloneHelper.Clone<itcontab>(itc, null, null, true);
            itc_gasComplementario.cuentaID = ctaajuID;

            decimal conAjuste =
                (pasivo - gasto_2 - conProvision) > 0 ? pasivo - gasto_2 - conProvision : 0;

            itc_gasComplementario.debito = 0;
            itc_gasComplementario.credito = 0;

            itc_gasComplementario.ref1 = it.contrato.terceroID;
            itc_gasComplementario.ref2 = Convert.ToString(it.contratoID).Trim();
            itc_gasComplementario.ref3 = it.conceptoID;


            // conAjuste is what remains of pasivo after gasto_2 and conProvision, never below 0.
            // Continuing the example, 1,000,000 - 400,000 - 500,000 leaves 100,000 debited to
            // ctaajuID, so the three debits add up to pasivo.
            AgregarIt(conAjuste, itc_gasComplementario, itcontabList);

            // The second set of lines covers five classes, leaving out
            // VacacionesLiquidadasFactorPrestacional, and applies only to final liquidation,
            // consolidation and prima liquidation documents.
            if (new string[] {
                    ClaseConceptoNomina.VacacionesLiquidadas.Codigo,
                    ClaseConceptoNomina.VacacionesLiquidadasPagadasEnDinero.Codigo,
                    ClaseConceptoNomina.PrimaLiquidada.Codigo,
                    ClaseConceptoNomina.InteresesCesantiasLiquidados.Codigo,
                    ClaseConceptoNomina.CesantiasLiquidadas.Codigo }.Contains(it.conceptonomina.clase))
            {
                // Y contrapartida (cuentaprov)

                if ((doc.Tipodoc.subtipodoc == SubTiposNomina.LiquidacionFinal.Codigo ||
                     doc.Tipodoc.subtipodoc == SubTiposNomina.ConsolidarPrestaciones.Codigo ||
                        doc.Tipodoc.subtipodoc == SubTiposNomina.LiquidacionPrimas.Codigo))
                {
                    var itc_contrapart_gasto_2 = new itcontab();
                    itc_contrapart_gasto_2 = CloneHelper.Clone<itcontab>(itc, null, null, true);

                    itc_contrapart_gasto_2.cuentaID = ctaprovID;

                    // conProvision_2 is the provision left after conProvision, never negative.
                    // Example: contrap_inv 700,000 with conProvision 600,000 leaves 100,000,
                    // debited to ctaprovID and credited to ctaajuID below, so the pair nets to
                    // zero.
                    decimal conProvision_2 = (contrapart_inv - conProvision > 0) ? contrapart_inv - conProvision : 0;

                    itc_contrapart_gasto_2.debito = 0;
                    itc_contrapart_gasto_2.credito = 0;

                    itc_contrapart_gasto_2.ref1 = it.contrato.terceroID;
                    itc_contrapart_gasto_2.ref2 = Convert.ToString(it.contratoID).Trim();
                    itc_contrapart_gasto_2.ref3 = it.conceptoID;

                    AgregarIt(conProvision_2, itc_contrapart_gasto_2, itcontabList);

                    var itc_gasComplementario_2 = new itcontab();
                    itc_gasComplementario_2 = CloneHelper.Clone<itcontab>(itc, null, null, true);

                    itc_gasComplementario_2.cuentaID = ctaajuID;

                    decimal conAjuste_2 = conProvision_2 * -1;

                    itc_gasComplementario_2.debito = 0;
                    itc_gasComplementario_2.credito = 0;

                    itc_gasComplementario_2.ref1 = it.contrato.terceroID;
                    itc_gasComplementario_2.ref2 = Convert.ToString(it.contratoID).Trim();
                    itc_gasComplementario_2.ref3 = it.conceptoID;

                    AgregarIt(conAjuste_2, itc_gasComplementario_2, itcontabList);

                    // Y contrapartida Obligacion (cuentapago)

                    var itc_obligacion = new itcontab();
                    itc_obligacion = CloneHelper.Clone<itcontab>(itc, null, null, true);
                    itc_obligacion.cuentaID = ctaajuID;

                    // conAjusteOblig is the consolidated balance that gasto_2 did not use; gasto_2
                    // never exceeds gasto_inv, so this is never negative. Example: gasto_inv
                    // 400,000 with pasivo 300,000 gives gasto_2 300,000 and 100,000 here, debited
                    // to ctaajuID and credited to ctapagoID.
                    decimal conAjusteOblig = (gasto_inv - gasto_2 >= 0) ? gasto_inv - gasto_2 : 0;

                    itc_obligacion.debito = 0;
                    itc_obligacion.credito = 0;

                    itc_obligacion.ref1 = it.contrato.terceroID;
                    itc_obligacion.ref2 = Convert.ToString(it.contratoID).Trim();
                    itc_obligacion.ref3 = it.conceptoID;

                    AgregarIt(conAjusteOblig, itc_obligacion, itcontabList);

                    var itc_obligacion_2 = new itcontab();
                    itc_obligacion_2 = CloneHelper.Clone<itcontab>(itc, null, null, true);

                    itc_obligacion_2.cuentaID = ctapagoID;

                    decimal conAjustePago = conAjusteOblig * -1;
                    itc_obligacion_2.debito = 0;
                    itc_obligacion_2.credito = 0;

                    itc_obligacion_2.ref1 = it.contrato.terceroID;
                    itc_obligacion_2.ref2 = Convert.ToString(it.contratoID).Trim();
                    itc_obligacion_2.ref3 = it.conceptoID;

                    AgregarIt(conAjustePago, itc_obligacion_2, itcontabList);

                }

            }


        }
        /// <summary>
        /// Posts Valor on itcx, as a debit when positive and as a credit of its absolute value
        /// otherwise. It sets only one side, so callers pass a line whose debito and credito are
        /// already 0.
        /// </summary>
        protected static void AgregarIt(decimal Valor, itcontab itcx, List<itcontab> itcontabList)
        {
            if (Valor > 0)
            {
                itcx.debito = Math.Abs(Valor);
            }
            else
            {
                itcx.credito = Math.Abs(Valor);
            }
            // A zero amount still sets credito to 0 on itcx but leaves the line out of the list.
            if (Valor != 0)
            {
                itcontabList.Add(itcx);
            }
        }
    }
}
