namespace GalnoLio {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.Runtime.Serialization.DataContractAttribute(Name="PedidosLogisticaEntity", Namespace="http://tempuri.org/")]
    public partial class PedidosLogisticaEntity : object {
        
        private long IDPedidoField;
        
        private string NumeroField;
        
        private string NumExternoField;
        
        private string FechaField;
        
        private System.Nullable<int> IdCuentaField;
        
        private string CodEstadoPedidoField;
        
        private short IDProgramaField;
        
        private string ProgramaField;
        
        private int IdPuntoField;
        
        private string PuntoField;
        
        private double PuntosRedimidosField;
        
        private string GeocoordenadasXField;
        
        private string GeocoordenadasYField;
        
        private string ObservacField;
        
        private string TipoDocTerceroField;
        
        private string terceroID1Field;
        
        private string NombrePersonaReclamaField;
        
        private string IdentifAutorizadoARecibirField;
        
        private string NombresAutorizadoARecibirField;
        
        private string DetallesField;
        
        private string TipoDocEstablecimientoField;
        
        private string NumeroIDEstablecimientoField;
        
        private string NombreEstablecimientoField;
        
        private int IDCausalEstadoField;
        
        private string NombreCausalField;
        
        private string OrigenField;
        
        private string CodExternoField;
        
        private string MonedaField;
        
        private double ValorPuntoField;
        
        private string CodMonedaField;
        
        private GalnoLio.PedidosPremiosLogisticaEntity[] lstPedidosPremiosLogisticaField;
        
        private GalnoLio.PedidosCentrosCostoEntity[] lstPedidosCentrosCostoField;
        
        public bool Selected
        {
            get;
            set;
        }
        public int EntityState { get; set; }

        [Newtonsoft.Json.JsonProperty(Order=10000)]
        public System.Collections.Generic.List<ERP.Integration.Model.ExternalERPs.Pellarel.PellarelProblemDetail> ProblemDetails { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public long IDPedido {
            get {
                return this.IDPedidoField;
            }
            set {
                this.IDPedidoField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public string Numero {
            get {
                return this.NumeroField;
            }
            set {
                this.NumeroField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string NumExterno {
            get {
                return this.NumExternoField;
            }
            set {
                this.NumExternoField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=3)]
        public string Fecha {
            get {
                return this.FechaField;
            }
            set {
                this.FechaField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=4)]
        public System.Nullable<int> IdCuenta {
            get {
                return this.IdCuentaField;
            }
            set {
                this.IdCuentaField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=5)]
        public string CodEstadoPedido {
            get {
                return this.CodEstadoPedidoField;
            }
            set {
                this.CodEstadoPedidoField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=6)]
        public short IDPrograma {
            get {
                return this.IDProgramaField;
            }
            set {
                this.IDProgramaField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=7)]
        public string Programa {
            get {
                return this.ProgramaField;
            }
            set {
                this.ProgramaField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=8)]
        public int IdPunto {
            get {
                return this.IdPuntoField;
            }
            set {
                this.IdPuntoField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=9)]
        public string Punto {
            get {
                return this.PuntoField;
            }
            set {
                this.PuntoField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=10)]
        public double PuntosRedimidos {
            get {
                return this.PuntosRedimidosField;
            }
            set {
                this.PuntosRedimidosField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=11)]
        public string GeocoordenadasX {
            get {
                return this.GeocoordenadasXField;
            }
            set {
                this.GeocoordenadasXField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=12)]
        public string GeocoordenadasY {
            get {
                return this.GeocoordenadasYField;
            }
            set {
                this.GeocoordenadasYField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=13)]
        public string Observac {
            get {
                return this.ObservacField;
            }
            set {
                this.ObservacField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=14)]
        public string TipoDocTercero {
            get {
                return this.TipoDocTerceroField;
            }
            set {
                this.TipoDocTerceroField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=15)]
        public string terceroID1 {
            get {
                return this.terceroID1Field;
            }
            set {
                this.terceroID1Field = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=16)]
        public string NombrePersonaReclama {
            get {
                return this.NombrePersonaReclamaField;
            }
            set {
                this.NombrePersonaReclamaField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=17)]
        public string IdentifAutorizadoARecibir {
            get {
                return this.IdentifAutorizadoARecibirField;
            }
            set {
                this.IdentifAutorizadoARecibirField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=18)]
        public string NombresAutorizadoARecibir {
            get {
                return this.NombresAutorizadoARecibirField;
            }
            set {
                this.NombresAutorizadoARecibirField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=19)]
        public string Detalles {
            get {
                return this.DetallesField;
            }
            set {
                this.DetallesField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=20)]
        public string TipoDocEstablecimiento {
            get {
                return this.TipoDocEstablecimientoField;
            }
            set {
                this.TipoDocEstablecimientoField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=21)]
        public string NumeroIDEstablecimiento {
            get {
                return this.NumeroIDEstablecimientoField;
            }
            set {
                this.NumeroIDEstablecimientoField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=22)]
        public string NombreEstablecimiento {
            get {
                return this.NombreEstablecimientoField;
            }
            set {
                this.NombreEstablecimientoField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=23)]
        public int IDCausalEstado {
            get {
                return this.IDCausalEstadoField;
            }
            set {
                this.IDCausalEstadoField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=24)]
        public string NombreCausal {
            get {
                return this.NombreCausalField;
            }
            set {
                this.NombreCausalField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=25)]
        public string Origen {
            get {
                return this.OrigenField;
            }
            set {
                this.OrigenField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=26)]
        public string CodExterno {
            get {
                return this.CodExternoField;
            }
            set {
                this.CodExternoField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=27)]
        public string Moneda {
            get {
                return this.MonedaField;
            }
            set {
                this.MonedaField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=28)]
        public double ValorPunto {
            get {
                return this.ValorPuntoField;
            }
            set {
                this.ValorPuntoField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=29)]
        public string CodMoneda {
            get {
                return this.CodMonedaField;
            }
            set {
                this.CodMonedaField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=30)]
        public GalnoLio.PedidosPremiosLogisticaEntity[] lstPedidosPremiosLogistica {
            get {
                return this.lstPedidosPremiosLogisticaField;
            }
            set {
                this.lstPedidosPremiosLogisticaField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=31)]
        public GalnoLio.PedidosCentrosCostoEntity[] lstPedidosCentrosCosto {
            get {
                return this.lstPedidosCentrosCostoField;
            }
            set {
                this.lstPedidosCentrosCostoField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.Runtime.Serialization.DataContractAttribute(Name="PedidosLogisticaContenedorEntity", Namespace="http://tempuri.org/")]
    public partial class PedidosLogisticaContenedorEntity : object {
        
        private GalnoLio.ErrorWS[] lstErroresField;
        
        private GalnoLio.PedidosLogisticaEntity[] lstPedidosField;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public GalnoLio.ErrorWS[] lstErrores {
            get {
                return this.lstErroresField;
            }
            set {
                this.lstErroresField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public GalnoLio.PedidosLogisticaEntity[] lstPedidos {
            get {
                return this.lstPedidosField;
            }
            set {
                this.lstPedidosField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ErrorWS", Namespace="http://tempuri.org/")]
    public partial class ErrorWS : object {
        
        private int IDCodigoField;
        
        private string MensajeField;
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public int IDCodigo {
            get {
                return this.IDCodigoField;
            }
            set {
                this.IDCodigoField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public string Mensaje {
            get {
                return this.MensajeField;
            }
            set {
                this.MensajeField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.Runtime.Serialization.DataContractAttribute(Name="PedidosPremiosLogisticaEntity", Namespace="http://tempuri.org/")]
    public partial class PedidosPremiosLogisticaEntity : GalnoLio.PedidoPremioApp {
        
        private string NumeroField;
        
        private string ArticuloIDField;
        
        private int IdCatalogoField;
        
        private string NombreCatalogoField;
        
        private double PuntosRedimidosField;
        
        private string DetalleField;
        
        private string DireccionField;
        
        private string BarrioField;
        
        private string CodCiudadField;
        
        private string PaisField;
        
        private string CiudadField;
        
        private string DepartamentoField;
        
        private string Telefono1Field;
        
        private string Telefono2Field;
        
        private int IdCampanaField;
        
        private string CampanaField;
        
        private string NombreAgenciaField;
        
        private string CodigoAgenciaField;
        
        private string TipoDirEntregaField;
        
        private string CoordenadaXField;
        
        private string CoordenadaYField;
        
        private string IDPaisField;
        
        private int IdDireccionField;
        
        private string EmailField;
        
        private string InformacionContactoEspecialField;
        
        private string DatosAdicAsociadosField;
        
        private string DatosAdicCelularField;
        
        private string DatosAdicCorreoField;
        
        private double PorcPagoPuntosField;
        
        private double ValorVentaEnDineroField;
        
        private double ValorImpuesto_VentaEnDineroField;
        
        private double CostoUnitarioVentaField;
        
        private double VrIngresoPuntosMonedaField;
        
        private string Nit_TerceroPasivoPtosField;
        
        private string Nombre_TerceroPasivoPtosField;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public string Numero {
            get {
                return this.NumeroField;
            }
            set {
                this.NumeroField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string ArticuloID {
            get {
                return this.ArticuloIDField;
            }
            set {
                this.ArticuloIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=2)]
        public int IdCatalogo {
            get {
                return this.IdCatalogoField;
            }
            set {
                this.IdCatalogoField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=3)]
        public string NombreCatalogo {
            get {
                return this.NombreCatalogoField;
            }
            set {
                this.NombreCatalogoField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=4)]
        public double PuntosRedimidos {
            get {
                return this.PuntosRedimidosField;
            }
            set {
                this.PuntosRedimidosField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=5)]
        public string Detalle {
            get {
                return this.DetalleField;
            }
            set {
                this.DetalleField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=6)]
        public string Direccion {
            get {
                return this.DireccionField;
            }
            set {
                this.DireccionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=7)]
        public string Barrio {
            get {
                return this.BarrioField;
            }
            set {
                this.BarrioField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=8)]
        public string CodCiudad {
            get {
                return this.CodCiudadField;
            }
            set {
                this.CodCiudadField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=9)]
        public string Pais {
            get {
                return this.PaisField;
            }
            set {
                this.PaisField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=10)]
        public string Ciudad {
            get {
                return this.CiudadField;
            }
            set {
                this.CiudadField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=11)]
        public string Departamento {
            get {
                return this.DepartamentoField;
            }
            set {
                this.DepartamentoField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=12)]
        public string Telefono1 {
            get {
                return this.Telefono1Field;
            }
            set {
                this.Telefono1Field = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=13)]
        public string Telefono2 {
            get {
                return this.Telefono2Field;
            }
            set {
                this.Telefono2Field = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=14)]
        public int IdCampana {
            get {
                return this.IdCampanaField;
            }
            set {
                this.IdCampanaField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=15)]
        public string Campana {
            get {
                return this.CampanaField;
            }
            set {
                this.CampanaField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=16)]
        public string NombreAgencia {
            get {
                return this.NombreAgenciaField;
            }
            set {
                this.NombreAgenciaField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=17)]
        public string CodigoAgencia {
            get {
                return this.CodigoAgenciaField;
            }
            set {
                this.CodigoAgenciaField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=18)]
        public string TipoDirEntrega {
            get {
                return this.TipoDirEntregaField;
            }
            set {
                this.TipoDirEntregaField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=19)]
        public string CoordenadaX {
            get {
                return this.CoordenadaXField;
            }
            set {
                this.CoordenadaXField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=20)]
        public string CoordenadaY {
            get {
                return this.CoordenadaYField;
            }
            set {
                this.CoordenadaYField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=21)]
        public string IDPais {
            get {
                return this.IDPaisField;
            }
            set {
                this.IDPaisField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=22)]
        public int IdDireccion {
            get {
                return this.IdDireccionField;
            }
            set {
                this.IdDireccionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=23)]
        public string Email {
            get {
                return this.EmailField;
            }
            set {
                this.EmailField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=24)]
        public string InformacionContactoEspecial {
            get {
                return this.InformacionContactoEspecialField;
            }
            set {
                this.InformacionContactoEspecialField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=25)]
        public string DatosAdicAsociados {
            get {
                return this.DatosAdicAsociadosField;
            }
            set {
                this.DatosAdicAsociadosField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=26)]
        public string DatosAdicCelular {
            get {
                return this.DatosAdicCelularField;
            }
            set {
                this.DatosAdicCelularField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=27)]
        public string DatosAdicCorreo {
            get {
                return this.DatosAdicCorreoField;
            }
            set {
                this.DatosAdicCorreoField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=28)]
        public double PorcPagoPuntos {
            get {
                return this.PorcPagoPuntosField;
            }
            set {
                this.PorcPagoPuntosField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=29)]
        public double ValorVentaEnDinero {
            get {
                return this.ValorVentaEnDineroField;
            }
            set {
                this.ValorVentaEnDineroField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=30)]
        public double ValorImpuesto_VentaEnDinero {
            get {
                return this.ValorImpuesto_VentaEnDineroField;
            }
            set {
                this.ValorImpuesto_VentaEnDineroField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=31)]
        public double CostoUnitarioVenta {
            get {
                return this.CostoUnitarioVentaField;
            }
            set {
                this.CostoUnitarioVentaField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=32)]
        public double VrIngresoPuntosMoneda {
            get {
                return this.VrIngresoPuntosMonedaField;
            }
            set {
                this.VrIngresoPuntosMonedaField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=33)]
        public string Nit_TerceroPasivoPtos {
            get {
                return this.Nit_TerceroPasivoPtosField;
            }
            set {
                this.Nit_TerceroPasivoPtosField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=34)]
        public string Nombre_TerceroPasivoPtos {
            get {
                return this.Nombre_TerceroPasivoPtosField;
            }
            set {
                this.Nombre_TerceroPasivoPtosField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.Runtime.Serialization.DataContractAttribute(Name="PedidosCentrosCostoEntity", Namespace="http://tempuri.org/")]
    public partial class PedidosCentrosCostoEntity : object {
        
        private string NumeroField;
        
        private string CodCentroCostoField;
        
        private string NitCentroCostoField;
        
        private double FactorDistribucionField;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public string Numero {
            get {
                return this.NumeroField;
            }
            set {
                this.NumeroField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string CodCentroCosto {
            get {
                return this.CodCentroCostoField;
            }
            set {
                this.CodCentroCostoField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string NitCentroCosto {
            get {
                return this.NitCentroCostoField;
            }
            set {
                this.NitCentroCostoField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=3)]
        public double FactorDistribucion {
            get {
                return this.FactorDistribucionField;
            }
            set {
                this.FactorDistribucionField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.Runtime.Serialization.DataContractAttribute(Name="PedidoPremioApp", Namespace="http://tempuri.org/")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(GalnoLio.PedidosPremiosLogisticaEntity))]
    public partial class PedidoPremioApp : object {
        
        private long IDPremioField;
        
        private string NombreField;
        
        private int ItemField;
        
        private int CantidadField;
        
        private int IDCaracteristicaField;
        
        private string CaracteristicaField;
        
        private double PuntosXUnidadField;
        
        private int CantidadEntregadaField;
        
        private int CantidadDevueltaField;
        
        private int IDEstadoField;
        
        private string EstadoField;
        
        private string EstadoAlternoField;
        
        private int IDCausalEstadoField;
        
        private System.DateTime FechaEstadoField;
        
        private string CausalEstadoField;
        
        private System.DateTime FechaDespachoField;
        
        private System.DateTime FechaEntregaField;
        
        private string NroGuiaField;
        
        private string OperadorEnvioField;
        
        private string IdentifPersonaRecibeField;
        
        private string NombrePersonaRecibeField;
        
        private string ImagenPremioField;
        
        private string ObservacionesField;
        
        private string CodigoQRField;
        
        private double ValorEnDineroField;
        
        private short IDClasePremioField;
        
        private short IDCatalogoField;
        
        private int IDPersonaField;
        
        private int IDCuentaField;
        
        private short IDProgramaField;
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public long IDPremio {
            get {
                return this.IDPremioField;
            }
            set {
                this.IDPremioField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public string Nombre {
            get {
                return this.NombreField;
            }
            set {
                this.NombreField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=2)]
        public int Item {
            get {
                return this.ItemField;
            }
            set {
                this.ItemField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=3)]
        public int Cantidad {
            get {
                return this.CantidadField;
            }
            set {
                this.CantidadField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=4)]
        public int IDCaracteristica {
            get {
                return this.IDCaracteristicaField;
            }
            set {
                this.IDCaracteristicaField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=5)]
        public string Caracteristica {
            get {
                return this.CaracteristicaField;
            }
            set {
                this.CaracteristicaField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=6)]
        public double PuntosXUnidad {
            get {
                return this.PuntosXUnidadField;
            }
            set {
                this.PuntosXUnidadField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=7)]
        public int CantidadEntregada {
            get {
                return this.CantidadEntregadaField;
            }
            set {
                this.CantidadEntregadaField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=8)]
        public int CantidadDevuelta {
            get {
                return this.CantidadDevueltaField;
            }
            set {
                this.CantidadDevueltaField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=9)]
        public int IDEstado {
            get {
                return this.IDEstadoField;
            }
            set {
                this.IDEstadoField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=10)]
        public string Estado {
            get {
                return this.EstadoField;
            }
            set {
                this.EstadoField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=11)]
        public string EstadoAlterno {
            get {
                return this.EstadoAlternoField;
            }
            set {
                this.EstadoAlternoField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=12)]
        public int IDCausalEstado {
            get {
                return this.IDCausalEstadoField;
            }
            set {
                this.IDCausalEstadoField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=13)]
        public System.DateTime FechaEstado {
            get {
                return this.FechaEstadoField;
            }
            set {
                this.FechaEstadoField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=14)]
        public string CausalEstado {
            get {
                return this.CausalEstadoField;
            }
            set {
                this.CausalEstadoField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=15)]
        public System.DateTime FechaDespacho {
            get {
                return this.FechaDespachoField;
            }
            set {
                this.FechaDespachoField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=16)]
        public System.DateTime FechaEntrega {
            get {
                return this.FechaEntregaField;
            }
            set {
                this.FechaEntregaField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=17)]
        public string NroGuia {
            get {
                return this.NroGuiaField;
            }
            set {
                this.NroGuiaField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=18)]
        public string OperadorEnvio {
            get {
                return this.OperadorEnvioField;
            }
            set {
                this.OperadorEnvioField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=19)]
        public string IdentifPersonaRecibe {
            get {
                return this.IdentifPersonaRecibeField;
            }
            set {
                this.IdentifPersonaRecibeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=20)]
        public string NombrePersonaRecibe {
            get {
                return this.NombrePersonaRecibeField;
            }
            set {
                this.NombrePersonaRecibeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=21)]
        public string ImagenPremio {
            get {
                return this.ImagenPremioField;
            }
            set {
                this.ImagenPremioField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=22)]
        public string Observaciones {
            get {
                return this.ObservacionesField;
            }
            set {
                this.ObservacionesField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=23)]
        public string CodigoQR {
            get {
                return this.CodigoQRField;
            }
            set {
                this.CodigoQRField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=24)]
        public double ValorEnDinero {
            get {
                return this.ValorEnDineroField;
            }
            set {
                this.ValorEnDineroField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=25)]
        public short IDClasePremio {
            get {
                return this.IDClasePremioField;
            }
            set {
                this.IDClasePremioField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=26)]
        public short IDCatalogo {
            get {
                return this.IDCatalogoField;
            }
            set {
                this.IDCatalogoField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=27)]
        public int IDPersona {
            get {
                return this.IDPersonaField;
            }
            set {
                this.IDPersonaField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=28)]
        public int IDCuenta {
            get {
                return this.IDCuentaField;
            }
            set {
                this.IDCuentaField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=29)]
        public short IDPrograma {
            get {
                return this.IDProgramaField;
            }
            set {
                this.IDProgramaField = value;
            }
        }
    }
}

namespace GalnoLio {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class PedidosMarcarVigentesparaOrdenarLogisticaToListRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="PedidosMarcarVigentesparaOrdenarLogisticaToList", Namespace="http://tempuri.org/", Order=0)]
        public GalnoLio.PedidosMarcarVigentesparaOrdenarLogisticaToListRequestBody Body;
        
        public PedidosMarcarVigentesparaOrdenarLogisticaToListRequest() {
        }
        
        public PedidosMarcarVigentesparaOrdenarLogisticaToListRequest(GalnoLio.PedidosMarcarVigentesparaOrdenarLogisticaToListRequestBody Body) {
            this.Body = Body;
        }
    }
}
