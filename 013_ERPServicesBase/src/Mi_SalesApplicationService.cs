/*
 * Supplies the mobile sales app's setup data. Everything is derived from the third party linked to
 * the current user module: its company and client record for the configuration, the client alone,
 * and the document types the app may use.
 */
using Fennetix.Common.Serialization;
using ERP.Constants;
using ERP.DAL;
using ERP.DAL.Core;
using ERP.Entities;
using ERP.Entities.Mobile;
using ERP.Entities.Results;
using ERP.Lic;
using ERP.Services.Base.TempEntities;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using tercero = ERP.Entities.Mobile.tercero;

namespace ERP.Services.Base;

public class Mi_SalesApplicationService : UserModuleBasedService
{
    public Mi_SalesApplicationService(ERPContext OC, int userModuleID) : base(OC, userModuleID)
    {
    }
    public Mi_SalesApplicationService(int userModuleID) : base(userModuleID)
    {
    }
    public Mi_SalesApplicationService(HttpRequestMessage request) : base(request)
    {
    }
    public async Task<Mi_AppConfigContainer> GetConfig()
    {
        var uModulo = LicPlatformHelper.GetUsuarioModulo(UserModuleID);
        // The third party is not checked for null here, unlike in `GetClienteFromUsuarioModuloID`;
        // its `empresaID` then selects the company.
        var terc = await UOW.TerceroRepo.GetByIdAsync(uModulo.tercerousuario);
        var empresa = await OC.empresa.Where(e => e.id == terc.empresaID).FirstOrDefaultAsync();
        return new Mi_AppConfigContainer()
        {
            Empresa = empresa.CloneTo<ERP.Entities.Mobile.empresa>(),
            Cliente = terc.CloneTo<tercero>()
        };
    }
    public async Task<tercero> GetClienteFromUsuarioModuloID()
    {
        var uModulo = LicPlatformHelper.GetUsuarioModulo(UserModuleID);
        var terc = await UOW.TerceroRepo.GetByIdAsync(uModulo.tercerousuario);
        // The error names both the missing third-party id and the connected database, since the
        // record may be missing only in that database.
        if (terc == null)
        {
            throw new ArgumentNullException("tercerousuario", "No se pudo encontrar el tercero con identificación: " + uModulo.tercerousuario + " en la base de datos " + UOW.DC.Database.GetDbConnection().Database);
        }
        return terc.CloneTo<tercero>();
    }
    public async Task<List<Entities.Mobile.tipodoc>> GetValidTipodocs()
    {
        var vent_A2B = await UOW.TipoDocRepo.GetTipdocForSalesA2B();
        // The result always holds exactly one type, the one `GetTipdocForSalesA2B` returns, cloned
        // into the mobile entity type.
        var items = new Entities.Mobile.tipodoc[] { vent_A2B.CloneTo<Entities.Mobile.tipodoc>() }.ToList();
        return items;
    }
}
