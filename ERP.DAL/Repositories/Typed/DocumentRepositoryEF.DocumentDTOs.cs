using ERP.DAL.Core.Extensions;
using ERP.Entities;
using ERP.Entities.DTO;
using Microsoft.EntityFrameworkCore;

namespace ERP.DAL
{
    public partial class DocumentRepositoryEF
    {
        /// <summary>
        /// Documents dated from <paramref name="initDate"/> up to <paramref name="endDate"/> (no end when null), of the given
        /// document types and document classes (all when null) and of the given third party (any when null), as DTOs whose
        /// estado is the document's workflow state (estadofludoc), as the explorers read it.
        /// </summary>
        public async Task<List<documentoDTO>> GetDocumentDTOs(DateTime initDate, DateTime? endDate, string[] tipos = null, string[] clasesdoc = null, string terceroID = null)
        {
            IQueryable<documento> query = DbSet.AsNoTracking().Where(d => d.fecha >= initDate);
            if (endDate != null)
                query = query.Where(d => d.fecha <= endDate.Value);
            if (tipos != null)
                query = query.Where(d => tipos.Contains(d.tipo));
            if (clasesdoc != null)
                query = query.Where(d => clasesdoc.Contains(d.tipodoc.clasedoc));
            if (terceroID != null)
                query = query.Where(d => d.terceroID1 == terceroID);

            List<documentoDTO> result = await query.OrderBy(d => d.fecha).ProjectByName<documento, documentoDTO>().ToListAsync();
            result.ForEach(d => d.estado = d.estadofludoc);
            return result;
        }

    }
}
