/*
 * Adds to tergrupo a nullable Int32 IdToDelete, null until it is set.
 */
using ERP.Entities;
using System;
namespace ERP.Integration.EntitiesTrack
{
    public class tergrupoTrack : tergrupo
    {
        public Int32? IdToDelete { get; set; }
    }
}
