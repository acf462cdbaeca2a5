/*
 * Carries a costing run's progress to event handlers: record counts, plus the document type,
 * number and article being handled.
 */
using System;

namespace Pritetra.WelneDor
{
    public class CosteoEventArgs : EventArgs
    {

        public CosteoEventArgs(int TotalRegistros, int RegistrosProcesados, int RegistrosCosteados, string tipo, string numero, string articuloID)
        {
            this.TotalRegistros = TotalRegistros;
            this.RegistrosProcesados = RegistrosProcesados;
            this.RegistrosCosteados = RegistrosCosteados;
            TipoDoc = tipo;
            NumeroDoc = numero;
            this.articuloId= articuloID;
        }
        public int TotalRegistros { get; set; }
        public int RegistrosProcesados { get; set; }
        public int RegistrosCosteados { get; set; }
        public string TipoDoc { get; set; }
        public string NumeroDoc { get; set; }
        public string articuloId {  get; set; }
        /// <summary>
        /// Rounded to a whole percent by Convert.ToInt32, which rounds halves to even, so 5 of 8
        /// gives 62.5, reported as 62. A TotalRegistros of zero makes the decimal division throw.
        /// </summary>
        public decimal PorcentajeProgreso {
            get { return (decimal)Convert.ToInt32((decimal)this.RegistrosProcesados / this.TotalRegistros * 100); }
        }
    }
}
