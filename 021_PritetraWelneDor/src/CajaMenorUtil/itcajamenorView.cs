/*
 * Flat display row for one petty cash item, filled by FondoCajaMenor.ItcajamenorViewLista with id
 * fields, combined code-and-name labels and amounts, while EntidadSubyacente keeps the entity the
 * row was built from.
 */
using ERP.Entities;
using System;

namespace Pritetra.WelneDor.CajaMenorUtil
{
public class itcajamenorView
    {
        #region Atributos
        private itcajamenor _EntidadSubyacente;
        #endregion

        #region Constructores
        /// <summary>
        /// A row built here starts out as new, with id -1 as in GetItcajamenor, and is dated today
        /// at midnight local time.
        /// </summary>
        public itcajamenorView()
        {
            this.id = -1;
            this.fecha = DateTime.Now.Date;
        }


        #endregion

        #region Propiedades
        public int id { get; set; }
    public int cajamenorID { get; set; }
    public string conceptoID { get; set; }
    public string nomconcepto { get; set; }
    public string ccostoID { get; set; }
    public string nomcosto { get; set; }
    public DateTime fecha { get; set; }
    public string detalle { get; set; }
    public string proveedorID { get; set; }
    public string nomproveedor { get; set; }
    public string numexterno { get; set; }
    public decimal valor { get; set; }
    public decimal vrbase { get; set; }
    public decimal vrivanodesc { get; set; }

        /// <summary>
        /// Propiedad para obtener la entidad subyacente de la lista
        /// </summary>
        public itcajamenor EntidadSubyacente
        {
            get { return this._EntidadSubyacente; }
            set { this._EntidadSubyacente = value; }
        }

    #endregion
}
}
