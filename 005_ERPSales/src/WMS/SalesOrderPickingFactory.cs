/*
 * Builds a SalesOrderPicking for a sales document by passing the unit of work, stock cutoff date
 * and creating user directly to its constructor.
 */
using System;
using Fennetix.Common.Extensions;
using ERP.Entities;
using ERP.Entities.Enums;
using ERP.OrderReservation.WMS;

namespace ERP.Sales.WMS
{

    public class SalesOrderPickingFactory
    {

        public static SalesOrderPicking Create(DAL.Repositories.UnitOfWorkEF UoW, SalesDocument salesDoc, DateTime dateUntilStock, string createByUser)
        {

            return new SalesOrderPicking(UoW, salesDoc, dateUntilStock, createByUser);
             
        }


    }

}
