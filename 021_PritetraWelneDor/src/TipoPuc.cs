/*
 * Three PUC kinds with explicit values starting at one.
 */
namespace Pritetra.WelneDor
{
    public enum TipoPuc //150202
    {
        Comercial = 1,
        Oficial = 2,
        Cooperativo = 3
    }
}
