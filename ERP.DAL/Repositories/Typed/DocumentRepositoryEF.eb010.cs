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
        public async Task<DocumentElectronicBillingResult> ReadDocumentForElectronicBilling(int documentID)
        {
            var d = await DC.Set<documento>().AsNoTracking().FirstOrDefaultAsync(x => x.id == documentID);
            if (d == null)
                return null;

            string tipodocID = d.tipodocID ?? d.tipo;
            var td = await DC.Set<tipodoc>().AsNoTracking().FirstOrDefaultAsync(x => x.codigo == tipodocID);
            string terceroID = d.terceroID1 ?? d.terceroID;
            var ter = await DC.Set<tercero>().AsNoTracking().FirstOrDefaultAsync(x => x.id == terceroID);
            var terCiudad = ter?.ciudadID == null ? null : await DC.Set<ciudad>().AsNoTracking().FirstOrDefaultAsync(x => x.codigo == ter.ciudadID);
            var terDpto = terCiudad?.dptoID == null ? null : await DC.Set<dpto>().AsNoTracking().FirstOrDefaultAsync(x => x.codigo == terCiudad.dptoID);
            var emp = await DC.Set<empresa>().AsNoTracking().FirstOrDefaultAsync(x => x.id == d.empresaID)
                      ?? await DC.Set<empresa>().AsNoTracking().FirstOrDefaultAsync();
            var empCiudad = emp?.ciudadID == null ? null : await DC.Set<ciudad>().AsNoTracking().FirstOrDefaultAsync(x => x.codigo == emp.ciudadID);
            var empDpto = empCiudad?.dptoID == null ? null : await DC.Set<dpto>().AsNoTracking().FirstOrDefaultAsync(x => x.codigo == empCiudad.dptoID);
            var vend = d.vendedorID == null ? null : await DC.Set<tercero>().AsNoTracking().FirstOrDefaultAsync(x => x.id == d.vendedorID);
            var rela = d.docrela1ID == null ? null : await DC.Set<documento>().AsNoTracking().FirstOrDefaultAsync(x => x.id == d.docrela1ID);
            string relaTipodocID = rela == null ? null : rela.tipodocID ?? rela.tipo;
            var relaTd = rela == null ? null : await DC.Set<tipodoc>().AsNoTracking().FirstOrDefaultAsync(x => x.codigo == relaTipodocID);

            async Task<decimal> Rate(string tareteID) =>
                tareteID == null ? 0 : (await DC.Set<tarete>().AsNoTracking().Where(x => x.codigo == tareteID).Select(x => (decimal?)x.porcentaje).FirstOrDefaultAsync()) ?? 0;
            decimal ricaRate = d.taricaID == null ? 0 : (await DC.Set<tarica>().AsNoTracking().Where(x => x.codigo == d.taricaID).Select(x => (decimal?)x.pica).FirstOrDefaultAsync()) ?? 0;

            var lines = await DC.Set<itart>().AsNoTracking().Where(x => x.documentID == documentID).OrderBy(x => x.orden).ThenBy(x => x.id).ToListAsync();
            var articuloIDs = lines.Select(x => x.articuloID).Distinct().ToList();
            var articulos = await DC.Set<articulo>().AsNoTracking().Where(x => articuloIDs.Contains(x.id)).ToDictionaryAsync(x => x.id, x => x.nombre);
            var tarivaIDs = lines.Where(x => x.tarivaID != null).Select(x => x.tarivaID).Distinct().ToList();
            var tarivas = await DC.Set<tariva>().AsNoTracking().Where(x => tarivaIDs.Contains(x.codigo)).ToDictionaryAsync(x => x.codigo, x => x.esinc);

            var payments = await DC.Set<itfpago>().AsNoTracking().Where(x => x.documentID == documentID).OrderBy(x => x.orden)
                .Join(DC.Set<fpago>().AsNoTracking(), i => i.fpagoID, f => f.codigo, (i, f) => new ItFpagoForElectronicBillingResult
                {
                    tipo = f.tipo,
                    tipopago = f.tipopago,
                    vrfpago = i.vrfpago,
                    nombrefpago = f.detalle,
                    FechaVen = i.fechaven,
                    Plazo = i.plazo,
                }).ToListAsync();

            var lastState = await DC.Set<itestadofe>().AsNoTracking().Where(x => x.documentID == documentID && x.docnomicontratoID == null)
                .OrderByDescending(x => x.fechahora).ThenByDescending(x => x.id).Select(x => x.observac).FirstOrDefaultAsync();

            return new DocumentElectronicBillingResult
            {
                Id = d.id,
                Tipo = d.tipo,
                TipodocCodigo = td?.codigo ?? tipodocID,
                Numero = d.numero,
                Fecha = d.fecha,
                LogFeCreoDocumento = d.logfecreo,
                Clase = td?.clasedoc,
                ClaseDoc = td?.clasedoc,
                SubTipoDoc = td?.subtipodoc,
                TipodocResol = td?.resoldian,
                TipodocPrefijResol = td?.prefijoresol,
                NumResolDesde = td?.resoldesde,
                NumResolHasta = td?.resolhasta,
                FechaResolDesde = td?.fechresol,
                TipodocPreConIva = td?.preconiva ?? d.preconiva,
                FechaResolHasta = td?.fechresolhasta,
                ClaveTecResol = td?.resolclaveelectro,
                TipodocContingenciaFE = td?.contingenciafe ?? false,
                TipodocExportacion = td?.exportacion ?? false,
                Encabezado = td == null ? null : string.Join(Environment.NewLine, new[] { td.encabe1, td.encabe2, td.encabe3, td.encabe4 }.Where(x => !string.IsNullOrWhiteSpace(x))),
                PieDePagina = td?.piepagina,
                Observac = d.observac,
                NumeroOrdenCompra = d.refordencom,
                Peso = d.peso ?? 0,
                Bolsas = (int)d.bolsas,
                EsFacturaDeObsequio = d.facturaobsequio,
                Imputado = d.imputado == true,
                Cufe = d.cufe,
                EbDocumentid = d.ebdocumentid?.ToString(),
                EstadoDocFE = d.estadofe,
                StatusMessage = lastState,
                VendedorID = d.vendedorID,
                TerceroNomVendedor = vend?.nombre,
                TerceroApeVendedor = vend == null ? null : $"{vend.apellido1} {vend.apellido2}".Trim(),

                NomTercero = ter?.nombrecompleto ?? ter?.nombre,
                TerceroID1 = ter?.id ?? terceroID,
                TerceroID1DigVer = ter?.digver,
                TerceroClaseID = ter?.claseid,
                TerceroNombre1 = ter?.nombre,
                TerceroApellido1 = ter?.apellido1,
                TerceroApellido2 = ter?.apellido2,
                TerceroNomComercial = ter?.nombrec ?? ter?.nombre,
                TerceroPerjuridic = ter?.perjuridic ?? false,
                TerceroRegimen = ter?.regimen,
                TerceroRegimenSimpleTributacion = ter?.regimensimpletributacion ?? false,
                TerceroGranContr = ter?.grancontr ?? false,
                TerceroDireccion = ter?.direccion,
                TerceroDireccion2 = ter?.direccion2,
                TerceroTelefono = ter?.telefono,
                TerceroMovil = ter?.movil,
                TerceroEmail = ter?.email,
                TerceroCodCiudad = terCiudad?.codigo ?? ter?.ciudadID,
                TerceroNomCiudad = terCiudad?.nombre,
                TerceroCodDpto = terDpto?.codigo ?? terCiudad?.dptoID,
                TerceroNomDpto = terDpto?.nombre,
                TerceroCodPais = terDpto?.paisID,

                EmpresaCodCiudad = empCiudad?.codigo ?? emp?.ciudadID,
                EmpresaNomCiudad = empCiudad?.nombre,
                EmpresaCodDpto = empDpto?.codigo ?? empCiudad?.dptoID,
                EmpresaNomDpto = empDpto?.nombre,
                EmpresaCodPais = empDpto?.paisID,

                DocRela1ID = d.docrela1ID,
                DocRela1Num = rela?.numero,
                DocRela1Fecha = rela?.fecha ?? default,
                DocRela1Cufe = rela?.cufe,
                DocRela1ClaseDoc = relaTd?.clasedoc,
                DocRela1TipodocResol = relaTd?.resoldian,
                DocRela1ClaveTecResol = relaTd?.resolclaveelectro,
                DocRela1EsElectronica = relaTd?.eselectronica ?? false,
                DocRela1NumResolDesde = relaTd?.resoldesde,
                DocRela1NumResolHasta = relaTd?.resolhasta,
                DocRela1FechaResolDesde = relaTd?.fechresol,
                DocRela1FechaResolHasta = relaTd?.fechresolhasta,

                VrSubtotal = d.vrsubtotal,
                VrDescuento = d.vrdto,
                VrDtoGlobal = d.vrdtoglobal,
                VrImpuestoBolsas = d.vrimpbolsa,
                VrTotal = d.vrtotal,
                VrTotalExtranjero = d.vrtotalextranjero,
                ImptoForElectronicBillingResult = new ImptoForElectronicBillingResult
                {
                    VrIva = d.vriva,
                    VrIco = d.vripocon,
                    VrReteI = d.vrretei,
                    VrReteIc = d.vrreteic,
                    VrRetef = d.vrretef,
                    VrBomberil = d.vrbomberil,
                    VrImpBolsa = d.vrimpbolsa,
                    TaretePorcent = await Rate(d.tareteID),
                    TareteIVAporcen = await Rate(d.tarete_ivaID),
                    TaricaPorcent = ricaRate,
                },
                ItartForElectronicBillingResult = lines.Select(x => new ItartForElectronicBillingResult
                {
                    ArticuloID = x.articuloID,
                    NomArticulo = x.articuloID != null && articulos.TryGetValue(x.articuloID, out var nombre) ? nombre : x.articuloID,
                    BodegaID = x.bodegaID,
                    Cantidad = x.cantidad ?? 0,
                    CantidadPres = x.cantidadpres,
                    Presentacion = x.presentacion,
                    Empaques = x.cajas,
                    Detalle = x.detalle,
                    VrUnit = x.vrunit,
                    VrUnitExtranjero = x.vrunitextranjero,
                    VrDto = x.vrdto,
                    VrDtoGlobal = x.vrdtoglobal,
                    PIva = x.piva,
                    VrIva = x.vriva,
                    VrIco = x.vrico,
                    VrIcoUnit = x.vricouni,
                    VrReteIva = x.vrreteiva,
                    VrTotal = x.vrtotal,
                    VrTotalExtranjero = x.vrtotalextranjero,
                    TarIvaID = x.tarivaID,
                    TarIvaEsImpoconsumo = x.tarivaID != null && tarivas.TryGetValue(x.tarivaID, out var esinc) && esinc,
                }).ToList(),
                ItFpagoForElectronicBillingResults = payments,
            };
        }
    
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
