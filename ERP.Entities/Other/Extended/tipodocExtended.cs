using System.Globalization;
using ERP.DAL.Core;
using Microsoft.EntityFrameworkCore;

namespace ERP.Entities.Extended;

/// <summary>
/// The numbering of a document type on a context (013 DocumentServices.CreateDocumentFromDocMobileV3):
/// the type's counter is tipodoc.consec, the number the next document takes; a number is written
/// as the counter padded to ten digits ("0000000042"), as the parts number their documents.
/// The prefix names the document's series (documento.prefijo); the type keeps one counter.
/// </summary>
public partial class tipodocExtended
{
    private readonly tipodoc tipodoc;
    private readonly ERPContext dc;
    /// <summary>The number last read by <see cref="PeekNextConsec"/> or taken by <see cref="GetNextConsec"/>.</summary>
    private decimal? consecTomado;

    public tipodocExtended(tipodoc tipodoc, ERPContext dc)
    {
        this.tipodoc = tipodoc;
        this.dc = dc;
    }

    /// <summary>The next number of the type as the database holds it now, without taking it.</summary>
    public string PeekNextConsec(string prefijo)
    {
        if (dc.Entry(tipodoc).State != EntityState.Detached && dc.Entry(tipodoc).State != EntityState.Added)
            dc.Entry(tipodoc).Reload();
        consecTomado = tipodoc.consec;
        return Formato(tipodoc.consec);
    }

    /// <summary>
    /// Stores the counter moved on by one in the database (in one UPDATE, so two saves never take
    /// the same number) and reads it back into the tipodoc.
    /// </summary>
    public void Save(string prefijo)
    {
        var codigo = tipodoc.codigo;
        dc.Set<tipodoc>().Where(t => t.codigo == codigo).ExecuteUpdate(s => s.SetProperty(t => t.consec, t => t.consec + 1));
        dc.Entry(tipodoc).Reload();
    }

    /// <summary>Takes the next number: reads it and moves the counter on.</summary>
    public string GetNextConsec(string prefijo)
    {
        var numero = PeekNextConsec(prefijo);
        Save(prefijo);
        return numero;
    }

    /// <summary>
    /// The number to store in documento.consecutivo for the number taken last. With forced numbering
    /// it is that number even when a document of the type and prefix already has it; otherwise a
    /// number already stored for the type and prefix is skipped and the next free one is taken.
    /// </summary>
    public string DBConsecutivo(string prefijo, bool forzarNumeracion)
    {
        var numero = consecTomado.HasValue ? Formato(consecTomado.Value) : GetNextConsec(prefijo);
        if (forzarNumeracion)
            return numero;
        var codigo = tipodoc.codigo;
        while (dc.Set<documento>().Any(d => (d.tipo == codigo || d.tipodocID == codigo) && d.prefijo == prefijo && d.consecutivo == numero))
            numero = GetNextConsec(prefijo);
        return numero;
    }

    private static string Formato(decimal consec) => decimal.Truncate(consec).ToString(CultureInfo.InvariantCulture).PadLeft(10, '0');
}
