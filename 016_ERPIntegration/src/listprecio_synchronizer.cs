/*
 * Pairs remote listprecioTrack records with local listprecio rows by codigo, comparing the codes
 * case-insensitively once the rows are in memory.
 */
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Enums;
using ERP.Integration.EntitiesTrack;
using System.Collections.Generic;
using System.Linq;

namespace ERP.Integration
{
    public class listprecio_synchronizer : Synchronizer<listprecio, listprecioTrack>
    {

        protected override void SetupFieldsDontUpdate()
        {

            FieldsToNotUpdate.Add(nameof(listprecio.codigo)); //campo llave

            // When IsLocalPOS is false, fcreo, creadopor, modifipor and fupdate join the key in
            // FieldsToNotUpdate. On a local POS only codigo is listed.
            if (!UOW.DC.IsLocalPOS)
            {
                FieldsToNotUpdate.Add(nameof(listprecio.fcreo));
                FieldsToNotUpdate.Add(nameof(listprecio.creadopor));
                FieldsToNotUpdate.Add(nameof(listprecio.modifipor));
                FieldsToNotUpdate.Add(nameof(listprecio.fupdate));
            }

        }


        protected override List<listprecio> LoadLocalEntities(UnitOfWorkEF uow, List<listprecioTrack> remoteEntities)
        {
            List<string> listKeys = remoteEntities.Select(t => t.codigo).ToList();

            return uow.ListPrecioRepo.GetQuery()
                .Where(t => listKeys.Any(key => t.codigo == key)).ToList();
        }

        protected override listprecio GetLocalEntity(listprecioTrack entRemota, UnitOfWorkEF UoW, bool porPK)
        {
            // Both sides are lowered before comparing, so a remote ABC matches a local abc. This
            // lookup only sees the rows that LoadLocalEntities already fetched with its own codigo
            // filter.
            string clave = porPK ? entRemota.codigo.ToLower() : entRemota.codigo.ToLower();
            return LocalEntities.FirstOrDefault(t => t.codigo.ToLower() == clave);
        }


        protected override bool ShouldDelete(listprecioTrack ent)
        {

            return string.IsNullOrEmpty(ent.codigo); ;

        }
        

    }

}
