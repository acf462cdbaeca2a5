/*
 * Base for the resource data types, giving each a URL, creation and modification times, a type
 * name and a version.
 */
using System;

namespace Fennetix.Licensing.Dto.ResourceData
{
    public class ResourceBase
    {
        public ResourceBase()
        {
            URL = string.Empty;
            // Each date reads the clock on its own, so the two may differ by a few ticks.
            CreationDate = DateTimeOffset.Now;
            ModificationDate = DateTimeOffset.Now;
            // GetType() gives the runtime type, so a CloudStorage gets its own full name here, not
            // ResourceBase's.
            Type = GetType().FullName;
            Version = "1.0";
        }

        public string URL { get; set; }
        public DateTimeOffset CreationDate { get; set; }
        public DateTimeOffset ModificationDate { get; set; }
        public virtual string Type { get; set; }
        public virtual string Version { get; set; }
    }
}
