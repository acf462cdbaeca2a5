/*
 * Exercises the licensing catalogue singleton, which is already sealed when obtained. It looks up
 * platforms, modules, operations and applications by id enum values cast to int. It then builds an
 * application's menu and validates an entity whose foreign key is zero. Lookups go through the
 * flattened All collections. Helper methods find the application that owns a module and group
 * modules under their applications.
 */
using System.ComponentModel.DataAnnotations;
using Fennetix.Licensing.Constants;
using Fennetix.Licensing.Entities;

namespace Program.Tests;

// The licensing catalogue (017) loaded from its embedded platform XML files, with modules,
// operations, applications and menus looked up by their ids; the entities (011) validated with
// their localized messages.
public class LibLicensingTests
{
    [Fact]
    public void CatalogueLoadsAndModulesAreFoundById()
    {
        var global = GlobalPlatform.Instance;
        // Because the instance is sealed, renaming a module at the end of this test throws.
        Assert.True(global.IsSealed);
        Assert.Equal(4, global.AllPlatforms.Count);
        Assert.Equal((int)GlobalPlatformResourceIds.ERP5Platform, global.ERP5Platform.Id);
        Assert.Equal("EDocumentsPlatform", global.EDocumentsPlatform.Name);

        var inventory = global.AllModules.Single(m => m.Id == (int)ERP5PlatformModuleIds.Inventory);
        Assert.Equal("Inventory", inventory.Name);
        // Operations come back in this order, so the order is part of what the test pins.
        Assert.Equal(new[] { (int)ERP5PlatformOperationIds.GestionDeArtículos, (int)ERP5PlatformOperationIds.ModificaciónDePrecios },
            inventory.Operations.Select(o => o.Id));

        // Nested operations take their parent's id in front.
        var creation = global.AllOperations.Single(o => o.Id == (int)GlobalPlatformOperationIds.UserAccountCreation);
        Assert.Equal("UserAccountCreation", creation.Name);

        var erp = global.AllApplications.Single(a => a.Id == (int)ERP5PlatformApplicationIds.ERP);
        Assert.Contains(erp.Modules, m => m.Id == (int)ERP5PlatformModuleIds.Accounting);

        // GetAppOfModule goes from a module id to the application that contains that module.
        var app = global.GetAppOfModule((int)GlobalPlatformModuleIds.InfrastructureManagement);
        Assert.Equal((int)GlobalPlatformApplicationIds.CloudCenter, app.Id);

        // Two modules of the same application collapse into one group that holds both.
        var grouped = global.GetGroupedSpecificModules(new[] { (int)GlobalPlatformModuleIds.GeneralLicensingManagement, (int)GlobalPlatformModuleIds.UserGeneralAutoManagement });
        var licensing = Assert.Single(grouped);
        Assert.Equal((int)GlobalPlatformApplicationIds.LicensingAndSupport, licensing.Id);
        Assert.Equal(2, licensing.Modules.Count);

        // The sealed catalogue rejects edits with a plain Exception.
        Assert.Throws<Exception>(() => inventory.Name = "otro");
    }

    [Fact]
    public void MenuOfAnApplicationComesFromThePlatformFile()
    {
        var app = GlobalPlatform.Instance.AllApplications.Single(a => a.Id == (int)GlobalPlatformApplicationIds.LicensingAndSupport);

        var menu = Menu.GetMenu(app);

        Assert.Equal("110", menu.Id);
        Assert.Equal(2, menu.Items.Count);
        // Menu items nest: the first item's first child carries the object name it refers to.
        Assert.Equal("UserAccountManagement", menu.Items[0].Items[0].Object);
    }

    [Fact]
    public void EntityWithZeroForeignKeyFailsValidation()
    {
        var tenant = new Tenant { Id = 1, UserAccountResourceId = 0 };
        var results = new List<ValidationResult>();

        // The last argument validates all properties, not only Required ones, so the rule against
        // a zero foreign key is checked.
        Assert.False(Validator.TryValidateObject(tenant, new ValidationContext(tenant), results, true));
        var result = Assert.Single(results);
        Assert.Equal("The field does not allow a 0 value", result.ErrorMessage);
        Assert.Equal(new[] { nameof(Tenant.UserAccountResourceId) }, result.MemberNames);
    }
}
