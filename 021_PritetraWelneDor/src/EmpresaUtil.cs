/*
 * Holds one static method that takes a context and always throws NotImplementedException instead
 * of returning a rate.
 */
using ERP.Entities;
using ERP.Constants;
using ERP.DAL.Core;
using ERP.DAL.Helpers;
using System;

namespace Pritetra.WelneDor
{
    public class empresaUtil
    {
        public static tarete miRETECREE(ERPContext DC)
        {
            throw new NotImplementedException("No implementado este método miReteCREE porque está en desuso, todo se pasó para la nueva clase SalesDocument y TAreteRepositoryEF");
        }
    }
}
