/*
 * Exports cash receipt collections to a flat text file. GetPrevPlano reads receipt headers for a
 * date range, then reads each header's detail rows. It builds one visionRecaudo record per detail,
 * combining header values with discount and withholding amounts looked up through account lists.
 * GenerarPlano writes the records one per line as comma-separated fields and ends the file with a
 * form-feed character. Each detail needs four amount lookups, and each header one query for its
 * rows.
 */
using Fennetix.Common.Core;
using ERP.Constants;
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Entities.Results.Integration.Vision;
using System;
using System.Collections.Generic;
using System.IO;

namespace Pritetra.WelneDor
{
    public class visionRecaudoGenPlano
    {
        public static List<PlanosRegistroControl.visionRecaudo> GetPrevPlano(UnitOfWorkEF UoW, DateTime Fecha1, DateTime Fecha2)
        {
            List<VisionReciboCajaResult> ListRecauCabe = null;

            List<PlanosRegistroControl.visionRecaudo> visyrecaudo = new List<PlanosRegistroControl.visionRecaudo>();
            // Only the header query is wrapped; a failure there is rethrown as
            // ApplicationException, while failures in the later lookups propagate as thrown.
            try
            {
                //Saldo pendientes de pedidos
                ListRecauCabe = UoW.ItFpagoRepo.GetItfpagoParaVision(ClasesComprobante.ReciboDeCaja.Codigo, Fecha1, Fecha2);
            }
            catch (System.Exception ex)
            {
                throw new ApplicationException("Error obteniendo información de pedidos de los recaudos", ex);
            }


            // Each account list is joined into one comma-separated string, built once before the
            // loop and passed to every amount lookup; for example, accounts A and B give "A,B".
            var RetenIVACode = string.Join(",", UoW.CuentaRepo.GetCtasPorTipo(TipoCuentaEnum.CuentaRetenciónIVA).ToArray());
            var RetenICACode = string.Join(",", UoW.CuentaRepo.GetCtasPorTipo(TipoCuentaEnum.CuentaRetenciónICA).ToArray());
            var RetenFteCode = string.Join(",", UoW.CuentaRepo.GetCtasPorTipo(TipoCuentaEnum.CuentaRetenciónEnLaFuente).ToArray());
            var DttoCode = string.Join(",", UoW.CuentaRepo.GetCtasPorTipo(TipoCuentaEnum.CuentaDescuentosComerciales).ToArray());
            foreach (VisionReciboCajaResult cabecera in ListRecauCabe)
            {

                // Detail rows are read per header by its document ID, so the number of queries
                // grows with the number of receipts.
                List<VisionReciboCajaResult> ListRecauDeta = UoW.ItFpagoRepo.GetItfpagoDetalleParaVision(Convert.ToInt64(cabecera.documentID));

                //Proceso del detalle de los recaudos
                foreach (VisionReciboCajaResult detalle in ListRecauDeta)
                {

                    PlanosRegistroControl.visionRecaudo recaudo = new PlanosRegistroControl.visionRecaudo();

                    recaudo.CCODIGO = detalle.terceroID;
                    recaudo.MCENTRY = cabecera.clasedoc;
                    recaudo.MCTIPO = "C";

                    // Dates become yyyyMMdd integers: month and day are left-padded to two digits,
                    // so month 3 and day 7 become 03 and 07 after the year.
                    string vfechadoc = cabecera.fecha.Year.ToString().Trim() + cabecera.fecha.Month.ToString().Trim().PadLeft(2, '0') + cabecera.fecha.Day.ToString().PadLeft(2, '0');
                    string vfechaven = detalle.fechaven.Year.ToString().Trim() + detalle.fechaven.Month.ToString().Trim().PadLeft(2, '0') + detalle.fechaven.Day.ToString().PadLeft(2, '0');
                    recaudo.MCFECHA = Convert.ToInt32(vfechadoc);

                    // The document and affected-document references are type and number joined
                    // with no separator.
                    recaudo.MCDOCUM = cabecera.tipo + cabecera.numero;
                    recaudo.MCDOCAFE = detalle.tipodocrela + detalle.numerodocrela;
                    // The discount and each withholding are looked up per receipt and related
                    // document with that type's account list; both IDs must fit in an int.
                    if (DttoCode != null) { recaudo.MCVLRDES = UoW.ItFpagoRepo.GetItfpagoDescuento(Convert.ToInt32(cabecera.documentID), Convert.ToInt32(detalle.docrelaID), DttoCode); }
                    else { recaudo.MCVLRDES = 0; };
                    // MCVALOR takes the header's payment value, so every detail of one receipt
                    // carries the same amount.
                    recaudo.MCVALOR = cabecera.vrfpago;

                    recaudo.MCFCHVEN = Convert.ToInt32(vfechaven);
                    recaudo.MCVENDED = cabecera.cobradorID;

                    recaudo.MCCONCP = detalle.detalle;

                    // The withholding codes are fixed: 01 pairs with the RetenFte amount, 02 with
                    // RetenIVA and 03 with RetenICA.
                    recaudo.MCODRET1 = "01";
                    if (RetenFteCode != null) { recaudo.MCRETEN1 = UoW.ItFpagoRepo.GetItfpagoDescuento(Convert.ToInt32(cabecera.documentID), Convert.ToInt32(detalle.docrelaID), RetenFteCode); }
                    else { recaudo.MCRETEN1 = 0; };
                    recaudo.MCODRET2 = "02";
                    if (RetenIVACode != null) { recaudo.MCRETEN2 = UoW.ItFpagoRepo.GetItfpagoDescuento(Convert.ToInt32(cabecera.documentID), Convert.ToInt32(detalle.docrelaID), RetenIVACode); }
                    else { recaudo.MCRETEN2 = 0; };
                    recaudo.MCODRET3 = "03";
                    if (RetenICACode != null) { recaudo.MCRETEN3 = UoW.ItFpagoRepo.GetItfpagoDescuento(Convert.ToInt32(cabecera.documentID), Convert.ToInt32(detalle.docrelaID), RetenICACode); }
                    else { recaudo.MCRETEN3 = 0; };

                    // The gross value adds the header discount to the payment and subtracts the
                    // three withholdings; for example, vrfpago 1000, vrDto 50 and withholdings of
                    // 20, 10 and 5 give 1015.
                    recaudo.MCVLRBRU = (cabecera.vrfpago + cabecera.vrDto) - (recaudo.MCRETEN1 + recaudo.MCRETEN2 + recaudo.MCRETEN3);

                    visyrecaudo.Add(recaudo);
                }

            }

            return visyrecaudo;
        }

        /// <summary>
        /// Creates or overwrites the file; records are separated by line breaks with none after the
        /// last, and an empty list writes only the end marker.
        /// </summary>
        public static void GenerarPlano(string rutaArchi, List<PlanosRegistroControl.visionRecaudo> visionregiscontrol)
        {
            using (StreamWriter sw = new StreamWriter(rutaArchi))
            {

                //Linea 
                string visysep = ",";
                string visyeol = "\f";
                int cont = 1;

                foreach (PlanosRegistroControl.visionRecaudo cabecera in visionregiscontrol)
                {
                    if (cont > 1)
                    {
                        sw.WriteLine();
                    }
                    // This field order defines the file layout: code, entry, type, date, document,
                    // affected document, gross, discount, value, due date, collector, concept,
                    // then three code and amount pairs.
                    sw.Write(cabecera.CCODIGO);
                    sw.Write(visysep);
                    sw.Write(cabecera.MCENTRY);
                    sw.Write(visysep);
                    sw.Write(cabecera.MCTIPO);
                    sw.Write(visysep);
                    sw.Write(cabecera.MCFECHA);
                    sw.Write(visysep);
                    sw.Write(cabecera.MCDOCUM);
                    sw.Write(visysep);
                    sw.Write(cabecera.MCDOCAFE);
                    sw.Write(visysep);
                    sw.Write(cabecera.MCVLRBRU);
                    sw.Write(visysep);
                    sw.Write(cabecera.MCVLRDES);
                    sw.Write(visysep);
                    sw.Write(cabecera.MCVALOR);
                    sw.Write(visysep);
                    sw.Write(cabecera.MCFCHVEN);
                    sw.Write(visysep);
                    sw.Write(cabecera.MCVENDED);                    
                    sw.Write(visysep);
                    sw.Write(cabecera.MCCONCP);
                    sw.Write(visysep);
                    sw.Write(cabecera.MCODRET1);
                    sw.Write(visysep);
                    sw.Write(cabecera.MCRETEN1);
                    sw.Write(visysep);
                    sw.Write(cabecera.MCODRET2);
                    sw.Write(visysep);
                    sw.Write(cabecera.MCRETEN2);
                    sw.Write(visysep);
                    sw.Write(cabecera.MCODRET3);
                    sw.Write(visysep);
                    sw.Write(cabecera.MCRETEN3);
                    
                    cont++;
                }

                // A form-feed character closes the file after the last record.
                sw.Write(visyeol); // last line should end with 'EOL'
                sw.Close();
            }
        }

    }
}
