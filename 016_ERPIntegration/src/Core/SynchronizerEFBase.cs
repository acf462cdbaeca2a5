/*
 * Common base for EF-backed table synchronizers. It restricts the unit of work to UnitOfWorkEF and
 * holds the integration model that performs remote downloads. It also keeps the last synced
 * version and date, which Synchronizer fills before each download, and maps the local entity type
 * to the display name shown for the table. The manager passes its model in through
 * OtherAssignations, and reading IntegrationModel before that throws. A synchronizer therefore
 * needs both a UnitOfWorkEF and a model assigned before it runs.
 */
using Fennetix.Common.Core;
using Fennetix.Common.Data.Core.Repositories;
using Fennetix.Common.Synchronization;
using ERP.DAL.Repositories;
using ERP.Entities;
using System;


namespace ERP.Integration.Core
{
    public abstract class SynchronizerEFBase : SynchronizerBase
    {
        /// <summary>
        /// Filled from versionsincro.numversion at the start of each SynchronizeAsync and passed to
        /// the model's GetRemoteTable. It keeps its last value between runs on the same instance.
        /// </summary>
        protected int Last_Sync_Version = 0;
        /// <summary>
        /// Null until the first SynchronizeAsync. GetRemoteTable replaces null with the framework's
        /// minimum date, so a missing value means downloading from the earliest date.
        /// </summary>
        protected DateTime? Last_Sync_Date = null;

        public SynchronizerEFBase(Type localType, Type remoteType) : base(localType, remoteType)
        {
        }

        public override IUnitOfWork UOWBase
        {
            get { return base.UOWBase; }
            set
            {
                // A null value also fails this type test, so the unit of work cannot be cleared
                // through this setter. Any other IUnitOfWork implementation is rejected with
                // ArgumentException.
                if (!(value is UnitOfWorkEF))
                {
                    throw new ArgumentException("La propiedad debe asignarse con un objeto de tipo UnitOfWorkEF", "UOWBase");
                }
                base.UOWBase = value;
            }
        }

        public UnitOfWorkEF UOW
        {
            // The cast holds for values assigned through the checked setter above. Synchronizer
            // reads its repositories and DC through this property.
            get { return (UnitOfWorkEF)UOWBase; }
        }

        private IntegrationModelBase _IntegrationModel = null;
        public IntegrationModelBase IntegrationModel
        {
            get
            {
                // Reading before assignment throws instead of returning null. Synchronizer reads
                // this inside its try block, so a missing model ends that run as Failed with the
                // exception kept in SyncError.
                if (_IntegrationModel == null) throw new Exception("Debe asignar un IntegrationModel antes de intentar cualquier operación de integración");
                return _IntegrationModel;
            }
            // Assigning null is allowed and puts the getter back into its throwing state.
            set { _IntegrationModel = value; }
        }

        protected override void SetFriendlyName()
        {
            string efn = null;

            // Only the simple type name is compared, so a same-named type from another namespace
            // also matches. A derived Track type such as empresaTrack matches none of these, and
            // any unmatched type leaves the name null. For example, LocalType empresa yields
            // "Informacion de empresa".
            if (this.LocalType.Name == typeof(empresa).Name) { efn = "Informacion de empresa"; }
            else if (this.LocalType.Name == typeof(areadatos).Name) { efn = "Areas de datos"; }
            else if (this.LocalType.Name == typeof(paramconfig).Name) { efn = "Configuraciones"; }
            else if (this.LocalType.Name == typeof(periodos).Name) { efn = "Periodos contables"; }
            else if (this.LocalType.Name == typeof(usuario).Name) { efn = "Usuarios"; }
            else if (this.LocalType.Name == typeof(permisoapp).Name) { efn = "Permisos 1"; }
            else if (this.LocalType.Name == typeof(permiso).Name) { efn = "Permisos 2"; }
            else if (this.LocalType.Name == typeof(ctas).Name) { efn = "Config.Cuentas"; }
            else if (this.LocalType.Name == typeof(grupoctas).Name) { efn = "Modelos contables"; }
            else if (this.LocalType.Name == typeof(artgrupoctasvigencia).Name) { efn = "Vigencias modelos cont."; }
            else if (this.LocalType.Name == typeof(grupoctasfideprograma).Name) { efn = "Modelo conta. fideliz"; }
            else if (this.LocalType.Name == typeof(ctasingredev).Name) { efn = "Modelo conta. Ingre/Dev"; }
            else if (this.LocalType.Name == typeof(cuenta).Name) { efn = "Cuentas"; }
            else if (this.LocalType.Name == typeof(concepto).Name) { efn = "Conceptos"; }
            else if (this.LocalType.Name == typeof(marca).Name) { efn = "Marcas"; }
            else if (this.LocalType.Name == typeof(grupo).Name) { efn = "Grupos"; }
            else if (this.LocalType.Name == typeof(linea).Name) { efn = "Lineas"; }
            else if (this.LocalType.Name == typeof(articulobase).Name) { efn = "Articulos base"; }
            else if (this.LocalType.Name == typeof(articulo).Name) { efn = "Articulos"; }
            else if (this.LocalType.Name == typeof(artkit).Name) { efn = "Insumos de kits"; }
            else if (this.LocalType.Name == typeof(codbar).Name) { efn = "Codigos de barras"; }
            else if (this.LocalType.Name == typeof(presentacion).Name) { efn = "Presentaciones"; }
            else if (this.LocalType.Name == typeof(artcostoarticulo).Name) { efn = "Costos de articulo"; }
            else if (this.LocalType.Name == typeof(listprecio).Name) { efn = "Listas de precio"; }
            else if (this.LocalType.Name == typeof(precio).Name) { efn = "Precios"; }
            else if (this.LocalType.Name == typeof(grupopromo).Name) { efn = "Promociones - Grupos"; }
            else if (this.LocalType.Name == typeof(promocion).Name) { efn = "Promociones"; }
            else if (this.LocalType.Name == typeof(artspromo).Name) { efn = "Promociones - Articulos"; }
            else if (this.LocalType.Name == typeof(condicionpromo).Name) { efn = "Promociones - Condiciones"; }
            else if (this.LocalType.Name == typeof(limitepromo).Name) { efn = "Promociones - Limites"; }
            else if (this.LocalType.Name == typeof(bodega).Name) { efn = "Bodegas"; }
            else if (this.LocalType.Name == typeof(ccosto).Name) { efn = "Centros de costo"; }
            else if (this.LocalType.Name == typeof(dpto).Name) { efn = "Regional - Departamentos"; }
            else if (this.LocalType.Name == typeof(ciudad).Name) { efn = "Regional - Ciudades"; }
            else if (this.LocalType.Name == typeof(tercerobase).Name) { efn = "Terceros base"; }
            else if (this.LocalType.Name == typeof(tercero).Name) { efn = "Terceros"; }
            else if (this.LocalType.Name == typeof(cliente).Name) { efn = "Clientes"; }
            else if (this.LocalType.Name == typeof(tergrupo).Name) { efn = "Terceros - Grupos"; }
            else if (this.LocalType.Name == typeof(grupoter).Name) { efn = "Grupos de tercero"; }
            else if (this.LocalType.Name == typeof(fpago).Name) { efn = "Formas de pago"; }
            else if (this.LocalType.Name == typeof(condipago).Name) { efn = "Condiciones de pago"; }
            else if (this.LocalType.Name == typeof(tarete).Name) { efn = "Impuestos - Generales"; }
            else if (this.LocalType.Name == typeof(tariva).Name) { efn = "Impuestos - IVA"; }
            else if (this.LocalType.Name == typeof(tarica).Name) { efn = "Impuestos - ICA"; }
            else if (this.LocalType.Name == typeof(tarbomb).Name) { efn = "Impuestos - ICA2"; }
            else if (this.LocalType.Name == typeof(tipodoc).Name) { efn = "Tipos de documento"; }
            else if (this.LocalType.Name == typeof(tipodocgrupo).Name) { efn = "Grupos de tipo documento"; }
            else if (this.LocalType.Name == typeof(grupoimpto).Name) { efn = "Grupos de impuestos"; }
            else if (this.LocalType.Name == typeof(grupoimptodetalle).Name) { efn = "Detalles de grupos de impuestos"; }

            // Assigned even when null, replacing any name set earlier.
            this.EntityFriendlyName = efn;
        }
    }

}
