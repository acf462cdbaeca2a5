/*
 * Defines the request and response bodies for a set of SOAP operations, with one class pair per
 * operation, each wrapped in an element named by the WrapperName on its MessageContractAttribute.
 * Each public field marked with MessageBodyMemberAttribute becomes a child element of that
 * wrapper, named after the field and written in ascending Order. A caller fills a request through
 * its constructor and sends it; the matching response returns a Result field at Order 0, plus
 * fields that repeat the request's message, enum or CSV fields. The classes hold no logic and
 * share no state. Renaming a field or changing its type, namespace or Order changes the XML on the
 * wire, so the service must change with it.
 */
using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.ServiceModel;
using System.Xml;

namespace IxmeRel;

[global::System.Diagnostics.DebuggerStepThroughAttribute()]
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
[System.ServiceModel.MessageContractAttribute(WrapperName="SAT_ValidarCertificadoPropiosMedios", WrapperNamespace="http://edixcfdisecure.oblelor.com/", IsWrapped=true)]
public partial class SAT_ValidarCertificadoPropiosMediosRequest
{
    
    /// <summary>
    /// Order 0 makes this the first element inside the wrapper. The attribute sets no Name, so the
    /// element is named after the field, and renaming the field renames the element the service
    /// expects.
    /// </summary>
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://edixcfdisecure.oblelor.com/", Order=0)]
    public string cRFC;
    
    /// <summary>
    /// Passed through as plain text. Nothing in this class checks its length or format.
    /// </summary>
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://edixcfdisecure.oblelor.com/", Order=1)]
    public string cNumeroCertificado;
    
    /// <summary>
    /// Typed as string rather than byte[], so the caller must supply text that is already Base64.
    /// This class does no encoding, and any bytes must be converted before the constructor is
    /// called.
    /// </summary>
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://edixcfdisecure.oblelor.com/", Order=2)]
    public string cCertificadoBase64;
    
    /// <summary>
    /// An enum value written through the enum's own contract. The response class declares a field
    /// with the same name and namespace, so a value goes out here and the service's value comes
    /// back in the response object, not in this one.
    /// </summary>
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://edixcfdisecure.oblelor.com/", Order=3)]
    public EnValidacionCertificado nValidacionCertificado;
    
    /// <summary>
    /// The last request element, at Order 4. The response class repeats this field, so reading the
    /// service's text means reading the response's cMensaje. This field keeps whatever the caller
    /// set.
    /// </summary>
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://edixcfdisecure.oblelor.com/", Order=4)]
    public string cMensaje;
    
    /// <summary>
    /// Leaves the four string fields null and the enum at its zero value. Callers using this
    /// constructor must assign each field before sending if the service needs a value.
    /// </summary>
    public SAT_ValidarCertificadoPropiosMediosRequest()
    {
    }
    
    /// <summary>
    /// The parameters follow the body Order, so a positional call lists the values in the same
    /// order they appear in the XML.
    /// </summary>
    public SAT_ValidarCertificadoPropiosMediosRequest(string cRFC, string cNumeroCertificado, string cCertificadoBase64, EnValidacionCertificado nValidacionCertificado, string cMensaje)
    {
        // The this. qualifier is required because each parameter has exactly the field's name.
        // Without it, every parameter would be assigned to itself and the field would stay at its
        // default.
        this.cRFC = cRFC;
        this.cNumeroCertificado = cNumeroCertificado;
        this.cCertificadoBase64 = cCertificadoBase64;
        this.nValidacionCertificado = nValidacionCertificado;
        this.cMensaje = cMensaje;
    }
}

[global::System.Diagnostics.DebuggerStepThroughAttribute()]
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
[System.ServiceModel.MessageContractAttribute(WrapperName="SAT_ValidarCertificadoPropiosMediosResponse", WrapperNamespace="http://edixcfdisecure.oblelor.com/", IsWrapped=true)]
public partial class SAT_ValidarCertificadoPropiosMediosResponse
{
    
    /// <summary>
    /// The operation's boolean outcome, first in the response wrapper. A bool cannot be null, so an
    /// object built with the parameterless constructor reads as false, the same as a real false
    /// result.
    /// </summary>
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://edixcfdisecure.oblelor.com/", Order=0)]
    public bool SAT_ValidarCertificadoPropiosMediosResult;
    
    /// <summary>
    /// Order 1 here but Order 3 in the request. Order is counted per message, so the two classes
    /// can number the shared field differently without conflict.
    /// </summary>
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://edixcfdisecure.oblelor.com/", Order=1)]
    public EnValidacionCertificado nValidacionCertificado;
    
    /// <summary>
    /// The service's message text, at Order 2. It is a separate field from the request's cMensaje,
    /// and nothing links the two objects.
    /// </summary>
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://edixcfdisecure.oblelor.com/", Order=2)]
    public string cMensaje;
    
    /// <summary>
    /// Leaves the result false, the enum at its zero value and the message null.
    /// </summary>
    public SAT_ValidarCertificadoPropiosMediosResponse()
    {
    }
    
    /// <summary>
    /// The parameter names match the response element names, so a positional call reads in wire
    /// order: result, enum, message.
    /// </summary>
    public SAT_ValidarCertificadoPropiosMediosResponse(bool SAT_ValidarCertificadoPropiosMediosResult, EnValidacionCertificado nValidacionCertificado, string cMensaje)
    {
        // The this. qualifier is needed because the parameter shadows the field of the same name.
        this.SAT_ValidarCertificadoPropiosMediosResult = SAT_ValidarCertificadoPropiosMediosResult;
        this.nValidacionCertificado = nValidacionCertificado;
        this.cMensaje = cMensaje;
    }
}

[global::System.Diagnostics.DebuggerStepThroughAttribute()]
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
[System.ServiceModel.MessageContractAttribute(WrapperName="SAT_ValidarCertificadoPropiosMediosFechaDoc", WrapperNamespace="http://edixcfdisecure.oblelor.com/", IsWrapped=true)]
public partial class SAT_ValidarCertificadoPropiosMediosFechaDocRequest
{
    
    /// <summary>
    /// The first five elements repeat the plain request field for field and Order for Order. Code
    /// that builds one request can therefore fill the other by adding only the date.
    /// </summary>
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://edixcfdisecure.oblelor.com/", Order=0)]
    public string cRFC;
    
    /// <summary>
    /// Order 1, passed through as text with no checks.
    /// </summary>
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://edixcfdisecure.oblelor.com/", Order=1)]
    public string cNumeroCertificado;
    
    /// <summary>
    /// Must already be Base64 text, as in the plain request. Nothing here encodes bytes.
    /// </summary>
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://edixcfdisecure.oblelor.com/", Order=2)]
    public string cCertificadoBase64;
    
    /// <summary>
    /// Also present in this operation's response, where it sits at Order 1.
    /// </summary>
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://edixcfdisecure.oblelor.com/", Order=3)]
    public EnValidacionCertificado nValidacionCertificado;
    
    /// <summary>
    /// Order 4. The service's reply text comes back in the response object's own cMensaje.
    /// </summary>
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://edixcfdisecure.oblelor.com/", Order=4)]
    public string cMensaje;
    
    /// <summary>
    /// A DateTime is a value type, so the parameterless constructor leaves DateTime.MinValue rather
    /// than null. Its Kind (Utc, Local or Unspecified) affects how the timestamp is written, so the
    /// same clock time can carry a different offset or none.
    /// </summary>
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://edixcfdisecure.oblelor.com/", Order=5)]
    public System.DateTime dFechaDocumento;
    
    /// <summary>
    /// Every field starts at its default, including the date at DateTime.MinValue. If the caller
    /// never sets the date, that minimum value is what gets sent.
    /// </summary>
    public SAT_ValidarCertificadoPropiosMediosFechaDocRequest()
    {
    }
    
    /// <summary>
    /// Same parameter order as the plain request, with the date appended as the sixth value to
    /// match Order 5.
    /// </summary>
    public SAT_ValidarCertificadoPropiosMediosFechaDocRequest(string cRFC, string cNumeroCertificado, string cCertificadoBase64, EnValidacionCertificado nValidacionCertificado, string cMensaje, System.DateTime dFechaDocumento)
    {
        this.cRFC = cRFC;
        this.cNumeroCertificado = cNumeroCertificado;
        this.cCertificadoBase64 = cCertificadoBase64;
        this.nValidacionCertificado = nValidacionCertificado;
        this.cMensaje = cMensaje;
        // The struct is copied by value into the field, so later changes to the caller's variable
        // do not reach this request.
        this.dFechaDocumento = dFechaDocumento;
    }
}

[global::System.Diagnostics.DebuggerStepThroughAttribute()]
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
[System.ServiceModel.MessageContractAttribute(WrapperName="SAT_ValidarCertificadoPropiosMediosFechaDocResponse", WrapperNamespace="http://edixcfdisecure.oblelor.com/", IsWrapped=true)]
public partial class SAT_ValidarCertificadoPropiosMediosFechaDocResponse
{
    
    /// <summary>
    /// The first element of this operation's response, separate from the plain operation's result
    /// field.
    /// </summary>
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://edixcfdisecure.oblelor.com/", Order=0)]
    public bool SAT_ValidarCertificadoPropiosMediosFechaDocResult;
    
    /// <summary>
    /// The service's enum value for this call, at Order 1.
    /// </summary>
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://edixcfdisecure.oblelor.com/", Order=1)]
    public EnValidacionCertificado nValidacionCertificado;
    
    /// <summary>
    /// The service's reply text, at Order 2.
    /// </summary>
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://edixcfdisecure.oblelor.com/", Order=2)]
    public string cMensaje;
    
    /// <summary>
    /// Leaves false, the enum's zero value and null.
    /// </summary>
    public SAT_ValidarCertificadoPropiosMediosFechaDocResponse()
    {
    }
    
    /// <summary>
    /// Arguments follow wire order: result, enum, message.
    /// </summary>
    public SAT_ValidarCertificadoPropiosMediosFechaDocResponse(bool SAT_ValidarCertificadoPropiosMediosFechaDocResult, EnValidacionCertificado nValidacionCertificado, string cMensaje)
    {
        // The qualifier keeps the field distinct from the identically named parameter.
        this.SAT_ValidarCertificadoPropiosMediosFechaDocResult = SAT_ValidarCertificadoPropiosMediosFechaDocResult;
        this.nValidacionCertificado = nValidacionCertificado;
        this.cMensaje = cMensaje;
    }
}

[global::System.Diagnostics.DebuggerStepThroughAttribute()]
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
[System.ServiceModel.MessageContractAttribute(WrapperName="SAT_ConsecutivoDentroRango", WrapperNamespace="http://edixcfdisecure.oblelor.com/", IsWrapped=true)]
public partial class SAT_ConsecutivoDentroRangoRequest
{
    
    /// <summary>
    /// First element of this request, at Order 0.
    /// </summary>
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://edixcfdisecure.oblelor.com/", Order=0)]
    public string cRFC;
    
    /// <summary>
    /// Declared as object, so what is written depends on the runtime type of the value assigned. A
    /// string and a number produce differently typed elements, and a type the serializer does not
    /// know can make sending fail.
    /// </summary>
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://edixcfdisecure.oblelor.com/", Order=1)]
    public object oSerie;
    
    /// <summary>
    /// A 64-bit integer, so any long value can be sent. The class puts no range on it.
    /// </summary>
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://edixcfdisecure.oblelor.com/", Order=2)]
    public long nFolio;
    
    /// <summary>
    /// Also a long, so a value such as 2011 is sent as a plain integer element.
    /// </summary>
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://edixcfdisecure.oblelor.com/", Order=3)]
    public long nAnoAprob;
    
    /// <summary>
    /// Despite the n prefix, this is a string, so text such as "007" keeps its leading zeros
    /// instead of becoming 7.
    /// </summary>
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://edixcfdisecure.oblelor.com/", Order=4)]
    public string nNumAprob;
    
    /// <summary>
    /// The message field at Order 5. The response repeats it at Order 1.
    /// </summary>
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://edixcfdisecure.oblelor.com/", Order=5)]
    public string cMensaje;
    
    /// <summary>
    /// Leaves oSerie and the strings null and both longs at zero.
    /// </summary>
    public SAT_ConsecutivoDentroRangoRequest()
    {
    }
    
    /// <summary>
    /// The six parameters appear in body Order, and oSerie accepts any object.
    /// </summary>
    public SAT_ConsecutivoDentroRangoRequest(string cRFC, object oSerie, long nFolio, long nAnoAprob, string nNumAprob, string cMensaje)
    {
        // The this. qualifier is required because each parameter shadows its field.
        this.cRFC = cRFC;
        this.oSerie = oSerie;
        this.nFolio = nFolio;
        this.nAnoAprob = nAnoAprob;
        this.nNumAprob = nNumAprob;
        this.cMensaje = cMensaje;
    }
}

[global::System.Diagnostics.DebuggerStepThroughAttribute()]
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
[System.ServiceModel.MessageContractAttribute(WrapperName="SAT_ConsecutivoDentroRangoResponse", WrapperNamespace="http://edixcfdisecure.oblelor.com/", IsWrapped=true)]
public partial class SAT_ConsecutivoDentroRangoResponse
{
    
    /// <summary>
    /// This response carries no enum field, unlike the certificate operations, so only the result
    /// and message come back.
    /// </summary>
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://edixcfdisecure.oblelor.com/", Order=0)]
    public bool SAT_ConsecutivoDentroRangoResult;
    
    /// <summary>
    /// The service's reply text, at Order 1.
    /// </summary>
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://edixcfdisecure.oblelor.com/", Order=1)]
    public string cMensaje;
    
    /// <summary>
    /// Leaves false and null.
    /// </summary>
    public SAT_ConsecutivoDentroRangoResponse()
    {
    }
    
    /// <summary>
    /// Arguments are in wire order: result, then message.
    /// </summary>
    public SAT_ConsecutivoDentroRangoResponse(bool SAT_ConsecutivoDentroRangoResult, string cMensaje)
    {
        // Assigns through this. because the parameter has the field's name.
        this.SAT_ConsecutivoDentroRangoResult = SAT_ConsecutivoDentroRangoResult;
        this.cMensaje = cMensaje;
    }
}

[global::System.Diagnostics.DebuggerStepThroughAttribute()]
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
[System.ServiceModel.MessageContractAttribute(WrapperName="SAT_ValidarComplementoNomina", WrapperNamespace="http://edixcfdisecure.oblelor.com/", IsWrapped=true)]
public partial class SAT_ValidarComplementoNominaRequest
{
    
    /// <summary>
    /// Carries an XmlNode rather than a string, so the node's element tree is embedded in the body
    /// as XML instead of escaped text. An XmlDocument can be passed because it derives from
    /// XmlNode.
    /// </summary>
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://edixcfdisecure.oblelor.com/", Order=0)]
    public System.Xml.XmlNode oXMLDocument;
    
    /// <summary>
    /// Message field at Order 1, repeated in the response.
    /// </summary>
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://edixcfdisecure.oblelor.com/", Order=1)]
    public string cMensaje;
    
    /// <summary>
    /// Leaves the node and the message null.
    /// </summary>
    public SAT_ValidarComplementoNominaRequest()
    {
    }
    
    /// <summary>
    /// Stores the node reference as given. The node is not cloned here, so edits made to it before
    /// sending show up in what is sent.
    /// </summary>
    public SAT_ValidarComplementoNominaRequest(System.Xml.XmlNode oXMLDocument, string cMensaje)
    {
        // The qualifier distinguishes the field from the parameter of the same name.
        this.oXMLDocument = oXMLDocument;
        this.cMensaje = cMensaje;
    }
}

[global::System.Diagnostics.DebuggerStepThroughAttribute()]
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
[System.ServiceModel.MessageContractAttribute(WrapperName="SAT_ValidarComplementoNominaResponse", WrapperNamespace="http://edixcfdisecure.oblelor.com/", IsWrapped=true)]
public partial class SAT_ValidarComplementoNominaResponse
{
    
    /// <summary>
    /// The validation outcome, first in the response wrapper.
    /// </summary>
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://edixcfdisecure.oblelor.com/", Order=0)]
    public bool SAT_ValidarComplementoNominaResult;
    
    /// <summary>
    /// The service's reply text.
    /// </summary>
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://edixcfdisecure.oblelor.com/", Order=1)]
    public string cMensaje;
    
    /// <summary>
    /// Leaves false and null.
    /// </summary>
    public SAT_ValidarComplementoNominaResponse()
    {
    }
    
    /// <summary>
    /// Arguments are in wire order: result, then message.
    /// </summary>
    public SAT_ValidarComplementoNominaResponse(bool SAT_ValidarComplementoNominaResult, string cMensaje)
    {
        // Assigns through this. because names are shared.
        this.SAT_ValidarComplementoNominaResult = SAT_ValidarComplementoNominaResult;
        this.cMensaje = cMensaje;
    }
}

[global::System.Diagnostics.DebuggerStepThroughAttribute()]
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
[System.ServiceModel.MessageContractAttribute(WrapperName="existeConsecutivoInterno", WrapperNamespace="http://edixcfdisecure.oblelor.com/", IsWrapped=true)]
public partial class existeConsecutivoInternoRequest
{
    
    /// <summary>
    /// The only payload of this request, at Order 0, passed as plain text.
    /// </summary>
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://edixcfdisecure.oblelor.com/", Order=0)]
    public string cConsecutivoInterno;
    
    /// <summary>
    /// This operation names its message field cErrorMensaje instead of cMensaje. The element name
    /// follows the field name, so the two are not interchangeable on the wire.
    /// </summary>
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://edixcfdisecure.oblelor.com/", Order=1)]
    public string cErrorMensaje;
    
    /// <summary>
    /// Leaves both strings null.
    /// </summary>
    public existeConsecutivoInternoRequest()
    {
    }
    
    /// <summary>
    /// Parameters are in wire order.
    /// </summary>
    public existeConsecutivoInternoRequest(string cConsecutivoInterno, string cErrorMensaje)
    {
        // The this. qualifier is required for the shadowed names.
        this.cConsecutivoInterno = cConsecutivoInterno;
        this.cErrorMensaje = cErrorMensaje;
    }
}

[global::System.Diagnostics.DebuggerStepThroughAttribute()]
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
[System.ServiceModel.MessageContractAttribute(WrapperName="existeConsecutivoInternoResponse", WrapperNamespace="http://edixcfdisecure.oblelor.com/", IsWrapped=true)]
public partial class existeConsecutivoInternoResponse
{
    
    /// <summary>
    /// The operation's boolean answer, at Order 0.
    /// </summary>
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://edixcfdisecure.oblelor.com/", Order=0)]
    public bool existeConsecutivoInternoResult;

    /// <summary>
    /// Matches the request's cErrorMensaje by name and namespace, at Order 1.
    /// </summary>
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://edixcfdisecure.oblelor.com/", Order=1)]
    public string cErrorMensaje;

    /// <summary>
    /// Leaves false and null.
    /// </summary>
    public existeConsecutivoInternoResponse()
    {
    }

    /// <summary>
    /// Arguments are in wire order.
    /// </summary>
    public existeConsecutivoInternoResponse(bool existeConsecutivoInternoResult, string cErrorMensaje)
    {
        // Assigns through this. because names are shared.
        this.existeConsecutivoInternoResult = existeConsecutivoInternoResult;
        this.cErrorMensaje = cErrorMensaje;
    }
}

[global::System.Diagnostics.DebuggerStepThroughAttribute()]
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
[System.ServiceModel.MessageContractAttribute(WrapperName="SAT_ValidarComplementoNotariosPublicos", WrapperNamespace="http://edixcfdisecure.oblelor.com/", IsWrapped=true)]
public partial class SAT_ValidarComplementoNotariosPublicosRequest
{
    
    /// <summary>
    /// Same shape as the other XmlNode request, differing only in wrapper name. The node's tree is
    /// sent as XML.
    /// </summary>
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://edixcfdisecure.oblelor.com/", Order=0)]
    public System.Xml.XmlNode oXMLDocument;
    
    /// <summary>
    /// Message field at Order 1, repeated in the response.
    /// </summary>
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://edixcfdisecure.oblelor.com/", Order=1)]
    public string cMensaje;
    
    /// <summary>
    /// Leaves both fields null.
    /// </summary>
    public SAT_ValidarComplementoNotariosPublicosRequest()
    {
    }
    
    /// <summary>
    /// Keeps a reference to the caller's node rather than a copy.
    /// </summary>
    public SAT_ValidarComplementoNotariosPublicosRequest(System.Xml.XmlNode oXMLDocument, string cMensaje)
    {
        // The qualifier keeps the field distinct from the parameter.
        this.oXMLDocument = oXMLDocument;
        this.cMensaje = cMensaje;
    }
}

[global::System.Diagnostics.DebuggerStepThroughAttribute()]
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
[System.ServiceModel.MessageContractAttribute(WrapperName="SAT_ValidarComplementoNotariosPublicosResponse", WrapperNamespace="http://edixcfdisecure.oblelor.com/", IsWrapped=true)]
public partial class SAT_ValidarComplementoNotariosPublicosResponse
{
    
    /// <summary>
    /// The validation outcome, first in the response.
    /// </summary>
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://edixcfdisecure.oblelor.com/", Order=0)]
    public bool SAT_ValidarComplementoNotariosPublicosResult;
    
    /// <summary>
    /// The service's reply text.
    /// </summary>
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://edixcfdisecure.oblelor.com/", Order=1)]
    public string cMensaje;
    
    /// <summary>
    /// Leaves false and null.
    /// </summary>
    public SAT_ValidarComplementoNotariosPublicosResponse()
    {
    }
    
    /// <summary>
    /// Arguments are in wire order.
    /// </summary>
    public SAT_ValidarComplementoNotariosPublicosResponse(bool SAT_ValidarComplementoNotariosPublicosResult, string cMensaje)
    {
        // Assigns through this. because names are shared.
        this.SAT_ValidarComplementoNotariosPublicosResult = SAT_ValidarComplementoNotariosPublicosResult;
        this.cMensaje = cMensaje;
    }
}

[global::System.Diagnostics.DebuggerStepThroughAttribute()]
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
[System.ServiceModel.MessageContractAttribute(WrapperName="SAT_ValidarTimbre", WrapperNamespace="http://edixcfdisecure.oblelor.com/", IsWrapped=true)]
public partial class SAT_ValidarTimbreRequest
{
    
    /// <summary>
    /// Three text inputs come before the message field, all as strings. This class neither formats
    /// nor checks them.
    /// </summary>
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://edixcfdisecure.oblelor.com/", Order=0)]
    public string cCadenaOriginalTimbre;
    
    /// <summary>
    /// Order 1, plain text.
    /// </summary>
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://edixcfdisecure.oblelor.com/", Order=1)]
    public string cNumeroCertificadoPAC;
    
    /// <summary>
    /// Order 2, plain text. Any encoding of the value is the caller's to apply.
    /// </summary>
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://edixcfdisecure.oblelor.com/", Order=2)]
    public string cSelloTimbre;
    
    /// <summary>
    /// Order 3, repeated in the response.
    /// </summary>
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://edixcfdisecure.oblelor.com/", Order=3)]
    public string cMensaje;
    
    /// <summary>
    /// Leaves all four strings null.
    /// </summary>
    public SAT_ValidarTimbreRequest()
    {
    }
    
    /// <summary>
    /// Parameters are in wire order.
    /// </summary>
    public SAT_ValidarTimbreRequest(string cCadenaOriginalTimbre, string cNumeroCertificadoPAC, string cSelloTimbre, string cMensaje)
    {
        // The this. qualifier is required because every parameter shadows a field.
        this.cCadenaOriginalTimbre = cCadenaOriginalTimbre;
        this.cNumeroCertificadoPAC = cNumeroCertificadoPAC;
        this.cSelloTimbre = cSelloTimbre;
        this.cMensaje = cMensaje;
    }
}

[global::System.Diagnostics.DebuggerStepThroughAttribute()]
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
[System.ServiceModel.MessageContractAttribute(WrapperName="SAT_ValidarTimbreResponse", WrapperNamespace="http://edixcfdisecure.oblelor.com/", IsWrapped=true)]
public partial class SAT_ValidarTimbreResponse
{
    
    /// <summary>
    /// The validation outcome at Order 0.
    /// </summary>
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://edixcfdisecure.oblelor.com/", Order=0)]
    public bool SAT_ValidarTimbreResult;
    
    /// <summary>
    /// The service's reply text.
    /// </summary>
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://edixcfdisecure.oblelor.com/", Order=1)]
    public string cMensaje;
    
    /// <summary>
    /// Leaves false and null.
    /// </summary>
    public SAT_ValidarTimbreResponse()
    {
    }
    
    /// <summary>
    /// Arguments are in wire order.
    /// </summary>
    public SAT_ValidarTimbreResponse(bool SAT_ValidarTimbreResult, string cMensaje)
    {
        // Assigns through this. because names are shared.
        this.SAT_ValidarTimbreResult = SAT_ValidarTimbreResult;
        this.cMensaje = cMensaje;
    }
}

[global::System.Diagnostics.DebuggerStepThroughAttribute()]
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
[System.ServiceModel.MessageContractAttribute(WrapperName="SAT_ExisteTimbreSAT", WrapperNamespace="http://edixcfdisecure.oblelor.com/", IsWrapped=true)]
public partial class SAT_ExisteTimbreSATRequest
{
    
    /// <summary>
    /// Order 0, plain text.
    /// </summary>
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://edixcfdisecure.oblelor.com/", Order=0)]
    public string cRFCEmisor;
    
    /// <summary>
    /// Order 1, plain text.
    /// </summary>
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://edixcfdisecure.oblelor.com/", Order=1)]
    public string cRFCReceptor;
    
    /// <summary>
    /// A decimal keeps the amount exact in base ten, so a value such as 1160.10 is sent as written
    /// rather than as a binary floating-point approximation.
    /// </summary>
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://edixcfdisecure.oblelor.com/", Order=2)]
    public decimal nMontoTotal;
    
    /// <summary>
    /// Sent as a string, so no identifier format is enforced here.
    /// </summary>
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://edixcfdisecure.oblelor.com/", Order=3)]
    public string cUUID;
    
    /// <summary>
    /// Message field at Order 4, repeated in the response.
    /// </summary>
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://edixcfdisecure.oblelor.com/", Order=4)]
    public string cMensaje;
    
    /// <summary>
    /// Leaves the strings null and the amount at zero.
    /// </summary>
    public SAT_ExisteTimbreSATRequest()
    {
    }
    
    /// <summary>
    /// Parameters are in wire order, with the amount third.
    /// </summary>
    public SAT_ExisteTimbreSATRequest(string cRFCEmisor, string cRFCReceptor, decimal nMontoTotal, string cUUID, string cMensaje)
    {
        // The this. qualifier is required because every parameter shadows a field.
        this.cRFCEmisor = cRFCEmisor;
        this.cRFCReceptor = cRFCReceptor;
        this.nMontoTotal = nMontoTotal;
        this.cUUID = cUUID;
        this.cMensaje = cMensaje;
    }
}

[global::System.Diagnostics.DebuggerStepThroughAttribute()]
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
[System.ServiceModel.MessageContractAttribute(WrapperName="SAT_ExisteTimbreSATResponse", WrapperNamespace="http://edixcfdisecure.oblelor.com/", IsWrapped=true)]
public partial class SAT_ExisteTimbreSATResponse
{
    
    /// <summary>
    /// The existence check's answer at Order 0.
    /// </summary>
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://edixcfdisecure.oblelor.com/", Order=0)]
    public bool SAT_ExisteTimbreSATResult;
    
    /// <summary>
    /// The service's reply text.
    /// </summary>
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://edixcfdisecure.oblelor.com/", Order=1)]
    public string cMensaje;
    
    /// <summary>
    /// Leaves false and null.
    /// </summary>
    public SAT_ExisteTimbreSATResponse()
    {
    }
    
    /// <summary>
    /// Arguments are in wire order.
    /// </summary>
    public SAT_ExisteTimbreSATResponse(bool SAT_ExisteTimbreSATResult, string cMensaje)
    {
        // Assigns through this. because names are shared.
        this.SAT_ExisteTimbreSATResult = SAT_ExisteTimbreSATResult;
        this.cMensaje = cMensaje;
    }
}

[global::System.Diagnostics.DebuggerStepThroughAttribute()]
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
[System.ServiceModel.MessageContractAttribute(WrapperName="reportePeriodicoEmisiones", WrapperNamespace="http://edixcfdisecure.oblelor.com/", IsWrapped=true)]
public partial class reportePeriodicoEmisionesRequest
{
    
    /// <summary>
    /// All eleven elements of this request are strings, including the dates and folios. Their
    /// formats are whatever the caller writes, since nothing here parses them.
    /// </summary>
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://edixcfdisecure.oblelor.com/", Order=0)]
    public string usuario;
    
    /// <summary>
    /// A body element like the others, at Order 1.
    /// </summary>
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://edixcfdisecure.oblelor.com/", Order=1)]
    public string password;
    
    /// <summary>
    /// Order 2, plain text.
    /// </summary>
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://edixcfdisecure.oblelor.com/", Order=2)]
    public string rfcemisor;
    
    /// <summary>
    /// A string, not a DateTime, so no Kind or offset handling applies. The caller's text is sent
    /// unchanged.
    /// </summary>
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://edixcfdisecure.oblelor.com/", Order=3)]
    public string fechainicial;
    
    /// <summary>
    /// The end of the range, also plain text with no check that it follows the start.
    /// </summary>
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://edixcfdisecure.oblelor.com/", Order=4)]
    public string fechafinal;
    
    /// <summary>
    /// Order 5, plain text.
    /// </summary>
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://edixcfdisecure.oblelor.com/", Order=5)]
    public string rfcreceptor;
    
    /// <summary>
    /// Order 6, plain text.
    /// </summary>
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://edixcfdisecure.oblelor.com/", Order=6)]
    public string serie;
    
    /// <summary>
    /// The folio bounds are strings here, although nFolio is a long in the range-check request.
    /// </summary>
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://edixcfdisecure.oblelor.com/", Order=7)]
    public string folioinicial;
    
    /// <summary>
    /// Order 8, plain text.
    /// </summary>
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://edixcfdisecure.oblelor.com/", Order=8)]
    public string foliofinal;
    
    /// <summary>
    /// This field and cContenidoCSV also appear in the response, at Orders 1 and 2 instead of 9 and
    /// 10.
    /// </summary>
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://edixcfdisecure.oblelor.com/", Order=9)]
    public string cRetVal;
    
    /// <summary>
    /// The last request element, at Order 10.
    /// </summary>
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://edixcfdisecure.oblelor.com/", Order=10)]
    public string cContenidoCSV;
    
    /// <summary>
    /// Leaves all eleven strings null.
    /// </summary>
    public reportePeriodicoEmisionesRequest()
    {
    }
    
    /// <summary>
    /// The eleven parameters are in body Order, so a positional call must keep them in this
    /// sequence.
    /// </summary>
    public reportePeriodicoEmisionesRequest(string usuario, string password, string rfcemisor, string fechainicial, string fechafinal, string rfcreceptor, string serie, string folioinicial, string foliofinal, string cRetVal, string cContenidoCSV)
    {
        // The this. qualifier is required because every parameter shadows a field.
        this.usuario = usuario;
        this.password = password;
        this.rfcemisor = rfcemisor;
        this.fechainicial = fechainicial;
        this.fechafinal = fechafinal;
        this.rfcreceptor = rfcreceptor;
        this.serie = serie;
        this.folioinicial = folioinicial;
        this.foliofinal = foliofinal;
        this.cRetVal = cRetVal;
        this.cContenidoCSV = cContenidoCSV;
    }
}

[global::System.Diagnostics.DebuggerStepThroughAttribute()]
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
[System.ServiceModel.MessageContractAttribute(WrapperName="reportePeriodicoEmisionesResponse", WrapperNamespace="http://edixcfdisecure.oblelor.com/", IsWrapped=true)]
public partial class reportePeriodicoEmisionesResponse
{
    
    /// <summary>
    /// An array of Emision items rather than a bool. Null and an empty array are different values,
    /// so code reading it should handle both before iterating.
    /// </summary>
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://edixcfdisecure.oblelor.com/", Order=0)]
    public Emision[] reportePeriodicoEmisionesResult;
    
    /// <summary>
    /// Separate from the request's cRetVal, and it carries the service's value.
    /// </summary>
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://edixcfdisecure.oblelor.com/", Order=1)]
    public string cRetVal;
    
    /// <summary>
    /// The CSV content returned by the service, at Order 2.
    /// </summary>
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://edixcfdisecure.oblelor.com/", Order=2)]
    public string cContenidoCSV;
    
    /// <summary>
    /// Leaves the array and both strings null.
    /// </summary>
    public reportePeriodicoEmisionesResponse()
    {
    }
    
    /// <summary>
    /// Arguments are in wire order: array, then the two strings.
    /// </summary>
    public reportePeriodicoEmisionesResponse(Emision[] reportePeriodicoEmisionesResult, string cRetVal, string cContenidoCSV)
    {
        // Stores the array reference without copying it.
        this.reportePeriodicoEmisionesResult = reportePeriodicoEmisionesResult;
        this.cRetVal = cRetVal;
        this.cContenidoCSV = cContenidoCSV;
    }
}

[global::System.Diagnostics.DebuggerStepThroughAttribute()]
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
[System.ServiceModel.MessageContractAttribute(WrapperName="ValidarFuncionamiento", WrapperNamespace="http://edixcfdisecure.oblelor.com/", IsWrapped=true)]
public partial class ValidarFuncionamientoRequest
{
    
    /// <summary>
    /// The only element of this request, also returned in the response.
    /// </summary>
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://edixcfdisecure.oblelor.com/", Order=0)]
    public string cMensaje;
    
    /// <summary>
    /// Leaves the message null.
    /// </summary>
    public ValidarFuncionamientoRequest()
    {
    }
    
    /// <summary>
    /// Takes the single body field.
    /// </summary>
    public ValidarFuncionamientoRequest(string cMensaje)
    {
        // The qualifier is needed because the parameter has the field's name.
        this.cMensaje = cMensaje;
    }
}

[global::System.Diagnostics.DebuggerStepThroughAttribute()]
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
[System.ServiceModel.MessageContractAttribute(WrapperName="ValidarFuncionamientoResponse", WrapperNamespace="http://edixcfdisecure.oblelor.com/", IsWrapped=true)]
public partial class ValidarFuncionamientoResponse
{
    
    /// <summary>
    /// The boolean outcome of this request, which has no input other than the message.
    /// </summary>
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://edixcfdisecure.oblelor.com/", Order=0)]
    public bool ValidarFuncionamientoResult;
    
    /// <summary>
    /// The service's reply text at Order 1.
    /// </summary>
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://edixcfdisecure.oblelor.com/", Order=1)]
    public string cMensaje;
    
    /// <summary>
    /// Leaves false and null.
    /// </summary>
    public ValidarFuncionamientoResponse()
    {
    }
    
    /// <summary>
    /// Arguments are in wire order: result, then message.
    /// </summary>
    public ValidarFuncionamientoResponse(bool ValidarFuncionamientoResult, string cMensaje)
    {
        // Assigns through this. because names are shared.
        this.ValidarFuncionamientoResult = ValidarFuncionamientoResult;
        this.cMensaje = cMensaje;
    }
}
