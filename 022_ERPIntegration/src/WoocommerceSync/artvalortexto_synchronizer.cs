/*
 * Pushes text attribute values to a WooCommerce shop as attribute terms, linking each local
 * attribute to its shop attribute by name. The last synced change-tracking version is read per
 * table. Either the rows changed since that version or all rows are loaded. Missing shop
 * attributes are created and their shop ids stored in codigo_externo. Terms are then added for
 * values with no same-named term. On success the version row is moved forward; on any exception
 * the run is marked Failed and traced.
 */
using ERP.DAL;
using ERP.Entities;
using ERP.Integration.EntitiesTrack;
using Fennetix.Common.Synchronization;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using WooCommerceNET.WooCommerce.v3;


namespace ERP.Integration.WoocommerceSync
{
  public class artvalortexto_synchronizer : Synchronizer<artvalortexto, artvalortextoTrack>
  {
    public artvalortexto_synchronizer()
    {
    }
    protected override void SetupFieldsDontUpdate()
    {
      FieldsToNotUpdate.Add("id");
      FieldsToNotInsert.Add("id");
    }

    public override async Task SynchronizeAsync()
    {
      // With no stored row, the version starts at 0 and the date at 1 January 1900.
      versionsincro? localTableVersionSincro = await UOW.versionsincroRepo.GetAsync(vr => vr.tabla == this.EntityName);
      Last_Sync_Version = localTableVersionSincro == null ? 0 : localTableVersionSincro.numversion;
      Last_Sync_Date = localTableVersionSincro == null ? new DateTime(1900, 01, 01) : localTableVersionSincro.fechahora;
      // Both the time and the version are captured before any data is read, and these are what get
      // stored at the end.
      DateTime currentServerLastDateSync = DateTime.UtcNow;
      currentServerVersion = UOW.DC.GetChangeTrackingCurrentVersion();
      Dictionary<string, string> filter = new Dictionary<string, string>
        {
            { "per_page", "50"},
        };
      var IntegraWC = (Integration.WoocommerceIntegration.WooCommerceIntegrationModel)this.IntegrationModel;
      try
      {
        List<artvalortexto>? atrvalorestexto = new List<artvalortexto>();
        // CHANGETABLE returns rows changed after Last_Sync_Version, so only those ids are joined
        // back to full rows.
        if (IntegraWC.WoocommerceSettings.SoloCambios.Value)
          atrvalorestexto = UOW.DC.artvalortexto
                              .FromSqlRaw("SELECT artvalortexto.* FROM dbo.artvalortexto INNER JOIN CHANGETABLE(changes dbo.artvalortexto,{0}) as ct on ct.id = artvalortexto.id", Last_Sync_Version)
                              .ToList();
        // The changed rows, or on a full run all rows, are then sent to the shop.
        {
          List<artvaloratributoarticulomaestro> artvaloratributoarticulomaestros = await UOW.ArtValorAtributoArticuloMaestroRepo.GetQuery().ToListAsync();
          List<artatributo> artatributos = await UOW.ArtAtributoRepo.GetQuery().ToListAsync();
          if (!IntegraWC.WoocommerceSettings.SoloCambios.Value)
            atrvalorestexto = await UOW.ArtValorTextoRepo.GetQuery().ToListAsync();
          List<ProductAttribute> Attributes = await IntegraWC.GetProductAttributesV2();
          foreach (artatributo artatributo in artatributos)
          {
            // Attributes are matched to shop attributes only by exact name; one with no match is
            // created with just its name.
            ProductAttribute? attribute = Attributes.Find(f => f.name == artatributo.nombre);
            if (attribute == null)
            {
              ProductAttribute attr = new ProductAttribute();
              attr.name = artatributo.nombre;
              await IntegraWC.WC.Attribute.Add(attr);
            }
          }

          // The list is fetched again so attributes created above now carry shop ids.
          Attributes = await IntegraWC.GetProductAttributes();
          foreach (ProductAttribute attribute in Attributes)
          {
            artatributo? art = artatributos.Find(f => f.nombre == attribute.name);
            if (art != null)
            {
              // When the stored id already matches, no save happens; otherwise each changed
              // attribute is saved on its own.
              if (art.codigo_externo != null && art.codigo_externo == attribute.id.ToString())
              {
                continue;
              }
              art.codigo_externo = attribute.id.ToString();
              await UOW.SaveAsync();
            }
          }
          // Reloaded so every attribute's codigo_externo holds the id stored above.
          artatributos = await UOW.ArtAtributoRepo.GetQuery().ToListAsync();
          foreach (artatributo atributo in artatributos.OrderBy(f => f.nombre))
          {
            double attributeID = NumericHelper.Val(atributo.codigo_externo);
            List<ProductAttributeTerm> valores = await IntegraWC.WC.Attribute.Terms.GetAll(attributeID);
            // Keeps loaded values linked to this attribute through the master links. For example,
            // if attribute 3 links to value ids 7 and 9, only loaded values 7 or 9 are checked.
            List<artvalortexto> toAdd = atrvalorestexto.Where(r => artvaloratributoarticulomaestros.Where(r2 => r2.atributoID == atributo.id).Select(r2 => r2.valorID).Contains(r.id)).ToList();
            List<ProductAttributeTerm> termsToAdd = new();

            foreach (artvalortexto artvalor in toAdd)
            {
              // Values are compared to existing terms by name; only missing names are queued, and
              // existing terms are never edited or removed.
              ProductAttributeTerm? term = valores.Find(f => f.name == artvalor.valortexto);
              if (term == null)
              {
                ProductAttributeTerm attr = new ProductAttributeTerm();
                attr.name = artvalor.valortexto;
                attr.slug = artvalor.valortexto;
                termsToAdd.Add(attr);
              }
            }

            foreach (ProductAttributeTerm term in termsToAdd)
              await IntegraWC.WC.Attribute.Terms.Add(term, (int)attributeID);
          }
        }

        // Inserts this table's version row the first time and updates it afterwards.
        if (localTableVersionSincro == null)
        {
          versionsincro properties_alm_prov_row = new versionsincro
          {
            tabla = EntityName,
            numversion = (int)currentServerVersion,
            fechahora = currentServerLastDateSync
          };
          UOW.versionsincroRepo.Add(properties_alm_prov_row);
        }
        else
        {
          localTableVersionSincro.numversion = (int)currentServerVersion;
          localTableVersionSincro.fechahora = currentServerLastDateSync;
          UOW.versionsincroRepo.Update(localTableVersionSincro);
        }
        await UOW.SaveAsync();

        State = SyncState.Completed;
      }
      catch (Exception ex)
      {
        string innerexceptionmessage = string.Empty;
        if (ex.InnerException != null)
        {
          innerexceptionmessage = ex.InnerException.Message;
        }
        // Built before State is set to Failed, so the message shows the state at the time of the
        // error.
        string errorMessage = $"Error sincronizando datos de tabla {EntityName} ------- ESTADO: {State.ToString()}  ------->>> {innerexceptionmessage}. Detalle de excepción: {ex.ToString()} ";
        State = SyncState.Failed;
        System.Diagnostics.Trace.WriteLine(errorMessage);
      }
    }
  }
}
