/*
 * Loads remote tmpCarteraTrack rows into tmpcartera, keyed by numero, and afterwards uses raw SQL
 * to derive other tables from the staging data. Local rows are cached per run and matched by
 * numero. Rows without a numero count as deletions, and the table can be emptied in one statement
 * before synchronizing. Once synchronization completes, third parties and customers are inserted
 * or refreshed from dbo.tmptercero, an FV document is created for each new numero, and
 * pdasaldoscxc is rebuilt from scratch, in an order the statements depend on.
 */
using ERP.Entities;
using Z.EntityFramework.Plus;
using ERP.Core;
using ERP.Integration.PellarelSync;
using ERP.DAL.Repositories;
using ERP.DAL.Mappings;
using Microsoft.EntityFrameworkCore;
using ERP.Integration.EntitiesTrack;
using Newtonsoft.Json;

namespace ERP.Integration;

public class tmpCartera_synchronizer
    :Synchronizer<tmpcartera, tmpCarteraTrack>
{
    public tmpCartera_synchronizer()
        : base()
    {
    }

    protected override void SetupFieldsDontUpdate()
    {
        // id stays local and is never overwritten from the remote row.
        FieldsToNotUpdate.Add("id");
    }

    protected override List<tmpcartera> LoadLocalEntities(UnitOfWorkEF uow, List<tmpCarteraTrack> remoteEntities)
    {
        List<string> listKeys = remoteEntities.Select(t => t.numero).ToList();
        // The key filter is used only below 500 keys; with 500 or more remote rows, all of
        // tmpcartera is cached instead.
        if (listKeys.Count < 500)
        {
            return uow.tmpCarteraRepo.GetQuery()
                .Where(ter => listKeys.Any(key => ter.numero == key)).ToList();//Mejora de velocidad
        }
        else
        {
            return uow.tmpCarteraRepo.GetQuery()
                .Select(ter => ter).ToList();//Mejora de velocidad
        }
    }

    protected override tmpcartera? GetLocalEntity(tmpCarteraTrack entRemota, UnitOfWorkEF UoW, bool porPK)
    {
        // porPK does not change the key: both branches use numero, and the first cached row with
        // that numero wins.
        string? clave = porPK ? entRemota.numero : entRemota.numero;
        return LocalEntities.FirstOrDefault(t => t.numero == clave);
    }

    protected override bool ShouldDelete(tmpCarteraTrack ent)
    {
        // A null or empty numero marks the remote row for deletion.
        return String.IsNullOrEmpty(ent.numero);
    }

    protected override async Task DeleteAllBeforeSynchronizing(RepositoryEF<tmpcartera> localREPO)
    {
        // Empties the whole table with raw SQL; localREPO is not used.
        await base.UOW.DC.Database.ExecuteSqlRawAsync("DELETE FROM dbo.tmpcartera");
    }

    protected async override Task<bool> AfterSynchronizeComplete(RepositoryEF<tmpcartera> localREPO)
    {
        // pdasaldoscxc is cleared first because the last statement inserts a row for each
        // tmpcartera match without checking for existing rows. Without this step, rows would be
        // duplicated on every run.
        await UOW.DC.Database.ExecuteSqlRawAsync("delete dbo.pdasaldoscxc");

        // Adds each trimmed tmptercero code that is missing from tercero. claseid is 'C' for
        // tipoidentificacion '13' or '}3', and 'N' otherwise. perjuridic left-pads the code with
        // zeros to 12 characters and compares it as text: '890123456' becomes '000890123456',
        // which is inside the range, so 1; '12345678' becomes '000012345678', which is below it,
        // so 0 unless tipoidentificacion is '31'. The city is looked up by trimmed departamento
        // plus ciudad, with '17001' when none matches. DISTINCT merges only rows that are
        // identical in every selected column.
        await UOW.DC.Database.ExecuteSqlRawAsync(@"
                                    insert into dbo.tercero(id,claseid,inactivo,perjuridic,nombrec,nombre,direccion,ciudadID,telefono,codigo,escliente,condipagoID) 
                                                                                    select distinct ltrim(rtrim(t.codigo)) as id, 
	                                                                                                                            case when t.tipoidentificacion in('13','}3') then 'C' else 'N' end as claseid, 
	                                                                                                                            0 as inactivo, 
	                                                                                                                            case when right('000000000000'+t.codigo,12) between '000800000000' and '000930000000' or  tipoidentificacion='31' then 1 else 0 end as perjuridic, 
	                                                                                                                            t.nombre as nombrec, 
	                                                                                                                            t.nombre, 
	                                                                                                                            t.direccion, 
	                                                                                                                            case when ciu.codigo is not null then ciu.codigo else '17001' end as ciudadID, 
	                                                                                                                            cast(t.telefono as nvarchar(22)) as telefono,  
	                                                                                                                            t.codigo as codigo, 
	                                                                                                                            1 as escliente ,
                                                                                        t.condipagoID
                                                                                    From dbo.tmptercero t left join dbo.ciudad ciu on ciu.codigo=ltrim(rtrim(departamento))+ltrim(rtrim(ciudad))
                                                                                    where ltrim(rtrim(t.codigo)) not in (select id from dbo.tercero)
                                    ");
        // Refreshes every tercero whose id matches a trimmed tmptercero code, including rows just
        // inserted. Values are trimmed and cut to 100 characters for the names, 80 for direccion
        // and 22 for telefono. The same claseid, perjuridic and city rules apply, while
        // condipagoID, inactivo and escliente are left as they are.
        await UOW.DC.Database.ExecuteSqlRawAsync(@"
update dbo.tercero set ciudadID= r.ciudadID,nombre=r.nombre,nombrec=r.nombrec,direccion=r.direccion,claseid=r.claseid,
                                                            perjuridic=r.perjuridic,telefono=r.telefono from (
                                                      select ltrim(rtrim(t.codigo)) as id, 
	                                                                                            case when t.tipoidentificacion in('13','}3') then 'C' else 'N' end as claseid, 
	                                                                                            0 as inactivo, 
	                                                                                            case when right('000000000000'+t.codigo,12) between '000800000000' and '000930000000' or  tipoidentificacion='31' then 1 else 0 end as perjuridic, 
	                                                                                            left(ltrim(rtrim(t.nombre)),100) as nombrec, 
	                                                                                            left(ltrim(rtrim(t.nombre)),100) as nombre, 
	                                                                                            left(ltrim(rtrim(t.direccion)),80) as direccion, 
	                                                                                            case when ciu.codigo is not null then ciu.codigo else '17001' end as ciudadID, 
	                                                                                            left(ltrim(rtrim(t.telefono)),22) as telefono, 
	                                                                                            t.codigo as codigo, 
	                                                                                            1 as escliente 
                                                        From dbo.tmptercero t left join dbo.ciudad ciu on ciu.codigo=ltrim(rtrim(departamento))+ltrim(rtrim(ciudad))
                                                        )r inner join tercero t on r.id=t.id
");
        // Creates a cliente for each tmptercero code not yet present. zonaID and listprecioID come
        // from left joins on the untrimmed source values, so they are null when no zona or
        // listprecio matches. GROUP BY collapses duplicate rows that share code, zone, price list
        // and cupo.
        await UOW.DC.Database.ExecuteSqlRawAsync(@"
                    insert into dbo.cliente(id,zonaID,listprecioID,cupo)
                                                        SELECT ltrim(rtrim(cur.codigo)) as codigo,
	                                                           z.codigo as zonaID, 
	                                                           lp.codigo as listprecioID, 
	                                                           cupo 
                                                        FROM dbo.tmptercero as Cur 
	                                                        LEFT JOIN dbo.listprecio lp ON lp.codigo=Cur.listprecioID
	                                                        left join dbo.zona z on z.codigo=Cur.zonaID
                                                        where rtrim(ltrim(Cur.codigo)) not in(select id from dbo.cliente)
                                                        group by ltrim(rtrim(cur.codigo)),z.codigo, lp.codigo, cupo  
                                                    ");
        // Updates every cliente matched by trimmed code. zonaID and listprecioID take the trimmed
        // tmptercero value only when that value exists in zona or listprecio, and null otherwise;
        // cupo is copied as is. Because this runs after the insert, new clientes get the trimmed
        // values as well.
        await UOW.DC.Database.ExecuteSqlRawAsync(@"
                update dbo.cliente set zonaID=case when z.codigo is null then null else ltrim(rtrim(c2.zonaID)) end , 
			                                listprecioID=case when lp.codigo is null then null else ltrim(rtrim(c2.listprecioID)) end,
			                                cupo=c2.cupo 
                                                    From dbo.cliente c inner join dbo.tmptercero c2 on c.id=ltrim(rtrim(c2.codigo)) 
		                                                    left join dbo.listprecio lp on lp.codigo=ltrim(rtrim(c2.listprecioID)) 
		                                                    left join dbo.zona z on z.codigo=ltrim(rtrim(c2.zonaID))
                                                    ");
        // Adds an FV documento for each numero, fecha and clienteID group not already stored as
        // FV. Two rows for one invoice with vrsubtotal 100 and 50 and vriva 19 and 9.5 give
        // vrsubtotal 150, vriva 28.5 and vrtotal 178.5. vendedorID is taken from any one
        // tmpcartera row with that numero.
        await UOW.DC.Database.ExecuteSqlRawAsync(@"
                Insert into dbo.documento(tipo,numero,fecha,vrtotal,vrsubtotal,vriva,terceroID1,vendedorID)
                                                      Select 'FV' as tipo,
		                                                    t.numero,
		                                                    t.fecha,
		                                                    vrtotal=sum(vrsubtotal+vriva) ,
		                                                    sum(t.vrsubtotal) as vrsubtotal,
		                                                    sum(t.vriva) as vriva,
		                                                    t.clienteID,
		                                                    (select top 1 tx.vendedorID from tmpcartera tx where tx.numero=t.numero)  as vendedorID
                                                    From dbo.tmpcartera t 
                                                    where t.numero not in(select numero from documento where tipo='FV')
                                                    group by 
		                                                    t.numero,
		                                                    t.fecha,
		                                                    t.clienteID
                                                      ");
        // Must follow the documento insert, because each tmpcartera row is joined to its FV
        // documento for docrelaID and rows without one are dropped. saldo starts at the row's
        // vrtotal. plazo counts days from fecha to fechaven, and mora counts days from fechaven to
        // now: a row due 30 days after issue and run 5 days late gives plazo 30 and mora 5, and
        // mora is negative before the due date. vendedorID becomes the id of a tercero whose
        // repvendID matches, or the raw value otherwise; each matching tercero yields its own row.
        await UOW.DC.Database.ExecuteSqlRawAsync(@"
                insert into dbo.pdasaldoscxc([action],sincronizado,codpda,tipo,numero,docrelaID,fechadoc,fechaven,cuentaID,terceroID,cuota,saldo,vrtotal,vrsubtotal,vriva,mora,vendedorID,plazo)
                                                    Select 'INSERT' as [action]
		                                                    ,0 as sincronizado
		                                                    ,'0099' as codpda
		                                                    ,'FV' as tipo
		                                                    ,s.numero
		                                                    ,dr.id as docrelaID
		                                                    ,s.fecha as fechadoc
		                                                    ,s.fechaven
		                                                    ,'130505001' as cuentaID
		                                                    ,s.clienteID as terceroID
		                                                    ,'0001' as cuota
		                                                    ,s.vrtotal as saldo
		                                                    ,s.vrtotal
		                                                    ,s.vrsubtotal
		                                                    ,s.vriva
		                                                    ,datediff(day,s.fechaven,getdate()) as mora
		                                                    ,case when t.id is not null then t.id else s.vendedorID end as vendedorID
		                                                    ,datediff(day,s.fecha,s.fechaven) as plazo
                                                    From dbo.tmpcartera s inner join dbo.documento dr on dr.tipo='FV' and dr.numero=s.numero
                                                    left join dbo.tercero t on s.vendedorID=t.repvendID
                                                    ");
        // Always true once all statements finish; a failing statement throws rather than returning
        // false.
        return true;
    }
}
