using ERP.Entities;

namespace ERP.Integration.EntitiesTrack
{
    /// <summary>
    /// Adds to gsrelacionobjetoservicio only the downloaded order it belongs to.
    /// </summary>
    public class gsrelacionobjetoservicioTrack : gsrelacionobjetoservicio
    {
        /// <summary>
        /// The downloaded service order this line belongs to (AXIntegrationModel.ServiceOrderTableSync.cs sets it), as
        /// gsitpedidoservicioTrack carries its order; it hides the entity's text member of the same name.
        /// </summary>
        public virtual new gspedidoservicioTrack gspedidoservicioTrack { get; set; }
    }
}
