// Stand-in for the Pellarel loyalty SOAP service (pedidos.asmx): the shape of its answer, as 022's service
// reference (GalnoLio, VfWebProcedimientosService.cs / Reference.cs) reads it with the DataContractSerializer:
// elements in data-contract order (members without Order by name, then by Order; base class first), namespace
// http://tempuri.org/, required members always present, optional ones only when set.
namespace PellarelService
{
    /// <summary>Kinds of member value: text, numbers, nullable int, date-time, or an array of a contract.</summary>
    internal enum MemberKind { Text, Long, Int, Short, Double, NullableInt, DateTime, Array }

    internal sealed record ContractMember(string Name, MemberKind Kind, string ItemContract = null)
    {
        /// <summary>Required members (IsRequired=true: every number and date) are written even when absent.</summary>
        public bool Required => Kind != MemberKind.Text && Kind != MemberKind.Array;
    }

    internal static class PedidosContract
    {
        public const string Namespace = "http://tempuri.org/";
        public const string Operation = "PedidosMarcarVigentesparaOrdenarLogisticaToList";

        static ContractMember T(string n) => new(n, MemberKind.Text);
        static ContractMember L(string n) => new(n, MemberKind.Long);
        static ContractMember I(string n) => new(n, MemberKind.Int);
        static ContractMember H(string n) => new(n, MemberKind.Short);
        static ContractMember D(string n) => new(n, MemberKind.Double);
        static ContractMember Dt(string n) => new(n, MemberKind.DateTime);
        static ContractMember A(string n, string item) => new(n, MemberKind.Array, item);

        static readonly ContractMember[] PedidoPremioApp =
        {
            L("IDPremio"), T("Nombre"), I("Item"), I("Cantidad"), I("IDCaracteristica"), T("Caracteristica"),
            D("PuntosXUnidad"), I("CantidadEntregada"), I("CantidadDevuelta"), I("IDEstado"), T("Estado"),
            T("EstadoAlterno"), I("IDCausalEstado"), Dt("FechaEstado"), T("CausalEstado"), Dt("FechaDespacho"),
            Dt("FechaEntrega"), T("NroGuia"), T("OperadorEnvio"), T("IdentifPersonaRecibe"), T("NombrePersonaRecibe"),
            T("ImagenPremio"), T("Observaciones"), T("CodigoQR"), D("ValorEnDinero"), H("IDClasePremio"),
            H("IDCatalogo"), I("IDPersona"), I("IDCuenta"), H("IDPrograma"),
        };

        /// <summary>Members of each contract, in the order the client's serializer reads them.</summary>
        public static readonly Dictionary<string, ContractMember[]> Contracts = new()
        {
            ["PedidosLogisticaContenedorEntity"] = new[]
            {
                A("lstErrores", "ErrorWS"), A("lstPedidos", "PedidosLogisticaEntity"),
            },
            ["ErrorWS"] = new[] { I("IDCodigo"), T("Mensaje") },
            ["PedidosLogisticaEntity"] = new[]
            {
                L("IDPedido"), T("Numero"), T("NumExterno"), T("Fecha"), new("IdCuenta", MemberKind.NullableInt),
                T("CodEstadoPedido"), H("IDPrograma"), T("Programa"), I("IdPunto"), T("Punto"), D("PuntosRedimidos"),
                T("GeocoordenadasX"), T("GeocoordenadasY"), T("Observac"), T("TipoDocTercero"), T("terceroID1"),
                T("NombrePersonaReclama"), T("IdentifAutorizadoARecibir"), T("NombresAutorizadoARecibir"), T("Detalles"),
                T("TipoDocEstablecimiento"), T("NumeroIDEstablecimiento"), T("NombreEstablecimiento"), I("IDCausalEstado"),
                T("NombreCausal"), T("Origen"), T("CodExterno"), T("Moneda"), D("ValorPunto"), T("CodMoneda"),
                A("lstPedidosPremiosLogistica", "PedidosPremiosLogisticaEntity"),
                A("lstPedidosCentrosCosto", "PedidosCentrosCostoEntity"),
            },
            ["PedidosPremiosLogisticaEntity"] = PedidoPremioApp.Concat(new[]
            {
                T("Numero"), T("ArticuloID"), I("IdCatalogo"), T("NombreCatalogo"), D("PuntosRedimidos"), T("Detalle"),
                T("Direccion"), T("Barrio"), T("CodCiudad"), T("Pais"), T("Ciudad"), T("Departamento"), T("Telefono1"),
                T("Telefono2"), I("IdCampana"), T("Campana"), T("NombreAgencia"), T("CodigoAgencia"), T("TipoDirEntrega"),
                T("CoordenadaX"), T("CoordenadaY"), T("IDPais"), I("IdDireccion"), T("Email"),
                T("InformacionContactoEspecial"), T("DatosAdicAsociados"), T("DatosAdicCelular"), T("DatosAdicCorreo"),
                D("PorcPagoPuntos"), D("ValorVentaEnDinero"), D("ValorImpuesto_VentaEnDinero"), D("CostoUnitarioVenta"),
                D("VrIngresoPuntosMoneda"), T("Nit_TerceroPasivoPtos"), T("Nombre_TerceroPasivoPtos"),
            }).ToArray(),
            ["PedidosCentrosCostoEntity"] = new[] { T("Numero"), T("CodCentroCosto"), T("NitCentroCosto"), D("FactorDistribucion") },
        };
    }
}
