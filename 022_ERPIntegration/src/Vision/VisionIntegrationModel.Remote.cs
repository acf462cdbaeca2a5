using System;
using System.Collections.Generic;
using System.Linq;
using ERP.Entities;
using ERP.Integration.Core;
using ERP.Integration.EntitiesTrack;
using Fennetix.Common.Core;
using FileHelpers;

namespace ERP.Integration.Vision
{
    /// <summary>
    /// Readers that GetRemoteTable (VisionIntegrationModel.cs) calls
    /// (GetTervend, GetDocumento, GetTmpArtSustituto, GetTmpCartera, GetTmpInventario, GetTmpTercero): each reads
    /// one of the Vision flat files in PathFile with FileHelpers and maps its rows to the track type.
    /// </summary>
    public partial class VisionIntegrationModel : IntegrationModelBase
    {
        /// <summary>
        /// Dates in the Vision files are yyyyMMdd text. A day past the end of its month is capped at that
        /// month's last day.
        /// </summary>
        private static DateTime VisionDate(string yyyymmdd)
        {
            int day = Convert.ToInt32(yyyymmdd.Substring(6, 2).Val());
            int cap = DateTime.DaysInMonth(Convert.ToInt32(yyyymmdd.Left(4).Val()), Convert.ToInt32(yyyymmdd.Substring(4, 2).Val()));
            return new DateTime(Convert.ToInt32(yyyymmdd.Left(4).Val()), Convert.ToInt32(yyyymmdd.Substring(4, 2).Val()), day > cap ? cap : day);
        }

        /// <summary>
        /// Customer-seller links from the customer file FADCLI.TXT: one link per distinct customer code and
        /// seller code; rows without either are skipped.
        /// </summary>
        public List<tervendTrack> GetTervend(bool initial_synchronization, int last_sync_version, DateTime? LastDateSync = null)
        {
            var engine = new FileHelperEngine<vision_tmpTerceros>();
            var clientes = engine.ReadFileAsList(PathFile + "FADCLI.TXT");

            return clientes
                .Where(c => !string.IsNullOrWhiteSpace(c.codigo) && !string.IsNullOrWhiteSpace(c.vendedorID))
                .GroupBy(c => new { clienteID = c.codigo.Trim(), vendedorID = c.vendedorID.Trim() })
                .Select(g => new tervendTrack
                {
                    clienteID = g.Key.clienteID,
                    vendedorID = g.Key.vendedorID
                })
                .ToList();
        }

        /// <summary>
        /// Invoices of the receivables file CADMAE2.TXT as documents (type FV, number = right 10 characters,
        /// the full number kept in numexterno), one per invoice number: date, due date, term in days,
        /// customer, seller and totals of its first row.
        /// </summary>
        public List<documentoTrack> GetDocumento(bool initial_synchronization, int last_sync_version, DateTime? LastDateSync = null)
        {
            var engine = new FileHelperEngine<vision_tmpCartera>();
            var cartera = engine.ReadFileAsList(PathFile + "CADMAE2.TXT");

            return cartera
                .Where(r => !string.IsNullOrWhiteSpace(r.numero))
                .GroupBy(r => r.numero)
                .Select(g => g.First())
                .Select(r =>
                {
                    var fecha = VisionDate(r.fecha);
                    var fechaven = VisionDate(r.fechaven);
                    return new documentoTrack
                    {
                        tipo = "FV",
                        numero = r.numero.Right(10),
                        numexterno = r.numero,
                        fecha = fecha,
                        fechaven = fechaven,
                        plazo = (int)(fechaven.Date - fecha.Date).TotalDays,
                        terceroID1 = r.clienteID,
                        vendedorID = r.vendedorID,
                        vrtotal = r.vrtotal,
                        vrsubtotal = r.vrsubtotal,
                        vriva = r.vriva,
                    };
                })
                .ToList();
        }

        /// <summary>Substitute items from TIDSUS.TXT into the tmpartsustituto staging table, one row per file line.</summary>
        public List<tmpArtSustitutoTrack> GetTmpArtSustituto(bool initial_synchronization, int last_sync_version, DateTime? LastDateSync = null)
        {
            var engine = new FileHelperEngine<vision_tmpArtSust>();
            return engine.ReadFileAsList(PathFile + "TIDSUS.TXT")
                .Where(r => !string.IsNullOrWhiteSpace(r.articuloID))
                .Select(r => new tmpArtSustitutoTrack
                {
                    articuloID = r.articuloID,
                    sustitutoID = r.sustitutoID,
                    sku = r.sku,
                    nombre = r.nombre,
                    valorventa1 = r.valorventa1,
                    valorventa2 = r.valorventa2,
                })
                .ToList();
        }

        /// <summary>
        /// Receivables of CADMAE2.TXT into the tmpcartera staging table, skipping invoices already stored in
        /// pdasaldoscxc (matched on numexterno, the full file number). The number loses any "FV" prefix and
        /// keeps its right 10 characters.
        /// </summary>
        public List<tmpCarteraTrack> GetTmpCartera(bool initial_synchronization, int last_sync_version, DateTime? LastDateSync = null)
        {
            var engine = new FileHelperEngine<vision_tmpCartera>();
            var vision_carteraList = engine.ReadFileAsList(PathFile + "CADMAE2.TXT");
            var docExistentes = UOW.pdasaldoscxcRepo.GetQuery()
                .Where(p => p.numexterno != null && p.numexterno != "")
                .Select(p => p.numexterno)
                .ToHashSet();

            return vision_carteraList.Where(r => !docExistentes.Contains(r.numero)).Select(r => new tmpCarteraTrack
            {
                tipo = "FV",
                numero = r.numero.Replace("FV", "").Right(10),
                fecha = VisionDate(r.fecha),
                clienteID = r.clienteID,
                vendedorID = r.vendedorID,
                vrtotal = r.vrtotal,
                vrsubtotal = r.vrsubtotal,
                vriva = r.vriva,
                fechaven = VisionDate(r.fechaven).ToString(),
                nomvendedor = r.nomvendedor,
                dias1sipagaAntesDe = r.dias1sipagaAntesDe,
                vrDto1sipagaAntesDe = r.vrDto1sipagaAntesDe,
                dias2sipagaAntesDe = r.dias2sipagaAntesDe,
                vrDto2sipagaAntesDe = r.vrDto2sipagaAntesDe,
                dias3sipagaAntesDe = r.dias3sipagaAntesDe,
                vrDto3sipagaAntesDe = r.vrDto3sipagaAntesDe,
                dias4sipagaAntesDe = r.dias4sipagaAntesDe,
                vrDto4sipagaAntesDe = r.vrDto4sipagaAntesDe,
            }).ToList();
        }

        /// <summary>
        /// Stock, prices and bonuses of SALDOS2.TXT into the tmpinventario staging table, one row per file
        /// line with the file's fields; tmpInventario_synchronizer then builds items, stock and price lists
        /// from it. Lines without a code are skipped.
        /// </summary>
        public List<tmpInventarioTrack> GetTmpInventario(bool initial_synchronization, int last_sync_version, DateTime? LastDateSync = null)
        {
            var engine = new FileHelperEngine<vision_tmpInventario>();
            return engine.ReadFileAsList(PathFile + "SALDOS2.TXT")
                .Where(r => !string.IsNullOrWhiteSpace(r.codigo))
                .Select(r => new tmpInventarioTrack
                {
                    codigo = r.codigo,
                    sku = r.sku,
                    detalle = r.detalle,
                    saldo = r.saldo,
                    codbar = r.codbar,
                    valorventa1 = r.valorventa1,
                    valorventa2 = r.valorventa2,
                    valorventa3 = r.valorventa3,
                    valorventa4 = r.valorventa4,
                    valorventa5 = r.valorventa5,
                    valorventa6 = r.valorventa6,
                    valorventa7 = r.valorventa7,
                    valorventa8 = r.valorventa8,
                    valorventa9 = r.valorventa9,
                    valorventa10 = r.valorventa10,
                    tarivaID = r.tarivaID,
                    bonificacion1 = r.bonificacion1,
                    bonificacion2 = r.bonificacion2,
                    fvencimientoboni1 = r.fvencimientoboni1,
                    fvencimientoboni2 = r.fvencimientoboni2,
                    bonificacion3 = r.bonificacion3,
                    porcebonificacion3 = r.porcebonificacion3,
                    maxporcendtopermitido = r.maxporcendtopermitido,
                    observacion = r.observacion,
                    fvenciobserva = r.fvenciobserva,
                    permitemodprecio = r.permitemodprecio,
                    marcaID = r.marcaID,
                    nommarca = r.nommarca,
                })
                .ToList();
        }

        /// <summary>
        /// Customers of FADCLI.TXT into the tmptercero staging table (tmpTercero_synchronizer then inserts or
        /// refreshes tercero from it). Identification type 13 is a cédula (C), 31 a NIT (N), anything else X;
        /// the city is the file's city code when department and city are given, else 17001, as GetTerceros
        /// does; the sale condition goes to condipagoID and the block reason to observa.
        /// </summary>
        public List<tmpTerceroTrack> GetTmpTercero(bool initial_synchronization, int last_sync_version, DateTime? LastDateSync = null)
        {
            var engine = new FileHelperEngine<vision_tmpTerceros>();
            return engine.ReadFileAsList(PathFile + "FADCLI.TXT")
                .Where(r => !string.IsNullOrWhiteSpace(r.codigo))
                .Select(r => new tmpTerceroTrack
                {
                    codigo = r.codigo.Trim(),
                    claseid = r.tipoidentificacion == "13" ? "C" : r.tipoidentificacion == "31" ? "N" : "X",
                    nombre = r.nombre,
                    nombrec = r.nombre,
                    direccion = r.direccion,
                    telefono = r.telefono,
                    cupo = r.cupo,
                    listprecioID = r.listprecioID,
                    vendedorID = r.vendedorID,
                    zonaID = r.zonaID,
                    ciudadID = r.departamento != null && r.ciudad != null ? r.ciudad : "17001",
                    condipagoID = r.condiventa,
                    observa = r.motivobloqueo,
                    dto_comercial = r.dtoxventa,
                    inactivo = r.estado != null && r.estado.Trim() == "INACTIVO",
                })
                .ToList();
        }
    }
}
