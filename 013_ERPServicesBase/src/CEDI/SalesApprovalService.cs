/*
 * Runs one step of the sales-order approval workflow over the given document IDs and reports the
 * problems it finds. The phase number chooses two things: the approval state in which orders are
 * loaded, and the workflow manager method that processes them. The manager collects problems in
 * its LogCediProblems list, and that list is what the method returns.
 */
using ERP.Constants;
using ERP.Core.CRUDHelpers;
using ERP.Core.ListsHelpers;
using ERP.DAL.Core;
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Entities.Integration;
using ERP.Integration.Core;
using Pritetra.WelneDor;
using Microsoft.EntityFrameworkCore;

namespace ERP.Services.Base.CEDI
{
	public class SalesApprovalService : EFBasedService
	{
		#region Constructor

		public SalesApprovalService(ERPContext OC)
			: base(OC)
		{

		}

		public async Task<List<ERP.Integration.Model.Approval.ProblemDetail>> ExecuteSalesApproval(int fase, int[] docsID)
		{
			int nafecta = 0;
			// Descarga a partir de los DocsID
			using (UnitOfWorkEF unitOfWorkDAL = UnitOfWorkEFFactory.Create(OC))
			{
				var estado = StateOrderApprovalView.NINGUNO;
				// Phases 1 and 3 load orders that are still pending, and phases 2 and 4 load
				// orders that already have commercial approval. Phases 0 and 5, and any other
				// value, keep NINGUNO.
				switch (fase)
				{
					case 1:
					case 3:
						estado = StateOrderApprovalView.PENDIENTE;
						break;
					case 2:
					case 4:
						estado = StateOrderApprovalView.APROBADO_COMERCIAL;
						break;
				}

				var data = await unitOfWorkDAL.DocumentoRepo.GetSalesOrderByApprovalResults(docsID, ClasesComprobante.Pedido.Codigo, estado);

				// Both workflow objects share this unit of work and receive a factory delegate
				// that creates further units of work through CreateUoW.
				var salesApprovalWorkFlowManag = new SalesOrderWorkFlowManager(unitOfWorkDAL, () => { return CreateUoW(); });

				var salesApprovalWorkFlow = new SalesOrderApprovalWorkFlow(salesApprovalWorkFlowManag, unitOfWorkDAL, () => { return CreateUoW(); });

				// A phase outside 0–5 runs no step, so the count stays 0.
				switch (fase)
				{
					// Aprobación del pedido
					case 0:
						nafecta = await salesApprovalWorkFlowManag.EjecutarAprobacionPedidos(data);
						break;

					// Aprobación comercial (1FRI)
					case 1:
						nafecta = salesApprovalWorkFlowManag.EjecutarAprobacionComercialManualPedidos(data);
						break;

					// Aprobación crédito / cartera (2FRI)
					case 2:
						nafecta = salesApprovalWorkFlowManag.EjecutarAprobacionCarteraManualPedidos(data);
						break;

					// Desaprobar comercial (1FRI)
					case 3:
						nafecta = await salesApprovalWorkFlowManag.EjecutarDesaprobarComercialPedidos(data, false);
						break;

					// Desaprobar crédito / cartera (2FRI)
					case 4:
						nafecta = await salesApprovalWorkFlowManag.EjecutarDesaprobarCarteraPedidos(data);
						break;
					// Desaprobar
					case 5:
						nafecta = await salesApprovalWorkFlowManag.EjecutarDesaprobacionPedidos(data);
						break;
				}
				// A zero count comes from an unknown phase or from a step that processed nothing.
				// It is recorded as a problem, so a run that does nothing still returns at least
				// one entry.
				if (nafecta == 0)
				{
					salesApprovalWorkFlowManag.LogCediProblems.Add(new ERP.Integration.Model.Approval.ProblemDetail { Message = "Ningún documento se procesó" });
				}
				return salesApprovalWorkFlowManag.LogCediProblems;
			}
		}
		#endregion
	}
}
