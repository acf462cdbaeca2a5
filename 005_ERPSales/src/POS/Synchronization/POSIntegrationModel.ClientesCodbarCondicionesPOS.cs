/*
 * Builds the lists of clients, barcodes and promotion conditions that are sent to the POS during
 * synchronization, read without tracking from the remote unit of work. Each method treats a
 * last-sync date equal to FormatStrings.DateTimeFormats.DateFromMinimum as a full load, returning
 * only active records. Any other date gives an incremental load of rows created or updated since
 * that date. For barcodes and promotion conditions, the incremental load also adds delete markers
 * taken from __trackentitiesdeleted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ERP.Entities;
using ERP.Constants;
using Fennetix.Common.Serialization;
using Fennetix.Common.Core;
using ERP.Tools;
using ERP.DAL;
using ERP.DAL.Persistence;
using ERP.Core;
using ERP.Entities.Repositories;
using Microsoft.EntityFrameworkCore;
using System.Linq.Expressions;
using Fennetix.Common.Core.Helpers;
using ERP.Integration.Core;
using ERP.Integration.EntitiesTrack;

namespace ERP.Sales.POS.Synchronization
{
    public partial class POSIntegrationModel : IntegrationModelBase
    {
        #region Methods

        /// <summary>
        /// Clients are joined to tercero by id. An incremental load matches either the tercero
        /// creation date or the client update date, and does not filter out inactive rows.
        /// </summary>
        public async Task<List<clienteTrack>> GetClientesPOS(DateTime lastDateSync)
        {
            List<cliente> result;

            // The minimum date works as a sentinel for a first, full synchronization.
            if (lastDateSync != FormatStrings.DateTimeFormats.DateFromMinimum)
                result = await (from ter in this.RemoteUoW.DC.tercero
                                join cli in this.RemoteUoW.DC.cliente on ter.id equals cli.id
                                where (ter.fcreo>= lastDateSync || cli.fupdate >= lastDateSync)
                                select cli).AsNoTracking().ToListAsync();
            else
                result = await (from ter in this.RemoteUoW.DC.tercero
                                join cli in this.RemoteUoW.DC.cliente on ter.id equals cli.id
                                where ter.inactivo == false
                                select cli).AsNoTracking().ToListAsync();


            // The loaded cliente entities are copied into clienteTrack objects for transport.
            return result.AsEnumerable().CloneTo<clienteTrack>().ToList();
        } // End GetClientesPOS(DateTime lastDateSync)

        public async Task<List<codbarTrack>> GetCodbarPOS(DateTime lastDateSync)
        {
            List<codbarTrack> result;
            // An incremental load also picks up barcodes whose own dates are older, as long as
            // their article was updated since the date and is still active.
            if (lastDateSync != FormatStrings.DateTimeFormats.DateFromMinimum)
                result = await GetRemoteGenerics<codbar, codbarTrack>(t => (t.fcreo >= lastDateSync || t.fupdate >= lastDateSync) || (t.articulo.fupdate >= lastDateSync && t.articulo.inactivo == false));
            else
                result = await GetRemoteGenerics<codbar, codbarTrack>(t => t.articulo.inactivo == false);
            
            if (lastDateSync != FormatStrings.DateTimeFormats.DateFromMinimum)
            {
                // Deleted rows are found by matching tablename with the entity type name, so the
                // table name must equal the class name codbar.
                var deletedRecords = await this.RemoteUoW.DC.__trackentitiesdeleted
                   .Where(t => t.eventdatetime >= lastDateSync && t.tablename == typeof(codbar).Name).Select(t => t.idint).ToListAsync();
                // Each delete marker carries only the deleted id, set both as id and as
                // IdToDelete.
                var trackEntitiesDel = deletedRecords.Select(r => new codbarTrack { id = r.Value, IdToDelete = r }).ToList();
                result = result.Union(trackEntitiesDel).ToList();
            }

            return result;
        } // End GetCodbarPOS(DateTime lastDateSync)

        public async Task<List<condicionpromoTrack>> GetCondicionpromoPOS(DateTime lastDateSync)
        {
            List<condicionpromoTrack> result;
            if (lastDateSync != FormatStrings.DateTimeFormats.DateFromMinimum)
                result = await GetRemoteGenerics<condicionpromo, condicionpromoTrack>(t => (t.fcreo >= lastDateSync || t.fupdate >= lastDateSync));
            else
                result = await GetRemoteGenerics<condicionpromo, condicionpromoTrack>(t => t.inactivo == false);

            if (lastDateSync != FormatStrings.DateTimeFormats.DateFromMinimum)
            {
                // This follows the same deletion lookup as for barcodes, keyed on the type name
                // condicionpromo.
                var deletedRecords = await this.RemoteUoW.DC.__trackentitiesdeleted
                   .Where(t => t.eventdatetime >= lastDateSync && t.tablename == typeof(condicionpromo).Name).Select(t => t.idint).ToListAsync();
                var trackEntitiesDel = deletedRecords.Select(r => new condicionpromoTrack { id = r.Value, IdToDelete = r }).ToList();
                result = result.Union(trackEntitiesDel).ToList();
            }

            return result;
        } // End GetCondicionpromoPOS(DateTime lastDateSync)

        #endregion // End Methods

    } // End POSIntegrationModel
} // End ERP.Sales.POS.Synchronization
