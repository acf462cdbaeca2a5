/*
 * Marks tmpcartera as IDataTrackable without adding members; tmpCartera_synchronizer uses it as
 * its remote row type.
 */
using Fennetix.Common.Serialization;
using ERP.Entities;
using Newtonsoft.Json;

namespace ERP.Integration.EntitiesTrack
{
    public class tmpCarteraTrack : tmpcartera, IDataTrackable
    {

    }
}
