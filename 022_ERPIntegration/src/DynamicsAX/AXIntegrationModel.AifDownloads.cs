/*
 * Downloads reference and service tables from Dynamics AX for one company, with one private method
 * per table, each returning a list of Track entities. Every method runs the same loop. It resolves
 * the company, opens a SOAP client and rebuilds an XmlParm query with a DATAAREAID filter and a
 * MODIFIEDDATETIME placeholder. It then calls findRecords and stops at the first page with no
 * rows. Returned rows are mapped in memory with LINQ over DataRow and joined against the company,
 * and some tables are also joined to a second table fetched in the same pass. Later passes resume
 * from the newest updating value already collected.
 */
using ERP.Entities;
using ERP.Integration.EntitiesTrack;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.ServiceModel;

namespace ERP.Integration.DynamicsAX
{
    public partial class AXIntegrationModel : Core.IntegrationModelBase
    {


#region Diagnosticos
#region AREA DIAGNOSTICO
        /// <summary>
        /// Reads diagnosis areas and keeps RECID as id, DIAGNOSISAREAID as codigo and NAME as
        /// nombre. DownloadDiagnosticos reads this same table and stores an area row's RECID in
        /// areadiagnosticoID, so a diagnosis points at a track built here through that id.
        /// </summary>
        private List<gsareadiagnosticoTrack> DownloadAreaDiagnosticos(DateTime desde, int empresaID, Sys_empresas_tracktype_Enum modoTrabajo)
        {
            var ret = new List<gsareadiagnosticoTrack>();
            // emp supplies two values used in every request. cod_td_nsd is sent as the DATAAREAID
            // criterion and is also the join key. miEmpBase.CodigoCompania goes as the first
            // argument of findRecords.
            var emp = Sys.sessdata.GetEmpresaById(empresaID);
            // This is a one-element list, so the LINQ joins below can both filter rows by company
            // code and map the code to the local empresaID in one step.
            var empresasNSD = new[] { new { id = empresaID, emp.cod_td_nsd } };

            #region Procesando areadiagnostico
            // The client is typed as dynamic, so findRecords and its ref error code are bound at
            // run time. A change in the service signature shows up only when the call runs.
            using (dynamic soapCli = base.GetSoapClient(modoTrabajo))
            {
                // seguirDescargando starts true and is not changed anywhere, so the while
                // condition alone never ends the loop. primeraIteracion is cleared during the
                // first pass, which makes that request the only one that carries the caller's
                // desde.
                bool seguirDescargando = true, primeraIteracion = true;
                // The starting value of fcheini is not sent by this method. fcheini is read only
                // in the else branch, right after it is reassigned from ret.
                DateTime fcheini = Const.fechaVigenciaInicialConsumoArray();
                while (seguirDescargando)
                {
                    // The parameter list and query object are rebuilt on every pass. This keeps
                    // criteria from being added twice across iterations.
                    XmlParmList rowXmlParamList = new XmlParmList();
                    // Area rows use paging constant page_unico, while most other tables here use
                    // page_250. The constant reaches findRecords through FormatedPagenum.
                    XmlParm p = new XmlParm(ERP.Constants.AIFQueries.Set.Sfw, "AreaDiagnostico", "sfw_Area_Diagnostico", ERP.Constants.AIFQueries.Table.sfw_Area_Diagnostico, ERP.Constants.AIFQueries.Pagings.page_unico);
                    // On the first pass fromDate is the caller's desde cut to its date, so a desde
                    // with any time of day is sent as that day alone.
                    if (primeraIteracion)
                    {
                        rowXmlParamList.setFieldValue("firstIteration", "1");
                        rowXmlParamList.setFieldValue("fromDate", desde.ToString("yyyy-MM-dd"));
                        primeraIteracion = false;
                    }
                    else
                    {
                        // On later passes the resume date is the newest updating value among the
                        // rows collected so far. It is sent at day precision only, so for example
                        // 2024-03-05 14:20 is sent as 2024-03-05.
                        fcheini = ret.Max(pt => pt.updating);
                        rowXmlParamList.setFieldValue("firstIteration", "0");
                        rowXmlParamList.setFieldValue("fromDate", fcheini.ToString("yyyy-MM-dd"));
                    }
                    // The company filter is applied twice: once on the server through this
                    // criterion, and again in memory by the join below. A row the service returns
                    // for another DATAAREAID still never reaches ret.
                    p.addCriteria("DATAAREAID", "DATAAREAID", "eq", emp.cod_td_nsd);
                    // The value compared is the placeholder @wst_fip, not a date literal. The only
                    // values this method puts into rowXmlParamList are firstIteration and
                    // fromDate.
                    p.addCriteria("MODIFIEDDATETIME", "MODIFIEDDATETIME", "gt", "@wst_fip");

                    // Page size and number come from the XmlParm built in this pass. Nothing in
                    // this method carries a page counter from one call to the next, so successive
                    // requests differ only in firstIteration and fromDate.
                    var currpagenum = p.FormatedPagenum(PaginationPlaces.records);

                    // The error code returned by the service is written here but never read
                    // afterwards. A failed call is seen only as the rows it returns, or fails to
                    // return.
                    string errcode = default(string);
                    DataTable rardiagnostcs = soapCli.findRecords(emp.miEmpBase.CodigoCompania, p.AifQuery, rowXmlParamList.AifParameters, currpagenum.PageSize, currpagenum.PageNum, ref errcode);

                    #region Adding gsareadiagnosticoTrack with Update and Insert
                    // The loop has only one way out: a page that comes back with no rows.
                    // seguirDescargando is never set to false.
                    if (rardiagnostcs.Rows.Count == 0)
                        break;

                    // The join against the one-entry company array drops any row whose DATAAREAID
                    // differs from this company's code. It also attaches the local empresaID to
                    // each row that passes.
                    ret.AddRange(
                        from rardiagnos in rardiagnostcs.AsEnumerable()
                        join empr in empresasNSD on rardiagnos.Field<string>("DATAAREAID") equals empr.cod_td_nsd
                        select new gsareadiagnosticoTrack
                        {
                            // Field<long> throws InvalidCastException when RECID is DBNull, while
                            // Field<string> returns null. A row with no NAME is kept with a null
                            // nombre, but a row with no RECID stops the whole download.
                            id = rardiagnos.Field<long>("RECID"),
                            codigo = rardiagnos.Field<string>("DIAGNOSISAREAID"),
                            nombre = rardiagnos.Field<string>("NAME"),
                            empresaID = empr.id
                        });

                    #endregion

                }

            } //soapCli
            #endregion

            // Rows appear in the order their pages arrived. The list is empty when the first page
            // had no rows.
            return ret;
        }

        #endregion
#region CONDICIONESFUNCIONALES
        /// <summary>
        /// Reads functional conditions with paging constant page_250 and maps CONDITIONID to codigo
        /// and NAME to nombre. There is no second table, so each pass makes one service call.
        /// </summary>
        private List<gscondicionTrack> DownloadCondicioneFuncionales(DateTime desde, int empresaID, Sys_empresas_tracktype_Enum modoTrabajo)
        {
            var ret = new List<gscondicionTrack>();
            
            var emp = Sys.sessdata.GetEmpresaById(empresaID);
            var empresasNSD = new[] { new { id = empresaID, emp.cod_td_nsd } };

            #region Procesando condicionTrack
            using (dynamic soapCli = base.GetSoapClient(modoTrabajo))
            {
                bool seguirDescargando = true, primeraIteracion = true;
                DateTime fcheini = Const.fechaVigenciaInicialConsumoArray();
                while (seguirDescargando)
                {
                    XmlParmList rowXmlParamList = new XmlParmList();
                    XmlParm p = new XmlParm(ERP.Constants.AIFQueries.Set.Sfw, "Condicion Funcional", "sfw_Condicion_Funcional", ERP.Constants.AIFQueries.Table.sfw_Condicion_Funcional, ERP.Constants.AIFQueries.Pagings.page_250);
                    if (primeraIteracion)
                    {
                        rowXmlParamList.setFieldValue("firstIteration", "1");
                        rowXmlParamList.setFieldValue("fromDate", desde.ToString("yyyy-MM-dd"));
                        primeraIteracion = false;
                    }
                    else
                    {
                        // The next fromDate is the largest updating value among all condition
                        // tracks gathered so far. As with the other tables, Max throws if nothing
                        // has been gathered yet.
                        fcheini = ret.Max(pt => pt.updating);
                        rowXmlParamList.setFieldValue("firstIteration", "0");
                        rowXmlParamList.setFieldValue("fromDate", fcheini.ToString("yyyy-MM-dd"));
                    }
                    p.addCriteria("DATAAREAID", "DATAAREAID", "eq", emp.cod_td_nsd);
                    p.addCriteria("MODIFIEDDATETIME", "MODIFIEDDATETIME", "gt", "@wst_fip");

                    var currpagenum = p.FormatedPagenum(PaginationPlaces.records);
                    string errcode = default(string);
                    DataTable rardiagnostcs = soapCli.findRecords(emp.miEmpBase.CodigoCompania, p.AifQuery, rowXmlParamList.AifParameters, currpagenum.PageSize, currpagenum.PageNum, ref errcode);

                    #region Adding gscondicionTrack with Update and Insert
                    // A page whose rows all belong to another company is not empty, so it does not
                    // end the loop. Only a page with zero rows does.
                    if (rardiagnostcs.Rows.Count == 0)
                        break;

                    ret.AddRange(
                        from racondic in rardiagnostcs.AsEnumerable()
                        join empr in empresasNSD on racondic.Field<string>("DATAAREAID") equals empr.cod_td_nsd
                        select new gscondicionTrack
                        {
                            // The three columns are read with no column check. If CONDITIONID is
                            // absent from the returned table, Field throws ArgumentException and
                            // the download stops.
                            id = racondic.Field<long>("RECID"),
                            codigo = racondic.Field<string>("CONDITIONID"),
                            nombre = racondic.Field<string>("NAME"),
                            empresaID = empr.id
                        });

                    #endregion

                }

            } //soapCli
            #endregion

            return ret;
        }

        #endregion
#region area sintoma
        /// <summary>
        /// Reads symptom areas from sfw_Area_Sintoma with page_250. DownloadSintomas fetches the
        /// same table inside its own loop and links each symptom to an area row's RECID, the value
        /// stored here as id.
        /// </summary>
        private List<gsareasintomaTrack> DowloadAreaSintomas(DateTime desde, int empresaID, Sys_empresas_tracktype_Enum modoTrabajo)
        {

            var ret = new List<gsareasintomaTrack>();
            var emp = Sys.sessdata.GetEmpresaById(empresaID);
            var empresasNSD = new[] { new { id = empresaID, emp.cod_td_nsd } };

            #region Procesando areasintomas
            using (dynamic soapCli = base.GetSoapClient(modoTrabajo))
            {
                bool seguirDescargando = true, primeraIteracion = true;
                DateTime fcheini = Const.fechaVigenciaInicialConsumoArray();
                while (seguirDescargando)
                {
                    XmlParmList rowXmlParamList = new XmlParmList();
                    XmlParm p = new XmlParm(ERP.Constants.AIFQueries.Set.Sfw, "Area Sintoma", "sfw_Area_Sintoma", ERP.Constants.AIFQueries.Table.sfw_Area_Sintoma, ERP.Constants.AIFQueries.Pagings.page_250);
                    if (primeraIteracion)
                    {
                        rowXmlParamList.setFieldValue("firstIteration", "1");
                        rowXmlParamList.setFieldValue("fromDate", desde.ToString("yyyy-MM-dd"));
                        primeraIteracion = false;
                    }
                    else
                    {
                        fcheini = ret.Max(pt => pt.updating);
                        rowXmlParamList.setFieldValue("firstIteration", "0");
                        rowXmlParamList.setFieldValue("fromDate", fcheini.ToString("yyyy-MM-dd"));
                    }
                    p.addCriteria("DATAAREAID", "DATAAREAID", "eq", emp.cod_td_nsd);
                    p.addCriteria("MODIFIEDDATETIME", "MODIFIEDDATETIME", "gt", "@wst_fip");

                    var currpagenum = p.FormatedPagenum(PaginationPlaces.records);
                    string errcode = default(string);
                    // rareasintom holds only the rows returned for this pass. Rows from earlier
                    // passes live only in ret.
                    DataTable rareasintom = soapCli.findRecords(emp.miEmpBase.CodigoCompania, p.AifQuery, rowXmlParamList.AifParameters, currpagenum.PageSize, currpagenum.PageNum, ref errcode);

                    #region Adding gsareasintomaTrack with Update and Insert
                    if (rareasintom.Rows.Count == 0)
                        break;

                    ret.AddRange(
                        from rareasintoma in rareasintom.AsEnumerable()
                        join empr in empresasNSD on rareasintoma.Field<string>("DATAAREAID") equals empr.cod_td_nsd
                        select new gsareasintomaTrack
                        {
                            // The code column is written SymptomAreaId in mixed case. Looking up a
                            // DataTable column by name falls back to a case-insensitive match when
                            // no exact match exists, so a column returned as SYMPTOMAREAID is
                            // still found. Two columns that differ only in case would make the
                            // lookup throw.
                            id = rareasintoma.Field<long>("RECID"),
                            codigo = rareasintoma.Field<string>("SymptomAreaId"),
                            nombre = rareasintoma.Field<string>("NAME"),
                            empresaID = empr.id
                        });

                    #endregion

                }

            } //soapCli
            #endregion

            return ret;
        }

        #endregion
#region DIAGNOSTICO
        /// <summary>
        /// Reads diagnosis codes. Each pass fetches a page of sfw_Area_Diagnostico_Prueba rows and
        /// then the area table, and keeps a code only when its area is found there.
        /// areadiagnosticoID gets the area row's RECID, the same value DownloadAreaDiagnosticos
        /// stores as an area's id.
        /// </summary>
        private List<gsdiagnosticoTrack> DownloadDiagnosticos(DateTime desde, int empresaID, Sys_empresas_tracktype_Enum modoTrabajo)
        {

            var ret = new List<gsdiagnosticoTrack>();
            
            var emp = Sys.sessdata.GetEmpresaById(empresaID);
            var empresasNSD = new[] { new { id = empresaID, emp.cod_td_nsd } };

            #region Procesando diagnosticos
            using (dynamic soapCli = base.GetSoapClient(modoTrabajo))
            {
                bool seguirDescargando = true, primeraIteracion = true;
                DateTime fcheini = Const.fechaVigenciaInicialConsumoArray();
                while (seguirDescargando)
                {
                    XmlParmList rowXmlParamList = new XmlParmList();
                    XmlParm p = new XmlParm(ERP.Constants.AIFQueries.Set.Sfw, "Area Diagnostico Prueba", "sfw_Area_Diagnostico_Prueba", ERP.Constants.AIFQueries.Table.sfw_Area_Diagnostico_Prueba, ERP.Constants.AIFQueries.Pagings.page_250);
                    if (primeraIteracion)
                    {
                        rowXmlParamList.setFieldValue("firstIteration", "1");
                        rowXmlParamList.setFieldValue("fromDate", desde.ToString("yyyy-MM-dd"));
                        primeraIteracion = false;
                    }
                    else
                    {
                        fcheini = ret.Max(pt => pt.updating);
                        rowXmlParamList.setFieldValue("firstIteration", "0");
                        rowXmlParamList.setFieldValue("fromDate", fcheini.ToString("yyyy-MM-dd"));
                    }
                    p.addCriteria("DATAAREAID", "DATAAREAID", "eq", emp.cod_td_nsd);
                    p.addCriteria("MODIFIEDDATETIME", "MODIFIEDDATETIME", "gt", "@wst_fip");
                    // This page also gets a second MODIFIEDDATETIME criterion with fcheini to the
                    // second. On the first pass fcheini still holds the constant start date, not
                    // the caller's date; from the second pass on it holds the newest updating
                    // value read so far.
                    p.addCriteria("MODIFIEDDATETIME", "MODIFIEDDATETIME", "gt", fcheini.ToString("yyyy-MM-ddTHH:mm:ss"));

                    var currpagenum = p.FormatedPagenum(PaginationPlaces.records);
                    string errcode = default(string);
                    DataTable rdiagnosti = soapCli.findRecords(emp.miEmpBase.CodigoCompania, p.AifQuery, rowXmlParamList.AifParameters, currpagenum.PageSize, currpagenum.PageNum, ref errcode);

                    #region New embedded query
                    //SELECT * FROM sfw_Area_Diagnostico


                    var paramList = new XmlParmList();

                    // The area table is fetched again on every loop pass, with no date filter and
                    // only the company filter. Every page of diagnosis codes is therefore matched
                    // against the complete area list.
                    var pdiagnosti = new XmlParm(ERP.Constants.AIFQueries.Set.Sfw, "Area Diagnostico", "sfw_Area_Diagnostico", ERP.Constants.AIFQueries.Table.sfw_Area_Diagnostico, ERP.Constants.AIFQueries.Pagings.page_unico);
                    pdiagnosti.addCriteria("DATAAREAID", "DATAAREAID", "eq", emp.cod_td_nsd);

                    var currpagenumdiagnost = pdiagnosti.FormatedPagenum(PaginationPlaces.records);
                    // The same errcode variable is passed by ref again, so whatever the code query
                    // wrote into it is overwritten by this call.
                    DataTable rdiagnostiArea = soapCli.findRecords(emp.miEmpBase.CodigoCompania, pdiagnosti.AifQuery, paramList.AifParameters, currpagenumdiagnost.PageSize, currpagenumdiagnost.PageNum, ref errcode);


                    #endregion

                    #region Adding gsdiagnosticoTrack with Update and Insert
                    // The area query has already run when this check ends the loop, so the final
                    // empty pass still makes two service calls.
                    if (rdiagnosti.Rows.Count == 0)
                        break;

                    // Both joins are inner joins. A diagnosis code whose DATAAREAID and
                    // DIAGNOSISAREAID pair is not found in the area table fetched this pass is
                    // dropped, not stored with an empty area.
                    ret.AddRange(
                        from drdiagnos in rdiagnosti.AsEnumerable()
                        join drdiagnosArea in rdiagnostiArea.AsEnumerable()
                            on new { DATAAREAID = drdiagnos.Field<string>("DATAAREAID"), DIAGNOSISAREAID = drdiagnos.Field<string>("DIAGNOSISAREAID") }
                            equals new { DATAAREAID = drdiagnosArea.Field<string>("DATAAREAID"), DIAGNOSISAREAID = drdiagnosArea.Field<string>("DIAGNOSISAREAID") }
                        join empr in empresasNSD on drdiagnos.Field<string>("DATAAREAID") equals empr.cod_td_nsd
                        select new gsdiagnosticoTrack
                        {
                            // Field<long> on the area row's RECID throws if that value is DBNull.
                            // If the area table holds two rows with the same DATAAREAID and
                            // DIAGNOSISAREAID, a code matches both and appears twice in ret with
                            // the same id.
                            id = drdiagnos.Field<long>("RECID"),
                            codigo = drdiagnos.Field<string>("DIAGNOSISCODEID"),
                            nombre = drdiagnos.Field<string>("NAME"),
                            areadiagnosticoID = drdiagnosArea.Field<long>("RECID"),
                            empresaID = empr.id
                        });

                    #endregion

                }

            } //soapCli
            #endregion

            return ret;
        }

        #endregion
#region ETAPA REPARACION
        /// <summary>
        /// Reads repair stages with page_250. Besides code and name it records finalizada from the
        /// FINISHED column.
        /// </summary>
        private List<gsetapareparacionTrack> DownloadEtapaReparaciones(DateTime desde, int empresaID, Sys_empresas_tracktype_Enum modoTrabajo)
        {
            var ret = new List<gsetapareparacionTrack>();
            var emp = Sys.sessdata.GetEmpresaById(empresaID);
            var empresasNSD = new[] { new { id = empresaID, emp.cod_td_nsd } };

            #region Procesando etapa reparacion
            using (dynamic soapCli = base.GetSoapClient(modoTrabajo))
            {
                bool seguirDescargando = true, primeraIteracion = true;
                DateTime fcheini = Const.fechaVigenciaInicialConsumoArray();
                while (seguirDescargando)
                {
                    XmlParmList rowXmlParamList = new XmlParmList();
                    XmlParm p = new XmlParm(ERP.Constants.AIFQueries.Set.Sfw, "Etapa Reparacion", "sfw_Etapa_Reparacion", ERP.Constants.AIFQueries.Table.sfw_Etapa_Reparacion, ERP.Constants.AIFQueries.Pagings.page_250);
                    if (primeraIteracion)
                    {
                        rowXmlParamList.setFieldValue("firstIteration", "1");
                        rowXmlParamList.setFieldValue("fromDate", desde.ToString("yyyy-MM-dd"));
                        primeraIteracion = false;
                    }
                    else
                    {
                        fcheini = ret.Max(pt => pt.updating);
                        rowXmlParamList.setFieldValue("firstIteration", "0");
                        rowXmlParamList.setFieldValue("fromDate", fcheini.ToString("yyyy-MM-dd"));
                    }
                    p.addCriteria("DATAAREAID", "DATAAREAID", "eq", emp.cod_td_nsd);
                    p.addCriteria("MODIFIEDDATETIME", "MODIFIEDDATETIME", "gt", "@wst_fip");

                    var currpagenum = p.FormatedPagenum(PaginationPlaces.records);
                    string errcode = default(string);
                    DataTable rrepairstage = soapCli.findRecords(emp.miEmpBase.CodigoCompania, p.AifQuery, rowXmlParamList.AifParameters, currpagenum.PageSize, currpagenum.PageNum, ref errcode);

                    #region Adding gsetapareparacionTrack with Update and Insert
                    if (rrepairstage.Rows.Count == 0)
                        break;

                    ret.AddRange(
                       from r in rrepairstage.AsEnumerable()
                       join empr in empresasNSD on r.Field<string>("DATAAREAID") equals empr.cod_td_nsd
                       select new gsetapareparacionTrack
                       {
                           // finalizada is true only when FINISHED equals 1, and 0, 2 or any other
                           // value gives false. A DBNull FINISHED throws InvalidCastException from
                           // Field<int>.
                           id = r.Field<long>("RECID"),
                           codigo = r.Field<string>("REPAIRSTAGEID"),
                           nombre = r.Field<string>("NAME"),
                           finalizada = r.Field<int>("FINISHED") == 1,
                           empresaID = empr.id
                       });

                    #endregion

                }

            } //soapCli
            #endregion

            return ret;
        }

        #endregion
#region GRUPO OBJSERVICIO
        /// <summary>
        /// Reads service object groups with page_unico. Unlike the other reference tables, these
        /// tracks get descripcion and fechacreacion rather than nombre.
        /// </summary>
        private List<gsgrupoobjetoservicioTrack> DownloadGrupoObjetoServicio(DateTime desde, int empresaID, Sys_empresas_tracktype_Enum modoTrabajo)
        {
            var ret = new List<gsgrupoobjetoservicioTrack>();
            var emp = Sys.sessdata.GetEmpresaById(empresaID);
            var empresasNSD = new[] { new { id = empresaID, emp.cod_td_nsd } };

            #region Procesando gsgrupoobjetoservicio
            using (dynamic soapCli = base.GetSoapClient(modoTrabajo))
            {
                bool seguirDescargando = true, primeraIteracion = true;
                DateTime fcheini = Const.fechaVigenciaInicialConsumoArray();
                while (seguirDescargando)
                {
                    XmlParmList rowXmlParamList = new XmlParmList();
                    XmlParm p = new XmlParm(ERP.Constants.AIFQueries.Set.Sfw, "GrupoObjetoServicio", "sfw_GrupoObjetoServicio", ERP.Constants.AIFQueries.Table.sfw_GrupoObjetoServicio, ERP.Constants.AIFQueries.Pagings.page_unico);
                    if (primeraIteracion)
                    {
                        rowXmlParamList.setFieldValue("firstIteration", "1");
                        rowXmlParamList.setFieldValue("fromDate", desde.ToString("yyyy-MM-dd"));
                        primeraIteracion = false;
                    }
                    else
                    {
                        fcheini = ret.Max(pt => pt.updating);
                        rowXmlParamList.setFieldValue("firstIteration", "0");
                        rowXmlParamList.setFieldValue("fromDate", fcheini.ToString("yyyy-MM-dd"));
                    }
                    p.addCriteria("DATAAREAID", "DATAAREAID", "eq", emp.cod_td_nsd);
                    p.addCriteria("MODIFIEDDATETIME", "MODIFIEDDATETIME", "gt", "@wst_fip");

                    var currpagenum = p.FormatedPagenum(PaginationPlaces.records);
                    string errcode = default(string);
                    DataTable rservobject = soapCli.findRecords(emp.miEmpBase.CodigoCompania, p.AifQuery, rowXmlParamList.AifParameters, currpagenum.PageSize, currpagenum.PageNum, ref errcode);

                    #region Adding gsgrupoobjetoservicioTrack with Update and Insert
                    if (rservobject.Rows.Count == 0)
                        break;

                    ret.AddRange(
                       from r in rservobject.AsEnumerable()
                       join empr in empresasNSD on r.Field<string>("DATAAREAID") equals empr.cod_td_nsd
                       select new gsgrupoobjetoservicioTrack
                       {
                           // Field<DateTime> on CREATEDDATETIME throws when the value is DBNull,
                           // because the type is not nullable. The description column is named in
                           // lower case and is still found through the case-insensitive column
                           // lookup if the table spells it otherwise.
                           id = r.Field<long>("RECID"),
                           codigo = r.Field<string>("SERVICEOBJECTGROUP"),
                           descripcion = r.Field<string>("description"),
                           fechacreacion = r.Field<DateTime>("CREATEDDATETIME"),
                           empresaID = empr.id
                       });

                    #endregion

                }

            } //soapCli
            #endregion

            return ret;
        }

        #endregion
        #region OBJSERVICIO
        /// <summary>
        /// Reads service objects. Each pass fetches a page of sfw_InventTable item rows and then
        /// the service object table for the company. nombre is taken from the service object row
        /// that shares the item row's PARTY, and codigo from the item row's ITEMID.
        /// </summary>
        private List<gsobjetoservicioTrack> DownloadObjetoServicio(DateTime desde, int empresaID, Sys_empresas_tracktype_Enum modoTrabajo)
        {
            var ret = new List<gsobjetoservicioTrack>();
            var emp = Sys.sessdata.GetEmpresaById(empresaID);
            var empresasNSD = new[] { new { id = empresaID, emp.cod_td_nsd } };

            #region Procesando objservicios
            using (dynamic soapCli = base.GetSoapClient(modoTrabajo))
            {
                bool seguirDescargando = true, primeraIteracion = true;
                DateTime fcheini = Const.fechaVigenciaInicialConsumoArray();
                while (seguirDescargando)
                {
                    XmlParmList rowXmlParamList = new XmlParmList();
                    XmlParm p = new XmlParm(ERP.Constants.AIFQueries.Set.Sfw, "Objeto Servicio", "sfw_InventTable", ERP.Constants.AIFQueries.Table.sfw_InventTable, ERP.Constants.AIFQueries.Pagings.page_250);
                    if (primeraIteracion)
                    {
                        rowXmlParamList.setFieldValue("firstIteration", "1");
                        rowXmlParamList.setFieldValue("fromDate", desde.ToString("yyyy-MM-dd"));
                        primeraIteracion = false;
                    }
                    else
                    {
                        fcheini = ret.Max(pt => pt.updating);
                        rowXmlParamList.setFieldValue("firstIteration", "0");
                        rowXmlParamList.setFieldValue("fromDate", fcheini.ToString("yyyy-MM-dd"));
                    }
                    p.addCriteria("DATAAREAID", "DATAAREAID", "eq", emp.cod_td_nsd);
                    p.addCriteria("MODIFIEDDATETIME", "MODIFIEDDATETIME", "gt", "@wst_fip");
                    // This adds a literal timestamp criterion after the placeholder one. In the
                    // format yyyy-MM-ddTHH:mm:ss, T is copied as a literal and the clock is
                    // 24-hour, so 2:20:05 PM is written T14:20:05. The colons are the current
                    // culture's time separator.
                    p.addCriteria("MODIFIEDDATETIME", "MODIFIEDDATETIME", "gt", fcheini.ToString("yyyy-MM-ddTHH:mm:ss"));

                    var currpagenum = p.FormatedPagenum(PaginationPlaces.records);
                    string errcode = default(string);
                    DataTable rservobject = soapCli.findRecords(emp.miEmpBase.CodigoCompania, p.AifQuery, rowXmlParamList.AifParameters, currpagenum.PageSize, currpagenum.PageNum, ref errcode);

                    #region Performing query Ax SFW_SERVICEOBJECTTABLE

                    var paramListSscob = new XmlParmList();
                    // No paging constant is passed here, unlike the other queries. The page size
                    // comes from whatever default XmlParm uses.
                    var pSscob = new XmlParm(ERP.Constants.AIFQueries.Set.Sfw, "Objeto Servicio TAble", "sfw_SERVICEOBJECTTABLE", ERP.Constants.AIFQueries.Table.sfw_SERVICEOBJECTTABLE);
                    pSscob.addCriteria("DATAAREAID", "DATAAREAID", "eq", emp.cod_td_nsd);
                    var currpagenumsscob = pSscob.FormatedPagenum(PaginationPlaces.records);
                    // As with the area tables in DownloadDiagnosticos and DownloadSintomas, this
                    // whole table is requested again on every pass. That includes the last, empty
                    // one, because the row check comes after this call.
                    DataTable rservobjectTables = soapCli.findRecords(emp.miEmpBase.CodigoCompania, pSscob.AifQuery, paramListSscob.AifParameters, currpagenumsscob.PageSize, currpagenumsscob.PageNum, ref errcode);


                    #endregion

                    #region Adding gsobjetoservicioTrack with Update and Insert
                    if (rservobject.Rows.Count == 0)
                        break;

                    ret.AddRange(
                       from rr3x1 in rservobject.AsEnumerable()
                       join empr in empresasNSD on rr3x1.Field<string>("DATAAREAID") equals empr.cod_td_nsd
                       join rrsscob in rservobjectTables.AsEnumerable() on rr3x1.Field<string>("PARTY") equals rrsscob.Field<string>("PARTY")
                       select new gsobjetoservicioTrack
                       {
                           // The PARTY join multiplies rows. An item row whose PARTY matches two
                           // service object rows gives two tracks with the same RECID as id and
                           // different names. A row with a null PARTY matches nothing, because
                           // LINQ joins never pair null keys, so it is dropped.
                           id = rr3x1.Field<long>("RECID"),
                           codigo = rr3x1.Field<string>("ITEMID"),
                           nombre = rrsscob.Field<string>("NAME"),
                           empresaID = empr.id
                       });

                    #endregion

                }

            } //soapCli
            #endregion

            return ret;
        }

        #endregion
        #region RESOLUCION
        /// <summary>
        /// Reads resolution codes with page_250, mapping RESOLUTIONCODEID to codigo and NAME to
        /// nombre. No second table is read.
        /// </summary>
        private List<gsresolucionTrack> DownloadResolucion(DateTime desde, int empresaID, Sys_empresas_tracktype_Enum modoTrabajo)
        {
            var ret = new List<gsresolucionTrack>();
            var emp = Sys.sessdata.GetEmpresaById(empresaID);
            var empresasNSD = new[] { new { id = empresaID, emp.cod_td_nsd } };

            #region Procesando resolucion
            using (dynamic soapCli = base.GetSoapClient(modoTrabajo))
            {
                bool seguirDescargando = true, primeraIteracion = true;
                DateTime fcheini = Const.fechaVigenciaInicialConsumoArray();
                while (seguirDescargando)
                {
                    XmlParmList rowXmlParamList = new XmlParmList();
                    XmlParm p = new XmlParm(ERP.Constants.AIFQueries.Set.Sfw, "Resolucion", "sfw_Resolucion", ERP.Constants.AIFQueries.Table.sfw_Resolucion, ERP.Constants.AIFQueries.Pagings.page_250);
                    if (primeraIteracion)
                    {
                        rowXmlParamList.setFieldValue("firstIteration", "1");
                        rowXmlParamList.setFieldValue("fromDate", desde.ToString("yyyy-MM-dd"));
                        primeraIteracion = false;
                    }
                    else
                    {
                        fcheini = ret.Max(pt => pt.updating);
                        rowXmlParamList.setFieldValue("firstIteration", "0");
                        rowXmlParamList.setFieldValue("fromDate", fcheini.ToString("yyyy-MM-dd"));
                    }
                    p.addCriteria("DATAAREAID", "DATAAREAID", "eq", emp.cod_td_nsd);
                    p.addCriteria("MODIFIEDDATETIME", "MODIFIEDDATETIME", "gt", "@wst_fip");

                    var currpagenum = p.FormatedPagenum(PaginationPlaces.records);
                    string errcode = default(string);
                    DataTable rjobdecision = soapCli.findRecords(emp.miEmpBase.CodigoCompania, p.AifQuery, rowXmlParamList.AifParameters, currpagenum.PageSize, currpagenum.PageNum, ref errcode);

                    #region Adding gsresolucionTrack with Update and Insert
                    if (rjobdecision.Rows.Count == 0)
                        break;

                    ret.AddRange(
                        from r in rjobdecision.AsEnumerable()
                        join empr in empresasNSD on r.Field<string>("DATAAREAID") equals empr.cod_td_nsd
                        select new gsresolucionTrack
                        {
                            id = r.Field<long>("RECID"),
                            codigo = r.Field<string>("RESOLUTIONCODEID"),
                            nombre = r.Field<string>("NAME"),
                            empresaID = empr.id
                        });

                    #endregion

                }

            } //soapCli
            #endregion

            // As in every method here, the same RECID can appear again if a later page returns a
            // row already added, because nothing removes repeats from ret.
            return ret;
        }

        #endregion
        #region SINTOMA
        /// <summary>
        /// Reads symptom codes. Each pass fetches a page of sfw_Sintoma rows and then the area
        /// table with page_unico. areasintomaID gets the RECID of the area row sharing the
        /// symptom's SymptomAreaId, the same value DowloadAreaSintomas stores as an area's id.
        /// </summary>
        private List<gssintomaTrack> DownloadSintomas(DateTime desde, int empresaID, Sys_empresas_tracktype_Enum modoTrabajo)
        {
            var ret = new List<gssintomaTrack>();
            var emp = Sys.sessdata.GetEmpresaById(empresaID);
            var empresasNSD = new[] { new { id = empresaID, emp.cod_td_nsd } };

            #region Procesando sintomas
            using (dynamic soapCli = base.GetSoapClient(modoTrabajo))
            {
                bool seguirDescargando = true, primeraIteracion = true;
                DateTime fcheini = Const.fechaVigenciaInicialConsumoArray();
                while (seguirDescargando)
                {
                    XmlParmList rowXmlParamList = new XmlParmList();
                    XmlParm p = new XmlParm(ERP.Constants.AIFQueries.Set.Sfw, "Sintoma", "sfw_Sintoma", ERP.Constants.AIFQueries.Table.sfw_Sintoma, ERP.Constants.AIFQueries.Pagings.page_250);
                    if (primeraIteracion)
                    {
                        rowXmlParamList.setFieldValue("firstIteration", "1");
                        rowXmlParamList.setFieldValue("fromDate", desde.ToString("yyyy-MM-dd"));
                        primeraIteracion = false;
                    }
                    else
                    {
                        fcheini = ret.Max(pt => pt.updating);
                        rowXmlParamList.setFieldValue("firstIteration", "0");
                        rowXmlParamList.setFieldValue("fromDate", fcheini.ToString("yyyy-MM-dd"));
                    }
                    p.addCriteria("DATAAREAID", "DATAAREAID", "eq", emp.cod_td_nsd);
                    p.addCriteria("MODIFIEDDATETIME", "MODIFIEDDATETIME", "gt", "@wst_fip");

                    var currpagenum = p.FormatedPagenum(PaginationPlaces.records);
                    string errcode = default(string);
                    DataTable rsintoma = soapCli.findRecords(emp.miEmpBase.CodigoCompania, p.AifQuery, rowXmlParamList.AifParameters, currpagenum.PageSize, currpagenum.PageNum, ref errcode);

                    var paramList = new XmlParmList();
                    #region New embedded query
                    //SELECT * FROM sfw_Area_Sintoma
                    #endregion
                    var pareasint = new XmlParm(ERP.Constants.AIFQueries.Set.Sfw, "Area Sintoma", "sfw_Area_Sintoma", ERP.Constants.AIFQueries.Table.sfw_Area_Sintoma, ERP.Constants.AIFQueries.Pagings.page_unico);
                    //filtrar
                    pareasint.addCriteria("DATAAREAID", "DATAAREAID", "eq", emp.cod_td_nsd);

                    var currpagenumsintoma = pareasint.FormatedPagenum(PaginationPlaces.records);
                    // The area query overwrites the errcode left by the symptom query. It also
                    // runs on the pass whose symptom page turns out to be empty.
                    DataTable ratareasintoma = soapCli.findRecords(emp.miEmpBase.CodigoCompania, pareasint.AifQuery, paramList.AifParameters, currpagenumsintoma.PageSize, currpagenumsintoma.PageNum, ref errcode);

                    #region Adding gssintomaTrack with Update and Insert
                    if (rsintoma.Rows.Count == 0)
                        break;

                    ret.AddRange(
                        from rr2x1 in rsintoma.AsEnumerable()
                        join empr in empresasNSD on rr2x1.Field<string>("DATAAREAID") equals empr.cod_td_nsd
                        join rrsasintoma in ratareasintoma.AsEnumerable() on rr2x1.Field<string>("SymptomAreaId") equals rrsasintoma.Field<string>("SymptomAreaId")
                        select new gssintomaTrack
                        {
                            // The area join matches on SymptomAreaId alone. Its area table is
                            // limited to this company only by the DATAAREAID criterion above. A
                            // code shared by two area rows gives two tracks with the same id, and
                            // a symptom whose area is not found is dropped.
                            id = rr2x1.Field<long>("RECID"),
                            codigo = rr2x1.Field<string>("SYMPTOMCODEID"),
                            nombre = rr2x1.Field<string>("Name"),
                            areasintomaID = rrsasintoma.Field<long>("RECID"),
                            empresaID = empr.id
                        });

                    #endregion

                }

            } //soapCli
            #endregion

            return ret;

        }

        #endregion
        #region TAREA SERVICIO
        /// <summary>
        /// Reads service tasks with page_250. nombre is filled from TASKDESCRIPTION, not from a
        /// NAME column.
        /// </summary>
        private List<gstareaservicioTrack> DownloadTareaServicio(DateTime desde, int empresaID, Sys_empresas_tracktype_Enum modoTrabajo)
        {
            var ret = new List<gstareaservicioTrack>();
            var emp = Sys.sessdata.GetEmpresaById(empresaID);
            var empresasNSD = new[] { new { id = empresaID, emp.cod_td_nsd } };

            #region Procesando tareaserviciocs
            using (dynamic soapCli = base.GetSoapClient(modoTrabajo))
            {
                bool seguirDescargando = true, primeraIteracion = true;
                DateTime fcheini = Const.fechaVigenciaInicialConsumoArray();
                while (seguirDescargando)
                {
                    XmlParmList rowXmlParamList = new XmlParmList();
                    XmlParm p = new XmlParm(ERP.Constants.AIFQueries.Set.Sfw, "Tarea de Servicio", "sfw_Tarea_Servicio", ERP.Constants.AIFQueries.Table.sfw_Tarea_Servicio, ERP.Constants.AIFQueries.Pagings.page_250);
                    if (primeraIteracion)
                    {
                        rowXmlParamList.setFieldValue("firstIteration", "1");
                        rowXmlParamList.setFieldValue("fromDate", desde.ToString("yyyy-MM-dd"));
                        primeraIteracion = false;
                    }
                    else
                    {
                        fcheini = ret.Max(pt => pt.updating);
                        rowXmlParamList.setFieldValue("firstIteration", "0");
                        rowXmlParamList.setFieldValue("fromDate", fcheini.ToString("yyyy-MM-dd"));
                    }
                    p.addCriteria("DATAAREAID", "DATAAREAID", "eq", emp.cod_td_nsd);
                    p.addCriteria("MODIFIEDDATETIME", "MODIFIEDDATETIME", "gt", "@wst_fip");

                    var currpagenum = p.FormatedPagenum(PaginationPlaces.records);
                    string errcode = default(string);
                    DataTable rtareaservicio = soapCli.findRecords(emp.miEmpBase.CodigoCompania, p.AifQuery, rowXmlParamList.AifParameters, currpagenum.PageSize, currpagenum.PageNum, ref errcode);

                    #region Adding gstareaservicioTrack with Update and Insert
                    if (rtareaservicio.Rows.Count == 0)
                        break;

                    ret.AddRange(
                        from r in rtareaservicio.AsEnumerable()
                        join empr in empresasNSD on r.Field<string>("DATAAREAID") equals empr.cod_td_nsd
                        select new gstareaservicioTrack
                        {
                            id = r.Field<long>("RECID"),
                            codigo = r.Field<string>("SERVICETASKID"),
                            nombre = r.Field<string>("TASKDESCRIPTION"),
                            empresaID = empr.id
                        });

                    #endregion

                }

            } //soapCli
            #endregion

            // Each pass adds every row of its page that passes the company join. The list is empty
            // when the first page had no rows.
            return ret;
        }
        #endregion
#endregion

#region Servicios
#region EQUIVALENCIA


        /// <summary>
        /// Download methodo AX eq equivalence
        /// </summary>
        /// <returns></returns>
        private List<gsrelacionobjetoservicioTrack> DownloadRelacionObjetoServicio(DateTime desde, int empresaID, Sys_empresas_tracktype_Enum modoTrabajo)
        {
            // Reads service object equivalences with page_250. Each row carries two RECID
            // references, the service object line and its equivalent, and each one is written to
            // both an ID field and a Recidref field.
            var ret = new List<gsrelacionobjetoservicioTrack>();
            var emp = Sys.sessdata.GetEmpresaById(empresaID);
            var empresasNSD = new[] { new { id = empresaID, emp.cod_td_nsd } };

            #region Procesando relacion objetoservicios
            using (dynamic soapCli = base.GetSoapClient(modoTrabajo))
            {
                bool seguirDescargando = true, primeraIteracion = true;
                DateTime fcheini = Const.fechaVigenciaInicialConsumoArray();
                while (seguirDescargando)
                {
                    XmlParmList rowXmlParamList = new XmlParmList();
                    XmlParm p = new XmlParm(ERP.Constants.AIFQueries.Set.Sfw, "Relacion Objecto Servicio", "sfw_Relacion_Objecto_Servicio", ERP.Constants.AIFQueries.Table.sfw_Relacion_Objecto_Servicio, ERP.Constants.AIFQueries.Pagings.page_250);
                    if (primeraIteracion)
                    {
                        rowXmlParamList.setFieldValue("firstIteration", "1");
                        rowXmlParamList.setFieldValue("fromDate", desde.ToString("yyyy-MM-dd"));
                        primeraIteracion = false;
                    }
                    else
                    {
                        fcheini = ret.Max(pt => pt.updating);
                        rowXmlParamList.setFieldValue("firstIteration", "0");
                        rowXmlParamList.setFieldValue("fromDate", fcheini.ToString("yyyy-MM-dd"));
                    }
                    p.addCriteria("DATAAREAID", "DATAAREAID", "eq", emp.cod_td_nsd);
                    p.addCriteria("MODIFIEDDATETIME", "MODIFIEDDATETIME", "gt", "@wst_fip");

                    var currpagenum = p.FormatedPagenum(PaginationPlaces.records);
                    string errcode = default(string);
                    DataTable rservobjectrela = soapCli.findRecords(emp.miEmpBase.CodigoCompania, p.AifQuery, rowXmlParamList.AifParameters, currpagenum.PageSize, currpagenum.PageNum, ref errcode);

                    #region Adding gsrelacionobjetoservicioTrack with Update and Insert
                    if (rservobjectrela.Rows.Count == 0)
                        break;

                    ret.AddRange(
                       from r in rservobjectrela.AsEnumerable()
                       join empr in empresasNSD on r.Field<string>("DATAAREAID") equals empr.cod_td_nsd
                       select new gsrelacionobjetoservicioTrack
                       {
                           // Both RECID references use Field<long>, so DBNull in
                           // SERVICEOBJECTLINERECID or EQUIVALENCERECID throws. TODATE and
                           // FROMDATE are read as DateTime? and become null when empty. REASON
                           // ends up in observacion.
                           id = r.Field<long>("RECID"),
                           empresaID = empr.id,
                           codigo = r.Field<string>("EQUIVALENCENUM"),
                           fechafin = r.Field<DateTime?>("TODATE"),
                           fechainicio = r.Field<DateTime?>("FROMDATE"),
                           grupoobjetoservicioarticuloID = r.Field<long>("SERVICEOBJECTLINERECID"),
                           grupoobjetoservicioarticuloRecidref = r.Field<long>("SERVICEOBJECTLINERECID"),
                           grupoobjetoservicioequivalenteID = r.Field<long>("EQUIVALENCERECID"),
                           grupoobjetoservicioequivalenteRecidref = r.Field<long>("EQUIVALENCERECID"),
                           observacion = r.Field<string>("REASON")

                       });

                    #endregion

                }

            } //soapCli
            #endregion

            return ret;
        }

        #endregion
#region PEDIDO SERVICIO 
        /// <summary>
        /// Reads service orders. Each pass fetches a page of sfw_Pedido_Servicio rows and then two
        /// order-header tables for the company. It builds one track for each order row that has a
        /// header row in SERVICEORDERTABLE. tipoPedido comes from that header row, and every other
        /// field comes from the order row.
        /// </summary>
        private List<gspedidoservicioTrack> DownloadPedidoServicio(DateTime desde, int empresaID, Sys_empresas_tracktype_Enum modoTrabajo)
        {
            var ret = new List<gspedidoservicioTrack>();

            var emp = Sys.sessdata.GetEmpresaById(empresaID);
            var empresasNSD = new[] { new { id = empresaID, emp.cod_td_nsd } };

            #region Procesando pedidosservicioscs
            using (dynamic soapCli = base.GetSoapClient(modoTrabajo))
            {
                bool seguirDescargando = true, primeraIteracion = true;
                DateTime fcheini = Const.fechaVigenciaInicialConsumoArray();
                while (seguirDescargando)
                {
                    XmlParmList rowXmlParamList = new XmlParmList();
                    XmlParm p = new XmlParm(ERP.Constants.AIFQueries.Set.Sfw, "Pedido Servicio", "sfw_Pedido_Servicio", ERP.Constants.AIFQueries.Table.sfw_Pedido_Servicio, ERP.Constants.AIFQueries.Pagings.page_250);
                    if (primeraIteracion)
                    {
                        rowXmlParamList.setFieldValue("firstIteration", "1");
                        rowXmlParamList.setFieldValue("fromDate", desde.ToString("yyyy-MM-dd"));
                        primeraIteracion = false;
                    }
                    else
                    {
                        fcheini = ret.Max(pt => pt.updating);
                        rowXmlParamList.setFieldValue("firstIteration", "0");
                        rowXmlParamList.setFieldValue("fromDate", fcheini.ToString("yyyy-MM-dd"));
                    }
                    p.addCriteria("DATAAREAID", "DATAAREAID", "eq", emp.cod_td_nsd);
                    p.addCriteria("MODIFIEDDATETIME", "MODIFIEDDATETIME", "gt", "@wst_fip");
                    // As in DownloadObjetoServicio, a literal MODIFIEDDATETIME criterion built
                    // from fcheini follows the placeholder one.
                    p.addCriteria("MODIFIEDDATETIME", "MODIFIEDDATETIME", "gt", fcheini.ToString("yyyy-MM-ddTHH:mm:ss"));

                    var currpagenum = p.FormatedPagenum(PaginationPlaces.records);
                    string errcode = default(string);
                    DataTable rservorder = soapCli.findRecords(emp.miEmpBase.CodigoCompania, p.AifQuery, rowXmlParamList.AifParameters, currpagenum.PageSize, currpagenum.PageNum, ref errcode);


                    #region Get ServiceOrderTable entity data from ServiceOrderTable


                    var tbServordId = new XmlParm(ERP.Constants.AIFQueries.Set.Sfw, "tbServordId", "sfw_SERVICEORDERTABLE", ERP.Constants.AIFQueries.Table.sfw_SERVICEORDERTABLE, ERP.Constants.AIFQueries.Pagings.page_250);
                    tbServordId.addCriteria("DATAAREAID", "DATAAREAID", "eq", emp.cod_td_nsd);
                    // The order-ID criterion is the placeholder @SERVICEORDERLINE_ID. No value is
                    // bound for it in paramList here.
                    tbServordId.addCriteria("SERVICEORDERID", "SERVICEORDERID", "eq", "@SERVICEORDERLINE_ID");

                    // The header query is sent with a new XmlParmList that has no values set.
                    var paramList = new XmlParmList();
                    var currpagenumDetail = tbServordId.FormatedPagenum(PaginationPlaces.records);
                    DataTable tServordIds = soapCli.findRecords(emp.miEmpBase.CodigoCompania, tbServordId.AifQuery, paramList.AifParameters, currpagenumDetail.PageSize, currpagenumDetail.PageNum, ref errcode);


                    #endregion
                    #region Get ServiceOrderTable2 entity data from ServiceOrderTable


                    var tbServordIdTable2 = new XmlParm(ERP.Constants.AIFQueries.Set.Sfw, "tbServordId", "sfw_SERVICEORDERTABLE2", ERP.Constants.AIFQueries.Table.sfw_SERVICEORDERTABLE2, ERP.Constants.AIFQueries.Pagings.page_250);
                    tbServordIdTable2.addCriteria("DATAAREAID", "DATAAREAID", "eq", emp.cod_td_nsd);
                    tbServordIdTable2.addCriteria("SERVICEORDERID", "SERVICEORDERID", "eq", "@SERVICEORDERLINE_ID");

                    var paramListTable2 = new XmlParmList();
                    // currpagenumDetail is reused, so it now holds the paging of the
                    // SERVICEORDERTABLE2 query rather than the first header query.
                    currpagenumDetail = tbServordIdTable2.FormatedPagenum(PaginationPlaces.records);

                    DataTable tServordIdsTable2 = soapCli.findRecords(emp.miEmpBase.CodigoCompania, tbServordIdTable2.AifQuery, paramListTable2.AifParameters, currpagenumDetail.PageSize, currpagenumDetail.PageNum, ref errcode);

                    #endregion
                    #region Adding gspedidoservicioTrack with Update and Insert
                    // Both header queries have already run when an empty order page ends the loop.
                    if (rservorder.Rows.Count == 0)
                        break;
                    else
                    {
                        // The join with SERVICEORDERTABLE is inner, so an order with no header row
                        // there is dropped. The join with SERVICEORDERTABLE2 is a left join, and
                        // its row is not used in the projection.
                        ret.AddRange(
                           from lr5x1 in rservorder.AsEnumerable()
                           join empr in empresasNSD on lr5x1.Field<string>("DATAAREAID") equals empr.cod_td_nsd
                           join lr5x1x1 in tServordIds.AsEnumerable() on lr5x1.Field<string>("SERVICEORDERID") equals lr5x1x1.Field<string>("SERVICEORDERID")
                           // Left join with serviceOrdertable2
                           join lrSOTAble2 in tServordIdsTable2.AsEnumerable() on lr5x1.Field<string>("SERVICEORDERID") equals lrSOTAble2.Field<string>("SERVICEORDERID") into lj1
                           from lrsot2 in lj1.DefaultIfEmpty()
                           select new gspedidoservicioTrack
                           {
                               // The three display flags are true only for the value 1.
                               // SHOWDELNOTETEXT, SHOWINVOICETEXT, MULTILINERFX and
                               // SERVICEORDERSTATUSTYPE are read with Field<int>, so DBNull in any
                               // of them throws, while REQUESTDELIVERYDATE is nullable. An order
                               // with two header rows, or with two SERVICEORDERTABLE2 rows, gives
                               // duplicate tracks with the same id.
                               id = lr5x1.Field<long>("RECID"),
                               codigo = lr5x1.Field<string>("SERVICEORDERID"),
                               muestraAlbaran = lr5x1.Field<int>("SHOWDELNOTETEXT") == 1,
                               muestraFactura = lr5x1.Field<int>("SHOWINVOICETEXT") == 1,
                               muestraPedidoVenta = lr5x1.Field<int>("MULTILINERFX") == 1,
                               plazoEnvio = lr5x1.Field<DateTime?>("REQUESTDELIVERYDATE"),
                               ultimoAlbaranServ = lr5x1.Field<string>("LASTDELIVERYNOTESERV"),
                               estado = lr5x1.Field<int>("SERVICEORDERSTATUSTYPE"),
                               pedidoVentaServ = lr5x1.Field<string>("SALESDTLINKIDSERV"),
                               tipoPedido = lr5x1x1.Field<int>("ACCOUNTNUM_SERVORDERTYPE"),
                               empresaID = empr.id,
                           });
                    }

                    #endregion

                }

            } //soapCli
            #endregion

            return ret;
        }

        #endregion
#region IT PEDIDO SERVICIO
        /// <summary>
        /// Reads service order line items. Each pass fetches a page of sfw_Itlinea_Pedido_Servicio
        /// rows and then SERVICEORDERLINE rows, matching on order id and line number together.
        /// pedidoservicioID holds the matched SERVICEORDERLINE row's RECID, not the RECID of an
        /// order header.
        /// </summary>
        private List<gsitpedidoservicioTrack> DownloadSitpedidoServicio(DateTime desde, int empresaID, Sys_empresas_tracktype_Enum modoTrabajo)
        {
            var ret = new List<gsitpedidoservicioTrack>();
            var emp = Sys.sessdata.GetEmpresaById(empresaID);
            var empresasNSD = new[] { new { id = empresaID, emp.cod_td_nsd } };

            #region Procesando itpedidoservicioscs
            using (dynamic soapCli = base.GetSoapClient(modoTrabajo))
            {
                bool seguirDescargando = true, primeraIteracion = true;
                DateTime fcheini = Const.fechaVigenciaInicialConsumoArray();
                while (seguirDescargando)
                {
                    XmlParmList rowXmlParamList = new XmlParmList();
                    XmlParm p = new XmlParm(ERP.Constants.AIFQueries.Set.Sfw, "IT Linea Pedido Servicio", "sfw_Itlinea_Pedido_Servicio", ERP.Constants.AIFQueries.Table.sfw_Itlinea_Pedido_Servicio, ERP.Constants.AIFQueries.Pagings.page_250);
                    if (primeraIteracion)
                    {
                        rowXmlParamList.setFieldValue("firstIteration", "1");
                        rowXmlParamList.setFieldValue("fromDate", desde.ToString("yyyy-MM-dd"));
                        primeraIteracion = false;
                    }
                    else
                    {
                        fcheini = ret.Max(pt => pt.updating);
                        rowXmlParamList.setFieldValue("firstIteration", "0");
                        rowXmlParamList.setFieldValue("fromDate", fcheini.ToString("yyyy-MM-dd"));
                    }
                    p.addCriteria("DATAAREAID", "DATAAREAID", "eq", emp.cod_td_nsd);
                    p.addCriteria("MODIFIEDDATETIME", "MODIFIEDDATETIME", "gt", "@wst_fip");
                    p.addCriteria("MODIFIEDDATETIME", "MODIFIEDDATETIME", "gt", fcheini.ToString("yyyy-MM-ddTHH:mm:ss"));

                    var currpagenum = p.FormatedPagenum(PaginationPlaces.records);
                    string errcode = default(string);
                    DataTable rservorderlineIt = soapCli.findRecords(emp.miEmpBase.CodigoCompania, p.AifQuery, rowXmlParamList.AifParameters, currpagenum.PageSize, currpagenum.PageNum, ref errcode);
                    #region Get ServiceOrderLine entity data from ServiceOrderLineIT

                    var tbServordlinid = new XmlParm(ERP.Constants.AIFQueries.Set.Sfw, "tbServordId", "sfw_SERVICEORDERLINE", ERP.Constants.AIFQueries.Table.sfw_SERVICEORDERLINE, ERP.Constants.AIFQueries.Pagings.page_250);
                    tbServordlinid.addCriteria("DATAAREAID", "DATAAREAID", "eq", emp.cod_td_nsd);
                    // Both order and line criteria use placeholders. The parameter list passed
                    // with this query is empty.
                    tbServordlinid.addCriteria("SERVICEORDERID", "SERVICEORDERID", "eq", "@SERVORDERID");
                    tbServordlinid.addCriteria("SERVICEORDERLINE", "SERVICEORDERLINE", "eq", "@SERVORDERLINEID");

                    var paramListOSid = new XmlParmList();
                    var currpagenumOSid = tbServordlinid.FormatedPagenum(PaginationPlaces.records);
                    // errcode is shared by ref with the query above and is overwritten here. The
                    // SERVICEORDERLINE query also runs on the final empty pass.
                    DataTable tServordLinIds = soapCli.findRecords(emp.miEmpBase.CodigoCompania, tbServordlinid.AifQuery, paramListOSid.AifParameters, currpagenumOSid.PageSize, currpagenumOSid.PageNum, ref errcode);

                    #endregion

                    #region Adding gsitpedidoservicioTrack with Update and Insert
                    if (rservorderlineIt.Rows.Count == 0)
                        break;

                    ret.AddRange(
                       from etoi in rservorderlineIt.AsEnumerable()
                       join empr in empresasNSD on etoi.Field<string>("DATAAREAID") equals empr.cod_td_nsd
                       join tservinds in tServordLinIds.AsEnumerable() on new
                       {
                           SERVICEORDERID = etoi.Field<string>("SERVICEORDERID"),
                           SERVICEORDERLINE = etoi.Field<int>("SERVICEORDERLINE")
                       } equals new { SERVICEORDERID = tservinds.Field<string>("SERVICEORDERID"), SERVICEORDERLINE = tservinds.Field<int>("SERVICEORDERLINE") }
                       select new gsitpedidoservicioTrack
                       {
                           // esReprogramacion is true only when SERVICEORDERLINETYPE is 1. lineaPV
                           // holds LINERFXSALESLINERECID read as an int.
                           id = etoi.Field<long>("RECID"),
                           pedidoservicioID = tservinds.Field<long>("RECID"),
                           esReprogramacion = etoi.Field<int>("SERVICEORDERLINETYPE") == 1,
                           lineaPV = etoi.Field<int>("LINERFXSALESLINERECID"),
                           empresaID = empr.id
                       });

                    #endregion

                }

            } //soapCli

            #endregion

            return ret;
        }

        #endregion
        #endregion
        #region Mando
        #region CATEGORIA GASTO

        /// <summary>
        /// Download methodo AX categorias gasto de proyecto
        /// </summary>
        /// <returns></returns>
        private List<categoriagastoTrack> DownloadCategoriasGasto(DateTime desde, int empresaID, Sys_empresas_tracktype_Enum modoTrabajo)
        {
            // Reads expense categories. The query is built with no paging constant, and a row is
            // kept only if it carries AUTOPAYMENT, CATEGORYID and CATEGORYTYPE. The local function
            // cei turns CATEGORYTYPE into a category name.
            var ret = new List<categoriagastoTrack>();
            
            var emp = Sys.sessdata.GetEmpresaById(empresaID);
            var empresasNSD = new[] { new { id = empresaID, emp.cod_td_nsd } };

            #region Procesando categoriasgasto
            using (dynamic soapCli = base.GetSoapClient(modoTrabajo))
            {
                bool seguirDescargando = true, primeraIteracion = true;
                DateTime fcheini = Const.fechaVigenciaInicialConsumoArray();
                while (seguirDescargando)
                {
                    XmlParmList rowXmlParamList = new XmlParmList();
                    // The criteria are chained onto the constructor, so they are built once per
                    // pass. MODIFIEDDATETIME with @wst_fip is added twice. FECHAGASTOS is compared
                    // against the fiscal-year opening date, written in quotes as yyyy-MM-dd.
                    XmlParm p = new XmlParm(ERP.Constants.AIFQueries.Set.Sfw, "Categorias Gasto", ERP.Constants.AIFQueries.Table.sfw_categoria_gasto).addCriteria("DATAAREAID", "DATAAREAID", "eq", emp.cod_td_nsd).addCriteria("MODIFIEDDATETIME", "MODIFIEDDATETIME", "gt", "@wst_fip").addCriteria("MODIFIEDDATETIME", "MODIFIEDDATETIME", "gt", "@wst_fip").addCriteria("", "FECHAGASTOS", "gt", "'" + emp.miEmpBase.FechaAperturaEjercicio.ToString("yyyy-MM-dd") + "'", CriteriaRelations.and); ;

                    // Here the criteria were already added when p was built, so only the parameter
                    // list changes from pass to pass.
                    if (primeraIteracion)
                    {
                        rowXmlParamList.setFieldValue("firstIteration", "1");
                        rowXmlParamList.setFieldValue("fromDate", desde.ToString("yyyy-MM-dd"));
                        primeraIteracion = false;
                    }
                    else
                    {
                        // ret can be empty here even after a page with rows, when every row failed
                        // the column check or the company join. Max then throws
                        // InvalidOperationException.
                        fcheini = ret.Max(pt => pt.updating);
                        rowXmlParamList.setFieldValue("firstIteration", "0");
                        rowXmlParamList.setFieldValue("fromDate", fcheini.ToString("yyyy-MM-dd"));
                    }

                    var currpagenum = p.FormatedPagenum(PaginationPlaces.records);
                    string errcode = default(string);
                    DataTable categorias = soapCli.findRecords(emp.miEmpBase.CodigoCompania, p.AifQuery, rowXmlParamList.AifParameters, currpagenum.PageSize, currpagenum.PageNum, ref errcode);

                    #region Adding entidqdes to Track collection

                    if (categorias.Rows.Count == 0)
                        break;

                    // A row lacking any of AUTOPAYMENT, CATEGORYID or CATEGORYTYPE is skipped
                    // before the company join. Because of this filter, Field calls below do not
                    // meet those columns missing.
                    ret.AddRange(from e in categorias.AsEnumerable()
                                 where IsColDatatable<int>(e, "AUTOPAYMENT") && IsColDatatable<string>(e, "CATEGORYID") && IsColDatatable<string>(e, "CATEGORYTYPE")
                                 join empr in empresasNSD on e.Field<string>("DATAAREAID") equals empr.cod_td_nsd
                                 select new categoriagastoTrack
                                 {
                                     // esDieta and notaGasto are true for any value above 0, so 2
                                     // counts the same as 1. DIET is not one of the columns
                                     // checked in the where clause. cei is declared after the
                                     // loop, which C# allows for local functions.
                                     id = e.Field<long>("RECID"),
                                     esDieta = e.Field<int>("DIET") > 0,
                                     tipo = cei(e),
                                     notaGasto = e.Field<int>("AUTOPAYMENT") > 0,
                                     codigo = e.Field<string>("CATEGORYID"),
                                     nombre = e.Field<string>("CATEGORYNAME"),
                                     empresaID = empr.id
                                 }
                                 );
                    #endregion

                }

            } //soapCli
            #endregion

            #region Local functions

            // CATEGORYTYPE arrives as a string and is parsed as an integer. Codes outside 0 to 5
            // map to null. A non-numeric string makes Convert.ToInt32 throw.
            string cei(DataRow f)
            {
                // cei repeats the column check itself, so it also returns null for a row that
                // lacks CATEGORYTYPE.
                if (IsColDatatable<string>(f, "CATEGORYTYPE") == false)
                    return default(string);

                // For example, "3" gives ALOJAMIENTO, while "7" and "-1" give null.
                // Convert.ToInt32 accepts surrounding spaces, so " 2 " gives COMIDAS, and it
                // throws OverflowException for numbers beyond the int range.
                switch (Convert.ToInt32(f.Field<string>("CATEGORYTYPE")))
                {
                    case 0: return "TRANSPORTE";
                    case 1: return "DIETAS";
                    case 2: return "COMIDAS";
                    case 3: return "ALOJAMIENTO";
                    case 4: return "COMUNICACION";
                    case 5: return "OTROS";
                    default: return default(string);
                }
            }

            #endregion

            return ret;
        }
        #endregion
        #region CATEGORIA PROYECTO

        /// <summary>
        /// Download methodo AX categorias de proyecto
        /// </summary>
        /// <returns></returns>
        private List<categoriaproyectoTrack> DownloadCategoriasProyecto(DateTime desde, int empresaID, Sys_empresas_tracktype_Enum modoTrabajo)
        {
            // Reads project categories from the cost-type table, joins them to the local country
            // list and gives them three-digit codes. The tracks get no id from the ERP row.
            var ret = new List<categoriaproyectoTrack>();
            
            // No company array is built here. Filtering by company relies only on the DATAAREAID
            // criterion in the query.
            var emp = Sys.sessdata.GetEmpresaById(empresaID);

            #region Procesando categorias de proyecto

            using (dynamic soapCli = base.GetSoapClient(modoTrabajo))
            {
                bool seguirDescargando = true, primeraIteracion = true;
                DateTime fcheini = Const.fechaVigenciaInicialConsumoArray();
                while (seguirDescargando)
                {
                    XmlParmList rowXmlParamList = new XmlParmList();
                    // The company criterion and the @wst_fip criterion are chained onto the
                    // constructor, and no paging constant is passed.
                    XmlParm p = new XmlParm(ERP.Constants.AIFQueries.Set.Sfw, "Categorias de Proyecto", ERP.Constants.AIFQueries.Table.sfw_tipo_coste).addCriteria("DATAAREAID", "DATAAREAID", "eq", emp.cod_td_nsd).addCriteria("MODIFIEDDATETIME", "MODIFIEDDATETIME", "gt", "@wst_fip"); ;

                    if (primeraIteracion)
                    {
                        rowXmlParamList.setFieldValue("firstIteration", "1");
                        rowXmlParamList.setFieldValue("fromDate", desde.ToString("yyyy-MM-dd"));
                        primeraIteracion = false;
                    }
                    else
                    {
                        // If every row of the first page failed the country join, ret is empty
                        // here and Max throws InvalidOperationException.
                        fcheini = ret.Max(pt => pt.updating);
                        rowXmlParamList.setFieldValue("firstIteration", "0");
                        rowXmlParamList.setFieldValue("fromDate", fcheini.ToString("yyyy-MM-dd"));
                    }

                    var currpagenum = p.FormatedPagenum(PaginationPlaces.records);
                    string errcode = default(string);
                    DataTable categorias = soapCli.findRecords(emp.miEmpBase.CodigoCompania, p.AifQuery, rowXmlParamList.AifParameters, currpagenum.PageSize, currpagenum.PageNum, ref errcode);

                    #region Adding entidqdes to Track collection

                    // PAIS and paisID are read with Field<int>, so DBNull in either one throws
                    // InvalidCastException. If the country table holds two rows with the same
                    // paisID, a category appears twice. agrupar is always 0 and autonomoID is
                    // always null.
                    if (categorias.Rows.Count == 0)
                        break;

                    // There is no company join here; every row is given the caller's empresaID.
                    // Rows whose PAIS is not found in the local country table are dropped.
                    ret.AddRange(from e in categorias.AsEnumerable()
                                 join epais in connModelBase.paises.AsEnumerable() on e.Field<int>("PAIS") equals epais.Field<int>("paisID")
                                 select new categoriaproyectoTrack
                                 {
                                     // The code is zero-padded to three digits, so 7 becomes "007"
                                     // and 1234 stays "1234".
                                     codigo = e.Field<int>("CATEGORIACOSTEID").ToString("D3"),
                                     descripcion = e.Field<string>("NAME"),
                                     empresaID = empresaID,
                                     paisID = (long?)epais.Field<int>("paisID"),
                                     agrupar = 0,
                                     autonomoID = default(long?)
                                 }
                                 );
                    #endregion

                }

            } //soapCli
            #endregion

            return ret;
        }
        #endregion

        #endregion

#region Ordenes de Trabajo
        #region Inventario

        #region Combinación de Inventario

        /// <summary>
        /// Download methodo AX Dimensiones de Inventario
        /// </summary>
        /// <returns></returns>
        private List<inventdimcombinacionTrack> DownloadInventDimCombinacion(DateTime desde, int empresaID, Sys_empresas_tracktype_Enum modoTrabajo)
        {
            // Reads inventory dimension combinations. It turns each row's item, size, colour,
            // style and configuration codes into IDs taken from the ArticulosDatos,
            // ArtTamanoDatos, ArtColorDatos, ArtEstiloDatos and ArtConfiguracionDatos row sets.
            var ret = new List<inventdimcombinacionTrack>();
            var emp = Sys.sessdata.GetEmpresaById(empresaID);
            var empresasNSD = new[] { new { id = empresaID, emp.cod_td_nsd } };

            #region Procesando InventDimCombinacion
            using (dynamic soapCli = base.GetSoapClient(modoTrabajo))  
            {
                bool seguirDescargando = true, primeraIteracion = true;
                DateTime fcheini = Const.fechaVigenciaInicialConsumoArray();
                while (seguirDescargando)
                {
                    XmlParmList rowXmlParamList = new XmlParmList();
                    // This query uses Set.Inventsum, while every other query in this file uses
                    // Set.Sfw. Paging is page_unico.
                    XmlParm p = new XmlParm(ERP.Constants.AIFQueries.Set.Inventsum, "Combinaciones Estado", "sfw_InventDim", ERP.Constants.AIFQueries.Table.sfw_InventDim, ERP.Constants.AIFQueries.Pagings.page_unico);

                    if (primeraIteracion)
                    {
                        rowXmlParamList.setFieldValue("firstIteration", "1");
                        rowXmlParamList.setFieldValue("fromDate", desde.ToString("yyyy-MM-dd"));
                        primeraIteracion = false;
                    }
                    else
                    {
                        fcheini = ret.Max(pt => pt.updating);
                        rowXmlParamList.setFieldValue("firstIteration", "0");
                        rowXmlParamList.setFieldValue("fromDate", fcheini.ToString("yyyy-MM-dd"));
                    }
                    p.addCriteria("DATAAREAID", "DATAAREAID", "eq", emp.cod_td_nsd);
                    p.addCriteria("MODIFIEDDATETIME", "MODIFIEDDATETIME", "gt", "@wst_fip");

                    var currpagenum = p.FormatedPagenum(PaginationPlaces.records);
                    string errcode = default(string);
                    // Each lookup set is wrapped in AsParallel with a degree of 5 and is read
                    // again for every page this loop fetches.
                    DataTable recEst = soapCli.findRecords(emp.miEmpBase.CodigoCompania, p.AifQuery, rowXmlParamList.AifParameters, currpagenum.PageSize, currpagenum.PageNum, ref errcode);

                    #region Adding InventDimCombinacionTrack with Update and Insert

                    // After the company join, the item lookup matches on ITEMID and the company id
                    // together, while size, colour, style and config match on codigo alone.
                    // Grouping keys hold DataRow objects, which compare by reference, so two
                    // lookup rows with the same codigo stay separate records sharing one RECID. A
                    // null dimension code finds no match and leaves that ID null.
                    if (recEst.Rows.Count == 0)
                        break;

                    // Only rows that carry a DATAAREAID take part. After the company join, each
                    // item, size, colour, style and config lookup is a left join, so a row with no
                    // match is still kept, with null for that lookup. Grouping on the full key
                    // tuple folds the rows a lookup fans out into one record per distinct
                    // combination.
                    ret.AddRange(from estado in recEst.AsEnumerable()
                                 where IsColDatatable<string>(estado, "DATAAREAID")
                                 join empr in empresasNSD on estado.Field<string>("DATAAREAID") equals empr.cod_td_nsd
                                 select new { estado, emp = empr } into a
                                 join articulo in ArticulosDatos.AsEnumerable().AsParallel().WithDegreeOfParallelism(5) 
                                 on new { codigoarticulo = a.estado.Field<string>("ITEMID"), emp = (long)a.emp.id } equals new { codigoarticulo = articulo.Field<string>("codigo"), emp = articulo.Field<long>("empresaID") } into outArticulos
                                 from oa in outArticulos.DefaultIfEmpty()
                                 join talla1 in ArtTamanoDatos.AsEnumerable().AsParallel().WithDegreeOfParallelism(5) on a.estado.Field<string>("DIMENSIONS_TALLA1") equals talla1.Field<string>("codigo") into outTalla1
                                 from ot1 in outTalla1.DefaultIfEmpty()
                                 join colortalla2 in ArtColorDatos.AsEnumerable().AsParallel().WithDegreeOfParallelism(5) on a.estado.Field<string>("DIMENSIONS_COLOR_TALLA2") equals colortalla2.Field<string>("codigo") into outColorTalla2
                                 from ocoltalla2 in outColorTalla2.DefaultIfEmpty()
                                 join talla3 in ArtEstiloDatos.AsEnumerable().AsParallel().WithDegreeOfParallelism(5) on a.estado.Field<string>("DIMENSIONS_TALLA3") equals talla3.Field<string>("codigo") into outTalla3
                                 from ot3 in outTalla3.DefaultIfEmpty()
                                 join config in ArtConfiguracionDatos.AsEnumerable().AsParallel().WithDegreeOfParallelism(5) on a.estado.Field<string>("CONFIGID") equals config.Field<string>("codigo") into outConfig
                                 from ocon in outConfig.DefaultIfEmpty()
                                 select new { a, articulo = oa, talla1 = ot1, oColorTalla2 = ocoltalla2, ot3, config = ocon } into x
                                 group x by new { x.a.estado, x.a.emp.id, x.articulo, x.talla1, x.oColorTalla2, x.ot3, x.config } into udtbands
                                 let artg = udtbands.Key.articulo == null ? 0 : udtbands.Key.articulo.Field<long>("articuloID")
                                 let ttalla1 = udtbands.Key.talla1 == null ? default(long?) : udtbands.Key.talla1.Field<long>("talla1ID")
                                 let ttalla2 = udtbands.Key.oColorTalla2 == null ? default(long?) : udtbands.Key.oColorTalla2.Field<long>("color_talla2ID")
                                 let ttalla3 = udtbands.Key.ot3 == null ? default(long?) : udtbands.Key.ot3.Field<long>("talla3ID")
                                 let tconfig = udtbands.Key.config == null ? default(long?) : udtbands.Key.config.Field<long>("configID")
                                 select new inventdimcombinacionTrack
                                 {
                                     // When no item matched, articuloID falls back to 0 instead of
                                     // null. The four dimension IDs stay null when their lookup
                                     // has no match. sptfichatecnicaID is always 0 and activo is
                                     // always true, whatever the ERP row holds.
                                     id = udtbands.Key.estado.Field<long>("RECID"),
                                     empresaID = udtbands.Key.id,
                                     activo = true,
                                     articuloID = artg,
                                     talla1ID = ttalla1,
                                     color_talla2ID = ttalla2,
                                     talla3ID = ttalla3,
                                     sptfichatecnicaID = 0,
                                     configID = tconfig,
                                     estado = this.__outEstadoHastaDesHasta(udtbands.Key.estado)
                                 }
                                 );
                    #endregion

                }

            } //soapCli
            #endregion

            // The list can hold the same RECID more than once when a lookup matches several rows.
            return ret;
        }
        #endregion
        #endregion

        #endregion
    }
}
