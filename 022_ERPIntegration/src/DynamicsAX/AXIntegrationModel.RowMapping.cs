/*
 * Maps rows of an ERP result DataSet onto local entities. The find methods pick rows from a named
 * table of the DataSet whose key column equals the same key on a given source row. The matches
 * predicates test one row against a party row. The synchronize methods copy columns of a service
 * line, or of an address row, into a new entity, using related rows that the caller has already
 * looked up. The methods share no state: each works only on the rows and lists passed to it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlTypes;
using System.Linq;
using ERP.Entities;
using ERP.Integration.DynamicsWS.CustomersV3Service;
using ERP.Integration.EntitiesTrack;
using Newtonsoft.Json;
using ERP.Utilities;

using System.ServiceModel;
using ERP.Integration.Core;
using System.Linq.Expressions;
using ERP.Constants;
using Fennetix.Common.Core.Exceptions;
using ERP.Integration.DynamicsWS.TabOrdersService;
using Fennetix.Common.Core.Utilities;
using ERP.Integration.DynamicsWS;
using ERP.Integration.DynamicsWS.SalesOrdersService;
using ERP.Integration.DynamicsWS.SalesLinesService;
using System.Security.AccessControl;
using System.Net.Http;
using EDocument = ERP.Integration.DynamicsWS.TabOrdersService.EDocument;

using Fennetix.Common.Synchronization;
using Fennetix.Common.Synchronization.SynchronizationConfig;
using Fennetix.Common.Synchronization.S1ERPSynchronization;

using ERP.Integration.DynamicsWS.SalesQuotationLinesService;
using ERP.Sales.BL;
using Fennetix.Common.Core.Extensions;
using Fennetix.Common.BLEntities;
using Fennetix.Common.Web.BL.BLEntities;
using ERP.Sales.Entities;
using Z.EntityFramework.Plus;
using Fennetix.Common.DataAccessLayer;
using ERP.Integration.DynamicsWS.CustomersLoyaltyService;
using ERP.Integration.EntitiesCreateUpdateSync;
using ERP.Entities.Enumeraciones;
using ERP.Interfaces;

namespace ERP.Integration.DynamicsAX
{
    public partial class AXIntegrationModel : IntegrationModelBase
    {
        #region FORMACION

        /// <summary>
        /// Returns every row of SMAServiceObjectTable whose ServiceObjectId equals that of the
        /// service line. DefaultIfEmpty turns an empty result into a single null element, so a
        /// caller's First or FirstOrDefault yields null rather than failing on an empty sequence.
        /// Field&lt;long&gt; throws if either ServiceObjectId is DBNull.
        /// </summary>
        protected IEnumerable<System.Data.DataRow> findServiceObjectTableFull(DataSet DtSetResults, System.Data.DataRow rServiceLine)
        {
            return DtSetResults.Tables["SMAServiceObjectTable"].AsEnumerable()
                .Where(t => t.Field<long>("ServiceObjectId") == rServiceLine.Field<long>("ServiceObjectId"))
                .DefaultIfEmpty();
        }
        /// <summary>
        /// Uses the same lookup pattern, keyed on ServiceTaskId in SMAServiceTask. With no match
        /// the sequence holds one null row, which the mapping methods accept as the service task
        /// argument.
        /// </summary>
        protected IEnumerable<System.Data.DataRow> findServiceTask(DataSet DtSetResults, System.Data.DataRow rServiceLine)
        {
            return DtSetResults.Tables["SMAServiceTask"].AsEnumerable()
                .Where(t => t.Field<long>("ServiceTaskId") == rServiceLine.Field<long>("ServiceTaskId"))
                .DefaultIfEmpty();
        }
        /// <summary>
        /// Looks up SMAServiceObjectRelation by serviceobjectrelationId. An unmatched line gives a
        /// single null, which becomes a null relacionobjetoservicioID in the mapping methods.
        /// </summary>
        protected IEnumerable<System.Data.DataRow> findServiceObjectRelation(DataSet DtSetResults, System.Data.DataRow rServiceLine)
        {
            return DtSetResults.Tables["SMAServiceObjectRelation"].AsEnumerable()
                .Where(t => t.Field<long>("serviceobjectrelationId") == rServiceLine.Field<long>("serviceobjectrelationId"))
                .DefaultIfEmpty();
        }
        /// <summary>
        /// Matches on ItemID alone, so if InventTable holds the same ItemID under several
        /// DATAAREAID values, all of them are returned. findInventTable also narrows by DATAAREAID.
        /// </summary>
        protected IEnumerable<System.Data.DataRow> findServiceLineInventTable(DataSet DtSetResults, System.Data.DataRow rServiceLine)
        {
            return DtSetResults.Tables["InventTable"].AsEnumerable()
                .Where(t => t.Field<long>("ItemID") == rServiceLine.Field<long>("ItemID"))
                .DefaultIfEmpty();
        }
        /// <summary>
        /// Both ITEMID and DATAAREAID must equal the source row's values. For example, ITEMID 7 in
        /// data area A does not match ITEMID 7 in data area B.
        /// </summary>
        protected IEnumerable<System.Data.DataRow> findInventTable(DataSet DtSetResults, System.Data.DataRow rservobject)
        {
            return DtSetResults.Tables["InventTable"].AsEnumerable()
                .Where(t => t.Field<long>("ITEMID") == rservobject.Field<long>("ITEMID") & t.Field<string>("DATAAREAID") == rservobject.Field<string>("DATAAREAID"))
                .DefaultIfEmpty();
        }
        /// <summary>
        /// Looks up InventDim by InventDimId. A null result later maps to a null inventdimID.
        /// </summary>
        protected IEnumerable<System.Data.DataRow> findInventDim(DataSet DtSetResults, System.Data.DataRow rServiceLine)
        {
            return DtSetResults.Tables["InventDim"].AsEnumerable()
                .Where(t => t.Field<long>("InventDimId") == rServiceLine.Field<long>("InventDimId"))
                .DefaultIfEmpty();
        }
        /// <summary>
        /// Builds a line entity from a service line plus its related rows. The object, task, item,
        /// dimension and relation rows may be null and then give null fields, but rProjcat is
        /// dereferenced directly, so a null project category row throws NullReferenceException.
        /// trabajadorID appends "E" to Worker; a null Worker gives "E", because string
        /// concatenation treats null as empty. articuloID is the item RECID as text, so 5012
        /// becomes "5012". The non-nullable Field reads throw on DBNull.
        /// </summary>
        protected gsitpedidoservicioTrack synchronizeSalesOrderLines(System.Data.DataRow rServiceLine, DataRow rInventTable, DataRow rInventdim, int empId, long pedidoServId, DataRow rServiceObject, DataRow rServiceTask, DataRow rProjcat, DataRow rServiObjRelation)
        {
            return new gsitpedidoservicioTrack()
            {
                idexterno = rServiceLine.Field<long>("RECID"),
                empresaID = empId,
                pedidoservicioID = pedidoServId,
                orden = rServiceLine.Field<int>("SERVICEORDERLINENUM"),
                tipotransaccion = rServiceLine.Field<int>("TRANSACTIONTYPE"),
                objetoservicioID = rServiceObject?.Field<long>("RECID"),
                tareaservicioID = rServiceTask?.Field<long>("RECID"),
                categoriaproyectoID = rProjcat.Field<long>("RECID"),
                descripcion = rServiceLine.Field<string>("description"),
                cantestimada = rServiceLine.Field<decimal>("SRFESTIMATEDQTY"),
                cantidad = rServiceLine.Field<decimal>("QTY"),
                articuloID = rInventTable?.Field<long>("RECID").ToString(),
                trabajadorID = rServiceLine.Field<string>("Worker") + "E",
                inventdimID = rInventdim?.Field<long?>("RECID"),
                relacionobjetoservicioID = rServiObjRelation?.Field<long>("RECID"),
                vrtotal = rServiceLine.Field<decimal>("PROJSALESPRICE"),
            };
        }

        #endregion

        /// <summary>
        /// Predicate for Where filters: true when the row's PERSON column references the party's
        /// RECID.
        /// </summary>
        protected bool matchesPartyPerson(DataRow t, DataRow rDirParty)
        {
            return t.Field<long>("PERSON") == rDirParty.Field<long>("RECID");
        }
        /// <summary>
        /// Matches an address row whose LOCATION equals the party's PRIMARYADDRESSLOCATION.
        /// </summary>
        protected bool matchesPartyPrimaryAddress(DataRow t, DataRow rDirParty)
        {
            return t.Field<long>("LOCATION") == rDirParty.Field<long>("PRIMARYADDRESSLOCATION");
        }
        /// <summary>
        /// The three contact predicates compare the candidate row's own RECID with the party's
        /// primary contact pointer for phone, email or URL respectively.
        /// </summary>
        protected bool matchesPartyPrimaryPhone(DataRow t, DataRow rDirParty)
        {
            return t.Field<long>("RECID") == rDirParty.Field<long>("PRIMARYCONTACTPHONE");
        }
        protected bool matchesPartyPrimaryEmail(DataRow t, DataRow rDirParty)
        {
            return t.Field<long>("RECID") == rDirParty.Field<long>("PRIMARYCONTACTEMAIL");
        }
        protected bool matchesPartyPrimaryUrl(DataRow t, DataRow rDirParty)
        {
            return t.Field<long>("RECID") == rDirParty.Field<long>("PRIMARYCONTACTURL");
        }

        /// <summary>
        /// Copies one logistics address row into a postal address entity. ciudadID is the codigo of
        /// the city whose id equals CITYRECID, or null when no city matches; Single throws if the
        /// list holds two cities with that id. For example, CITYRECID 12 and a list entry with id
        /// 12 gives that entry's codigo. A DBNull in LATITUDE, LONGITUDE, VALIDFROM or VALIDTO
        /// throws, since those reads use non-nullable types.
        /// </summary>
        protected ERP.Entities.direccionpostal synchronizeDirectionLogistic(DataRow rlogaddress, List<CiudadBL> ciudadesList)
        {
            return new ERP.Entities.direccionpostal()
            {
                id = rlogaddress.Field<long>("RECID"),
                dircontactbaseID = rlogaddress.Field<long>("LOCATION"),
                calle = rlogaddress.Field<string>("STREET"),
                numcalle = rlogaddress.Field<string>("STREETNUMBER"),
                direccion = rlogaddress.Field<string>("ADDRESS"),
                latitud = rlogaddress.Field<decimal>("LATITUDE"),
                longitud = rlogaddress.Field<decimal>("LONGITUDE"),
                validodesde = rlogaddress.Field<DateTime>("VALIDFROM"),
                validohasta = rlogaddress.Field<DateTime>("VALIDTO"),
                ciudadID = ciudadesList.Any(t => t.id == rlogaddress.Field<long>("CITYRECID")) ? ciudadesList.Single(t => t.id == rlogaddress.Field<long>("CITYRECID")).codigo : null,
            };
        }

        /// <summary>
        /// Matches YSH_SalesLineRecordTable rows by RECID. Unmatched input yields one null row.
        /// </summary>
        protected IEnumerable<System.Data.DataRow> findSalesRecord(DataSet DtSetResults, System.Data.DataRow r)
        {
            return DtSetResults.Tables["YSH_SalesLineRecordTable"].AsEnumerable()
                .Where(t => r.Field<long>("RECID") == t.Field<long>("RECID"))
                .DefaultIfEmpty();
        }

        #region FORMACION
        /// <summary>
        /// Uses the same field mapping as synchronizeSalesOrderLines, including the required
        /// rProjcat row and the "E" suffix on Worker. It differs in being public and in checking
        /// the item row with an explicit null test. Both methods have to be edited together for the
        /// two mappings to stay identical.
        /// </summary>
        public ERP.Integration.EntitiesTrack.gsitpedidoservicioTrack synchronizeWork(System.Data.DataRow rServiceLine, DataRow rInventTableRelation, DataRow rInventdim, int empId, long pedidoServId, DataRow rServiceObject, DataRow rServiceTask, DataRow rProjcat, DataRow rServiObjRelation)
        {
            return new ERP.Integration.EntitiesTrack.gsitpedidoservicioTrack()
            {
                idexterno = rServiceLine.Field<long>("RECID"),
                empresaID = empId,
                pedidoservicioID = pedidoServId,
                orden = rServiceLine.Field<int>("SERVICEORDERLINENUM"),
                tipotransaccion = rServiceLine.Field<int>("TRANSACTIONTYPE"),
                objetoservicioID = rServiceObject?.Field<long>("RECID"),
                tareaservicioID = rServiceTask?.Field<long>("RECID"),
                categoriaproyectoID = rProjcat.Field<long>("RECID"),
                descripcion = rServiceLine.Field<string>("description"),
                cantestimada = rServiceLine.Field<decimal>("SRFESTIMATEDQTY"),
                cantidad = rServiceLine.Field<decimal>("QTY"),
                articuloID = rInventTableRelation != null ? rInventTableRelation.Field<long>("RECID").ToString() : null,
                trabajadorID = rServiceLine.Field<string>("Worker") + "E",
                inventdimID = rInventdim?.Field<long?>("RECID"),
                relacionobjetoservicioID = rServiObjRelation?.Field<long>("RECID"),
                vrtotal = rServiceLine.Field<decimal>("PROJSALESPRICE"),
            };
        }
        #endregion
    }
}
