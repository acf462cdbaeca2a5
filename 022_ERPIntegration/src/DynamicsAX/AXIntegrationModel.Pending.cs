namespace ERP.Integration.DynamicsAX
{
    using ERP.Entities;
    using ERP.Integration.Core;
    using Microsoft.EntityFrameworkCore;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;

    /// <summary>
    /// Members that UpdateAllServiceOrderServicesPendingInAX (AXIntegrationModel.cs) and
    /// UpdateServiceOrderIsIntegrated (AXIntegrationModel.ServiceTaskAndIntegratedFlag.cs) call;
    /// UpdateServiceOrderWithAifDocumentService reads the order lines and repair lines with the navigations
    /// loaded here.
    /// </summary>
    public partial class AXIntegrationModel : IntegrationModelBase
    {
        /// <summary>
        /// Service orders still pending in AX (not integrated) whose service date lies within the last 24
        /// hours, with their service lines and repair lines and every record those lines send to AX.
        /// </summary>
        public List<gspedidoservicio> Get24HoursServiceOrders()
        {
            var desde = DateTime.Now.AddHours(-24);
            return ServiceOrdersWithDetails()
                .Where(o => !o.integrado && o.fechaservicio >= desde)
                .ToList();
        }

        /// <summary>
        /// Sends one local service order to AX (replacing its lines there) and marks it integrated once the
        /// service accepted it; a failure leaves it pending for the next run.
        /// </summary>
        public void UpdateServiceOrderInAX(long id)
        {
            var order = ServiceOrdersWithDetails().FirstOrDefault(o => o.id == id);
            if (order == null)
                return;

            UpdateServiceOrderWithAifDocumentService(order, UOW);

            order.integrado = true;
            UOW.DC.SaveChanges();
        }

        private IQueryable<gspedidoservicio> ServiceOrdersWithDetails()
        {
            return UOW.DC.gspedidoservicio
                .Include(o => o.gsitpedidoservicios).ThenInclude(l => l.articulo)
                .Include(o => o.gsitpedidoservicios).ThenInclude(l => l.gsobjetoservicio)
                .Include(o => o.gsitpedidoservicios).ThenInclude(l => l.gsrelacionobjetoservicio)
                .Include(o => o.gsitpedidoservicios).ThenInclude(l => l.gstareaservicio)
                .Include(o => o.gsitpedidoservicios).ThenInclude(l => l.categoriaproyecto).ThenInclude(c => c.categoriagasto)
                .Include(o => o.gsitpedidoservicios).ThenInclude(l => l.trabajador)
                .Include(o => o.gsitreparapedidoservicios).ThenInclude(r => r.gsobjetoservicio)
                .Include(o => o.gsitreparapedidoservicios).ThenInclude(r => r.gsareadiagnostico)
                .Include(o => o.gsitreparapedidoservicios).ThenInclude(r => r.gsdiagnostico)
                .Include(o => o.gsitreparapedidoservicios).ThenInclude(r => r.gsareasintoma)
                .Include(o => o.gsitreparapedidoservicios).ThenInclude(r => r.gscondicion)
                .Include(o => o.gsitreparapedidoservicios).ThenInclude(r => r.gsresolucion)
                .Include(o => o.gsitreparapedidoservicios).ThenInclude(r => r.gsrelacionobjetoservicio)
                .Include(o => o.gsitreparapedidoservicios).ThenInclude(r => r.gsetapareparacion);
        }
    }
}
