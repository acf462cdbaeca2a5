using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace ERP.Integration.Pellarel
{
    /// <summary>
    /// Settings for one loyalty service connection. Unless set, IdPrograma is -1, IdRoleAutenticado
    /// is 29, IdTipoEquipoOrigen is 4 and IdIdioma is 0. The error recipient list starts empty, and
    /// as a BindingList it lets bound editors see additions and removals.
    /// </summary>
    public class PellarelConnectionConfiguration
    {
        /// <summary>
        /// Nombre de la conexion
        /// </summary>
        public string NombreConexion { get; set; }
        /// <summary>
        /// Uri del servicio web de pellarel
        /// </summary>
        public string UriServicioweb { get; set; }
        /// <summary>
        /// Usuario que realiza la operacion
        /// </summary>
        public string Usuario { get; set; }
        /// <summary>
        /// Clave del usuario que realiza la operacion
        /// </summary>
        public string Clave { get; set; }
        /// <summary>
        /// Idioma del sistema integrado <see cref="short"/>
        /// </summary>
        public short IdIdioma { get; set; }
        /// <summary>
        /// Numero de programa <see cref="short"/>
        /// </summary>
        public short IdPrograma { get; set; } = -1;
        /// <summary>
        /// Rol del sistema integrado <see cref="short"/>
        /// </summary>
        public short IdRoleAutenticado { get; set; } = 29;
        /// <summary>
        /// Rol de equipo de origen de la petición <see cref="short"/>
        /// </summary>
        public short IdTipoEquipoOrigen { get; set; } = 4;
        /// <summary>
        /// Lista de destinatarios en caso de que se produzca una notificacion de error
        /// </summary>
        public BindingList<NotificationMail> NotityEventToRecipients { get; set; } = new BindingList<NotificationMail>();
    }

    public class NotificationMail
    {
        /// <summary>
        /// EmailAddress only takes effect where data-annotation validation runs; plain assignment
        /// accepts any string.
        /// </summary>
        [EmailAddress]
        public string Email { get; set; }
        public string Name { get; set; }
    }
}
