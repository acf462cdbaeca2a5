/*
 * Adds to tercerobase a nullable IdToDelete, which here is Int64 rather than Int32.
 */
using ERP.Entities;
using System;

namespace ERP.Integration.EntitiesTrack
{
    public class tercerobaseTrack : tercerobase
    {
        public Int64? IdToDelete { get; set; }
    }
}
