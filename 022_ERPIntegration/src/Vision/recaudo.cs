using System;
using FileHelpers;
using ERP.Entities;
using ERP.Constants;
using ERP.Integration.Core;
using Fennetix.Common.Synchronization;

namespace ERP.Integration.Vision
{
    //100    0010   MCVENDED Char 2  vendedordivision
    //102    0010   MCFECHA  Char 10      fecha
    //112    0010   MCLIENTE Char 15      tercerosid
    //112    0010   MCDOCUM  Char 15      numerodocumento
    //112    0010   MCDOCAFE Char 15      docafectado
    //112    0010   MCABONO  Numeric 15 2 0 Abono
    //112    0010   MCVLRDES Numeric 15 2 0 Valor de descuento
    //112    0010   MCRETEN1 Numeric 15 2 0 Valor Reteducentrega
    //112    0010   MCRETEN2 Numeric 15 2 0 Valor Rtefuente
    //112    0010   MCRETEN3 Numeric 15 2 0 Valor de ti
    //112    0010   MCRETEN4 Numeric 15 2 0 Valor Rteica
    //112    0010   MCVRPAGADO       Numeric 15 2 0 Valor total pagado
    //112    0010   MCOBS    Char 150     Observaci

    [DelimitedRecord(",")]
    public class recaudo
    {
        /// <summary>
        /// Field order is the column order of the comma-separated receipt file.
        /// </summary>
        public string MCVENDED;
        public string MCFECHA;
        public string MCLIENTE;
        public string MCDOCUM;
        public string MCDOCAFE;
        public decimal MCABONO;
        public decimal MCVLRDES;
        public decimal MCRETEN1;
        public decimal MCRETEN2;
        public decimal MCRETEN3;
        public decimal MCRETEN4;
        public decimal MCVRPAGADO;
        /// <summary>
        /// A comma inside the observation text would split it into extra columns, since no quoting
        /// is declared.
        /// </summary>
        public string MCOBS;
        /// <summary>
        /// Not listed in the layout table above; it and the next field are still written as
        /// trailing columns.
        /// </summary>
        public string MFECHAREAL;
        public decimal MCVRANTI;
    }
}
