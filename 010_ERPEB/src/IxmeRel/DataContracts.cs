// Data and message types of the IxmeRel SOAP contract (Reference.cs) that the generated files name
// but do not hold. Only what the client code reads or sets is written; the rest of each type is
// not used anywhere in the parts.
namespace IxmeRel;

[System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://edixcfdisecure.oblelor.com/")]
public partial class Result { }

[System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://edixcfdisecure.oblelor.com/")]
public partial class ResultadoListaNegra { }

[System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://edixcfdisecure.oblelor.com/")]
public partial class ResultadoListaNegraDetalle { }

[System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://edixcfdisecure.oblelor.com/")]
public partial class clsListaConsultaAcuses_DIAN { }

[System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://edixcfdisecure.oblelor.com/")]
public partial class clsRespuestaConsultaAcuses_DIAN { }

[System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://edixcfdisecure.oblelor.com/")]
public partial class WSRespuestaTimbrado { }

[System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://edixcfdisecure.oblelor.com/")]
public partial class ResponseXMLPDF { }

[System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://edixcfdisecure.oblelor.com/")]
public partial class ReporteTimbradoResult { }

[System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://edixcfdisecure.oblelor.com/")]
public partial class Emision { }

/// <summary>Request of SAT_ValidarListaBlanca, in the message-contract form of its neighbours.</summary>
[System.ServiceModel.MessageContractAttribute(WrapperName = "SAT_ValidarListaBlanca", WrapperNamespace = "http://edixcfdisecure.oblelor.com/", IsWrapped = true)]
public partial class SAT_ValidarListaBlancaRequest
{
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://edixcfdisecure.oblelor.com/", Order = 0)]
    public string cRFC;

    [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://edixcfdisecure.oblelor.com/", Order = 1)]
    public string cNumeroCertificado;

    [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://edixcfdisecure.oblelor.com/", Order = 2)]
    public System.DateTime dFechaFAK;

    [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://edixcfdisecure.oblelor.com/", Order = 3)]
    public string cMensaje;
}

/// <summary>Response of SAT_ValidarListaBlanca: the result code and the service's message.</summary>
[System.ServiceModel.MessageContractAttribute(WrapperName = "SAT_ValidarListaBlancaResponse", WrapperNamespace = "http://edixcfdisecure.oblelor.com/", IsWrapped = true)]
public partial class SAT_ValidarListaBlancaResponse
{
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://edixcfdisecure.oblelor.com/", Order = 0)]
    public long SAT_ValidarListaBlancaResult;

    [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://edixcfdisecure.oblelor.com/", Order = 1)]
    public string cMensaje;
}
