/*
 * Turns inventory staging rows in tmpinventario into article data. The overrides supply the hooks
 * of Synchronizer<tmpinventario, tmpInventarioTrack>: one empties the staging table, two load and
 * match local rows by codigo, and one marks rows with no codigo for deletion.
 * AfterSynchronizeComplete then runs raw SQL batches in a fixed order through UOW.DC.Database.
 * They clear three tables, add the '001' default rows, upsert articulo from staging, link
 * articulobase, and rebuild stock balances and substitutes. They also add price lists 1 to 10.
 * Later batches read rows that earlier ones write, so the order matters.
 */
using ERP.Entities;
using ERP.Integration.EntitiesTrack;
using ERP.DAL.Repositories;
using Microsoft.EntityFrameworkCore;
using System.Data;
using Z.EntityFramework.Plus;

namespace ERP.Integration.VisionIntegration
{
    /// <summary>
    /// Synchronizer for the tmpinventario staging table, matched against tmpInventarioTrack records
    /// by their codigo value.
    /// </summary>
    public class tmpInventario_synchronizer : Synchronizer<tmpinventario, tmpInventarioTrack>
    {
        public tmpInventario_synchronizer()
        {
        }

        /// <summary>
        /// Adds "id" as the only entry this class puts in FieldsToNotUpdate.
        /// </summary>
        protected override void SetupFieldsDontUpdate()
        {
            FieldsToNotUpdate.Add("id");
        }

        /// <summary>
        /// Under 500 codes, the codes are joined to the table in the query, so only matching rows
        /// come back. At 500 or more, the whole table is loaded instead. An empty remote list gives
        /// an empty key list and therefore no rows.
        /// </summary>
        protected override List<tmpinventario> LoadLocalEntities(UnitOfWorkEF uow, List<tmpInventarioTrack> remoteEntities)
        {
            var keys = remoteEntities.Select(t => t.codigo).ToList();
            // Rows are joined, not filtered by Contains, so a code that appears twice in the
            // remote list returns the matching local row twice.
            if (keys.Count < 500)
                return uow.tmpInventarioRepo.GetQuery().Join(keys.AsQueryable(), ter => ter.codigo, key => key, (ter, key) => ter).ToList();

            // The threshold is a strict less-than, so exactly 500 keys already takes this
            // full-table branch.
            return uow.tmpInventarioRepo.GetQuery().Select(ter => ter).ToList();
        }


        /// <summary>
        /// Both branches of the ternary read codigo, so porPK has no effect on the key. The lookup
        /// scans LocalEntities and returns the first row with that codigo, or null when none
        /// matches.
        /// </summary>
        protected override tmpinventario GetLocalEntity(tmpInventarioTrack entRemota, UnitOfWorkEF UoW, bool porPK)
        {
            var clave = porPK ? entRemota.codigo : entRemota.codigo;
            return LocalEntities.FirstOrDefault(t => t.codigo == clave);
        }

        /// <summary>
        /// A remote record whose codigo is null or empty is treated as one to delete.
        /// </summary>
        protected override bool ShouldDelete(tmpInventarioTrack ent)
        {
            return string.IsNullOrEmpty(ent.codigo);
        }

        /// <summary>
        /// Empties the whole staging table with one raw DELETE, so nothing from an earlier run
        /// stays behind.
        /// </summary>
        protected override async Task DeleteAllBeforeSynchronizing(RepositoryEF<tmpinventario> localREPO)
        {
            await UOW.DC.Database.ExecuteSqlRawAsync(@"DELETE FROM dbo.tmpinventario", default(CancellationToken));
        }

        /// <summary>
        /// Each ExecuteSqlRawAsync call is awaited before the next starts. The method always ends
        /// by returning true.
        /// </summary>
        protected override async Task<bool> AfterSynchronizeComplete(RepositoryEF<tmpinventario> localREPO)
        {
            // These three tables are cleared so that the substitute links, stock balances and
            // price log are rebuilt below and not added on top of old rows.
            await UOW.DC.Database.ExecuteSqlRawAsync(@"DELETE FROM dbo.articulorelacion", default(CancellationToken));
            await UOW.DC.Database.ExecuteSqlRawAsync(@"DELETE FROM dbo.pdasincrosaldosart", default(CancellationToken));
            await UOW.DC.Database.ExecuteSqlRawAsync(@"DELETE FROM dbo.logprecio", default(CancellationToken));

            // Adds the '001' row to grupoctas, grupo, linea and marca only where it is missing, so
            // reruns add nothing. The articulo batch below falls back to these rows.
            await UOW.DC.Database.ExecuteSqlRawAsync(@"Insert into dbo.grupoctas(id, nombre, ctainventID, ctacostovenID, ctacostocomID, ctadevcompID, clase)
			                                          Select '001','MERCANCIA NO FABRICADA POR LA EMPRESA', '143501', '613595', '413595016', '417510016','M' 
                                                      Where  '001' not in(select id from dbo.grupoctas)
            Insert into dbo.grupo(codigo, nombre) select '001', 'GRUPO PREDETERMINADO' where '001' not in(select codigo from dbo.grupo)
            Insert into dbo.linea(codigo, nombre) select '001', 'LINEA PREDETERMINADO' where '001' not in(select codigo from dbo.linea)
            Insert into dbo.marca(codigo, nombre) select '001', 'MARCA PREDETERMINADO' where '001' not in(select codigo from dbo.marca)", default(CancellationToken));


            // Inserts staging rows whose sku is not yet an articulo codigo, then updates existing
            // ones where any compared column differs. A staging codigo of 'ABCDE12' gives line
            // 'ABC' and group 'ABCDE'. Either becomes '001' when no linea or grupo row has that
            // code. fvenciobserva keeps its first 10 characters, and blank values become null.
            await UOW.DC.Database.ExecuteSqlRawAsync(@"INSERT INTO dbo.articulo(tipo,codigo,codigo2,detalle,tarivaID ,lineaID ,grupoID ,marcaID ,grupoctasID,anexo2,anexo)
                                SELECT 	'A' as tipo,
				                                r.codigo ,
				                                codigo2,  	
				                                detalle, 	
				                                (tarivaID)  as tarivaID, 
				                                case when l.codigo is not null then l.codigo else '001' end AS lineaID, 
				                                case when g.codigo is not null then g.codigo else '001' end AS grupoID, 
				                                marcaID, 
				                                (grupoctasID) as grupoctasID, 
				                                r.observacion, 
				                                cast(r.fvenciobserva AS Varchar(254)) as anexo 
		                                FROM ( 
		                                SELECT s.sku as codigo, 
				                                s.codigo as codigo2, 
				                                s.detalle,
				                                s.tarivaID as tarivaID, 
				                                ltrim(rtrim((LEFT(s.codigo,3)))) as lineaID, 
				                                ltrim(rtrim((LEFT(s.codigo,5)))) as grupoID, 
				                                CAST('001'  as varchar(3))as grupoctasID, 
				                                case when ltrim(rtrim(s.observacion))='' or ltrim(rtrim(s.observacion)) is null then null else s.observacion end  as observacion,
				                                case when ltrim(rtrim((LEFT(s.fvenciobserva,10))))='' then null else LEFT(s.fvenciobserva,10) end  as fvenciobserva,
				                                (select top 1 codigo from marca where nombre=s.nommarca ORDER BY Marca.nombre)  as marcaID 
		                                FROM tmpinventario s 
                                )r LEFT JOIN Linea l ON l.codigo=r.lineaID 
	                                LEFT JOIN Grupo g ON g.codigo=r.grupoID 
	                                LEFT JOIN Marca mr ON mr.codigo=r.marcaID  
                                where r.codigo not in(select codigo from dbo.articulo) 

                            update	dbo.articulo Set detalle=a2.detalle,
		                            codigo2=a2.codigo,
		                            grupoID=isnull(g.codigo,'001'),
		                            tarivaID=a2.tarivaID,
		                            lineaID=isnull(l.codigo,'001'),
                                    anexo=cast(a2.fvenciobserva AS Varchar(254))
                            From dbo.articulo a inner join dbo.tmpinventario a2 on a.codigo=a2.sku
                                LEFT JOIN dbo.linea l ON l.codigo=ltrim(rtrim((LEFT(a2.codigo,3))))
                                LEFT JOIN dbo.grupo g ON g.codigo=ltrim(rtrim((LEFT(a2.codigo,5))))
                            Where	(a.detalle is null OR a.detalle<>a2.detalle)	
	                            or  (a.codigo2 is null or a.codigo2<>a2.codigo)
	                            or	(a.grupoID IS NULL or a.grupoID<>isnull(g.codigo,'001'))
	                            or  (a.tarivaID is null or a.tarivaID<>a2.tarivaID)
	                            or  (a.lineaID is null or a.lineaID<>isnull(l.codigo,'001'))
                                or  (a.anexo is null or a.anexo<>a2.fvenciobserva)
                                ", default(CancellationToken));


            // Creates an articulobase row for every articulo still lacking articulobaseID, then
            // writes the new id back by matching codigo. tipo 'S' maps to tipoproducto 2 and
            // anything else to 1. detalle is cut to 60 characters.
            await UOW.DC.Database.ExecuteSqlRawAsync(@"
                INSERT INTO [dbo].[articulobase]
                          ([empresaID]
                          ,[articulobasepadreID]
                          ,[codigo]
                          ,[relacioninstanciatipo]
                          ,[tipoproducto]
                          ,[nombrebusqueda])
                SELECT articulo.empresaID,
                            NULL as articulobasepadreID
                          ,articulo.codigo
                          ,0 as relacioninstanciatipo
                          ,CASE WHEN articulo.tipo<>'S' THEN 1 ELSE 2 END  as tipo
                          ,LEFT(articulo.detalle,60)
                FROM articulo where articulobaseID IS NULL

                UPDATE dbo.articulo SET articulobaseID=articulobase.id from articulo INNER JOIN articulobase ON articulo.codigo=articulobase.codigo WHERE articulo.articulobaseID IS NULL
                                ", default(CancellationToken));

            // Sums saldo per sku and keeps only positive totals. Rows of 3 and -5 give -2, so that
            // sku gets no balance row.
            await UOW.DC.Database.ExecuteSqlRawAsync(@"insert into dbo.pdasincrosaldosart(codpda,articuloID,cantidad,bodegaID,sincronizado,[action],empresaID)
                                                        select '0099' as codpda,
		                                                sku as articuloID,
		                                                sum(saldo) as cantidad,
		                                                '0' as bodegaID,
		                                                cast(1 as bit) as sincronizado,
		                                                'INSERT' as [action],
		                                                0 as empresaID
                                                from dbo.tmpinventario 
                                                group by sku 
                                                having sum(saldo)>0", default(CancellationToken));

            // IDENTITY_INSERT lets the batch give the relation type the explicit id 1, which the
            // substitute insert below uses.
            await UOW.DC.Database.ExecuteSqlRawAsync(@"set IDENTITY_INSERT dbo.articulotiporelacion on
			                                                    insert into dbo.articulotiporelacion(id, nombre) Select 1,'PREDETERMINADO' 
                                                                where 1 not in(select id from dbo.articulotiporelacion) 
			                                          set IDENTITY_INSERT articulotiporelacion off", default(CancellationToken));


            // Each tmpartsustituto pair is resolved through codigo2 to two articulo codigo values
            // and linked with relation type 1. A pair is dropped when either side has no article.
            await UOW.DC.Database.ExecuteSqlRawAsync(@"INSERT INTO dbo.articulorelacion(empresaID, articulo1ID, articulotiporelacionID, articulo2ID)
                                                                Select 0 As empresaID,a.codigo As articuloID,1,a2.codigo As sustitutoID 
                                                                From dbo.tmpartsustituto as ars inner Join dbo.articulo a on ars.articuloID=a.codigo2 inner Join dbo.articulo a2 on ars.sustitutoID=a2.codigo2", default(CancellationToken));


            // Adds price lists '1' to '10', each only when that codigo is missing.
            await UOW.DC.Database.ExecuteSqlRawAsync(@"insert into listprecio(codigo,nombre) select '1','LISTA DE PRECIOS 1' where '1' NOT IN(SELECT codigo from dbo.listprecio)
	                                                    insert into listprecio(codigo,nombre) select '2','LISTA DE PRECIOS 2' where '2' NOT IN(SELECT codigo from dbo.listprecio) 
	                                                    insert into listprecio(codigo,nombre) select '3','LISTA DE PRECIOS 3' where '3' NOT IN(SELECT codigo from dbo.listprecio) 
	                                                    insert into listprecio(codigo,nombre) select '4','LISTA DE PRECIOS 4' where '4' NOT IN(SELECT codigo from dbo.listprecio) 
	                                                    insert into listprecio(codigo,nombre) select '5','LISTA DE PRECIOS 5' where '5' NOT IN(SELECT codigo from dbo.listprecio) 
	                                                    insert into listprecio(codigo,nombre) select '6','LISTA DE PRECIOS 6' where '6' NOT IN(SELECT codigo from dbo.listprecio) 
	                                                    insert into listprecio(codigo,nombre) select '7','LISTA DE PRECIOS 7' where '7' NOT IN(SELECT codigo from dbo.listprecio) 
	                                                    insert into listprecio(codigo,nombre) select '8','LISTA DE PRECIOS 8' where '8' NOT IN(SELECT codigo from dbo.listprecio) 
	                                                    insert into listprecio(codigo,nombre) select '9','LISTA DE PRECIOS 9' where '9' NOT IN(SELECT codigo from dbo.listprecio) 
	                                                    insert into listprecio(codigo,nombre) select '10','LISTA DE PRECIOS 10' where '10' NOT IN(SELECT codigo from dbo.listprecio)", default(CancellationToken));

            // Returned on every path that reaches the end; a failing SQL batch raises an exception
            // before this line.
            return true;
        }

    }
}
