/*
 * Pulls customers, workers, locations, contact details, party-location links and products from the
 * Dynamics AX query service and maps the returned DataSet rows into the integration's tracking
 * entities. Each public method turns the sync flag and last sync date into query arguments with
 * GetQueryArgs. It then runs a named query through QueryClient.ExecuteDynamicQueryAsync with null
 * paging, projects the named result tables with LINQ and materializes the list before returning.
 * RECIDs carry the links between results: party RECIDs appear as tercerobaseID and location RECIDs
 * as dircontactbaseID. The methods share only QueryClient, and none depends on another having run
 * first.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Linq;
using System.Threading.Tasks;
using System.Data;
using Fennetix.Common.Core;
using Fennetix.Common.Data.Core;
using Fennetix.Common.Serialization;
using ERP.DAL;
using ERP.Entities;
using ERP.Constants;
using ERP.Integration.Core;
using ERP.Integration.EntitiesTrack;
using ERP.Integration.DynamicsAXQueryServiceReference;
using ERP.DAL.Core;
using ERP.Core;

namespace ERP.Integration.DynamicsAX
{
    public partial class AXIntegrationModel : IntegrationModelBase
    {

        #region SchemaDatasets

        /// <summary>
        /// Maps one query result to terceroTrack rows, for customers when tipotercero is "C" and
        /// for workers when it is "E". Any other value keeps the customer tables and suffix but
        /// leaves codigo null and both escliente and esempleado false. Each party row is
        /// inner-joined to its customer or worker row, then left-joined to the effective person
        /// name and to the primary address, phone, email and URL. A missing detail row gives null
        /// fields instead of dropping the party.
        /// </summary>
        private List<terceroTrack> GetTerceroMap(DataSet DtSetResults, string tipotercero)
        {
            // The defaults describe the customer result: parties in DirPartyTable.DirPartyTable
            // joined to CustTable through its PARTY column, with ids suffixed "C".
            string tableName = "DirPartyTable.DirPartyTable";
            string onTerceroTableFK = "CustTable"; //CUSTTABLE
            string fieldDirPartyFK = "PARTY";

            string SuffixTercerID = "C";

            // Workers come from HcmWorker linked by PERSON and get the "E" suffix, so their ids
            // cannot collide with a customer that has the same RECID.
            if (tipotercero == "E")
            {
                tableName = "DirPerson.DirPartyTable";
                onTerceroTableFK = "HcmWorker";
                fieldDirPartyFK = "PERSON";
                SuffixTercerID = "E";
            }

            // The cast to object is needed because the untyped indexer returns object, and the
            // equality then compares boxed values, so the FK column must hold Int64 for rows to
            // match. Each from ... DefaultIfEmpty() is a left join, and matches multiply: a party
            // with two effective name rows and two primary phones yields four terceroTrack rows
            // with the same id. Detail rows with LOCATION 0 are ignored.
            var query = from rdirpartytable in DtSetResults.Tables[tableName].AsEnumerable() //Repeats in the DirPersonName and DirOrganization so we use only this table
                        join rTerceroTable in DtSetResults.Tables[onTerceroTableFK].AsEnumerable() on (object)rdirpartytable.Field<long>("RECID") equals rTerceroTable[fieldDirPartyFK]
                        from rDirpersonName in DtSetResults.Tables["DirPersonName"].AsEnumerable().Where(xr => xr.Field<int>("EFFECTIVESTATUS") == 1 && matchesPartyPerson(xr, rdirpartytable)).DefaultIfEmpty() //Person
                        from rLogisticsPostalAddre in DtSetResults.Tables["LogisticsPostalAddress_PrimaryAddress"].AsEnumerable().Where(xr => xr.Field<long>("LOCATION") != 0 && matchesPartyPrimaryAddress(xr, rdirpartytable)).DefaultIfEmpty() //ADDRESS
                        from rLogisticsEletricPhone in DtSetResults.Tables["LogisticsElectronicAddress_PrimaryPhone"].AsEnumerable().Where(xr => xr.Field<long>("LOCATION") != 0 && matchesPartyPrimaryPhone(xr, rdirpartytable)).DefaultIfEmpty() //PHONE
                        from rLogisticsEletricEmail in DtSetResults.Tables["LogisticsElectronicAddress_PrimaryEmail"].AsEnumerable().Where(xr => xr.Field<long>("LOCATION") != 0 && matchesPartyPrimaryEmail(xr, rdirpartytable)).DefaultIfEmpty() //MAIL
                        from rLogisticsEletricURL in DtSetResults.Tables["LogisticsElectronicAddress_PrimaryUrl"].AsEnumerable().Where(xr => xr.Field<long>("LOCATION") != 0 && matchesPartyPrimaryUrl(xr, rdirpartytable)).DefaultIfEmpty()
                        select new terceroTrack
                        {
                           // Example: a CustTable row with RECID 42 gives id "42C", and an
                           // HcmWorker row with RECID 42 gives "42E"; tercerobaseID keeps the
                           // party RECID that terdircontactrela rows refer to.
                           id = rTerceroTable.Field<long>("RECID").ToString() + SuffixTercerID ,
                           tercerobaseID = rdirpartytable.Field<long>("RECID"),
                           nombre = rDirpersonName != null ? rDirpersonName.Field<string>("FIRSTNAME") : rdirpartytable.Field<string>("name"),
                           nombre2 = rDirpersonName != null ? rDirpersonName.Field<string>("MIDDLENAME") : null,
                           apellido1 = rDirpersonName != null ? rDirpersonName.Field<string>("LASTNAME") : null,
                           perjuridic = rDirpersonName == null ? true : false,
                           claseter = "C", //Clientes
                           escliente = tipotercero == "C" ? true : false,
                           esempleado = tipotercero == "E" ? true : false,
                           claseid = "C",
                           tipoctabanco = "A", //Tipo Cta = A
                           regimen = "S",
                           codigo = tipotercero == "E" ? rTerceroTable.Field<string>("PERSONNELNUMBER") : (tipotercero == "C" ? rTerceroTable.Field<string>("ACCOUNTNUM") : null),
                           direccion = rLogisticsPostalAddre != null ? rLogisticsPostalAddre.Field<string>("Address") : null,
                           movil = rLogisticsEletricPhone != null ? rLogisticsEletricPhone.Field<string>("locator") : null,
                           telefono = rLogisticsEletricPhone != null ? rLogisticsEletricPhone.Field<string>("locator") : null, //mismo valor para movil y telefono
                           email = rLogisticsEletricEmail != null ? rLogisticsEletricEmail.Field<string>("locator").ToString().Left(50) : null,
                           sitioweb = rLogisticsEletricURL != null ? rLogisticsEletricURL.Field<string>("locator").ToString().Left(100) : null,
                        };
            // ToList runs the deferred joins once here, so callers get a fixed list rather than a
            // query that would re-enumerate the DataSet.
            return query.ToList();
        }

        /// <summary>
        /// Runs the customer query and then the worker query one after the other with the same
        /// arguments, returning customers first with workers appended; an exception from either
        /// call propagates and no list is returned.
        /// </summary>
        public async Task<List<terceroTrack>> GetTercero(bool initial_synchronization, int last_sync_version, DateTime? LastDateSync = null)
        {
            DataSet DtSetResults = null;
            Paging paging = null;
            var queryArgs = GetQueryArgs(initial_synchronization, LastDateSync);
            ExecuteDynamicQueryRequest request = new ExecuteDynamicQueryRequest("CustTableSyncQuery", queryArgs, paging);
            DtSetResults = (await QueryClient.ExecuteDynamicQueryAsync(request)).ExecuteDynamicQueryResult;

            List<terceroTrack> tercerosTrackAX = GetTerceroMap(DtSetResults, "C");

            request = new ExecuteDynamicQueryRequest("HcmWorkerSyncQuery", queryArgs, paging);
            DtSetResults = (await QueryClient.ExecuteDynamicQueryAsync(request)).ExecuteDynamicQueryResult;

            tercerosTrackAX.AddRange(GetTerceroMap(DtSetResults, "E"));

            return tercerosTrackAX;
        }

        /// <summary>
        /// Returns every LogisticsLocation row as a dircontactbase; esdireccion marks the rows
        /// whose ISPOSTALADDRESS equals Direh_Type.DIRECCION.
        /// </summary>
        public async Task<List<dircontactbase>> GetDirContactBase(bool initial_synchronization, int last_sync_version, DateTime? LastDateSync = null)
        {
            Paging paging = null;
            var queryArgs = GetQueryArgs(initial_synchronization, LastDateSync);
            ExecuteDynamicQueryRequest request = new ExecuteDynamicQueryRequest("LogisticsLocationSyncQuery", queryArgs, paging);
            var query = from rlogislocat in (await QueryClient.ExecuteDynamicQueryAsync(request)).ExecuteDynamicQueryResult.Tables["LogisticsLocation"].AsEnumerable()
                        select new
                        {
                            // Pairs each row with its ISPOSTALADDRESS value so the second
                            // projection can compare it without reading the column again.
                            rlogislocat,
                            IsPostalAddress = rlogislocat.Field<int>("ISPOSTALADDRESS") //Type field used to define whether record is Logistics Postal Address
                        };


            // A PARENTLOCATION of 0 means no parent and becomes null. The Field<DateTime> reads
            // require the created and modified columns to be non-null, since Field<T> for a
            // non-nullable type throws on DBNull.
            var query2 = from rrlogislocat in query
                         select new dircontactbase //Postal Address
                         {
                             // RECID is read as long, as in the other mappings;
                             // the column holds Int64.
                             id = rrlogislocat.rlogislocat.Field<long>("RECID"),
                             descripcion = rrlogislocat.rlogislocat.Field<string>("DESCRIPTION"),
                             esdireccion = rrlogislocat.IsPostalAddress == (int)Direh_Type.DIRECCION ? true : false,
                             dircontactbasepadreID = rrlogislocat.rlogislocat.Field<long>("PARENTLOCATION") != 0 ? rrlogislocat.rlogislocat.Field<long>("PARENTLOCATION") : (long?)null,
                             fechacreacion = rrlogislocat.rlogislocat.Field<DateTime>("CREATEDDATETIME"),
                             creadopor = rrlogislocat.rlogislocat.Field<string>("CREATEDBY"),
                             fechamodifica = rrlogislocat.rlogislocat.Field<DateTime>("MODIFIEDDATETIME"),
                             modificadopor = rrlogislocat.rlogislocat.Field<string>("MODIFIEDBY"),
                         };
            return query2.ToList();
        }

        /// <summary>
        /// Issues the same LogisticsLocationSyncQuery as GetDirContactBase in a separate service
        /// call, but keeps only postal locations with a nonzero RECID and adds their address parts.
        /// </summary>
        public async Task<List<direccionpostal>> GetDireccionPostal(bool initial_synchronization, int last_sync_version, DateTime? LastDateSync = null)
        {
            Paging paging = null;
            var queryArgs = GetQueryArgs(initial_synchronization, LastDateSync);
            ExecuteDynamicQueryRequest request = new ExecuteDynamicQueryRequest("LogisticsLocationSyncQuery", queryArgs, paging);
            var query = from rlogislocat in (await QueryClient.ExecuteDynamicQueryAsync(request)).ExecuteDynamicQueryResult.Tables["LogisticsLocation"].AsEnumerable()
                        select new
                        {
                            rlogislocat,
                            IsPostalAddress = rlogislocat.Field<int>("ISPOSTALADDRESS")
                        };


            // Only rows whose ISPOSTALADDRESS equals Direh_Type.DIRECCION pass. The anonymous
            // wrapper here just nests the previous row, which is why later fields are read through
            // rrlogislocat2.rrlogislocat.rlogislocat.
            var query2 = from rrlogislocat in query
                         where rrlogislocat.IsPostalAddress == (int)Direh_Type.DIRECCION
                         select new
                         {
                             rrlogislocat,
                         };

            var query3 = from rrlogislocat2 in query2
                         where rrlogislocat2.rrlogislocat.rlogislocat.Field<long>("RECID") != 0
                         select new direccionpostal //Postal Address
                         {
                             // For COUNTRYREGIONID "COL" the street number is left-padded with
                             // zeros to six characters, so "12" becomes "000012", and a number of
                             // six or more characters is kept unchanged. building joins the
                             // unpadded number, the street and, when BUILDINGCOMPLEMENT differs
                             // from the empty string, the complement, all separated by single
                             // spaces: "12", "Calle 5" and "Apto 3" give "12 Calle 5 Apto 3".
                             id = rrlogislocat2.rrlogislocat.rlogislocat.Field<long>("RECID"),
                             countryregion = rrlogislocat2.rrlogislocat.rlogislocat.Field<string>("COUNTRYREGIONID"),
                             state = rrlogislocat2.rrlogislocat.rlogislocat.Field<string>("STATE"),
                             streetnumber = rrlogislocat2.rrlogislocat.rlogislocat.Field<string>("COUNTRYREGIONID") == "COL" ? rrlogislocat2.rrlogislocat.rlogislocat.Field<string>("STREETNUMBER").PadLeft(6, '0') : rrlogislocat2.rrlogislocat.rlogislocat.Field<string>("STREETNUMBER"),// Id usado en Colombia para saber el valor caracteristico del orden
                             street = rrlogislocat2.rrlogislocat.rlogislocat.Field<string>("STREET"),
                             streettype = rrlogislocat2.rrlogislocat.rlogislocat.Field<int>("LOGSTREETTYPES_CO_CO"), // Id usado en Colombia para la definicion del tipo de la calle
                             building = rrlogislocat2.rrlogislocat.rlogislocat.Field<string>("BUILDINGCOMPLEMENT") != "" ? rrlogislocat2.rrlogislocat.rlogislocat.Field<string>("STREETNUMBER") + " " + rrlogislocat2.rrlogislocat.rlogislocat.Field<string>("STREET") + " " + rrlogislocat2.rrlogislocat.rlogislocat.Field<string>("BUILDINGCOMPLEMENT") : rrlogislocat2.rrlogislocat.rlogislocat.Field<string>("STREETNUMBER") + " " + rrlogislocat2.rrlogislocat.rlogislocat.Field<string>("STREET"),
                         };
            return query3.ToList();
        }

        /// <summary>
        /// Maps each LogisticsElectronicAddress row of the CustomerElectronicSyncQuery result to
        /// one infocontacto and fills dircontactbaseID from LOCATION. esprincipal is true only when
        /// ISPRIMARY equals NoYes.Yes.
        /// </summary>
        public async Task<List<infocontacto>> GetInfoContacto(bool initial_synchronization, int last_sync_version, DateTime? LastDateSync = null)
        {
            Paging paging = null;
            var queryArgs = GetQueryArgs(initial_synchronization, LastDateSync);
            ExecuteDynamicQueryRequest request = new ExecuteDynamicQueryRequest("CustomerElectronicSyncQuery", queryArgs, paging); // Esta consulta es para validar cuando se hicieron cambios en los clientes o empleados hijos y obviar la descarga de los que no cambiaron    
            var query = from rlogElectroA in (await QueryClient.ExecuteDynamicQueryAsync(request)).ExecuteDynamicQueryResult.Tables["LogisticsElectronicAddress"].AsEnumerable()
                        select new infocontacto
                        {
                            id = rlogElectroA.Field<long>("RECID"),//contactinfo id
                            dircontactbaseID = rlogElectroA.Field<long>("LOCATION"),
                            descripcion = rlogElectroA.Field<string>("DESCRIPTION"),
                            datocontacto = rlogElectroA.Field<string>("LOCATOR"),
                            tipo = rlogElectroA.Field<int>("TYPE"),// Tipo Telephone = 1, E-mail = 4, String = 8;
                            esprincipal = rlogElectroA.Field<int>("ISPRIMARY") == (int)NoYes.Yes ? true : false, // Indicator specifying whether the record is the primary location for any Party.
                        };
            return query.ToList();
        }

        /// <summary>
        /// Maps each DirPartyLocation row to a terdircontactrela that links a party RECID to a
        /// location RECID; both flags are true only when their column equals NoYes.Yes. The
        /// mixed-case names such as "Party" still find their columns, because DataColumnCollection
        /// lookup falls back to a case-insensitive match.
        /// </summary>
        public async Task<List<terdircontactrela>> GetTerDirContactRela(bool initial_synchronization, int last_sync_version, DateTime? LastDateSync = null)
        {
            Paging paging = null;
            var queryArgs = GetQueryArgs(initial_synchronization, LastDateSync);
            ExecuteDynamicQueryRequest request = new ExecuteDynamicQueryRequest("CustomerDirPartyLocationSyncQuery", queryArgs, paging);
            var query = from rdirpartyloc in (await QueryClient.ExecuteDynamicQueryAsync(request)).ExecuteDynamicQueryResult.Tables["DirPartyLocation"].AsEnumerable()
                        select new terdircontactrela //PartyLocation
                        {
                            id = rdirpartyloc.Field<long>("RECID"),
                            tercerobaseID = rdirpartyloc.Field<long>("Party"),
                            dircontactbaseID = rdirpartyloc.Field<long>("Location"),
                            esdireccion = rdirpartyloc.Field<int>("ISPOSTALADDRESS") == (int)NoYes.Yes ? true : false,
                            esprincipal = rdirpartyloc.Field<int>("ISPRIMARY") == (int)NoYes.Yes ? true : false,
                        };
            return query.ToList();
        }
        #endregion

        #region EntityMaps

        /// <summary>
        /// Builds articulobaseTrack rows from the EcoResProductSQ result. Each product is
        /// left-joined to its identifier rows and its distinct-variant row, and its
        /// INSTANCERELATIONTYPE is then translated into the local relation-type code.
        /// </summary>
        public async Task<List<articulobaseTrack>> GetArticuloBase(bool initial_synchronization, int last_sync_version, DateTime? LastDateSync = null)
        {

            DataSet DtSetResults = null;
            Paging paging = null;
            var queryArgs = GetQueryArgs(initial_synchronization, LastDateSync);
            ExecuteDynamicQueryRequest request = new ExecuteDynamicQueryRequest("EcoResProductSQ", queryArgs, paging);
            DtSetResults = (await QueryClient.ExecuteDynamicQueryAsync(request)).ExecuteDynamicQueryResult;

            // Both joins match on the product RECID and keep the product when nothing matches. A
            // product with two identifier rows comes out twice with the same id.
            var query = from rres in DtSetResults.Tables["EcoResProduct.EcoResProduct"].AsEnumerable()
                        from rres0 in DtSetResults.Tables["ECORESPRODUCTIDENTIFIER"].AsEnumerable().Where(t=>rres.Field<long>("RECID") == t.Field<long>("PRODUCT")).DefaultIfEmpty()
                        from rres2 in DtSetResults.Tables["EcoResProduct.ECORESDISTINCTPRODUCTVARIANT"].AsEnumerable().Where(t => rres.Field<long>("RECID") == t.Field<long>("product")).DefaultIfEmpty()
                        select new
                        {
                            rres,
                            rres0,
                            rres2,
                            InstanceRelationType =  rres.Field<long>("INSTANCERELATIONTYPE")

                        };

            var query2 = from rres3 in query
                         select new articulobaseTrack
                         {
                             // The relation-type checks run in order: standalone maps to ENDATA,
                             // master to ENMAESTRO and variant to ENHIJO, and any other value
                             // falls back to ENDATA. articulobasepadreID is the variant row's
                             // PRODUCTMASTER when a variant row exists, otherwise null.
                             id = rres3.rres.Field<long>("RECID"),
                             tipoproducto = rres3.rres.Field<int>("PRODUCTTYPE"),
                             codigo = rres3.rres0 != null ? rres3.rres0.Field<string>("PRODUCTNUMBER") : null,
                             relacioninstanciatipo  = rres3.InstanceRelationType == (long)IdRelacionInstanciaSistemas.AX_STANDALONE ? (int)TglIdRelacionInstancia.ENDATA : 
                                                    rres3.InstanceRelationType == (long)IdRelacionInstanciaSistemas.AX_MASTER ? (int)TglIdRelacionInstancia.ENMAESTRO : //No se usa hoy en dia
                                                    rres3.InstanceRelationType == (long)IdRelacionInstanciaSistemas.AX_VARIANT ? (int)TglIdRelacionInstancia.ENHIJO : (int)TglIdRelacionInstancia.ENDATA,
                             nombrebusqueda = rres3.rres.Field<string>("SEARCHNAME"),
                             articulobasepadreID = rres3.rres2 != null  ? rres3.rres2.Field<long>("PRODUCTMASTER") : (long?)null
                             
                         };
            return query2.ToList();
        }
        
        #endregion
        
    }
}
