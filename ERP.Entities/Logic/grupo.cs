using System.ComponentModel.DataAnnotations.Schema;

namespace ERP.Entities
{
    public partial class grupo
    {
        /// <summary>
        /// Codes of this group and of every group below it (through grupos, which must be loaded):
        /// a rule set on a group also covers the groups under it. Not a column.
        /// </summary>
        [NotMapped]
        public List<string> JerarqIds
        {
            get
            {
                var ids = new List<string>();
                var pending = new Stack<grupo>();
                pending.Push(this);
                while (pending.Count > 0)
                {
                    var current = pending.Pop();
                    if (current.codigo == null || ids.Contains(current.codigo))
                    {
                        continue;
                    }

                    ids.Add(current.codigo);
                    if (current.grupos != null)
                    {
                        foreach (var child in current.grupos)
                        {
                            pending.Push(child);
                        }
                    }
                }

                return ids;
            }
        }
    }
}
