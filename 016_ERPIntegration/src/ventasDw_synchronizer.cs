/*
 * Synchronizes sales history rows by loading the full local table and pairing each remote line
 * with a local row. The matching columns and most others are on FieldsToNotUpdate, so a matched
 * row keeps its key and only the unlisted columns change.
 */
using ERP.Entities;
using System.Collections.Generic;
using System.Linq;
using ERP.DAL.Repositories;

namespace ERP.Integration
{
    /// <summary>
    /// Sales history is matched by order type, order number and article, not by id.
    /// </summary>
    public class ventasDw_synchronizer : Synchronizer<ventasDw, EntitiesTrack.ventasDWTrack>
    {
        public ventasDw_synchronizer() : base()
        {
        }

        protected override void SetupFieldsDontUpdate()
        {
            FieldsToNotUpdate.Add(nameof(ventasDw.id));
            // id is excluded from inserts unconditionally; this class does not check IsLocalPOS.
            FieldsToNotInsert.Add(nameof(ventasDw.id));
            FieldsToNotUpdate.Add(nameof(ventasDw.fecha));
            FieldsToNotUpdate.Add(nameof(ventasDw.clienteID));
            FieldsToNotUpdate.Add(nameof(ventasDw.articuloID));
            FieldsToNotUpdate.Add(nameof(ventasDw.vendedorID));
            FieldsToNotUpdate.Add(nameof(ventasDw.cantidad));
            FieldsToNotUpdate.Add(nameof(ventasDw.tipo));
            FieldsToNotUpdate.Add(nameof(ventasDw.numero));
            FieldsToNotUpdate.Add(nameof(ventasDw.clase));
            FieldsToNotUpdate.Add(nameof(ventasDw.tipoped));
            FieldsToNotUpdate.Add(nameof(ventasDw.numeroped));
        }

        protected override List<ventasDw> LoadLocalEntities(UnitOfWorkEF uow, List<EntitiesTrack.ventasDWTrack> remoteEntities)
        {
            // The whole table is loaded regardless of remoteEntities, so every local row is a
            // match candidate.
            return uow.ventasDwRepo.GetQuery().Select(t => t).ToList();
        }

        protected override ventasDw GetLocalEntity(EntitiesTrack.ventasDWTrack entRemota, UnitOfWorkEF UoW, bool porPK)
        {
            // Both porPK branches read the same fields. For example, a remote line with tipoped A,
            // numeroped 10 and articuloID 5 matches only a local row holding all three values; if
            // several do, the first is used.
            var clave1 = porPK ? entRemota.tipoped : entRemota.tipoped;
            var clave2 = porPK ? entRemota.numeroped : entRemota.numeroped;
            // A local row matches when tipoped, numeroped and articuloID are the same, so each
            // line of an order matches its own row.
            return LocalEntities.FirstOrDefault(t => t.tipoped == clave1 & t.numeroped == clave2 & t.articuloID == entRemota.articuloID);
        }

        protected override bool ShouldDelete(EntitiesTrack.ventasDWTrack ent)
        {
            // True only when id's string form is null or empty.
            return string.IsNullOrEmpty(ent.id.ToString());
        }
    }
}
