/*
 * Mirrors remote tmpCarteraTrack records into the local dbo.tmpcartera table through the generic
 * Synchronizer, then derives documents, payment lines and balance rows from that table with raw
 * SQL. The overrides fill in the base class's hooks: which column is left alone on update, how
 * existing local rows are loaded in bulk, how a remote record is matched to one of them by numero,
 * which records count as deletions, and how the table is emptied. LoadLocalEntities fills the
 * LocalEntities list that GetLocalEntity searches, so a match can only be found among the rows
 * that load brought in. AfterSynchronizeComplete builds its output from whatever tmpcartera holds
 * when it runs.
 */
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Integration.EntitiesTrack;
using ERP.Integration.RemoteRepositories;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Net.Http;
using System.Security.Authentication;
using System.Security.Cryptography;
using System.Threading.Tasks;

namespace ERP.Integration.PridaRixIntegration
{
	public class tmpCartera_synchronizer : Synchronizer<tmpcartera, tmpCarteraTrack>
	{
		public tmpCartera_synchronizer() { }

		protected override void SetupFieldsDontUpdate()
		{
			// Only id is listed here. Matching uses numero, so id plays no part in pairing
			// records.
			FieldsToNotUpdate.Add("id");
		}

		protected override List<tmpcartera> LoadLocalEntities(UnitOfWorkEF uow, List<tmpCarteraTrack> remoteEntities)
		{
			var lstKeys = remoteEntities.Select(t => t.numero).ToList();
			// Small batches join the incoming keys into the query. Batches of 500 or more load the
			// whole table instead, which keeps the query size bounded. The keys are document numbers,
			// which GetLocalEntity also matches on.
			if (lstKeys.Count < 500)
			{
				// This is an inner join on numero. Each local row comes back once per matching
				// key, so keys [A1, A1, B2] against local rows A1 and C3 return [A1, A1], and
				// local rows with no incoming key are left out.
				return uow.tmpCarteraRepo.GetQuery()
					.Join(lstKeys.AsQueryable(),
					ter => ter.numero,
					key => key,
					(ter, key) => ter
					).ToList();
			}
			else
			{
				// Select(ter => ter) leaves each row unchanged, so this loads every row of the
				// table.
				return uow.tmpCarteraRepo.GetQuery()
					.Select(ter => ter).ToList();
			}
		}

		protected override tmpcartera GetLocalEntity(tmpCarteraTrack entRemota, UnitOfWorkEF UoW, bool porPK)
		{
			// Whatever porPK is, the key is numero.
			string clave = porPK ? entRemota.numero : entRemota.numero;
			// This is a linear search of the loaded list. When several rows share a numero, only
			// the first is found, and null comes back when none matches.
			return LocalEntities.FirstOrDefault(t => t.numero == clave);
		}

		protected override bool ShouldDelete(tmpCarteraTrack ent)
		{
			// A record with a null or empty numero is flagged for deletion; every other record is
			// kept.
			return string.IsNullOrEmpty(ent.numero);
		}

		protected override async Task DeleteAllBeforeSynchronizing(RepositoryEF<tmpcartera> localREPO)
		{
			// One raw statement removes every row of the table, without going through EF change
			// tracking.
			await UOW.DC.Database.ExecuteSqlRawAsync("DELETE FROM dbo.tmpcartera");
		}

		protected override async Task<bool> AfterSynchronizeComplete(RepositoryEF<tmpcartera> localREPO)
        {
			// The balance table is emptied first, so the insert further down rebuilds it fully
			// instead of adding to earlier rows.
			await UOW.DC.Database.ExecuteSqlRawAsync($"Delete From dbo.pdasaldoscxc");
			// One document is inserted per tipo, numero and seller repvendID group. Only rows with
			// a nonzero vrtotal or vrrecaudo count, the tipo+numero must not already be in
			// documento, and the inner joins require both seller and client in tercero. The seller
			// and collector ids are the tercero whose repvendID equals the row's vendedorID,
			// falling back to the raw vendedorID. For example, rows (vrtotal 100, vrrecaudo -40,
			// vriva 19) and (50, 0, 8) give vrtotal 110, vrsubtotal 123 and vriva 27. The itfpago
			// insert in the same batch then adds one CRE line to any document lacking one, so new
			// documents are included.
			await UOW.DC.Database.ExecuteSqlRawAsync($@"insert into dbo.documento(tipo,numero,fecha,anulado,terceroID1,vendedorID,cobradorID,observac,vrtotal,vrsubtotal,vriva,bodegaID,repvendID)
								Select	tipo,
	                                    numero,
	                                    fecha,
	                                    anulado,
	                                    terceroID1,
		                                vendedorID ,
		                                cobradorID,
	                                    observac,
	                                    vrtotal,
	                                    vrsubtotal,
	                                    vriva,
	                                    bodegaID,
                                        repvendID
                FROM (
                                Select	tipo,
	                                        numero,
	                                        (select top 1 fecha from dbo.tmpcartera as sx where sx.numero=s.numero and sx.tipo=s.tipo) as fecha,
	                                       cast(0 as bit) as anulado,
		                                   (select top 1 clienteID from dbo.tmpcartera as sx where sx.tipo=s.tipo and sx.numero=s.numero) as terceroID1 ,
		                                   case when 
			                                (select top 1 id from dbo.tercero tvx where tvx.repvendID=(select top 1 vendedorID from dbo.tmpcartera as sx where sx.tipo=s.tipo and sx.numero=s.numero)) is not null
		                                   then 
			                                (select top 1 id from dbo.tercero tvx where tvx.repvendID=(select top 1 vendedorID from dbo.tmpcartera as sx where sx.tipo=s.tipo and sx.numero=s.numero))
		                                   else
			                                (select top 1 vendedorID from dbo.tmpcartera as sx where sx.tipo=s.tipo and sx.numero=s.numero) end as vendedorID ,
	       		                                   case when 
			                                (select top 1 id from dbo.tercero tvx where tvx.repvendID=(select top 1 vendedorID from dbo.tmpcartera as sx where sx.tipo=s.tipo and sx.numero=s.numero)) is not null
		                                   then 
			                                (select top 1 id from dbo.tercero tvx where tvx.repvendID=(select top 1 vendedorID from dbo.tmpcartera as sx where sx.tipo=s.tipo and sx.numero=s.numero))
		                                   else
			                                (select top 1 vendedorID from dbo.tmpcartera as sx where sx.tipo=s.tipo and sx.numero=s.numero) end as cobradorID,
	                                       'SALDOS INICIALES CARTERA' as observac,
	                                       sum(vrtotal+vrrecaudo) as vrtotal,
	                                       sum(vrtotal-vriva) as vrsubtotal,
	                                       SUM(vriva) AS vriva,
	                                       'CEDI' as bodegaID,
                                            t.repvendID
                                From dbo.tmpcartera s  inner join dbo.tercero t on s.vendedorID=t.id 
                                                        inner join dbo.tercero c on c.id=s.clienteID
                                where (vrtotal <>0.0 or vrrecaudo<>0.0)
			                                and tipo+numero not in(select tipo+numero from dbo.documento)
                                group by
	                                tipo,
	                                s.numero,
                                    t.repvendID
                )r

				 -- Insertar las formas de pago
                insert into dbo.itfpago(documentID,num,orden,vrfpago,fechaven,fpagoID,terceroID,plazo,condipagoID)
                select documentID
		                ,num
		                ,orden
		                ,vrfpago
		                ,fechaven
		                ,fpagoID
		                ,terceroID
		                ,coalesce(datediff(day,fecha,fechaven),0) as plazo
		                ,condipagoID
                FROM(
		                Select d.id as documentID
			                  ,'0001' as num
			                  ,1 as orden
			                  ,d.vrtotal as vrfpago
			                  ,(select top 1 cx.fechaven from dbo.tmpcartera cx where cx.tipo=d.tipo and cx.numero=d.numero and cx.fechaven is not null) as fechaven
			                  ,'CRE' as fpagoID
			                  ,d.terceroID1 as terceroID
			                  ,d.fecha
			                  ,t.condipagoID
		                from dbo.documento d inner join dbo.tercero t on t.id=d.terceroID1
		                where d.id not in(select documentID from dbo.itfpago)
                )r where fechaven is not null
                ");
		
			// This reads documento, so it must follow the insert above. Only tmpcartera rows whose
			// tipo and numero exist in documento produce a row, one per group of date, due date,
			// client and document. The cuota is a row number within each tipo and numero, padded
			// to four digits, so a second group becomes 0002. The mora is the number of days from
			// the due date to today.
			await UOW.DC.Database.ExecuteSqlRawAsync($@"
                insert into dbo.pdasaldoscxc([action],sincronizado,codpda,tipo,numero,docrelaID,fechadoc,fechaven,cuentaID,terceroID,cuota,saldo,vrtotal,vrsubtotal,vriva,mora,vendedorID,plazo)
                    Select 'INSERT' as [action]
		                    ,0 as sincronizado
		                    ,'0001' as codpda
		                    ,s.tipo
		                    ,s.numero
		                    ,dr.id as docrelaID
		                    ,s.fecha
		                    ,s.fechaven
		                    ,'130505005' as cuentaID
		                    ,clienteID as terceroID
		                    ,right('0000'+ltrim(rtrim(str(row_number() over(partition by s.tipo,s.numero order by s.tipo,s.numero)))),4) as cuota
		                    ,sum(s.vrtotal+s.vrrecaudo) as saldo
		                    ,sum(s.vrtotal) as vrtotal
		                    ,sum(s.vrtotal-s.vriva) as vrsubtotal
		                    ,sum(s.vriva) as vriva
		                    ,datediff(day,s.fechaven,getdate()) as mora
		                    ,dr.vendedorID as vendedorID
		                    ,datediff(day,s.fecha,s.fechaven) as plazo
                    From dbo.tmpcartera s 
			                    inner join dbo.documento dr on dr.tipo=s.tipo and dr.numero=s.numero
                    group by 
		                    dr.id 
		                    ,s.fecha
		                    ,s.tipo
		                    ,s.fechaven
		                    ,s.clienteID
		                    ,dr.vendedorID 
		                    ,s.numero
                ");
			
			// Both updates cover every document, not only the ones just inserted. The first fills
			// a missing repvendID from the seller's tercero. The second copies cobradorID into
			// vendedorID for documents whose type has clasedoc 'RC'.
			await UOW.DC.Database.ExecuteSqlRawAsync(@"
                UPDATE dbo.documento set  repvendID=t.repvendID from documento d inner join tercero t on d.vendedorID=t.id
                Where d.repvendID is null and t.repvendID is not null

                UPDATE dbo.documento set vendedorID=cobradorID from dbo.documento d inner join dbo.tipodoc td on td.codigo=d.tipo 
                                                        where td.clasedoc='RC'
                                                        ");


            // The result is true whenever the method reaches this point; a failing statement
            // surfaces as an exception from its awaited call instead.
            return true;
        }
	}
}
