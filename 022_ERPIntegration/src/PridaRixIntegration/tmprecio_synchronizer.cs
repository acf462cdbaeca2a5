using System;
using System.Collections.Generic;
using System.Linq;
using Fennetix.Common.Synchronization;
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Integration.EntitiesTrack;
using Microsoft.EntityFrameworkCore;

namespace ERP.Integration.PridaRixIntegration
{
    /// <summary>
    /// Sincronizador para la entidad tmprecio.
    /// Tabla origen : tmprecio (remota)
    /// Tabla destino: tmprecio  (local  - Entity Framework)
    /// </summary>
    public class tmprecio_synchronizer : Synchronizer<tmprecio, tmprecioTrack>
    {
        /// <summary>Constructor sin parametros.</summary>
        public tmprecio_synchronizer() { }


        /// <summary>
        /// Campos que no se deben actualizar en la tabla local durante la sincronizacion.
        /// id: clave primaria autoincremental en SQL Server.
        /// </summary>
        protected override void SetupFieldsDontUpdate()
        {
            // Excluding id keeps the identity value that SQL Server assigned to the local row.
            FieldsToNotUpdate.Add("id");
        }

        /// <summary>
        /// Carga los registros de la tabla local (tmprecio) que corresponden
        /// a los registros remotos ya cargados, usando articuloID,valor,valormiva como clave de union.
        /// NOTA: si remoteEntities alcanza 500 elementos, devuelve todos los registros
        /// locales.
        /// </summary>
        protected override List<tmprecio> LoadLocalEntities(UnitOfWorkEF uow, List<tmprecioTrack> remoteEntities)
        {
            // The key is the triple articuloID, valor and valormiva; anonymous types compare by
            // value, so two prices for the same item are separate rows.
            var keysTYPEtmprecio = remoteEntities.Select(t => new { t.articuloID, t.valor, t.valormiva }).ToList();
            // Below 500 keys the triples are joined in the query; at 500 or more the whole local
            // table is loaded and matched in memory.
            if (keysTYPEtmprecio.Count < 500)
            {
                // EF Core can't join a list of composite keys in the query: the items filter there, the triple in memory.
                var articulos = keysTYPEtmprecio.Select(k => k.articuloID).Distinct().ToList();
                return uow.tmprecioRepo.GetQuery().Where(cb => articulos.Contains(cb.articuloID)).AsEnumerable()
                    .Join(keysTYPEtmprecio, cb => new { cb.articuloID, cb.valor, cb.valormiva }, key => key, (cb, key) => cb)
                    .ToList();
            }
            return uow.tmprecioRepo.GetQuery().Select(cb => cb).ToList();
        }

        /// <summary>
        /// Localiza en memoria el registro local correspondiente a una fila remota.
        /// Se compara por el campo clave (articuloID,valor,valormiva) para determinar si ya existe en destino.
        /// </summary>
        protected override tmprecio GetLocalEntity(tmprecioTrack entRemota, UnitOfWorkEF UoW, bool porPK)
        {
            // Both branches read the same field, so porPK does not affect matching.
            var clave = porPK ? entRemota.articuloID : entRemota.articuloID;
            var clave2 = porPK ? entRemota.valor : entRemota.valor;
            var clave3 = porPK ? entRemota.valormiva : entRemota.valormiva;
            // All three fields must be equal; a change in valor or valormiva alone counts as a
            // different row, and the lookup returns null when nothing matches.
            return LocalEntities.FirstOrDefault(t => t.articuloID == clave && t.valor == clave2 && t.valormiva == clave3);
        }

        /// <summary>
        /// Determina si el registro local debe eliminarse en lugar de insertarse/actualizarse.
        /// </summary>
        protected override bool ShouldDelete(tmprecioTrack ent)
        {
            // A remote price with no articuloID is treated as a delete.
            return string.IsNullOrEmpty(ent.articuloID);
        }

        /// <summary>
        /// Elimina todos los registros de la tabla local antes de insertar los nuevos
        /// (patron full-refresh).
        /// </summary>
        protected override async System.Threading.Tasks.Task DeleteAllBeforeSynchronizing(RepositoryEF<tmprecio> localREPO)
        {
            await UOW.DC.Database.ExecuteSqlRawAsync("DELETE FROM dbo.tmprecio");
        }

        /// <summary>
        /// Ejecuta logica adicional despues de que todos los registros han sido sincronizados.
        /// </summary>
        protected override async System.Threading.Tasks.Task<bool> AfterSynchronizeComplete(RepositoryEF<tmprecio> localREPO)
        {
            //local--------------------------------------------
            await UOW.DC.Database.ExecuteSqlRawAsync(@"DELETE FROM dbo.logprecio");
            // Returning true does not depend on the delete above; an exception from
            // ExecuteSqlRawAsync propagates instead of producing false.
            return true;
        }
    }
}
