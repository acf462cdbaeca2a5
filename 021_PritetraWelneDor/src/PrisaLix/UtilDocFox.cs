/*
 * Declares the UtildocFox class, which has no members here.
 */
using ERP.DAL.Core;
using Pritetra.WelneDor.Utilidades;
using Newtonsoft.Json;
using System.Web;

namespace Pritetra.WelneDor.PrisaLix
{
    public class UtildocFox
    {
        
    }
}
