using Fennetix.Common.Serialization;

namespace Program.Tests;

/// <summary>
/// CloneTo (Fennetix.Common.Serialization): copy into another type by member names, deep, with
/// excluded members left out, navigation members left to the caller unless the graph is asked for
/// or the copy is into the source's own type, and sequences cloned element by element.
/// </summary>
public class LibCloneTests
{
    public class LineSource
    {
        public int id { get; set; }
        public short estado { get; set; }
        public string nombre { get; set; }
        public List<int> ids { get; set; } = new();
        public LineSource padre { get; set; }
        public List<LineSource> hijos { get; set; } = new();
    }

    public class LineTarget
    {
        public int id { get; set; }
        public int estado { get; set; }
        public string nombre { get; set; }
        public int[] ids { get; set; }
        public LineTarget padre { get; set; }
        public List<LineTarget> hijos { get; set; } = new();
    }

    [Fact]
    public void CloneTo_copies_by_name_deeply_and_leaves_out_excluded_and_navigation_members()
    {
        var child = new LineSource { id = 2, nombre = "hijo" };
        var src = new LineSource { id = 1, estado = 3, nombre = "doc", ids = new List<int> { 7, 8 }, hijos = { child } };
        child.padre = src;

        LineTarget copy = src.CloneTo<LineTarget>();
        Assert.Equal((1, 3, "doc"), (copy.id, copy.estado, copy.nombre));
        Assert.Equal(new[] { 7, 8 }, copy.ids);
        Assert.Empty(copy.hijos);                      // children are the caller's to attach
        copy.ids[0] = 99;
        Assert.Equal(7, src.ids[0]);

        LineTarget partial = src.CloneTo<LineTarget>(excludedProps: new[] { "nombre" });
        Assert.Null(partial.nombre);
        Assert.Equal(1, partial.id);

        LineSource sameType = child.CloneTo<LineSource>();   // into its own type the nested objects come too
        Assert.Equal("doc", sameType.padre?.nombre);
        Assert.NotSame(src, sameType.padre);

        LineTarget full = src.CloneTo<LineTarget>(prepareForTransport: true);
        Assert.Equal("hijo", Assert.Single(full.hijos).nombre);
        Assert.Null(full.hijos[0].padre);              // the cycle back to the root is cut
        full.hijos[0].nombre = "cambiado";
        Assert.Equal("hijo", child.nombre);
    }

    [Fact]
    public void CloneTo_on_a_list_clones_each_element_and_reports_members_that_do_not_fit()
    {
        var list = new List<LineSource> { new() { id = 1, nombre = "a" }, new() { id = 2, nombre = "b" } };
        List<LineTarget> copies = list.CloneTo<LineTarget>();
        Assert.Equal(new[] { "a", "b" }, copies.Select(c => c.nombre));
        copies[0].nombre = "x";
        Assert.Equal("a", list[0].nombre);

        var withNull = new { id = (int?)null, nombre = "n" };
        Assert.Throws<InvalidOperationException>(() => withNull.CloneTo<LineTarget>());
        Assert.Equal("n", withNull.CloneTo<LineTarget>(ignoreErrorOnCopySource: true).nombre);
    }
}
