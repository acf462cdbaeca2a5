/*
 * A bindable menu entry that carries an identifier of type TMenuOptions, a title, two detail
 * texts, a highlight flag, an image given as a Uri or a TImages code, an enabled flag and a
 * counter. Unlike StatusMessage in BindableUI, each setter here raises its notification on every
 * assignment, even when the value does not change. Id and ImageCode take whatever the generic
 * arguments are, so the class itself attaches no meaning to them.
 */
using System;
using Fennetix.Common.Core;

namespace Fennetix.Common.MVVM
{
    public class MenuItemViewModelBase<TMenuOptions, TImages> : BindableUI
    {
        private TMenuOptions _id;
        private string _titulo;
        private string _detalle;
        bool _DetalleDestacado;

        private string _detalle2;
        private bool _mostrardet2;
        private Uri _ImageUri;
        /// <summary>
        /// Menu items start enabled; the other flags start false.
        /// </summary>
        private bool _Activado =  true;
        private TImages _ImageCode;
        private int _Counter;

        public TMenuOptions Id
        {
            get { return _id; }
            set
            {
                _id = value;
                OnPropertyChanged("Id");
            }
        }
        public string Titulo
        {
            get { return _titulo; }
            set
            {
                _titulo = value;
                OnPropertyChanged("Titulo");

            }
        }
        public string Detalle
        {
            get { return _detalle; }
            set
            {
                _detalle = value;
                OnPropertyChanged("Detalle");

            }
        }

        public bool DetalleDestacado
        {
            get { return _DetalleDestacado; }
            set { _DetalleDestacado = value; OnPropertyChanged("DetalleDestacado"); }
        }

        public string Detalle2
        {
            get { return _detalle2; }
            set
            {
                _detalle2 = value;
                OnPropertyChanged("Detalle2");

            }
        }
        /// <summary>
        /// Only stores the flag and notifies; nothing here links it to Detalle2.
        /// </summary>
        public bool Mostrardet2
        {
            get { return _mostrardet2; }
            set
            {
                _mostrardet2 = value;
                OnPropertyChanged("Mostrardet2");
            }
        }

        public bool Activado
        {
            get { return _Activado; }
            set
            {
                _Activado = value;
                OnPropertyChanged("Activado");
            }
        }
        
        public Uri ImageUri
        {
            get { return _ImageUri; }
            set
            {
                _ImageUri = value;
                OnPropertyChanged("ImageUri");

            }
        }

        public TImages ImageCode
        {
            get { return _ImageCode; }
            set
            {
                _ImageCode = value;
                OnPropertyChanged("ImageCode");
            }
        }

        /// <summary>
        /// Notifies on every set, including when the count is unchanged.
        /// </summary>
        public int Counter { get => _Counter; set { _Counter = value; OnPropertyChanged("Counter"); } }
    }
}
