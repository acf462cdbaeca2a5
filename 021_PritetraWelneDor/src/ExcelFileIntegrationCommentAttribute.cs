/*
 * Attribute whose text Export puts as a cell comment on the field's header; since it is a
 * DescriptionAttribute, header lookups also see it.
 */
using System.ComponentModel;

namespace Pritetra.WelneDor
{
    public class ExcelFileIntegrationCommentAttribute : DescriptionAttribute
    {
        public ExcelFileIntegrationCommentAttribute(string comment) : base(comment)
        {
        }
    }
}
