/*
 * Defines the row types that legalization data travels in, plus one container that bundles three
 * lists of them: document rows, item rows and payment rows. Only the document row reports changes,
 * and only for two of its properties. Item and payment rows are plain property bags. Each kind of
 * row carries its own modificado flag.
 */
#nullable disable
using System;
using System.Collections.Generic;
using System.ComponentModel;
using ERP.Entities;

namespace Pritetra.WelneDor.CEDI.ControlPlanilla
{
    public  class InfoControlPlanillaArgs
    {
        public List<DocLegaliza> DocsLegaliza { get; set; }
        public List<ItemsLegaliza> ItemsLegaliza { get; set; }
        public List<ItfpagoRecaudo> ItfpagosLegaliza { get; set; }
    }

    /// <summary>
    /// Implements INotifyPropertyChanged, but only legaliza1 and fechaentrega raise
    /// PropertyChanged. Changing any other property sends no notification, so a binding on those
    /// properties does not refresh by itself.
    /// </summary>
    public class DocLegaliza: INotifyPropertyChanged
    {
        public bool sel { get; set; }
        public int planientregadtID { get; set; }
        public string estado { get; set; }
        public DateTime? fechafludoc { get; set; }
        public bool modificado { get; set; }

        public bool legalizadoalmacen { get; set; }

        public bool legalizadocaja { get; set; }
        public int id { get; set; }
        public string tipo { get; set; }
        public string numero { get; set; }
        public int numeroint { get; set; }
        public string clasedoc { get; set; }
        public documento docrecaudo { get; set; }
        public DocRecaudo oDocRecaudo { get; set; }
        public DateTime fecha { get; set; }
        public DateTime? logfecreo { get; set; }
        public byte[] versionfila { get; set; }
        public string terceroID { get; set; }
        public string terceropadreID { get; set; }
        public string nombrecompleto { get; set; }
        public decimal vrsubtotal { get; set; }
        public decimal vriva { get; set; }
        public decimal vrtotal { get; set; }
        public string ciudadID { get; set; }
        public string nomvende { get; set; }
        public string nomciu { get; set; }
        public string docrela1ID { get; set; }
        public string observac { get; set; }
        public string observac2 { get; set; }
        public string tiponumero { get; set; }
        public int? devolcausalID { get; set; }
        public string nomdevolcausal { get; set; }

        private string _legaliza1;
        public string legaliza1 
        { 
            get { return _legaliza1; }
            set
            {
                // Raises the event only on a real change: assigning a string equal to the current
                // one (ordinal comparison through !=) sends nothing.
                if(_legaliza1 != value)
                {
                    _legaliza1 = value;
                    this.OnPropertyChanged("legaliza1");
                }
            }
        }
        public string bodegaID { get; set; }
        private DateTime? _fechaentrega;
        public DateTime? fechaentrega 
        {
            get { return _fechaentrega; }
            set
            {
                // Nullable Equals treats two nulls as equal and otherwise compares the dates.
                // Assigning null over null, or the same date again, raises no event.
                if(!_fechaentrega.Equals(value))
                {
                    _fechaentrega = value;
                    this.OnPropertyChanged("fechaentrega");
                }
            }
        }
        public string observacPlaniDt { get; set; }
        /// <summary>
        /// Public, so callers can also raise a notification for any property name by hand. With no
        /// subscribers, the null-conditional invoke does nothing.
        /// </summary>
        public void OnPropertyChanged(string nompropiedad)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nompropiedad));
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }

    public  class ItemsLegaliza
    {
        public int itartID { get; set; }
        public int orden { get; set; }
        public bool sel { get; set; }
        public int documentID { get; set; }
        public string articuloID { get; set; }
        public string articulo { get; set; }
        public string presentacion { get; set; }
        public string detalle { get; set; }
        public decimal cantidadpres { get; set; }
        public decimal cantidaddevol { get; set; }
        public decimal vrtotal { get; set; }
        public bool modificado { get; set; }
        public decimal? vrvalor3 { get; set; }
        public string bodegaID { get; set; }
    }

    public class ItfpagoRecaudo
    {
        public int itfpagoID { get; set; }
        public int orden { get; set; }
        public int documentID { get; set; }
        public string fpagoID { get; set; }
        public string nomfpago { get; set; }
        public decimal valor { get; set; }
        public int? chequeID { get; set; }
        public string nomcheque { get; set; }        
        public bool modificado { get; set; }
        
    }
}
