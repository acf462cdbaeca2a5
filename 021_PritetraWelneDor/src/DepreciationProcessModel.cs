using Fennetix.Common.Core;
using ERP.DAL.Core;
using ERP.DAL.Entities;
using ERP.Entities;
using ERP.Entities.Results;
using ERP.Constants;
using ERP.DAL.Repositories;
using System;

namespace Pritetra.WelneDor
{
    /// <summary>
    /// Keeps the shared unit of work together with a factory that can create further units of work
    /// when one is needed.
    /// </summary>
    public class DepreciationProcessModel
    {
        UnitOfWorkEF UoW;
        private Func<UnitOfWorkEF> DelegateCreateUoW;
        public DepreciationProcessModel(UnitOfWorkEF UoW, Func<UnitOfWorkEF> delegateCreateUoW)
        {
            this.UoW = UoW;
            this.DelegateCreateUoW = delegateCreateUoW;
        }
    }
}
