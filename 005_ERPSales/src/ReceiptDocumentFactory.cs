/*
 * Builds ReceiptDocument instances either from an existing documento or from a document type ID
 * and machine name. Each overload passes the unit of work and a delegate for creating new units of
 * work, then runs the shared configuration step before returning the document.
 */
using Fennetix.Common.Data.Core.Repositories;
using ERP.DAL.DTO;
using ERP.DAL.Repositories;
using ERP.Entities;
using System;

namespace ERP.Sales
{
    public class ReceiptDocumentFactory
    {
        private static void ConfigureReceiptDocument(ReceiptDocument receiptDocument)
        {

        }

        public static ReceiptDocument Create(UnitOfWorkEF UoW, documento doc, Func<UnitOfWorkEF> delegateCreateUoW)
        {
            ReceiptDocument receiptDocument = new ReceiptDocument(UoW, doc, delegateCreateUoW);

            ConfigureReceiptDocument(receiptDocument);

            return receiptDocument;
        }

        /// <summary>
        /// Takes a type ID and machine name instead of a documento; otherwise it follows the same
        /// path as the other overload.
        /// </summary>
        public static ReceiptDocument Create(UnitOfWorkEF UoW, string tipodocID, string machineName, Func<UnitOfWorkEF> delegateCreateUoW)
        {
            ReceiptDocument receiptDocument = new ReceiptDocument(UoW, tipodocID, machineName, delegateCreateUoW);

            ConfigureReceiptDocument(receiptDocument);

            return receiptDocument;
        }
    }
}
