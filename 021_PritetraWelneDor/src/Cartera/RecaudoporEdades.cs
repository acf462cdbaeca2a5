/*
 * Builds an age-banded collections report from the context's GetRecaudoxEdades call and copies
 * each returned row into a RecaudoporEdadesView. Callers set the period, band limits and filter
 * properties first, because GetRecaudosporEdades passes them unchanged at call time.
 */
using ERP.DAL.Core;
using ERP.Entities.Results;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pritetra.WelneDor.Cartera
{
    public class RecaudoporEdadesRep
    {
        public ERPContext DC { get; set; }
        /// <summary>
        /// Perini and Perfin are the start and end of the reporting period and are passed as the
        /// first two arguments.
        /// </summary>
        public DateTime Perini { get; set; }
        public DateTime Perfin { get; set; }
        public int p1 { get; set; }
        public int p2 { get; set; }
        public int p3 { get; set; }
        public string vendedores { get; set; }
        public string cobradores { get; set; }
        public string ciudad { get; set; }
        public string zona { get; set; }
        public string areadatosID { get; set; }



        /// <summary>
        /// The stored context supplies the query and also the enterprise id,
        /// CurrentTransactionStrEnterpriseID, sent as the last argument.
        /// </summary>
        public RecaudoporEdadesRep(ERPContext DC)
        {
            this.DC = DC;
        }

        public List<RecaudoporEdadesView> GetRecaudosporEdades()
        {
            // p1 to p3 are passed as the age-band limits that produce categoedad. Comma lists in
            // vendedores, cobradores, ciudad and zona narrow the rows; the data-area argument is
            // taken from areadatosID.
            return DC.GetRecaudoxEdades(Perini, Perfin, p1, p2, p3, vendedores, cobradores, ciudad, zona, areadatosID, DC.CurrentTransactionStrEnterpriseID).Select(r => new RecaudoporEdadesView
            {
                categoedad = r.categoedad,
                nomter = r.nomter,
                terceroid = r.id,
                vrtotal = r.vrtotal,
                nomzona = r.nomzona,
                nomciu = r.nomciu,

            }).ToList();


        }
    }

    /// <summary>
    /// One report row: the source row's id lands in terceroid, and vrtotal carries its amount for
    /// the band named in categoedad.
    /// </summary>
    public class RecaudoporEdadesView
    {
        
        public string terceroid { get; set; }
        public string nomter { get; set; }
        public decimal vrtotal { get; set; }
        public string  nomciu { get; set; }
        public string nomzona { get; set; }
        public string categoedad { get; set; }

    }
}
