using ERP.DAL.Core;
using ERP.Entities;
using ERP.Entities.Results.Document;
using ERP.Entities.Results.Payroll;
using System.Text.RegularExpressions;
using Microsoft.EntityFrameworkCore;

namespace ERP.DAL
{
    public partial class DocumentRepositoryEF
    {
        /// <summary>
        /// A document as the electronic-billing clients of 010 read it (InvoiceTransform, the Oblelor
        /// DocumentLoader, InvoiceTemp/NoteTemp), read from its tables: the header with its document type
        /// (resolution, prefix, class), the party (tercero1, with city and department), the company, the
        /// salesman, the related document (docrela1), the item lines with article and tax rate, the payment
        /// lines with their form of payment, and the tax and withholding totals with the withholding rates.
        /// Null when there is no document with that id.
        /// </summary>
        public async Task<DocumentElectronicBillingResult> ReadDocumentForElectronicBilling(int documentID) =>
            (await BuildElectronicBillingResults(new List<(int id, int? docnomicontratoID)> { (documentID, null) })).FirstOrDefault();

        /// <summary>
        /// The payroll settlement of one contract (docnomicontrato) as the electronic-payroll transform reads it, from its
        /// tables: the settlement document (number, date, type and subtype, payroll period, related document), the
        /// employer (the company), the period's dates, the worker (the contract with its employee) and the settled lines
        /// (itnomi with their concept's class, subclass and type). subTipodoc, when given, is the settlement's subtype
        /// (else the document type's). Columns the model does not hold for the worker (payment means, bank and account,
        /// high-risk pension, integral salary, link type) stay empty. Null when there is no such settlement.
        /// </summary>
        public async Task<DocumentForElectronicPayRollResult> ReadDocumentForElectronicPayRoll(int docNomiContratoId, string subTipodoc, bool esAjuste)
        {
            var dnc = await DC.Set<docnomicontrato>().AsNoTracking().FirstOrDefaultAsync(x => x.id == docNomiContratoId);
            if (dnc?.documentID == null)
                return null;
            var d = await DC.Set<documento>().AsNoTracking().FirstOrDefaultAsync(x => x.id == dnc.documentID);
            if (d == null)
                return null;
            string tipodocID = d.tipodocID ?? d.tipo;
            var td = await DC.Set<tipodoc>().AsNoTracking().FirstOrDefaultAsync(x => x.codigo == tipodocID);
            var emp = await DC.Set<empresa>().AsNoTracking().FirstOrDefaultAsync(x => x.id == d.empresaID)
                      ?? await DC.Set<empresa>().AsNoTracking().FirstOrDefaultAsync();
            var periodo = d.periodonomiID == null ? null : await DC.Set<periodonomi>().AsNoTracking().FirstOrDefaultAsync(x => x.id == d.periodonomiID);
            var con = await DC.Set<contrato>().AsNoTracking().FirstOrDefaultAsync(x => x.id == dnc.contratoID);
            var emple = con?.terceroID == null ? null : await DC.Set<tercero>().AsNoTracking().FirstOrDefaultAsync(x => x.id == con.terceroID);

            var lines = await DC.Set<itnomi>().AsNoTracking().Where(x => x.documentID == d.id && x.contratoID == dnc.contratoID)
                .Join(DC.Set<conceptonomina>().AsNoTracking(), i => i.conceptoID, c => c.codigo, (i, c) => new ItnomiForElectronicPayRollResult
                {
                    ContratoId = i.contratoID,
                    ConceptoNombre = c.nombre,
                    ClaseConcepto = c.clase,
                    SubClaseConcepto = c.subclase,
                    TipoConcepto = c.tipo,
                    Valor = i.valor,
                    Porcentaje = i.porcen,
                    Horas = i.horas ?? 0,
                    EsNovedad = i.esnovedad,
                    FechaInicioNovedad = i.fechaininov,
                    FechaFinNovedad = i.fechafinnov,
                    HorasTurnoLaboral = i.horasturnolaboral,
                    CantidadHorasLaboradas = i.canthoraslab,
                    SalarioBasico = i.salariobasico,
                }).ToListAsync();

            var result = new DocumentForElectronicPayRollResult
            {
                Id = d.id,
                DocNomiContratoID = dnc.id,
                DocRela1ID = d.docrela1ID,
                Numero = d.numero,
                Fecha = d.fecha,
                Tipo = d.tipo,
                SubTipodoc = string.IsNullOrEmpty(subTipodoc) ? td?.subtipodoc : subTipodoc,
                PeriodoNominaId = d.periodonomiID ?? 0,
                EmpresaCodCiudad = emp?.ciudadID,
                EmployedForElectronicPayRollResult = emp == null ? null : new EmployedForElectronicPayRollResult
                {
                    NombreORazonSocial = emp.nombre,
                    NumeroIdentificacion = emp.nit == null ? null : Regex.Replace(emp.nit.Split('-')[0], "[^0-9]", ""),
                    DV = emp.digver,
                    Direccion = emp.direccion,
                    CodCiudad = emp.ciudadID,
                },
                PayRollPeriodForElectronicPayRollResult = periodo == null ? null : new PayRollPeriodForElectronicPayRollResult
                {
                    FechaInicio = periodo.fechainicio,
                    FechaFin = periodo.fechafin,
                    PeriodoId = periodo.periocidadnominaID,
                },
                ItnomiForElectronicPayRollResults = lines,
            };
            if (con != null)
                result.PayRollWorkerForElectronicPayRollResults.Add(new PayRollWorkerForElectronicPayRollResult
                {
                    ContratoId = con.id,
                    FechaInicioContrato = con.fechaini,
                    FechaFinContrato = con.fechafin,
                    TipoContrato = con.tipocontrato,
                    TipoTrabajador = con.tipocotizante,
                    SubTipoTrabajador = con.subtipocotizante,
                    CodigoTrabajador = emple?.codigo ?? con.terceroID,
                    NumeroIdentificacion = con.terceroID,
                    TipoIdentificacion = emple?.claseid,
                    PrimerNombre = emple?.nombre,
                    OtrosNombres = emple?.nombre2,
                    PrimerApellido = emple?.apellido1,
                    SegundoApellido = emple?.apellido2,
                    Direccion = emple?.direccion,
                    Email = emple?.email,
                    CodigoCiudadDeTrabajo = emple?.ciudadID,
                    TipoCuentaBanco = emple?.tipoctabanco,
                });
            return result;
        }
    }
}
