/*
 * Maps empresa rows to incoming empresaTrack records by id and decides which of the many columns
 * an incoming record may overwrite. Four fields are always kept out of updates. Off a local POS, a
 * long further set is kept out of updates and four fields are kept out of inserts, so on a local
 * POS far more of each received record is applied. Local rows are loaded by key for small batches
 * or all at once for large ones, then matched in memory by id.
 */
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Integration.EntitiesTrack;
using System;
using System.Linq;
using System.Collections.Generic;

namespace ERP.Integration
{  
	public class empresa_synchronizer : Synchronizer<empresa, empresaTrack>
    {
        public empresa_synchronizer()
        {
        }

        protected override void SetupFieldsDontUpdate()
        {
           // id, versionfila, creadopor and fcreo are left out of updates in every mode, so a
           // matched row keeps its key and these three values.
           FieldsToNotUpdate.Add("id");
			FieldsToNotUpdate.Add("versionfila");
			FieldsToNotUpdate.Add("creadopor");
			FieldsToNotUpdate.Add("fcreo");
			// Everything in this block applies only when the data context is not a local POS. In
			// that case, besides the four fields above, every field listed here is also kept out
			// of updates to an existing row.
			if(!UOW.DC.IsLocalPOS)
			{
				// modifipor and fupdate are both kept out of updates, but only fupdate is also
				// kept out of inserts below, so modifipor is still written when a row is created.
				FieldsToNotUpdate.Add("modifipor");
				FieldsToNotUpdate.Add("fupdate");
				FieldsToNotUpdate.Add("periodoID");
				FieldsToNotUpdate.Add("fecha");
				FieldsToNotUpdate.Add("nit");
				FieldsToNotUpdate.Add("digver");
				FieldsToNotUpdate.Add("tipopuc");
				FieldsToNotUpdate.Add("ciudadID");
				FieldsToNotUpdate.Add("rutainformers");
				FieldsToNotUpdate.Add("usuariors");
				FieldsToNotUpdate.Add("passwordrs");
				FieldsToNotUpdate.Add("cod_td_nsd");
				FieldsToNotUpdate.Add("nitdian");
				FieldsToNotUpdate.Add("actiecon");
				FieldsToNotUpdate.Add("regimen");
				FieldsToNotUpdate.Add("grancontr");
				FieldsToNotUpdate.Add("agenret");
				FieldsToNotUpdate.Add("autorete");
				FieldsToNotUpdate.Add("taricaID");
				FieldsToNotUpdate.Add("reteica");
				FieldsToNotUpdate.Add("modpiva");
				FieldsToNotUpdate.Add("modpivav");
				FieldsToNotUpdate.Add("utjorfis");
				FieldsToNotUpdate.Add("listpreciopos");
				FieldsToNotUpdate.Add("fletecom");
				FieldsToNotUpdate.Add("acostcomp");
				FieldsToNotUpdate.Add("dtofin_com");
				FieldsToNotUpdate.Add("dtofccom");
				FieldsToNotUpdate.Add("favnega");
				FieldsToNotUpdate.Add("favnegab");
				FieldsToNotUpdate.Add("favmprecos");
				FieldsToNotUpdate.Add("favmprecos2");
				FieldsToNotUpdate.Add("inveperio");
				FieldsToNotUpdate.Add("inveperiox");
				FieldsToNotUpdate.Add("faventa_plazo1");
				FieldsToNotUpdate.Add("faventa_plazo2");
				FieldsToNotUpdate.Add("faventa_ver_3_dtos");
				FieldsToNotUpdate.Add("tarete_ivaID");
				FieldsToNotUpdate.Add("porcerenta");
				FieldsToNotUpdate.Add("modificarPrecioSugeridoFV");
				FieldsToNotUpdate.Add("modificarVrtotalFV");
				FieldsToNotUpdate.Add("NumDecimalesCant");
				FieldsToNotUpdate.Add("VerColumnDtoFP");
				FieldsToNotUpdate.Add("RedondeoPrecioAuto");
				FieldsToNotUpdate.Add("FactorRedondPrecio");
				FieldsToNotUpdate.Add("FactorRedondVrTotalFacturacion");
				FieldsToNotUpdate.Add("FormatoTiquetePOS");
				FieldsToNotUpdate.Add("ImpVrDtoTotalPOS");
				FieldsToNotUpdate.Add("RedondearIva");
				FieldsToNotUpdate.Add("UtilizaPreciosPOS");
				FieldsToNotUpdate.Add("sum_impocon_ultcosto");
				FieldsToNotUpdate.Add("urlrs2");
				FieldsToNotUpdate.Add("servidorssas");
				FieldsToNotUpdate.Add("verlogo");
				FieldsToNotUpdate.Add("servidororigendatos1");
				FieldsToNotUpdate.Add("servidororigendatos2");
				FieldsToNotUpdate.Add("tipocalcdtofin");
				FieldsToNotUpdate.Add("maxfacturarclientesv");
				FieldsToNotUpdate.Add("autorefreshinf");
				FieldsToNotUpdate.Add("servidorsas2");
				FieldsToNotUpdate.Add("mayusencat");
				FieldsToNotUpdate.Add("fornacio");
				FieldsToNotUpdate.Add("forciudad");
				FieldsToNotUpdate.Add("forsegnom");
				FieldsToNotUpdate.Add("fordir8");
				FieldsToNotUpdate.Add("fortel");
				FieldsToNotUpdate.Add("servidorsmtp");
				FieldsToNotUpdate.Add("puertosmtp");
				FieldsToNotUpdate.Add("usuremite");
				FieldsToNotUpdate.Add("pwdremite");
				FieldsToNotUpdate.Add("forclaseter");
				FieldsToNotUpdate.Add("plazomaxcobrocgn");
				FieldsToNotUpdate.Add("recaudarfactuconmasmora");
				FieldsToNotUpdate.Add("actieconID");
				FieldsToNotUpdate.Add("perjuridica");
				FieldsToNotUpdate.Add("paisID");
				FieldsToNotUpdate.Add("autocreeID");
				FieldsToNotUpdate.Add("ctadtofinancliID");
				FieldsToNotUpdate.Add("ctadtofinanprovID");
				FieldsToNotUpdate.Add("reteivadescontID");
				FieldsToNotUpdate.Add("reteicadescontID");
				FieldsToNotUpdate.Add("reteftedescontID");
				FieldsToNotUpdate.Add("reteftepagarID");
				FieldsToNotUpdate.Add("email");
				FieldsToNotUpdate.Add("url");
				FieldsToNotUpdate.Add("empresapadreID");
				FieldsToNotUpdate.Add("versionsincros");
				FieldsToNotUpdate.Add("notificacionesactiva");
				FieldsToNotUpdate.Add("emailnotificador");
				FieldsToNotUpdate.Add("nombreemailnotificador");
				// Insert exclusions are id, fcreo, fupdate and versionfila. creadopor is kept out
				// of updates but is absent here, so a new row still takes creadopor from the
				// record.
				FieldsToNotInsert.Add("id");
				FieldsToNotInsert.Add("fcreo");
				FieldsToNotInsert.Add("fupdate");
				FieldsToNotInsert.Add("versionfila");
			}
        }
        
        protected override List<empresa> LoadLocalEntities(UnitOfWorkEF uow, List<empresaTrack> remoteEntities)
        {
            var listKeys = remoteEntities.Select(t => t.id).ToList();
            // This uses the same cutoff as the areadatos and paramconfig loaders: 499 keys filter
            // by key, 500 read every empresa row, and an empty batch loads nothing.
            if (listKeys.Count < 500)
            {
			return uow.EmpresaRepo.GetQuery()
                      .Where(t => listKeys.Any(key => t.id == key)).ToList();
			 
                
            }
            else
            {
                return uow.EmpresaRepo.GetQuery().Select(t => t).ToList();
            }
		}

        protected override empresa GetLocalEntity(empresaTrack entRemota, UnitOfWorkEF UoW, bool porPK)
        {
            // porPK does not change the key; both branches read id.
            var clave = porPK ? entRemota.id : entRemota.id;
            return LocalEntities.FirstOrDefault(t=> t.id == clave);
        }

        protected override bool ShouldDelete(empresaTrack ent)
        {
            // Deletion is signalled when the text form of id is null or empty; no IdToDelete field
            // is consulted.
            return string.IsNullOrEmpty(ent.id.ToString());
        }       
   }
}
