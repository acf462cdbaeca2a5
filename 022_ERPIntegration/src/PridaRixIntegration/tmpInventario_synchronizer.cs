/*
 * Copies remote inventory rows into the local tmpinventario staging table, then spreads the staged
 * data into the local catalog tables with raw SQL. The overrides give the inherited synchronizer
 * its rules: codigo is the matching key both when loading local candidates and when looking one up
 * in the inherited LocalEntities collection, an empty codigo marks a row for deletion, id is never
 * overwritten, and the whole staging table can be emptied in one statement.
 * AfterSynchronizeComplete works only on the staging table and other local tables, and seeds
 * default rows before the statements that use them, so its statements depend on running in the
 * order written. Both database hooks go through the inherited UOW context rather than the
 * repository they receive.
 */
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
    /// Sincronizador para la entidad tmpInventario.
    /// Tabla origen : tmpInventario (remota)
    /// Tabla destino: tmpinventario  (local  - Entity Framework)
    /// </summary>
    public class tmpInventario_synchronizer : Synchronizer<tmpinventario, tmpInventarioTrack>
    {
        /// <summary>Constructor sin parametros.</summary>
        public tmpInventario_synchronizer() { }


        /// <summary>
        /// Campos que no se deben actualizar en la tabla local durante la sincronizacion.
        /// id: clave primaria autoincremental en SQL Server.
        /// </summary>
        protected override void SetupFieldsDontUpdate()
        {
            // The entry is a property name given as a string, so it must spell the tmpinventario
            // property exactly. Keeping id out of updates leaves the identity value that SQL
            // Server generated for the local row untouched.
            FieldsToNotUpdate.Add("id");
        }

        /// <summary>
        /// Carga los registros de la tabla local (tmpinventario) que corresponden
        /// a los registros remotos ya cargados, usando codigo como clave de union.
        /// NOTA: si remoteEntities alcanza 500 elementos, devuelve todos los registros
        /// locales.
        /// </summary>
        protected override List<tmpinventario> LoadLocalEntities(UnitOfWorkEF uow, List<tmpInventarioTrack> remoteEntities)
        {
            // There is one key per remote row, in remote order, and repeated or null codigo values
            // are kept. Count is therefore the number of remote rows, not the number of distinct
            // codes.
            var keysTYPEtmpInventario = remoteEntities.Select(t => t.codigo).ToList();
            // Below the threshold the codes are sent to the database as a filter; at 500 or more
            // the filter is dropped. For example, 499 remote rows load only the matching local
            // rows, while 500 load the whole table. GetLocalEntity still finds the right row
            // because it matches on codigo itself.
            if (keysTYPEtmpInventario.Count < 500)
            {
                // The inner join keeps a local row once for each remote key equal to its codigo,
                // so a code that arrives twice from the remote side yields that local row twice.
                // Local rows with no remote counterpart are not loaded.
                return uow.tmpInventarioRepo.GetQuery()
                    .Join(keysTYPEtmpInventario.AsQueryable(), cb => cb.codigo, key => key, (cb, key) => cb)
                    .ToList();
            }
            // The identity projection loads every local row. Memory use and lookup cost then grow
            // with the local table, since GetLocalEntity scans this list one item at a time.
            return uow.tmpInventarioRepo.GetQuery().Select(cb => cb).ToList();
        }

        /// <summary>
        /// Localiza en memoria el registro local correspondiente a una fila remota.
        /// Se compara por el campo clave (codigo) para determinar si ya existe en destino.
        /// </summary>
        protected override tmpinventario GetLocalEntity(tmpInventarioTrack entRemota, UnitOfWorkEF UoW, bool porPK)
        {
            // Both branches of the conditional read codigo, so porPK does not change the lookup:
            // the row is matched by codigo whether or not the caller asks for a primary-key match.
            var clave = porPK ? entRemota.codigo : entRemota.codigo;
            // This is a linear search over the in-memory list using ordinal string equality. Null
            // means no local row has that code; if several rows share it, the first in list order
            // is returned.
            return LocalEntities.FirstOrDefault(t => t.codigo == clave);
        }

        /// <summary>
        /// Determina si el registro local debe eliminarse en lugar de insertarse/actualizarse.
        /// </summary>
        protected override bool ShouldDelete(tmpInventarioTrack ent)
        {
            // A remote row whose codigo is null or "" counts as a deletion. A code made only of
            // spaces is not empty and is processed normally.
            return string.IsNullOrEmpty(ent.codigo);
        }

        /// <summary>
        /// Elimina todos los registros de la tabla local antes de insertar los nuevos
        /// (patron full-refresh).
        /// </summary>
        protected override async System.Threading.Tasks.Task DeleteAllBeforeSynchronizing(RepositoryEF<tmpinventario> localREPO)
        {
            // The statement runs raw on the inherited UOW context, outside EF change tracking and
            // without using localREPO. Because it is a DELETE rather than a TRUNCATE, it does not
            // reset the identity seed, so newly inserted rows keep counting up from earlier runs.
            await UOW.DC.Database.ExecuteSqlRawAsync("DELETE FROM dbo.tmpinventario");
        }

        /// <summary>
        /// Ejecuta logica adicional despues de que todos los registros han sido sincronizados.
        /// </summary>
        protected override async System.Threading.Tasks.Task<bool> AfterSynchronizeComplete(RepositoryEF<tmpinventario> localREPO)
        {
            //local--------------------------------------------
            await UOW.DC.Database.ExecuteSqlRawAsync(@"Insert into dbo.grupoctas(id, nombre, ctainventID, ctacostovenID, ctacostocomID, ctadevcompID, clase)
                                             Select '013','MERCANCIA NO FABRICADA POR LA EMPRESA', '143501', '613595', '413595016', '417510016','M' 
                                                      Where  '013' not in(select id from dbo.grupoctas)
            Insert into dbo.grupo(codigo, nombre) select '001', 'GRUPO PREDETERMINADO' where '001' not in(select codigo from dbo.grupo)
            Insert into dbo.linea(codigo, nombre) select '001', 'LINEA PREDETERMINADO' where '001' not in(select codigo from dbo.linea)
            Insert into dbo.marca(codigo, nombre) select '001', 'MARCA PREDETERMINADO' where '001' not in(select codigo from dbo.marca)");

            //local--------------------------------------------
            await UOW.DC.Database.ExecuteSqlRawAsync(@"insert into grupo(codigo,nombre)
                                                                Select distinct grupoID,nomgrupo 
                                                                From dbo.tmpinventario
                                                                Where grupoID is not null and grupoID not in(select codigo from grupo)
                                                        ");

            //local--------------------------------------------
            await UOW.DC.Database.ExecuteSqlRawAsync(@"insert into dbo.marca(codigo,nombre)
                                                                Select distinct marcaID,nommarca 
                                                                From dbo.tmpinventario
                                                                Where marcaID is not null and marcaID not in(select codigo from dbo.marca)
                                                        ");

            //local--------------------------------------------
            await UOW.DC.Database.ExecuteSqlRawAsync(@"Insert into dbo.ccosto(codigo,nombre)
                                                select distinct ltrim(rtrim(ccostoID)) as ccostoID
	                                                ,'CENTRO DE COSTO '+ltrim(rtrim(ccostoID)) as nombre
                                                From dbo.tmpinventario where ccostoID is not null
                                                and ccostoID not in(select codigo from dbo.ccosto)
                                                        ");

            //local--------------------------------------------
            await UOW.DC.Database.ExecuteSqlRawAsync(@"insert into articulo(codigo,tipo,detalle,nombrepres,marcaID,grupoID,tarivaID,anexo,ccostoID,grupoctasID,peso,unidaddemedida)
            Select cast(ltrim(rtrim(a.codigo)) as nvarchar(15)) as codigo
                                                        ,'A' as tipo
                                                        ,detalle+ case when nom_tipo_pr <>'Regular' and  nom_tipo_pr is not null then '-'+ ltrim(rtrim(nom_tipo_pr)) else '' end as detalle
                                                        ,cast(ltrim(rtrim(case nombrepres when null then null else nombrepres end)) as nvarchar(60)) as nombrepres
                                                        ,case when marcaID is not null then cast(ltrim(rtrim(marcaID)) as nvarchar(8)) else null end as marcaID
                                                        ,case when grupoID is not null then cast(ltrim(rtrim(grupoID)) as nvarchar(8)) else null end as grupoID
                                                        ,(select top 1 codigo from dbo.tariva tarx where tarx.piva=cast((a.tarivaID) as decimal))  as tarivaID
                                                        ,case when pesot is not null then cast(ltrim(rtrim(pesot)) as nvarchar(60)) else null end as anexo
                                                        ,cco.codigo as ccostoID
							                            ,'013' as grupoctasID
                                                        ,case when dbo.fnRetornarNumeros(pesot)>0 then dbo.fnRetornarNumeros(pesot) else 0 end  as peso
							                            ,replace(pesot,case when dbo.fnRetornarNumeros(pesot)>0 then dbo.fnRetornarNumeros(pesot) else '' end,'') as unidaddemedida
            From tmpinventario a left join dbo.ccosto cco on cco.codigo = case when ccostoID is not null then cast(ltrim(rtrim(ccostoID)) as nvarchar(8)) else null end
            where ltrim(rtrim(a.codigo ))not in(select codigo from dbo.articulo) ");

            //local--------------------------------------------
            await UOW.DC.Database.ExecuteSqlRawAsync(@"update dbo.articulo set tarivaID=ti.codigo from dbo.tmpinventario i inner join dbo.articulo on articulo.codigo=i.codigo
									inner join dbo.tariva ti on  ti.piva=cast((i.tarivaID) as decimal)	
									where ti.codigo is not null					
                                                    ");

            //local--------------------------------------------
            await UOW.DC.Database.ExecuteSqlRawAsync(@"Delete from dbo.pdasincrosaldosart");

            //local--------------------------------------------
            await UOW.DC.Database.ExecuteSqlRawAsync(@"insert into dbo.pdasincrosaldosart(codpda,articuloID,cantidad,bodegaID,sincronizado,[action],empresaID)
                                                        Select '0001' as codpda,
                                                            codigo as articuloID,
                                                            sum(saldo) as cantidad,
                                                            '0' as bodegaID,
                                                            cast(1 as bit) as sincronizado,
                                                            'INSERT' as [action],
                                                            0 as empresaID
                                                        From dbo.tmpinventario 
                                                        Group by codigo
                                                        Having sum(saldo)>0
                                                        ");

            //local--------------------------------------------
            await UOW.DC.Database.ExecuteSqlRawAsync(@"set IDENTITY_INSERT dbo.articulotiporelacion on
                                                       insert into dbo.articulotiporelacion(id, nombre) Select 1,'PREDETERMINADO' 
                                                                where 1 not in(select id from dbo.articulotiporelacion) 
                                             set IDENTITY_INSERT articulotiporelacion off");

            //local--------------------------------------------
            await UOW.DC.Database.ExecuteSqlRawAsync(@"insert into dbo.arttag(nombre)
                                                        select distinct nom_tipo_pr
                                                        from dbo.tmpinventario   as a
                                                        where nom_tipo_pr is not null
                                                        and nom_tipo_pr not in(select nombre from dbo.arttag)");

            //local--------------------------------------------
            await UOW.DC.Database.ExecuteSqlRawAsync(@"Insert into articuloarttag(articuloID,arttagID)
                                            select cast(ltrim(rtrim(a.codigo)) as nvarchar(15)) as articuloID
                                            ,[at].id as arttagID
                                            From dbo.tmpinventario  as a inner join dbo.arttag as [at] on a.nom_tipo_pr = [at].nombre
                                            where a.codigo + [at].nombre not in(select articuloID+atx.nombre from articuloarttag inner join dbo.arttag as [atx] on a.nom_tipo_pr = [atx].nombre)
                                            ");

            //local--------------------------------------------
            await UOW.DC.Database.ExecuteSqlRawAsync(@"insert into presentacion(articuloID,nombrepres,factor,esembalaje,predet)
                                            select distinct cast(ltrim(rtrim(a.codigo)) as nvarchar(20)) as articuloID
                                            ,ltrim(rtrim(empaque_ppal)) as nombrepres,
                                            case when dbo.fnRetornarNumeros(empaque_ppal)>0 then dbo.fnRetornarNumeros(empaque_ppal) else 1 end  as factor
                                            ,1 as esembalaje
                                            ,0 as predet
                                            from dbo.tmpinventario  as a
                                            where empaque_ppal is not null
                                            and ltrim(rtrim(a.codigo)) +ltrim(rtrim(empaque_ppal)) not in(select articuloID+nombrepres from dbo.presentacion where esembalaje=1)
                                            ");

            // A statement that raises a SQL error throws from its await, so true is returned only
            // after all twelve statements above have run. Order matters: ccosto must be filled
            // before articulo, whose ccostoID comes from a left join that yields null for a code
            // not yet in ccosto. Likewise, arttag must be filled before articuloarttag joins on
            // it. Because pdasincrosaldosart is emptied first, it holds only current totals: a
            // codigo with saldos 3 and -1 gives one row with cantidad 2, and a total of 0 gives
            // none.
            return true;
        }
    }
}
