/*
 * Mirrors remote tmpTerceroTrack records into the dbo.tmptercero staging table through the
 * Synchronizer base, matching rows by codigo. It then pushes the staged rows into tercero,
 * cliente, tervend and tercerobase with raw SQL. The local rows that remote records are matched
 * against are loaded either by a join on the remote codes or as the whole table. The raw SQL steps
 * in AfterSynchronizeComplete run in a fixed order, because later steps read rows that earlier
 * ones write.
 */
using ERP.Entities;
using ERP.Integration.EntitiesTrack;
using Microsoft.EntityFrameworkCore;

using static ERP.Constants.Commons.BH_Constants;

namespace ERP.Integration.CafeSync;
public class tmpTercero_synchronizer : Synchronizer<tmptercero, tmpTerceroTrack>
{
    public tmpTercero_synchronizer() : base() { }

    protected override void SetupFieldsDontUpdate()
    {
        this.FieldsToNotUpdate.Add("id");
    }

    /// <summary>
    /// Builds the local set from the remote codes. With 499 codes the query joins the table against
    /// the code list. With 500 or more it loads every tmptercero row. A code that appears twice in
    /// the remote list makes the join return the matching row twice.
    /// </summary>
    protected override List<tmptercero> LoadLocalEntities(DAL.Repositories.UnitOfWorkEF uow, List<tmpTerceroTrack> remoteEntities)
    {
        List<string> ids = remoteEntities.Select(t => t.codigo).ToList();
        if (ids.Count < 500)
        {
            return uow.tmpTerceroRepo.GetQuery().Join(
                        ids.AsQueryable(),
                        ter => ter.codigo,
                        key => key,
                        (ter, key) => ter
                ).ToList();

        }
        else
        {
            return uow.tmpTerceroRepo.GetQuery().Select(ter => ter).ToList();
        }
    }

    /// <summary>
    /// Looks up the already loaded local row with the same codigo and returns null when none
    /// exists. Both branches of the ternary read codigo, so porPK does not change the key.
    /// </summary>
    protected override tmptercero GetLocalEntity(tmpTerceroTrack entRemota, DAL.Repositories.UnitOfWorkEF UoW, bool porPK)
    {
        var clave = (porPK ? entRemota.codigo : entRemota.codigo);
        return LocalEntities.FirstOrDefault(t => t.codigo == clave);
    }

    /// <summary>
    /// Returns true for a remote record whose codigo is null or empty, since such a record has no
    /// key to match on.
    /// </summary>
    protected override bool ShouldDelete(tmpTerceroTrack ent)
    {
        return string.IsNullOrEmpty(ent.codigo);
    }

    /// <summary>
    /// Empties dbo.tmptercero with a single raw DELETE that runs directly on the database, outside
    /// the tracked repository.
    /// </summary>
    protected override async Task DeleteAllBeforeSynchronizing(DAL.Repositories.RepositoryEF<tmptercero> localREPO)
    {
        await UOW.DC.Database.ExecuteSqlRawAsync("DELETE FROM dbo.tmptercero");
    }

    /// <summary>
    /// Moves the staged data into the business tables in six ordered statements and then returns
    /// true.
    /// </summary>
    protected override async Task<bool> AfterSynchronizeComplete(DAL.Repositories.RepositoryEF<tmptercero> localREPO)
    {
        // Inserts only codes that are not yet tercero ids, so the staging codigo becomes
        // tercero.id and observa becomes tercero.codigo. Empty nombre2, ciudadID, movil, email and
        // cod_subcanal values become null. A 25-character apellido keeps its first 20 characters
        // before trimming. escliente is 1 only when diasrotacion is 0, and esvendedor is always 0.
        await UOW.DC.Database.ExecuteSqlRawAsync(@"insert into dbo.tercero(id,claseid,digver,perjuridic,nombrec,nombre,nombre2,apellido1,apellido2,direccion,ciudadID,telefono,movil,email,codigo,escliente,esvendedor,idpadre)
                                                        Select codigo as id,
                                                            claseid,
                                                            cast(ltrim(rtrim(digver)) as nvarchar(1)) as digver, 
                                                            coalesce(perjuridic,0) as perjuridic,
                                                            nombrec,
                                                            nombre,
                                                            case when nombre2 ='' then null else  nombre2 end as nombre2,
                                                            ltrim(rtrim(left(apellido1,20))) as apellido1,
                                                            ltrim(rtrim(left(apellido2,20))) as apellido2,
                                                            direccion,
                                                            case when ciudadID='' then null else ciudadID end as ciudadID,
                                                            telefono,
                                                            case when movil='' then null else movil end as movil,
                                                            case when email='' then null else email end as email,
                                                            codigo=case when observa='' then null else observa end,
															escliente=case when diasrotacion = 0 then 1 else 0 end,
															esvendedor=cast(0 as bit),
															idpadre = case when cod_subcanal='' then null else cod_subcanal end
                                                        From dbo.tmptercero
                                                        where codigo not in (select id from dbo.tercero)
                                                            ");


        // Refreshes names, address, contact data and codigo on tercero rows whose id matches a
        // staged code. ciudadID comes from the ciudad join, so a city code missing from ciudad
        // writes null. Values are cut to 60 characters for direccion, 22 for telefono and movil,
        // and 50 for email. claseid, digver, perjuridic, direccion2 and telefono2 are selected but
        // not written. The three trailing updates turn empty apellido1, apellido2 and nombre2 into
        // null across the whole tercero table, including rows this sync did not touch.
        await UOW.DC.Database.ExecuteSqlRawAsync(@"update dbo.tercero set nombrec=r.nombrec,nombre=r.nombre,nombre2=r.nombre2,apellido1=r.apellido1,apellido2=r.apellido2,direccion=r.direccion,ciudadID=r.ciudadID,telefono=r.telefono,movil=r.movil,email=r.email,codigo=r.codigo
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
                                                                                                observa as codigo
                                                        From dbo.tmptercero t left join dbo.ciudad ciu on ciu.codigo=t.ciudadID
                                                        )r inner join dbo.tercero t on t.id=r.id

                                                    update tercero set apellido1= null where apellido1=''
                                                    update tercero set apellido2= null where apellido2=''
                                                    update tercero set nombre2= null where nombre2=''
                                                         ");

        // Creates cliente rows for staged codes with no cliente yet. A trimmed price list code not
        // found in listprecio falls back to '001'. A zone that is null, empty or absent from zona
        // falls back to '000'. cupo is cast to numeric(15,2). dto_comercial is rounded to two
        // places, so 7.456 becomes 7.46, and null becomes 0.0.
        await UOW.DC.Database.ExecuteSqlRawAsync(@"
                insert into cliente(id,listprecioID,cupo,zonaID,pdtoccial)
                select id,
		                listprecioID,
		                cupo,
		                case when z.codigo is null then '000' else zonaID end as zonaID,
		                pdtoccial 
                from(
                        Select cast(ltrim(rtrim(t.codigo)) as nvarchar(20)) as id,
                            case when lp.codigo is null then '001'  else lp.codigo end as listprecioID,
                            cast(cupo as numeric(15,2)) as cupo,
                            case when zonaID is null or zonaID='' then '000' else zonaID end zonaID,
                            pdtoccial=coalesce(round(t.dto_comercial,2),0.0) 
                        From dbo.tmptercero t left join dbo.listprecio lp on lp.codigo=cast(ltrim(rtrim(listprecioID)) as nvarchar(3))
                        where t.codigo not in(select id from dbo.cliente)
                )r left join dbo.zona z on z.codigo=r.zonaID
                                                        ");

        // Updates listprecioID, cupo and zonaID on existing cliente rows. An unknown price list
        // takes a listprecio code other than '001' when one exists, otherwise '001'. pdtoccial is
        // computed here but not assigned.
        await UOW.DC.Database.ExecuteSqlRawAsync(@"
                update dbo.cliente set listprecioID=r.listprecioID 
					                  ,cupo=r.cupo
					                  ,zonaID=r.zonaID
                            From(
                            Select cast(ltrim(rtrim(t.codigo)) as nvarchar(20)) as id,
                                                            coalesce(lp.codigo,case when exists(select top 1 codigo from dbo.listprecio where codigo!='001') then (select top 1 codigo from dbo.listprecio where codigo!='001') else '001' end) as listprecioID,
                                                            cast(cupo as numeric(15,2)) as cupo,
                                                            case when z.codigo is null then '000' else z.codigo end zonaID,
        		                    pdtoccial=coalesce(round(t.dto_comercial,2),0.0) 
                            From dbo.tmptercero t left join dbo.listprecio lp on lp.codigo=cast(ltrim(rtrim(listprecioID)) as nvarchar(3))
				                left join dbo.zona z on z.codigo=ltrim(rtrim(t.zonaID))
                )r inner join dbo.cliente cli on cli.id=r.id
                ");


        // Links each staged customer to the tercero whose repvendID equals the trimmed vendedorID,
        // and skips pairs already in tervend. It then sets escliente to 1 for every tercero that
        // has a cliente row. This relies on the cliente inserts above having already run.
        await UOW.DC.Database.ExecuteSqlRawAsync(@"
			    Insert into dbo.tervend(clienteID,vendedorID)
                Select distinct tmpt.codigo as clienteID,
                    tr.id as vendedorID
                From dbo.tmptercero tmpt inner join dbo.tercero tr on tr.repvendID=ltrim(rtrim(tmpt.vendedorID))
                where tmpt.codigo not in(Select clienteID from dbo.tervend where vendedorID=tr.id)

                update tercero set escliente=1 from cliente c inner join tercero t on c.id=t.id and t.escliente=0
                ");


        // Walks every tercero without a tercerobaseID, including the ones inserted above. For each
        // one it inserts a default-valued tercerobase row and stores that row's identity from
        // SCOPE_IDENTITY.
        await UOW.DC.Database.ExecuteSqlRawAsync(@"
			    Declare @terceroID nvarchar(20)
                Declare curtercerosinbase cursor for select id from tercero where tercerobaseID is null
                OPEN curtercerosinbase 
                Fetch next from curtercerosinbase into @terceroID
                While @@FETCH_STATUS=0
                begin
	                INSERT INTO tercerobase DEFAULT VALUES
	                UPDATE tercero SET tercerobaseID=SCOPE_IDENTITY() where id=@terceroID
	                print SCOPE_IDENTITY()
	                fetch next from curtercerosinbase into @terceroID
                end

                CLOSE curtercerosinbase
                DEALLOCATE curtercerosinbase
                ");
        return true;
    }
}
