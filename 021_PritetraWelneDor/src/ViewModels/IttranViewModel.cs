/*
 * Binds one ittran line of an asset document for editing. Each setter passes the new value to an
 * AssetDocument method that changes the line, then raises PropertyChanged. The account, base value
 * and tarete setters also look up entries in the lists preloaded by DocBaseVM, so DocBaseVM must
 * be set before any of them runs. Getters read straight from the wrapped line, so values the
 * document changes are seen on the next read.
 */
using Fennetix.Common.Core;
using ERP;
using ERP.Constants;
using ERP.Entities;
using ERP.Entities.DTO.Accounting;
using ERP.Entities.DTO.FixedAssets;
using ERP.Entities.DTO.ThirdParty;
using ERP.Entities.Results;
using System;
using System.Linq;

namespace Pritetra.WelneDor.ViewModels
{
    public class IttranViewModel : BindableUI
    {
        #region Atributos

        /// <summary>
        /// Set through an object initializer after construction, not by the constructor.
        /// </summary>
        public DocumentBaseViewModel DocBaseVM;

        private AssetDocument AssetDoc;

        private ittran _Item;
        private string _cuentaID;
        private string _cuentacontrapID;
        private string _terceroID;
        private string _nomTercero;
        /// <summary>
        /// Holds the last value assigned through AreadatosID and starts at 0, so an assignment of 0
        /// is skipped until another value has been set.
        /// </summary>
        private int _areadatosID;

        #endregion

        #region Relaciones

		/// <summary>
		/// Keeps its last computed value; it stays false until a line with an asset part is read.
		/// </summary>
		private bool _VisibleImpuestoMayorValor;

        #endregion

        #region Constructor
        public IttranViewModel(AssetDocument AssetDoc, ittran ittrans)
        {
            this.AssetDoc = AssetDoc;
            _Item = ittrans;
        }
        #endregion

        public ittran Itemx
        {
            get { return _Item; }
        }

        public decimal Valor
        {
            // Debit minus credit: 100 debit and 0 credit give 100, while 0 debit and 40 credit
            // give -40.
            get { return Itemx.vrdebito - Itemx.vrcredito; }
        }

		public string cuentaID
		{
			get { return Itemx.cuentaID; }
			set
			{
				// A null value always passes this check, so clearing the account reruns every step
				// below even when it is already null.
				if (value == null || !value.Equals(Itemx.cuentaID))
				{
					AssetDoc.ittran_setCuenta(value, Itemx);
					this.OnPropertyChanged("cuentaID");
					// The detail takes the account's name, and is cleared when the account is cleared
					// or is not in cuentasSearchDTOs.
					AssetDoc.ittran_setDetalle(DocBaseVM.cuentasSearchDTOs.SingleOrDefault(t => t.codigo == Itemx.cuentaID)?.nombre, Itemx);
					if (Itemx.cuentaID != null)
					{
						// The tarete is found by account; SingleOrDefault throws if two entries
						// share the account, and no match leaves the tarete as it was.
						var tareteDTO = DocBaseVM.taretesSearchDTO.SingleOrDefault(t => t.cuentaID == Itemx.cuentaID);
						if (tareteDTO != null)
						{
							var terceroDTO = DocBaseVM.tercerosSearchDTO.SingleOrDefault(t => t.id == Itemx.terceroID);
							AssetDoc.ittran_setTarete(tareteDTO, terceroDTO, Itemx);
						}
					}
				}
			}
		}

		public string cuentacontrapID
		{
			get { return Itemx.cuentacontrapID; }
			set
			{
				if (value == null || !value.Equals(Itemx.cuentacontrapID))
				{
					AssetDoc.ittran_setCuentaContrap(value, Itemx);
					this.OnPropertyChanged("cuentacontrapID");
				}

			}
		}

        public string terceroID
        {
            get { return Itemx.terceroID; }
            set
            {
                if (value == null || !value.Equals(Itemx.terceroID))
                {
                    AssetDoc.ittran_setTercero(value, Itemx);
                    this.OnPropertyChanged("terceroID");
                }
			}
		}

		public string NomTercero
		{
			get { return _nomTercero; }
			set
			{
				_nomTercero = value;
				this.OnPropertyChanged("NomTercero");
			}
		}

		public int AreadatosID
		{
			get { return Itemx.areadatosID; }
			set
			{
				// The value is kept locally and also pushed to the document line; the getter reads
				// the line's own value.
				if (!value.Equals(_areadatosID))
				{
					_areadatosID = value;
					AssetDoc.SetItTranAreaDatos(value, Itemx);
					this.OnPropertyChanged("AreadatosID");
				}
			}
		}


		public long? activoID
		{
			// Null when the line has no asset part.
			get { return Itemx.ittranactivo == null ? null : (long?)Itemx.ittranactivo.activoID; }
			set
			{
				// Lines without an asset part ignore the new value.
				if (Itemx.ittranactivo == null)
					return;
				if (!value.Equals(Itemx.ittranactivo.activoID))
				{
					// A changed asset is processed as a Modificacion transaction.
					AssetDoc.ProcesarItTransActivo(value, Itemx, atfTipoTransaccion.Modificacion);
					this.OnPropertyChanged("activoID");
				}
			}
		}
		public decimal VrDebito
		{
			get { return Itemx.vrdebito; }
			set
			{
				if (Itemx.vrdebito != value)
				{
					AssetDoc.ittran_setVrDebito(value, Itemx, true);
					this.OnPropertyChanged("VrDebito");
				}
			}
		}

		public decimal VrCredito
		{
			get { return Itemx.vrcredito; }
			set
			{
				if (Itemx.vrcredito != value)
				{
					AssetDoc.ittran_setVrCredito(value, Itemx, true);
					this.OnPropertyChanged("VrCredito");
				}
			}
		}

		public decimal VrBase
		{
			get { return Itemx.vrbase; }
			set
			{
				if (Itemx.vrbase != value)
				{
					// Here the tarete is found by its code from the line's tareteID, not by
					// account as in the cuentaID setter.
					var tareteDTO = DocBaseVM.taretesSearchDTO.SingleOrDefault(t => t.codigo == Itemx.tareteID);
					// The line's third party is looked up by id in the third-party list (the builder takes a TerceroSearchDTO).
					var terceroDTO = DocBaseVM.tercerosSearchDTO.SingleOrDefault(t => t.id == Itemx.terceroID);
					AssetDoc.ittran_setVrBase(value, Itemx, tareteDTO, terceroDTO, true);
					this.OnPropertyChanged("VrBase");
				}
			}
		}

		public bool VisibleImpuestoMayorValor
		{
			get
			{
				if (Itemx.ittranactivo != null)
				{
					// Shown only for the two transaction types tested here; any other type hides
					// it.
					_VisibleImpuestoMayorValor = Itemx.ittranactivo.tipotransac == 0 || Itemx.ittranactivo.tipotransac == 1;
				}
				return _VisibleImpuestoMayorValor;
			}
		}

		public decimal VrBaseParaDbCrImpuestoIncluido
		{
			// Reads the same vrbase as VrBase but writes it through a different document method.
			get { return Itemx.vrbase; }
			set
			{
				if (Itemx.vrbase != value)
				{
					AssetDoc.ittran_setVrBaseParaDbCrImpuestoIncluido(value, Itemx, true);
					this.OnPropertyChanged("VrBaseParaDbCrImpuestoIncluido");
				}
			}
		}

		public decimal VrImpuestoParaDbCrImpuestoIncluido
		{
			get { return Itemx.vrimpuesto; }
			set
			{
				if (Itemx.vrimpuesto != value)
				{
					AssetDoc.ittran_setVrImpuestoParaDbCrImpuestoIncluido(value, Itemx, true);
					this.OnPropertyChanged("VrImpuestoParaDbCrImpuestoIncluido");
				}
			}
		}

		public string tareteID
		{
			get { return Itemx.tareteID; }
			set
			{
				if (Itemx.tareteID != value)
				{
					var tareteDTO = DocBaseVM.taretesSearchDTO.SingleOrDefault(t => t.codigo == value);
					var terceroDTO = DocBaseVM.tercerosSearchDTO.SingleOrDefault(t => t.id == Itemx.terceroID);

					// The account comes from the chosen tarete; an unknown or null code sets the
					// account to null.
					string cuentaID = null;
					if (tareteDTO != null)
					{
						cuentaID = tareteDTO.cuentaID;
					}
					// The account is set before the tarete, so ittran_setTarete runs with the
					// tarete's account already on the line.
					AssetDoc.ittran_setCuenta(cuentaID, Itemx);
					AssetDoc.ittran_setTarete(tareteDTO, terceroDTO, Itemx);

					this.OnPropertyChanged("tareteID");
				}
			}
		}
	}
}
