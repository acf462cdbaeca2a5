/*
 * Maps one row of the productloyaltyprogram table. It joins a string productId and an int
 * loyaltyprogramId, with virtual articulo and fideprograma references and an active flag.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table productloyaltyprogram of the ERP database.</summary>
    public partial class productloyaltyprogram
    {
        public int Id { get; set; }
        public bool active { get; set; }
        public int loyaltyprogramId { get; set; }
        public string productId { get; set; }
        public virtual articulo articulo { get; set; }
        public virtual fideprograma fideprograma { get; set; }
    }
}
