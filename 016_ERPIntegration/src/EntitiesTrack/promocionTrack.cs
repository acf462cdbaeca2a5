/*
 * Adds to promocion a nullable Int32 IdToDelete, null until it is set.
 */
using ERP.Entities;
using System;

namespace ERP.Integration.EntitiesTrack
{
    public class promocionTrack : promocion
    {
        public Int32? IdToDelete { get; set; }
    }
}
