/*
 * Pairs remote precioTrack records with local precio rows in one of two modes chosen by
 * UOW.DC.IsLocalPOS. On a local POS, rows are loaded and matched by id, and a record carrying
 * IdToDelete is deleted. Otherwise, rows are loaded by articuloID and matched on the articuloID,
 * listprecioID and presentacionID triple, and a record with a null articuloID is deleted. In that
 * mode id is listed in FieldsToNotInsert, and the triple and most other columns are listed in
 * FieldsToNotUpdate.
 */
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Enums;
using ERP.Integration.EntitiesTrack;
using System.Collections.Generic;
using System.Linq;

namespace ERP.Integration
{
    public class precio_synchronizer : Synchronizer<precio, precioTrack>
    {


        protected override void SetupFieldsDontUpdate()
        {

            FieldsToNotUpdate.Add(nameof(precio.id)); //campo llave

            // Off a POS, id is also listed in FieldsToNotInsert. The three matching fields and the
            // fields below are listed in FieldsToNotUpdate.
            if (!UOW.DC.IsLocalPOS)
            {                
                FieldsToNotInsert.Add(nameof(precio.id));


                FieldsToNotUpdate.Add(nameof(precio.articuloID));

                FieldsToNotUpdate.Add(nameof(precio.presentacionID));
                FieldsToNotUpdate.Add(nameof(precio.listprecioID));

                FieldsToNotUpdate.Add(nameof(precio.fcreo));
                FieldsToNotUpdate.Add(nameof(precio.modifipor));
                FieldsToNotUpdate.Add(nameof(precio.creadopor));
                FieldsToNotUpdate.Add(nameof(precio.fupdate));

                FieldsToNotUpdate.Add(nameof(precio.cantidad));

                FieldsToNotUpdate.Add(nameof(precio.espos));
                FieldsToNotUpdate.Add(nameof(precio.putilidadauto));
                FieldsToNotUpdate.Add(nameof(precio.putilidadauto2));
                FieldsToNotUpdate.Add(nameof(precio.restric));
                FieldsToNotUpdate.Add(nameof(precio.empresaID));
            }
        }



        protected override List<precio> LoadLocalEntities(UnitOfWorkEF uow, List<precioTrack> remoteEntities)
        {
            List<precio> precios = null;

            if (UOW.DC.IsLocalPOS)
            {
                List<int> filterKeys = remoteEntities.Select(r => r.id).ToList();

                // With fewer than 500 ids the query filters by them; at 500 or more the whole
                // precio table is read.
                if (filterKeys.Count < 500)
                    precios = uow.PrecioRepo.GetQuery()
                        .Where(t => filterKeys.Any(key => t.id == key)).ToList();
                else
                    precios = uow.PrecioRepo.GetQuery()
                            .Select(t => t).ToList();
            }
            else
            {
                // Filtering by articuloID loads every local price of each remote article, and
                // GetLocalEntity then narrows them by list and presentation.
                List<string> listKeys = remoteEntities.Select(t => t.articuloID).ToList();

                if (listKeys.Count < 500)
                    precios = uow.PrecioRepo.GetQuery()
                        .Where(t => listKeys.Any(key => t.articuloID == key)).ToList();
                else
                    precios = uow.PrecioRepo.GetQuery()
                            .Select(t => t).ToList();
            }

            return precios;
        }

        protected override precio GetLocalEntity(precioTrack entRemota, UnitOfWorkEF UoW, bool porPK)
        {
            precio precio = null;

            if (UOW.DC.IsLocalPOS)
            {
                // SingleOrDefault throws if more than one loaded row shares the id, and returns
                // null if none does.
                precio = LocalEntities
                .SingleOrDefault(t => t.id == entRemota.id);
            }
            else
            {
                // When porPK is false, nothing is looked up and null is returned.
                if (porPK)
                    precio = LocalEntities
                            .SingleOrDefault(t =>
                                t.articuloID == entRemota.articuloID &&
                                t.listprecioID == entRemota.listprecioID &&
                                t.presentacionID == entRemota.presentacionID
                            );
            }

            return precio;

        }


        protected override bool ShouldDelete(precioTrack ent)
        {

            if (UOW.DC.IsLocalPOS)
            {
                return ent.IdToDelete.HasValue;
            }
            else
            {
                return ent.articuloID == null;
            }

        }

    }

}
