namespace Pritetra.WelneDor.SeguridadBD
{
    /// <summary>
    /// Conceder is 0 and Denegar is 1 by position; reordering changes what is stored in the
    /// database.
    /// </summary>
    public enum DeneConce //Negar/conceder. NO CAMBIAR LOS VALORES QUE CORRESPONDEN AL VALOR DE LA COLUMNA DE LA BASE DE DATOS
    {
        Conceder,
        Denegar
    }
}
