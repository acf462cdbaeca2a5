namespace ERP.Core.Exceptions
{
    /// <summary>Un dato del documento o de la entidad no cumple una regla de negocio; el mensaje se muestra al usuario.</summary>
    public class ValidationException : ApplicationException
    {
        public ValidationException(string message) : this(message, (IEnumerable<string>)null) { }

        // An inner exception is passed by name only (innerException:), so that the callers'
        // (message, null) keeps meaning "no validation list" and is not ambiguous.
        public ValidationException(string message, IEnumerable<string> validations = null, Exception innerException = null) : base(message, innerException)
        {
            Validations = validations?.ToList() ?? new List<string>();
        }

        /// <summary>Cada una de las validaciones que fallaron, además del mensaje general.</summary>
        public List<string> Validations { get; }
    }

    /// <summary>Los totales débito y crédito del comprobante no cumplen el tipo de total contable exigido.</summary>
    public class TipoTotalContabException : ValidationException
    {
        public TipoTotalContabException(string message) : base(message) { }
    }

    /// <summary>El cliente tiene cartera vencida y no se le puede facturar.</summary>
    public class CarteraVencidaException : ValidationException
    {
        public CarteraVencidaException(string message) : base(message) { }
    }

    /// <summary>El cupo de cartera del cliente no alcanza para el documento.</summary>
    public class CupoNoDisponibleException : ValidationException
    {
        public CupoNoDisponibleException(string message) : base(message) { }
    }

    /// <summary>La factura supera el monto permitido para el tercero de cuantías menores.</summary>
    public class MontoCuantiaMenorException : ValidationException
    {
        public MontoCuantiaMenorException(string message) : base(message) { }
    }

    /// <summary>El descuento supera el máximo permitido.</summary>
    public class DescuentoMaximoSuperadoException : ValidationException
    {
        public DescuentoMaximoSuperadoException(string message) : base(message) { }
    }

    /// <summary>La cartera del cliente superó su fecha de expiración.</summary>
    public class FechaExpiracionCarteraException : ValidationException
    {
        public FechaExpiracionCarteraException(string message) : base(message) { }
    }

    /// <summary>No se puede cambiar el cliente de una factura que ya tiene artículos.</summary>
    public class NoPermitidoCambiarClienteEnFacturaException : ValidationException
    {
        public NoPermitidoCambiarClienteEnFacturaException(string message) : base(message) { }
    }

    /// <summary>El documento no se pudo procesar (cola de procesos o emisión electrónica).</summary>
    public class DocumentNotProcessedException : ApplicationException
    {
        public DocumentNotProcessedException(string message) : base(message) { }

        public DocumentNotProcessedException(string message, Exception innerException) : base(message, innerException) { }
    }

    /// <summary>El documento no fue emitido electrónicamente.</summary>
    public class DocumentNotElectronicallyIssuedException : ApplicationException
    {
        public DocumentNotElectronicallyIssuedException(string message) : base(message) { }

        public DocumentNotElectronicallyIssuedException(string message, Exception innerException) : base(message, innerException) { }
    }

    /// <summary>El documento ya fue emitido electrónicamente y no se puede modificar.</summary>
    public class ElectronicDocumentAlreadyIssuedException : ApplicationException
    {
        public ElectronicDocumentAlreadyIssuedException(string tipo, string numero)
            : base($"El documento {tipo}-{numero} ya fue emitido electrónicamente y no se puede modificar.")
        {
            Tipo = tipo;
            Numero = numero;
        }

        public string Tipo { get; }
        public string Numero { get; }
    }
}

namespace ERP.Core.Mobile.Exceptions
{
    /// <summary>Base de los rechazos de documentos que llegan desde la aplicación móvil.</summary>
    public abstract class MobileDocumentException : ApplicationException
    {
        protected MobileDocumentException(string tipo, string numero, string message) : base(message)
        {
            Tipo = tipo;
            Numero = numero;
        }

        public string Tipo { get; }
        public string Numero { get; }
    }

    /// <summary>El número del documento móvil ya existe para su tipo.</summary>
    public class ConsecutiveRepeatException : MobileDocumentException
    {
        public ConsecutiveRepeatException(string tipo, string numero)
            : base(tipo, numero, $"El documento {tipo}-{numero} ya existe: consecutivo repetido.") { }
    }

    /// <summary>El documento está bloqueado y no admite cambios.</summary>
    public class LockedDocumentException : MobileDocumentException
    {
        public LockedDocumentException(string tipo, string numero)
            : base(tipo, numero, $"El documento {tipo}-{numero} está bloqueado y no se puede modificar.") { }
    }

    /// <summary>La fecha del documento cae en un periodo cerrado.</summary>
    public class ClosedPeriodException : MobileDocumentException
    {
        public ClosedPeriodException(string tipo, string numero)
            : base(tipo, numero, $"El documento {tipo}-{numero} pertenece a un periodo cerrado.") { }
    }
}
