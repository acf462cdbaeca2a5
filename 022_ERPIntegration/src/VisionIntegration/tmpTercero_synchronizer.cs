/*
 * Moves third-party staging rows in tmptercero into tercero, cliente and tervend. The overrides
 * fill the hooks of Synchronizer<tmptercero, tmpTerceroTrack> in the same way as the inventory
 * synchronizer: one empties the staging table, two match rows by codigo, and one flags a blank
 * codigo for deletion. AfterSynchronizeComplete runs five raw SQL batches in order. It inserts new
 * tercero rows, then refreshes existing ones, then inserts and refreshes cliente. After that it
 * rebuilds the tervend customer-seller links and sets escliente. tervend only takes codes already
 * in tercero, so the tercero insert must run first. A codigo holding a '-' feeds both the derived
 * tercero.codigo and the extra tervend rows built from its prefix.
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
    /// Synchronizer for the tmptercero staging table, matched against tmpTerceroTrack records by
    /// codigo.
    /// </summary>
    public class tmpTercero_synchronizer : Synchronizer<tmptercero, tmpTerceroTrack>
    {
        public tmpTercero_synchronizer()
        {

        }

        /// <summary>
        /// Adds "id" as this class's only entry in FieldsToNotUpdate.
        /// </summary>
        protected override void SetupFieldsDontUpdate()
        {
            FieldsToNotUpdate.Add("id");
        }

        /// <summary>
        /// Under 500 remote codes, the codes are joined to the table in the query and only matching
        /// rows are loaded. At 500 or more, the entire table is read. Duplicate codes in the remote
        /// list repeat the joined rows.
        /// </summary>
        protected override List<tmptercero> LoadLocalEntities(UnitOfWorkEF uow, List<tmpTerceroTrack> remoteEntities)
        {
            var keys = remoteEntities.Select(t => t.codigo).ToList();
            if (keys.Count < 500)
                return uow.tmpTerceroRepo.GetQuery().Join(keys.AsQueryable(), ter => ter.codigo, key => key, (ter, key) => ter).ToList();

            return uow.tmpTerceroRepo.GetQuery().Select(ter => ter).ToList();
        }


        /// <summary>
        /// porPK picks codigo on both branches. The result is the first LocalEntities row with that
        /// codigo, or null.
        /// </summary>
        protected override tmptercero GetLocalEntity(tmpTerceroTrack entRemota, UnitOfWorkEF UoW, bool porPK)
        {
            var clave = porPK ? entRemota.codigo : entRemota.codigo;
            return LocalEntities.FirstOrDefault(t => t.codigo == clave);
        }

        /// <summary>
        /// A blank or null codigo marks the remote record for deletion.
        /// </summary>
        protected override bool ShouldDelete(tmpTerceroTrack ent)
        {
            return string.IsNullOrEmpty(ent.codigo);
        }

        /// <summary>
        /// Clears all of tmptercero before new staging rows arrive.
        /// </summary>
        protected override async Task DeleteAllBeforeSynchronizing(RepositoryEF<tmptercero> localREPO)
        {
            await UOW.DC.Database.ExecuteSqlRawAsync(@"DELETE FROM dbo.tmptercero",default(CancellationToken));
        }


        /// <summary>
        /// Batches run one after another and build on the rows the earlier ones write. The method
        /// returns true once all of them finish.
        /// </summary>
        protected override async Task<bool> AfterSynchronizeComplete(RepositoryEF<tmptercero> localREPO)
        {
            // Inserts staging rows whose codigo is not yet a tercero id. The GROUP BY merges
            // staging rows that agree on every listed expression. ciudadID is trimmed, cut to its
            // last 6 characters and stripped of '-', so 'AB-CDE' becomes 'ABCDE'. A condipagoID of
            // '-' becomes null, and a null perjuridic becomes 0. The derived codigo takes up to 3
            // characters after the first '-': 'ABC-12345' has '-' at position 4, giving '123'. A
            // codigo without '-' gives null.
            await UOW.DC.Database.ExecuteSqlRawAsync(@"insert into dbo.tercero(id,claseid,digver,perjuridic,nombrec,nombre,nombre2,apellido1,apellido2,direccion,direccion2,ciudadID,telefono,telefono2,movil,email,condipagoID,observa,codigo,esvendedor)
                                                        Select codigo as id,
                                                                                                claseid,
                                                                                                cast(ltrim(rtrim(digver)) as nvarchar(1)) as digver, 
                                                                                                coalesce(perjuridic,0) as perjuridic,
                                                                                                nombrec,
                                                                                                nombre,
                                                                                                ltrim(rtrim(left(nombre2,20))) as nombre2,
                                                                                                ltrim(rtrim(left(apellido1,20))) as apellido1,
                                                                                                ltrim(rtrim(left(apellido2,20))) as apellido2,
                                                                                                direccion,
                                                                                                direccion2,
                                                                                                cast(replace(right(ltrim(rtrim(ciudadID)),6),'-','') as nvarchar(8)) as ciudadID,
                                                                                                left(telefono,22) as telefono,
                                                                                                left(telefono2,22) as telefono2,
                                                                                                ltrim(rtrim(left(movil,22))) as movil,
                                                                                                ltrim(rtrim(left(email,50))) as email,
                                                                                                cast(case when condipagoID='-' then null else ltrim(rtrim(condipagoID)) end as nvarchar(4)) as condipagoID,
                                                                                                observa=observa,
                                                                                                case when patindex('%-%',codigo)>0 then substring(codigo,patindex('%-%',codigo)+1,3) else null end as codigo,
                                                                                                cast(0  as bit) as esvendedor
                                                        From dbo.tmptercero
                                                        where codigo not in (select id from dbo.tercero)
                                                        group by 
	                                                        codigo ,
                                                            claseid,
                                                            digver, 
                                                            perjuridic,
                                                            nombrec,
                                                            nombre,
                                                            ltrim(rtrim(left(nombre2,20))) ,
                                                            ltrim(rtrim(left(apellido1,20))),
                                                            ltrim(rtrim(left(apellido2,20))),
                                                            direccion,
                                                            direccion2,
                                                            cast(replace(right(ltrim(rtrim(ciudadID)),6),'-','') as nvarchar(8)) ,
                                                            telefono,
                                                            telefono2,
                                                            ltrim(rtrim(left(movil,22))) ,
                                                            ltrim(rtrim(left(email,50))) ,
                                                            cast(case when condipagoID='-' then null else ltrim(rtrim(condipagoID)) end as nvarchar(4)) ,
                                                            observa,
                                                            case when patindex('%-%',codigo)>0 then substring(codigo,patindex('%-%',codigo)+1,3) else null end
                                                            ", default(CancellationToken));


            // Refreshes existing tercero rows by id from the grouped staging data. Here ciudadID
            // comes from the left join to ciudad, so a code with no ciudad row sets it to null.
            // direccion and direccion2 are also cut to 60 characters in this batch.
            await UOW.DC.Database.ExecuteSqlRawAsync(@"update dbo.tercero set nombrec=r.nombrec, nombre=r.nombre,nombre2=r.nombre2,apellido1=r.apellido1,apellido2=r.apellido2,direccion=r.direccion,direccion2=r.direccion2,ciudadID=r.ciudadID,telefono=r.telefono,telefono2=r.telefono2,movil=r.movil,email=r.email,condipagoID=r.condipagoID,observa=r.observa,codigo=r.codigo
                                                    From(
                                                         Select t.codigo as id,
                                                                                                claseid,
                                                                                                cast(ltrim(rtrim(digver)) as nvarchar(1)) as digver, 
                                                                                                perjuridic,
                                                                                                nombrec,
                                                                                                t.nombre,
                                                                                                ltrim(rtrim(left(nombre2,20))) as nombre2,
                                                                                                ltrim(rtrim(left(apellido1,20))) as apellido1,
                                                                                                ltrim(rtrim(left(apellido2,20))) as apellido2,
                                                                                                left(direccion,60) as direccion,
                                                                                                left(direccion2,60) as direccion2,
                                                                                                ciu.codigo as ciudadID,
                                                                                                left(telefono,22) as telefono,
                                                                                                left(telefono2,22) as telefono2,
                                                                                                ltrim(rtrim(left(movil,22))) as movil,
                                                                                                ltrim(rtrim(left(email,50))) as email,
                                                                                                cast(case when condipagoID='-' then null else ltrim(rtrim(condipagoID)) end as nvarchar(4)) as condipagoID,
                                                                                                observa=observa,
                                                                                                case when patindex('%-%',t.codigo)>0 then substring(t.codigo,patindex('%-%',t.codigo)+1,3) else null end as codigo
                                                        From dbo.tmptercero t left join dbo.ciudad ciu on ciu.codigo=cast(replace(right(ltrim(rtrim(t.ciudadID)),6),'-','') as nvarchar(8))
                                                        group by 
	                                                        t.codigo ,
                                                            claseid,
                                                            digver, 
                                                            perjuridic,
                                                            nombrec,
                                                            t.nombre,
                                                            ltrim(rtrim(left(nombre2,20))) ,
                                                            ltrim(rtrim(left(apellido1,20))),
                                                            ltrim(rtrim(left(apellido2,20))),
                                                            direccion,
                                                            direccion2,
                                                            cast(replace(right(ltrim(rtrim(t.ciudadID)),6),'-','') as nvarchar(8)) ,
                                                            telefono,
                                                            telefono2,
                                                            ltrim(rtrim(left(movil,22))) ,
                                                            ltrim(rtrim(left(email,50))) ,
                                                            cast(case when condipagoID='-' then null else ltrim(rtrim(condipagoID)) end as nvarchar(4)) ,
                                                            observa,
                                                            case when patindex('%-%',t.codigo)>0 then substring(t.codigo,patindex('%-%',t.codigo)+1,3) else null end ,
	                                                        ciu.codigo
                                                        )r inner join dbo.tercero t on t.id=r.id
	                                                        ", default(CancellationToken));


            // Adds cliente rows only for staging rows whose listprecioID is neither null nor '-'
            // and whose codigo is not yet a cliente id. The trimmed listprecioID must match a
            // listprecio codigo, or the stored value is null. cupo comes from a single staging row
            // with that codigo. A null dto_comercial becomes 0.0, and other values are rounded to
            // 2 decimals, so 0.456 becomes 0.46.
            await UOW.DC.Database.ExecuteSqlRawAsync(@"insert into cliente(id,listprecioID,cupo,zonaID,pdtoccial)
                                                    Select distinct cast(ltrim(rtrim(t.codigo)) as nvarchar(20)) as id,
                                                                                            lp.codigo as listprecioID,
                                                                                           (select top 1 cast(cupo as numeric(15,2)) from dbo.tmptercero tx where tx.codigo = t.codigo) as cupo,
                                                                                            cast(case when zonaID='-' then null else zonaID end as nvarchar(3)) as zonaID,
										                                                    pdtoccial=coalesce(round(t.dto_comercial,2),0.0) 
                                                    From dbo.tmptercero t left join dbo.listprecio lp on lp.codigo=cast(ltrim(rtrim(listprecioID)) as nvarchar(3))
                                                    where listprecioID is not null and listprecioID<>'-'
                                                    and t.codigo not in(select id from dbo.cliente)", default(CancellationToken));

            // Updates listprecioID, cupo and zonaID on existing cliente rows. An empty or
            // unmatched price list or zone becomes null because the CASE has no ELSE, and a zonaID
            // of '-' is already null at that point.
            await UOW.DC.Database.ExecuteSqlRawAsync(@"update dbo.cliente set listprecioID=case when r.listprecioID is not null and r.listprecioID <>'' then r.listprecioID end
			                                            ,cupo=r.cupo,zonaID=CASE when r.zonaID is not null and r.zonaID <>'' then r.zonaID end
                                                            From(
                                                            Select cast(ltrim(rtrim(t.codigo)) as nvarchar(20)) as id,
                                                                                            lp.codigo as listprecioID,
                                                                                            cast(cupo as numeric(15,2)) as cupo,
                                                                                            cast(case when zonaID='-' then null else zonaID end as nvarchar(3)) as zonaID,
										                                                    pdtoccial=coalesce(round(t.dto_comercial,2),0.0) 
                                                            From dbo.tmptercero t left join dbo.listprecio lp on lp.codigo=cast(ltrim(rtrim(listprecioID)) as nvarchar(3))
                                                            where listprecioID is not null and listprecioID<>'-')r inner join cliente cli on cli.id=r.id
                                                    ", default(CancellationToken));


            // The T-SQL IF without BEGIN/END guards only the DELETE, so tervend is cleared only
            // when staging has rows. The insert then links each staging codigo already in tercero
            // to the tercero whose repvendID equals its vendedorID. Blank and null vendedorID
            // values are skipped. Every tercero that has a cliente row is then marked escliente =
            // 1.
            await UOW.DC.Database.ExecuteSqlRawAsync(@" if (select count(*) from dbo.tmptercero) >0
                                                                    delete from dbo.tervend
                                                           
                                                            Insert into dbo.tervend(clienteID,vendedorID)
                                                            Select distinct tmpt.codigo,
				                                                            tv.id
                                                            From dbo.tmptercero tmpt inner join dbo.tercero tv on tv.repvendID=tmpt.vendedorID
                                                            where vendedorID is not null and vendedorID <>''
                                                            and tmpt.codigo in(select id from tercero)

                                                            update tercero set escliente=1 from cliente c inner join tercero t on c.id=t.id and t.escliente=0

                                                        ", default(CancellationToken));

            // Adds a tervend link under the part of clienteID before the first '-'. For 'ABC-12',
            // patindex is 4, so the prefix is 'ABC'. The patindex-1 > 0 test skips ids with no '-'
            // or with '-' first. A pair is added only when the prefix and the trimmed vendedorID
            // are both tercero ids and the concatenated pair is not already in tervend. The
            // escliente update from the previous batch then runs again.
            await UOW.DC.Database.ExecuteSqlRawAsync(@"

                                                        Insert into dbo.tervend(clienteID,vendedorID)
                                                        Select distinct substring(clienteID,1,patindex('%-%',clienteID)-1) as clienteID,vendedorID
                                                        from tervend where patindex('%-%',clienteID)-1>0
                                                        and substring(clienteID,1,patindex('%-%',clienteID)-1)+vendedorID not in(select clienteID+vendedorID from tervend)
                                                        and ltrim(rtrim(vendedorID)) in (select id from tercero)
                                                        and substring(clienteID,1,patindex('%-%',clienteID)-1) in(select id from tercero)

                                                        update tercero set escliente=1 from cliente c inner join tercero t on c.id=t.id and t.escliente=0

                                                        ", default(CancellationToken));


            // Returned on every path that reaches the end; a failing batch raises an exception
            // before this point.
            return true;
        }

    }
}
