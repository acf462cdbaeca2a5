/*
 * Builds document lines (ittran) that record fixed-asset transactions. Each line comes from the
 * base builder and gets an ittranactivo link holding the asset and transaction type. When an asset
 * is given, the line also gets a counterpart account from the accounting profile. AddItTransActivo
 * creates and attaches a line, CreateItTransActivo only creates it, and ProcesarItTransActivo can
 * re-apply an asset to a line that already exists.
 */
using ERP.Core;
using ERP.DAL.Repositories;
using ERP.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using ERP.Constants;

namespace Pritetra.WelneDor
{
    public class AssetDocument : DocumentBuilderBase
    {
        public AssetDocument(UnitOfWorkEF UoW, string tipodocID, string machineName, Func<UnitOfWorkEF> delegateCreateUoW)
            : base(UoW, tipodocID, machineName, delegateCreateUoW)
        { }

        public AssetDocument(UnitOfWorkEF UoW, documento doc, Func<UnitOfWorkEF> delegateCreateUoW)
            : base(UoW, doc, delegateCreateUoW)
        { }

        public ittran AddItTransActivo(long activoID, atfTipoTransaccion tipoTransaccion, bool totalizar = true)
        {
            // The line, including its counterpart account, is fully filled in before AddItTrans
            // attaches it.
            ittran itt = CreateItTransActivo(activoID, tipoTransaccion);
            AddItTrans(itt);
            return itt;
        }

        public ittran CreateItTransActivo(long? activoID, atfTipoTransaccion tipoTransaccion, bool totalizar = true)
        {
            ittran itt = CreateItTrans();
            itt.tipomovcontable = false;

            ProcesarItTransActivo(activoID, itt, tipoTransaccion);
            return itt;
        }
        public ittran ProcesarItTransActivo(long? activoID, ittran itt, atfTipoTransaccion tipoTransaccion)
        {
            atfactivo activo = null;
            cuenta cuentacontrap = null;
            atfctasperfilcontab filacta = null;

            // Only the first profile returned by the query is used; if none exists, no line can be
            // processed.
            atfperfilcontab perfilcontab = UoWEF.AtfPerfilContabRepo.GetQuery().FirstOrDefault();
            if (perfilcontab == null)
            {
                throw new ApplicationException("No ha definido un perfil contable");
            }

            if(activoID.HasValue)
                activo = UoWEF.AtfActivoRepo.GetById(activoID);

            // A new link takes tipoTransaccion, but an existing link keeps its stored tipotransac,
            // which then drives the account lookup below. Only the existing link's asset and
            // activoID are replaced.
            if (itt.ittranactivo == null)
            {
                itt.ittranactivo = new ittranactivo
                {
                    atfactivo = activo,
                    tipotransac = (int)tipoTransaccion
                };
            }
            else
            {
                itt.ittranactivo.atfactivo = activo;
                if (activo != null)
                    itt.ittranactivo.activoID = activo.id;
            }

            //busca la fila de cuentas, que tenga el mismo tipotransac y el grupo seleccionado o el default
            if (activoID.HasValue)
            {
                // SingleOrDefault throws on duplicates, so each type allows one row per group plus
                // one group-less default. Example: type 2 has rows for group 5 and for null; an
                // asset in group 7 gets the null row's account.
                IEnumerable<atfctasperfilcontab> ctas = perfilcontab.atfctasperfilcontab.Where(t => t.tipotransac == itt.ittranactivo.tipotransac);
                filacta = ctas.SingleOrDefault(t => t.grupoactivoID == activo.grupoactivoID);
                if (filacta != null)
                {
                    cuentacontrap = filacta.cuentacontrapartida;
                    
                }
                else
                {
                    filacta = ctas.SingleOrDefault(t => t.grupoactivoID == null);
                    if (filacta == null)
                    {
                        throw new ApplicationException("No se definió el perfil contable correcto para este activo fijo");
                    }
                    cuentacontrap = filacta.cuentacontrapartida;
                }
                // With no activoID, cuentacontrap keeps its previous value.
                itt.cuentacontrap = cuentacontrap;
            }

            return itt;
        }
    }
}
