/*
 * Wraps Microsoft.VisualBasic.Financial for cash-flow, depreciation and loan arithmetic. Scalar
 * methods pass their arguments straight through, except that IPmt, Pmt and PPmt negate PV before
 * the call and PV converts its result to decimal. NPV, MIRR and IRR first copy each Valores.Valor,
 * in list order, into a double array, because the library takes arrays. The class keeps no state,
 * so one instance can serve any number of calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ERP.Constants;

namespace Pritetra.WelneDor.FormulasFinancieras
{
    public class Formula
    {
        public double NPV(double Taza, List<Valores> bsValores)
        {
            double[] bsarrvalores = new double[bsValores.Count + 1];

            var i = 0;
            foreach (var valor in bsValores.Cast<Valores>().ToList())
            {
                bsarrvalores[i] = Convert.ToDouble(valor.Valor);
                i++;
            }

            return Microsoft.VisualBasic.Financial.NPV(Taza, ref bsarrvalores);
        }

        public decimal PV(double Taza, double Nper, double Pmt, double FV = 0, Microsoft.VisualBasic.DueDate Due = Microsoft.VisualBasic.DueDate.EndOfPeriod)
        {
            double VPpago = Microsoft.VisualBasic.Financial.PV(Taza, Nper, Pmt, FV, Due);

            // Convert.ToDecimal throws OverflowException for NaN, infinities or values outside
            // decimal's range.
            return Convert.ToDecimal(VPpago);
        }

        public double DDB(double Cost, double Salvage, double Life, double Period, double Factor = 2)
        {
            // Factor 2 gives double-declining balance; a different factor changes how fast the
            // value declines.
            return Microsoft.VisualBasic.Financial.DDB(Cost, Salvage, Life, Period, Factor);
        }

        public double SLN(double Cost, double Salvage, double Life)
        {
            // Example: Cost 1000, Salvage 100, Life 9 gives 900 over 9, that is 100 per period.
            return Microsoft.VisualBasic.Financial.SLN(Cost, Salvage, Life);
        }

        public double SYD(double Cost, double Salvage, double Life, double Period)
        {
            // Example: Cost 1000, Salvage 100, Life 3, Period 1 gives 900 times 3 over 6, that is
            // 450.
            return Microsoft.VisualBasic.Financial.SYD(Cost, Salvage, Life, Period);
        }

        public double FV(double Rate, double NPer, double Pmt, double PV = 0,
                           Microsoft.VisualBasic.DueDate Due = Microsoft.VisualBasic.DueDate.EndOfPeriod)
        {
            return Microsoft.VisualBasic.Financial.FV(Rate, NPer, Pmt, PV, Due);
        }

        public double Rate(double NPer, double Pmt, double PV, double FV = 0,
                            Microsoft.VisualBasic.DueDate Due = Microsoft.VisualBasic.DueDate.EndOfPeriod,
                            double Guess = 0)
        {
            return Microsoft.VisualBasic.Financial.Rate(NPer, Pmt, PV, FV, Due, Guess);
        }

        public double MIRR(ref List<Valores> ValueArray,
                           double FinanceRate, double ReinvestRate)
        {
            double[] bsarrvalores = new double[ValueArray.Count];

            var i = 0;
            foreach (var valor in ValueArray.Cast<Valores>().ToList())
            {
                bsarrvalores[i] = Convert.ToDouble(valor.Valor);
                i++;
            }

            return Microsoft.VisualBasic.Financial.MIRR(ref bsarrvalores, FinanceRate, ReinvestRate);
        }

        public double IRR(ref List<Valores> ValueArray, double Guess)
        {
            double[] bsarrvalores = new double[ValueArray.Count + 1];

            var i = 0;
            foreach (var valor in ValueArray.Cast<Valores>().ToList())
            {
                bsarrvalores[i] = Convert.ToDouble(valor.Valor);
                i++;
            }

            return Microsoft.VisualBasic.Financial.IRR(ref bsarrvalores, Guess);
        }

        public double NPer(double Rate, double Pmt, double PV, double FV = 0, Microsoft.VisualBasic.DueDate Due = Microsoft.VisualBasic.DueDate.EndOfPeriod)
        {
            return Microsoft.VisualBasic.Financial.NPer(Rate, Pmt, PV, FV, Due);
        }

        public double IPmt(double Rate, double Per, double NPer, double PV, double FV = 0, Microsoft.VisualBasic.DueDate Due = Microsoft.VisualBasic.DueDate.EndOfPeriod)
        {
            // Negating PV lets callers pass a loan amount as a positive number and get interest,
            // payment and principal back as positive numbers.
            return Microsoft.VisualBasic.Financial.IPmt(Rate, Per, NPer, -PV, FV, Due);
        }

        public double Pmt(double Rate, double NPer, double PV, double FV = 0, Microsoft.VisualBasic.DueDate Due = Microsoft.VisualBasic.DueDate.EndOfPeriod)
        {
            // Example: Rate 0.01, NPer 12, PV 1000 sends -1000 and returns about 88.85 per period.
            return Microsoft.VisualBasic.Financial.Pmt(Rate, NPer, -PV, FV, Due);
        }

        public double PPmt(double Rate, double Per, double NPer, double PV, double FV = 0, Microsoft.VisualBasic.DueDate Due = Microsoft.VisualBasic.DueDate.EndOfPeriod)
        {
            return Microsoft.VisualBasic.Financial.PPmt(Rate, Per, NPer, -PV, FV, Due);
        }
    }
}
