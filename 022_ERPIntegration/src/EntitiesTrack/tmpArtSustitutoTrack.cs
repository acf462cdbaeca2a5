/*
 * Marks tmpartsustituto as IDataTrackable without adding members; tmpArtSustituto_synchronizer
 * uses it as its remote row type.
 */
using Fennetix.Common.Serialization;
using ERP.Entities;
using Newtonsoft.Json;

namespace ERP.Integration.EntitiesTrack
{
    public class tmpArtSustitutoTrack : tmpartsustituto, IDataTrackable
    {
    }
}
