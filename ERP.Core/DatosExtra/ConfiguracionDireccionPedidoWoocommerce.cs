namespace ERP.Core.DatosExtra.WooCommerce
{
    /// <summary>
    /// Datos extra de un pedido importado de WooCommerce (documento.datosextra): la dirección de
    /// envío y los datos de contacto de facturación de la orden, y su número en la tienda.
    /// </summary>
    public class ConfiguracionDireccionPedidoWoocommerce : DatosExtra
    {
        public ConfiguracionDireccionPedidoWoocommerce() : base(TiposDatosExtra.ConfiguracionDireccionPedidoWoocommerce) { }

        public string address_1 { get; set; }
        public string address_2 { get; set; }
        public string city { get; set; }
        public string company { get; set; }
        public string country { get; set; }
        public string email { get; set; }
        public string first_name { get; set; }
        public string last_name { get; set; }
        public string phone { get; set; }
        public string postcode { get; set; }
        public string state { get; set; }
        public string num_externo { get; set; }
    }
}
