using System;
using FileHelpers;
using ERP.Entities;
using ERP.Constants;
using ERP.Integration.Core;
using Fennetix.Common.Synchronization;

namespace ERP.Integration.Vision
{
//INT
//MDOCUMEN NUMERIC 20
//- +------------------------------------------------------
//1 | IFCLIENTE Char 15  Codigo Cliente
//16 | IFFACT    Char 20  Factura
//36 | IFARTIC   Char 20  Articulo
//56 | IFNOMBRE  Char 50  Nombre Articulo
//106 | IFCANT    Numeric 18 4 Cantidad
//124 | IFVLRUNI  Numeric 18 5 Valor bruto unitario
//142 | IFVLRBRU  Numeric 18 2 Valor bruto total
//160 | IFPDTO    Numeric 18 2 Porcentaje descuento
//178 | IFVRDTO   Numeric 18 2 Valor descuento
//196 | IFPORIVA  Numeric 18 2 Porcentaje iva
//214 | IFVLRIVA  Numeric 18 2 Valor iva
//232 | IFVLRNET  Numeric 18 2 Valor neto
//250 | IFFECHA   Char 10  Fecha aaaa-mm-dd
//260 | IFVENDED  Char 15  Codigo vendedor
//275 | IFOBS     Char 50  Observaciones
//325 | IFPDTO2   Numeric 18 2 Porcentaje descuento 2
//343

    [DelimitedRecord(",")]
    public class pedido
    {
        /// <summary>
        /// FileHelpers writes fields in declaration order, so this order is the column order of the
        /// exported file; the offset table above only lists widths.
        /// </summary>
        public string IFCLIENTE;
        public string IFFACT;
        public string IFARTIC;
        public string IFNOMBRE;
        /// <summary>
        /// Decimals are written without padding or fixed scale, so the precisions in the table are
        /// not enforced here.
        /// </summary>
        public decimal IFCANT;
        public decimal IFVLRUNI;
        public decimal IFVLRBRU;
        public decimal IFPDTO;
        public decimal IFVRDTO;
        public decimal IFPORIVA;
        public decimal IFVLRIVA;
        public decimal IFVLRNET;
        public string IFFECHA;
        public string IFVENDED;
        public string IFOBS;
        /// <summary>
        /// Last column; new fields appended after it extend the line.
        /// </summary>
        public decimal IFPDTO2;
    }
}
