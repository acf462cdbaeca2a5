namespace Fennetix.EDocuments.Constants.DianUbl
{
    /// <summary>
    /// Starts at 1, so a default 0 selects no environment.
    /// </summary>
    public enum DestinationEnvironment
    {
        /// <summary>
        /// Destination environment: Producción
        /// </summary>
        Production=1,
        /// <summary>
        /// Destination environment: Habilitación
        /// </summary>
        Testing =2,
        /// <summary>
        /// Destination environment: Desarrollo
        /// </summary>
        Development =3,
        /// <summary>
        /// Destination environment: Stage
        /// </summary>
        Stage =4
    }
}
