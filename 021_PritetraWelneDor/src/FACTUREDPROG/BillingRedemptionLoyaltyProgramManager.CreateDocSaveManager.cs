/*
 * Declares a factory delegate that builds an IDocSaveManager from a unit of work and a documento.
 * The view model passes one that creates a DocSaveManager over a separate unit of work for each
 * order.
 */
using Fennetix.Common.Core.Extensions;
using ERP.Entities.Results.Document;
using static ERP.Constants.BillingRedemptionsLoyalyProgram;
using ERP.Entities;
using ERP.Constants;
using ERP.Core.Exceptions;
using Microsoft.EntityFrameworkCore;
using ERP.Core;
using ERP.DAL.Core;
using ERP.DAL.Repositories;
using ERP.Utils;
using FluentValidation.Validators;
using System.Data.Common;

namespace Pritetra.WelneDor.FACTUREDPROG
{
    public partial class BillingRedemptionLoyaltyProgramManager
    {
        public delegate IDocSaveManager CreateDocSaveManager(UnitOfWorkEF uowEF, documento doc);


    }
}
