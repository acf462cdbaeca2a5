/*
 * Uses SQL Server change tracking to tell a client which tables changed since its stored versions.
 * GetNotificationChangeTables reads every tracked table's minimum valid version and raises any
 * client version below it. It then counts the changes per table in one UNION ALL query and returns
 * the tables with at least one change. The other two methods read the database's current tracking
 * version and test one table's version against its minimum valid version.
 */
using Fennetix.Common.Serialization;
using Fennetix.Common.Synchronization;
using ERP.DAL.Core;
using ERP.Entities.Mobile;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ERP.Services.Base
{
    public class SyncHelper
    {
        public ERPContext OC { get; set; }
        public SyncHelper(ERPContext _oc)
        {
            OC = _oc;
        }
        /// <summary>
        /// The versiontabla objects passed in are changed in place: a version below the table's
        /// minimum valid version is raised to that minimum. Example: a client at version 5 for a
        /// table whose minimum is 8 gets version 8, and changes are counted from 8.
        /// </summary>
        public List<versiontabla> GetNotificationChangeTables(List<versiontabla> TableVersions)
        {
            List<versiontabla> result = new List<versiontabla>();

            StringBuilder sb = new StringBuilder();
            sb.AppendLine(" SELECT OBJECT_NAME( [object_id] ) as tablename, [min_valid_version] as ndata FROM [sys].[change_tracking_tables] ");

            List<RemoteChangeTableInfo> tblMinVersions = OC.Set<RemoteChangeTableInfo>()
                .FromSqlRaw(sb.ToString()).ToList();

            StringBuilder getDataCount = new StringBuilder();
            foreach (versiontabla tbl in TableVersions)
            {
                int ver = tbl.version;
                var tblMinVersion = tblMinVersions.SingleOrDefault(t => t.tablename == tbl.nombre);

                // Tables without change tracking are skipped here, so they never appear in the
                // result.
                if (tblMinVersion != null)
                {
                    if (ver < tblMinVersion.ndata)
                    {
                        tbl.version = (int)tblMinVersion.ndata;
                    }

                    if (getDataCount.Length > 0)
                    {
                        getDataCount.AppendLine(" UNION ALL ");
                    }

                    getDataCount.AppendLine($" SELECT CAST(COUNT(*) as BigInt) as ndata, '{tbl.nombre}' as tablename FROM CHANGETABLE(changes dbo.{tbl.nombre}, {tbl.version}) as t ");
                }
            }

            // When none of the requested tables are tracked the builder is empty, no count query
            // is sent, and an empty list is returned.
            if (!string.IsNullOrEmpty(getDataCount.ToString()))
            {
                List<RemoteChangeTableInfo> counts = OC.Set<RemoteChangeTableInfo>()
                    .FromSqlRaw(getDataCount.ToString()).ToList();

                foreach (var tbl in TableVersions)
                {
                    var count = counts.SingleOrDefault(t => t.tablename == tbl.nombre);
                    // Tables with zero changes are left out, so the result holds only tables the
                    // client has to sync.
                    if (count != null && count.ndata > 0) result.Add(tbl);
                }
            }

            return result;
        }
        public int GetVersionSyncActual()
        {
            return (int)OC.GetChangeTrackingCurrentVersion();
        }
        /// <summary>
        /// Returns true when the version is at or above the table's minimum valid version. Single
        /// quotes in the name are doubled so the name stays inside the SQL string literal. For a
        /// table without tracking the function yields NULL, the comparison is not true, and the
        /// CASE falls through to 1.
        /// </summary>
        public bool GetVersionSynMinimaValida(string tabla, int version)
        {
            string sql = string.Format(" SELECT CASE WHEN {0} < CHANGE_TRACKING_MIN_VALID_VERSION(OBJECT_ID('{1}')) THEN CAST(0 as bit) ELSE CAST(1 as bit) END ",
                version, tabla?.Replace("'", "''"));

            return OC.ExecuteDbCommandScalar<bool>(sql);
        }
    }
}
