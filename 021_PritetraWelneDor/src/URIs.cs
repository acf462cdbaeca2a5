namespace Pritetra.WelneDor
{
    /// <summary>
    /// Holds the local and remote licensing service base addresses as constants.
    /// </summary>
    public class URIs
    {
        public const string ServicioLocalLicencias = "http://localhost:25382/";
        public const string ServicioLicencias = "http://licensing.example/";
    }
}
