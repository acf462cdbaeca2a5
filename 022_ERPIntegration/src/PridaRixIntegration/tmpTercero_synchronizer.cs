/*
 * Synchronizes third-party records into the staging table tmptercero, then copies them into the
 * ERP tables with raw SQL. The overrides plug into the generic Synchronizer base.
 * LoadLocalEntities fetches candidate local rows, GetLocalEntity matches a remote record to one of
 * them by codigo, and ShouldDelete flags records without a code. DeleteAllBeforeSynchronizing
 * empties the staging table. AfterSynchronizeComplete runs a fixed sequence of statements that
 * fill ciudad, tercero, cliente and tervend from the staged rows, all on the same UOW.DC context.
 */
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Integration;
using ERP.Integration.EntitiesTrack;
using Microsoft.EntityFrameworkCore;


namespace ERP.Integration.PridaRixIntegration
{
    /// <summary>
    /// Binds the local tmptercero entity to tmpTerceroTrack in the generic Synchronizer; every
    /// override below casts the track object to tmptercero to read codigo.
    /// </summary>
    public class tmpTercero_synchronizer:Synchronizer<tmptercero, tmpTerceroTrack>
    {

        public tmpTercero_synchronizer():base()
        {
        }



        protected override void SetupFieldsDontUpdate()
        {
            // Adds id to FieldsToNotUpdate, so updating an existing row leaves its key untouched.
            FieldsToNotUpdate.Add("id");

        }
        protected override List<tmptercero> LoadLocalEntities(UnitOfWorkEF uow, List<tmpTerceroTrack> remoteEntities)
        {
            // Collects the codigo of each remote record, one entry per record, so repeated codes
            // stay repeated in the list.
            var idsRemotos = remoteEntities.Select(t => ((tmptercero)t).codigo).ToList();
            // Below 500 codes, only the local rows that match are fetched. At 500 or more, the
            // whole table is read instead. For example, 120 remote records give a filtered query,
            // while 500 give a full read.
            if (idsRemotos.Count < 500)
            {
                // Inner join on codigo: local rows whose code is missing from the remote list are
                // left out, and a code listed twice can return the same local row twice.
                return (from ter in uow.tmpTerceroRepo.GetQuery()
                        join key in idsRemotos.AsQueryable()
                           on ter.codigo equals key
                        select ter).ToList();
            }
            else
            {
                // No filtering in this branch, so GetLocalEntity searches every local row.
                return (from ter in uow.tmpTerceroRepo.GetQuery()
                        select ter).ToList();

            }
        }

        /// <summary>
        /// Both values of porPK select the same key, the remote record's codigo.
        /// </summary>
        protected override tmptercero GetLocalEntity(tmpTerceroTrack entRemota, UnitOfWorkEF UoW, bool porPK)
        {
            string clave = porPK ? ((tmptercero)entRemota).codigo : ((tmptercero)entRemota).codigo;
            // Searches the in-memory LocalEntities list, not the database. It returns null when no
            // entry has that codigo, and the first entry when several do.
            return LocalEntities.FirstOrDefault(t => t.codigo == clave);
        }

        /// <summary>
        /// Only a null or empty codigo marks a record for deletion; a code made of spaces is not
        /// empty and is kept.
        /// </summary>
        protected override bool ShouldDelete(tmpTerceroTrack ent)
        {
            return string.IsNullOrEmpty(((tmptercero)ent).codigo);
        }

        /// <summary>
        /// Empties dbo.tmptercero with one raw statement on the shared context, rather than
        /// deleting entity by entity through localREPO.
        /// </summary>
        protected override async Task DeleteAllBeforeSynchronizing(RepositoryEF<tmptercero> localREPO)
        {
            string sql = "DELETE FROM dbo.tmptercero";
            await UOW.DC.Database.ExecuteSqlRawAsync(sql);



        }

        /// <summary>
        /// Copies the staged rows into the ERP tables once synchronization completes. The order
        /// matters because later steps look up rows that earlier ones create. Contacts need cities,
        /// vendor links check tercero ids, and the escliente flag needs cliente rows. Each
        /// statement is awaited before the next starts, and the method returns true after the last
        /// one.
        /// </summary>
        protected override async Task<bool> AfterSynchronizeComplete(RepositoryEF<tmptercero> localREPO)
        {

           // Cities must exist before contacts reference them, so this runs first. The department
           // is the first two characters of ciudadID when a matching dpto exists; otherwise it
           // falls back to '76'. ciudadID is normalized as in the contact steps, and grouping by it
           // inserts one row per code, taking one of its names.
           string sql = $@"
                            insert into ciudad(codigo,nombre,dptoID)
                            select c.ciudadID,max(c.ciudad) as nombre,case when dpto.codigo is  not null then dpto.codigo else '76' end   as deptoID 
                            From (select cast(replace(right(ltrim(rtrim(ciudadID)),6),'-','') as nvarchar(8)) as ciudadID,ciudad from tmptercero) c left join dpto on dpto.codigo=left(c.ciudadID,2)
                            where c.ciudadID not in(select codigo from ciudad) 
                            group by 
                            c.ciudadID ,case when dpto.codigo is  not null then dpto.codigo else '76' end
                                                            ";

            await UOW.DC.Database.ExecuteSqlRawAsync(sql);

             // Inserts contacts whose codigo is not yet a tercero id, using the raw codigo as id.
             // Names are cut to 20 characters, movil to 22 and email to 50. A '-' in condipagoID
             // becomes null. ciudadID is normalized as in the city step, so ' 76-001 ' becomes
             // '76001'. The codigo column keeps up to three characters after the first hyphen:
             // '900123456-001' gives '001', and a code without a hyphen gives null. GROUP BY over
             // every output expression removes staged rows that are identical after trimming.
             sql = $@"insert into dbo.tercero(id,claseid,digver,perjuridic,nombrec,nombre,nombre2,apellido1,apellido2,direccion,direccion2,ciudadID,telefono,telefono2,movil,email,condipagoID,observa,codigo)
                                                        Select codigo as id,
                                                                                                claseid,
                                                                                                cast(ltrim(rtrim(digver)) as nvarchar(1)) as digver, 
                                                                                                perjuridic,
                                                                                                nombrec,
                                                                                                nombre,
                                                                                                ltrim(rtrim(left(nombre2,20))) as nombre2,
                                                                                                ltrim(rtrim(left(apellido1,20))) as apellido1,
                                                                                                ltrim(rtrim(left(apellido2,20))) as apellido2,
                                                                                                direccion,
                                                                                                direccion2,
                                                                                                cast(replace(right(ltrim(rtrim(ciudadID)),6),'-','') as nvarchar(8)) as ciudadID,
                                                                                                telefono,
                                                                                                telefono2,
                                                                                                ltrim(rtrim(left(movil,22))) as movil,
                                                                                                ltrim(rtrim(left(email,50))) as email,
                                                                                                cast(case when condipagoID='-' then null else ltrim(rtrim(condipagoID)) end as nvarchar(4)) as condipagoID,
                                                                                                observa=observa,
                                                                                                case when patindex('%-%',codigo)>0 then substring(codigo,patindex('%-%',codigo)+1,3) else null end as codigo
                                                        From dbo.tmptercero
                                                        where codigo not in (select id from dbo.tercero)
                                                        --and id <>'000000000-000'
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
                                                            ";
            // Runs after the city insert, so every normalized ciudadID written here already has a
            // ciudad row.
            await UOW.DC.Database.ExecuteSqlRawAsync(sql);

            // Refreshes every tercero whose id matches a staged codigo, including rows just
            // inserted. ciudadID comes from the left join to ciudad, so a code with no city row
            // sets it to null. claseid, digver and perjuridic are selected but not assigned, so
            // this update never changes them.
            sql = $@"update dbo.tercero set nombrec=r.nombrec, nombre=r.nombre,nombre2=r.nombre2,apellido1=r.apellido1,apellido2=r.apellido2,direccion=r.direccion,direccion2=r.direccion2,ciudadID=r.ciudadID,telefono=r.telefono,telefono2=r.telefono2,movil=r.movil,email=r.email,condipagoID=r.condipagoID,observa=r.observa,codigo=r.codigo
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
                                                                                                direccion,
                                                                                                direccion2,
                                                                                                ciu.codigo as ciudadID,
                                                                                                telefono,
                                                                                                telefono2,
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
	                                                        ";

            await UOW.DC.Database.ExecuteSqlRawAsync(sql);

            // Creates a cliente for each staged row whose listprecioID is neither null nor '-' and
            // whose codigo is not yet a cliente id. The price list is matched on its trimmed code
            // cast to three characters; with no match, listprecioID is null. cupo is cast to
            // numeric(15,2), a '-' zone becomes null, and dto_comercial is rounded to two
            // decimals, with null giving 0.0.
            sql = $@"insert into cliente(id,listprecioID,cupo,zonaID,pdtoccial)
                                                    Select cast(ltrim(rtrim(t.codigo)) as nvarchar(20)) as id,
                                                                                            lp.codigo as listprecioID,
                                                                                            cast(cupo as numeric(15,2)) as cupo,
                                                                                            cast(case when zonaID='-' then null else zonaID end as nvarchar(3)) as zonaID,
										                                                    pdtoccial=coalesce(round(t.dto_comercial,2),0.0) 
                                                    From dbo.tmptercero t left join dbo.listprecio lp on lp.codigo=cast(ltrim(rtrim(listprecioID)) as nvarchar(3))
                                                    where listprecioID is not null and listprecioID<>'-'
                                                    and t.codigo not in(select id from dbo.cliente)";

            await UOW.DC.Database.ExecuteSqlRawAsync(sql);

            // Rewrites listprecioID, cupo and zonaID for existing clients, using the same filter
            // and conversions as the insert. Rows are joined on the trimmed codigo. pdtoccial is
            // computed in the subquery but not assigned here.
            sql = $@"update dbo.cliente set listprecioID=r.listprecioID,cupo=r.cupo,zonaID=r.zonaID
                                                    From(
                                                    Select cast(ltrim(rtrim(t.codigo)) as nvarchar(20)) as id,
                                                                                            lp.codigo as listprecioID,
                                                                                            cast(cupo as numeric(15,2)) as cupo,
                                                                                            cast(case when zonaID='-' then null else zonaID end as nvarchar(3)) as zonaID,
										                                                    pdtoccial=coalesce(round(t.dto_comercial,2),0.0) 
                                                    From dbo.tmptercero t left join dbo.listprecio lp on lp.codigo=cast(ltrim(rtrim(listprecioID)) as nvarchar(3))
                                                    where listprecioID is not null and listprecioID<>'-'
                                                    )r inner join cliente cli on cli.id=r.id
                                                    ";
            await UOW.DC.Database.ExecuteSqlRawAsync(sql);

            // Vendor assignments are wiped only when the staging table has rows, so an empty load
            // keeps the existing tervend data.
            sql = $@"if (select count(*) from dbo.tmptercero) >0
                                                                    delete from dbo.tervend
                                                        ";
            await UOW.DC.Database.ExecuteSqlRawAsync(sql);

            // Links each client code to its vendor, skipping '-' vendors. A pair is kept only when
            // both the client code and the trimmed vendor code are tercero ids, and DISTINCT drops
            // repeated pairs. The second statement sets escliente to 1 for every tercero that has
            // a cliente row and still has it at 0.
            sql = $@"Insert into dbo.tervend(clienteID,vendedorID)
                                                        Select distinct codigo,cod_vendedor 
                                                        from tmptercero where cod_vendedor<>'-'
                                                        and codigo in(select id from tercero)
                                                        and ltrim(rtrim(cod_vendedor)) in (select id from tercero)

                                                        update tercero set escliente=1 from cliente c inner join tercero t on c.id=t.id and t.escliente=0

                                                        ";
            await UOW.DC.Database.ExecuteSqlRawAsync(sql);

            // Adds a link for the base code before the first hyphen, with the same vendor. For
            // example, '900123456-001' also links '900123456'. patindex minus one must be above
            // zero, so codes without a hyphen, or starting with one, are skipped. Both the base
            // code and the vendor must be tercero ids. The escliente update is repeated
            // afterwards.
            sql = $@"Insert into dbo.tervend(clienteID,vendedorID)
                                                        Select distinct substring(clienteID,1,patindex('%-%',clienteID)-1) as clienteID,vendedorID
                                                        from tervend where patindex('%-%',clienteID)-1>0
                                                        --and substring(clienteID,1,patindex('%-%',clienteID)-1)+vendedorID not in(select clienteID+vendedorID from tervend)
                                                        and ltrim(rtrim(vendedorID)) in (select id from tercero)
                                                        and substring(clienteID,1,patindex('%-%',clienteID)-1) in(select id from tercero)

                                                        update tercero set escliente=1 from cliente c inner join tercero t on c.id=t.id and t.escliente=0

                                                        ";
            await UOW.DC.Database.ExecuteSqlRawAsync(sql);


            // Reached only after all eight statements have completed.
            return true;
        }
    }
}
