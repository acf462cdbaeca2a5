namespace ERP.Integration.EntitiesTrack
{
    /// <summary>
    /// Marks a track class whose rows are tracked remote data (tmpArtSustitutoTrack, tmpCarteraTrack implement
    /// it); no member of it is called, so it declares none.
    /// </summary>
    public interface IDataTrackable
    {
    }
}
