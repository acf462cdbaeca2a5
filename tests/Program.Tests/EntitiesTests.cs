/*
 * Checks the ERPContext model on SQLite. One test writes a document with its type, article and two
 * item lines through navigation collections, then reads it back in a fresh context to see that the
 * relations resolve. The other scans the built model for foreign keys that EF Core had to back
 * with shadow properties.
 */
using ERP.DAL.Core;
using ERP.Entities;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;

namespace Program.Tests;

public class EntitiesTests
{
    [Fact]
    public void Document_with_items_round_trips_through_navigations_on_sqlite()
    {
        // An in-memory SQLite database lives only while this connection stays open, so both
        // contexts are given the connection object rather than a connection string.
        using var connection = new SqliteConnection("Data Source=:memory:");
        connection.Open();
        var options = new DbContextOptionsBuilder<ERPContext>().UseSqlite(connection).Options;

        using (var context = new ERPContext(options))
        {
            // EnsureCreated returns true only when it built the schema, so this shows the model
            // maps to SQLite tables.
            Assert.True(context.Database.EnsureCreated());
            context.empresa.Add(new empresa { id = 1, nombre = "Empresa" });
            context.areadatos.Add(new areadatos { id = 1 });
            context.tipodoc.Add(new tipodoc { codigo = "FV", nombre = "Factura de venta" });
            context.articulo.Add(new articulo { id = "A1", codigo = "A1", nombre = "Arroz" });
            var doc = new documento { empresaID = 1, areadatosID = 1, tipo = "FV", numero = "100", fecha = new DateTime(2024, 3, 1) };
            // The items are attached through the itarts collection without a document id, and
            // SaveChanges fills that key from the relation.
            doc.itarts.Add(new itart { areadatosID = 1, articuloID = "A1", cantidad = 2m, vrunit = 1500m, vrtotal = 3000m, orden = 1 });
            doc.itarts.Add(new itart { areadatosID = 1, articuloID = "A1", cantidad = 1m, vrunit = 1500m, vrtotal = 1500m, orden = 2 });
            context.documento.Add(doc);
            context.SaveChanges();
        }

        // A new context has an empty change tracker, so everything below is loaded from the
        // database.
        using (var context = new ERPContext(options))
        {
            var doc = context.documento
                .Include(d => d.tipodoc)
                .Include(d => d.itarts).ThenInclude(i => i.articulo)
                .Single(d => d.tipo == "FV" && d.numero == "100");
            Assert.Equal("Factura de venta", doc.tipodoc.nombre);
            Assert.Equal(2, doc.itarts.Count);
            Assert.Equal(4500m, doc.itarts.Sum(i => i.vrtotal));
            Assert.All(doc.itarts, i => Assert.Equal("Arroz", i.articulo.nombre));
            // Relationship fix-up must point each loaded item back at the same document instance
            // the query returned.
            Assert.All(doc.itarts, i => Assert.Same(doc, i.documento));
        }
    }

    [Fact]
    public void Model_binds_every_relation_to_a_column_of_its_table()
    {
        using var context = new ERPContext(new DbContextOptionsBuilder<ERPContext>().UseSqlite("Data Source=:memory:").Options);
        // Each shadow foreign key is described as dependent type and key columns, then principal
        // type and both navigation names, and the list becomes the failure message.
        var shadow = context.Model.GetEntityTypes().SelectMany(e => e.GetForeignKeys())
            .Where(fk => fk.Properties.Any(p => p.IsShadowProperty()))
            .Select(fk => $"{fk.DeclaringEntityType.ClrType.Name}.{string.Join(",", fk.Properties.Select(p => p.Name))} -> {fk.PrincipalEntityType.ClrType.Name}.{fk.DependentToPrincipal?.Name}/{fk.PrincipalToDependent?.Name}");
        Assert.True(!shadow.Any(), string.Join("\n", shadow));
    }
}
