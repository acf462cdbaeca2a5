/*
 * Carries summary fields of a temporary document: its id, type, client name, date and class.
 */
using System;

namespace ERP.Services.Base.TempEntities
{
    public class DocumentoTempDTO
    {
        public Guid DocumentTempID { get; set; }
        public string? Tipo { get; set; }
        public string? ClienteName { get; set; }
        public DateTime TempDate { get; set; }
        public string? Clasedoc { get; set; }
    }
}
