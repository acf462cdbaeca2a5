namespace IxmeRel {
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://edixcfdisecure.oblelor.com/")]
    public enum EnValidacionCertificado {
        
        Ok,
        
        NoExiste,
        
        Cancelado,
        
        Revocado,
        
        NoVigente,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://edixcfdisecure.oblelor.com/", ConfigurationName="IxmeRel.WSCFDBuilderPlusSoap")]
    public interface WSCFDBuilderPlusSoap {

        [System.ServiceModel.OperationContractAttribute(Action="http://edixcfdisecure.oblelor.com/RecuperarCFDIByMisc30", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        Result RecuperarCFDIByMisc30(string usuario, string password, string id, string Misc30);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://edixcfdisecure.oblelor.com/RecuperarCFDIByMisc30", ReplyAction="*")]
        System.Threading.Tasks.Task<Result> RecuperarCFDIByMisc30Async(string usuario, string password, string id, string Misc30);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://edixcfdisecure.oblelor.com/ValidacionFacturasCFDI", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string ValidacionFacturasCFDI(string usuario, string password, string xmlFirmado);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://edixcfdisecure.oblelor.com/ValidacionFacturasCFDI", ReplyAction="*")]
        System.Threading.Tasks.Task<string> ValidacionFacturasCFDIAsync(string usuario, string password, string xmlFirmado);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://edixcfdisecure.oblelor.com/about", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string about();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://edixcfdisecure.oblelor.com/about", ReplyAction="*")]
        System.Threading.Tasks.Task<string> aboutAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://edixcfdisecure.oblelor.com/HelloWorld", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string HelloWorld();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://edixcfdisecure.oblelor.com/HelloWorld", ReplyAction="*")]
        System.Threading.Tasks.Task<string> HelloWorldAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://edixcfdisecure.oblelor.com/procesarTextoPlano", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string procesarTextoPlano(string usuario, string password, string id, string textoPlano);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://edixcfdisecure.oblelor.com/procesarTextoPlano", ReplyAction="*")]
        System.Threading.Tasks.Task<string> procesarTextoPlanoAsync(string usuario, string password, string id, string textoPlano);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://edixcfdisecure.oblelor.com/getCFDI_Email", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string getCFDI_Email(string usuario, string password, string xmlFirmado, string email);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://edixcfdisecure.oblelor.com/getCFDI_Email", ReplyAction="*")]
        System.Threading.Tasks.Task<string> getCFDI_EmailAsync(string usuario, string password, string xmlFirmado, string email);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://edixcfdisecure.oblelor.com/getCFDI", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string getCFDI(string usuario, string password, string xmlFirmado);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://edixcfdisecure.oblelor.com/getCFDI", ReplyAction="*")]
        System.Threading.Tasks.Task<string> getCFDIAsync(string usuario, string password, string xmlFirmado);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://edixcfdisecure.oblelor.com/getCFDI_Sign", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string getCFDI_Sign(string usuario, string password, string xmlFirmado);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://edixcfdisecure.oblelor.com/getCFDI_Sign", ReplyAction="*")]
        System.Threading.Tasks.Task<string> getCFDI_SignAsync(string usuario, string password, string xmlFirmado);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://edixcfdisecure.oblelor.com/getTimbreCFDI", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string getTimbreCFDI(string usuario, string password, string xmlFirmado);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://edixcfdisecure.oblelor.com/getTimbreCFDI", ReplyAction="*")]
        System.Threading.Tasks.Task<string> getTimbreCFDIAsync(string usuario, string password, string xmlFirmado);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://edixcfdisecure.oblelor.com/cancelarCFDI", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string cancelarCFDI(string usuario, string password, string rfcEmisor, string uuid);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://edixcfdisecure.oblelor.com/cancelarCFDI", ReplyAction="*")]
        System.Threading.Tasks.Task<string> cancelarCFDIAsync(string usuario, string password, string rfcEmisor, string uuid);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://edixcfdisecure.oblelor.com/anularFacturaGuatemala", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string anularFacturaGuatemala(string usuario, string password, string nitEmisor, string textoPlano);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://edixcfdisecure.oblelor.com/anularFacturaGuatemala", ReplyAction="*")]
        System.Threading.Tasks.Task<string> anularFacturaGuatemalaAsync(string usuario, string password, string nitEmisor, string textoPlano);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://edixcfdisecure.oblelor.com/cancelarRetencion", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string cancelarRetencion(string usuario, string password, string rfcEmisor, string uuid);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://edixcfdisecure.oblelor.com/cancelarRetencion", ReplyAction="*")]
        System.Threading.Tasks.Task<string> cancelarRetencionAsync(string usuario, string password, string rfcEmisor, string uuid);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://edixcfdisecure.oblelor.com/SAT_ValidarListaBlanca", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        SAT_ValidarListaBlancaResponse SAT_ValidarListaBlanca(SAT_ValidarListaBlancaRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://edixcfdisecure.oblelor.com/SAT_ValidarListaBlanca", ReplyAction="*")]
        System.Threading.Tasks.Task<SAT_ValidarListaBlancaResponse> SAT_ValidarListaBlancaAsync(SAT_ValidarListaBlancaRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://edixcfdisecure.oblelor.com/SAT_ValidarCertificadoPropiosMedios", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        SAT_ValidarCertificadoPropiosMediosResponse SAT_ValidarCertificadoPropiosMedios(SAT_ValidarCertificadoPropiosMediosRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://edixcfdisecure.oblelor.com/SAT_ValidarCertificadoPropiosMedios", ReplyAction="*")]
        System.Threading.Tasks.Task<SAT_ValidarCertificadoPropiosMediosResponse> SAT_ValidarCertificadoPropiosMediosAsync(SAT_ValidarCertificadoPropiosMediosRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://edixcfdisecure.oblelor.com/SAT_ValidarCertificadoPropiosMediosFechaDoc", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        SAT_ValidarCertificadoPropiosMediosFechaDocResponse SAT_ValidarCertificadoPropiosMediosFechaDoc(SAT_ValidarCertificadoPropiosMediosFechaDocRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://edixcfdisecure.oblelor.com/SAT_ValidarCertificadoPropiosMediosFechaDoc", ReplyAction="*")]
        System.Threading.Tasks.Task<SAT_ValidarCertificadoPropiosMediosFechaDocResponse> SAT_ValidarCertificadoPropiosMediosFechaDocAsync(SAT_ValidarCertificadoPropiosMediosFechaDocRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://edixcfdisecure.oblelor.com/SAT_ConsecutivoDentroRango", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        SAT_ConsecutivoDentroRangoResponse SAT_ConsecutivoDentroRango(SAT_ConsecutivoDentroRangoRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://edixcfdisecure.oblelor.com/SAT_ConsecutivoDentroRango", ReplyAction="*")]
        System.Threading.Tasks.Task<SAT_ConsecutivoDentroRangoResponse> SAT_ConsecutivoDentroRangoAsync(SAT_ConsecutivoDentroRangoRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://edixcfdisecure.oblelor.com/SATint_AgregarCertificadoParaFIEL", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string SATint_AgregarCertificadoParaFIEL(string cRFC, string cNumCert, string cFechaIni, string cFechaFin);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://edixcfdisecure.oblelor.com/SATint_AgregarCertificadoParaFIEL", ReplyAction="*")]
        System.Threading.Tasks.Task<string> SATint_AgregarCertificadoParaFIELAsync(string cRFC, string cNumCert, string cFechaIni, string cFechaFin);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://edixcfdisecure.oblelor.com/anularDocumentoElectronicoXML", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string anularDocumentoElectronicoXML(string usuario, string password, string id, string datosDocumentoXML);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://edixcfdisecure.oblelor.com/anularDocumentoElectronicoXML", ReplyAction="*")]
        System.Threading.Tasks.Task<string> anularDocumentoElectronicoXMLAsync(string usuario, string password, string id, string datosDocumentoXML);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://edixcfdisecure.oblelor.com/anularDocumentoElectronicoXML_SinNotaDeCredito", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string anularDocumentoElectronicoXML_SinNotaDeCredito(string usuario, string password, string id, string datosDocumentoXML);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://edixcfdisecure.oblelor.com/anularDocumentoElectronicoXML_SinNotaDeCredito", ReplyAction="*")]
        System.Threading.Tasks.Task<string> anularDocumentoElectronicoXML_SinNotaDeCreditoAsync(string usuario, string password, string id, string datosDocumentoXML);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://edixcfdisecure.oblelor.com/receiveCFD", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string receiveCFD(string usuario, string password, string xmlFirmado);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://edixcfdisecure.oblelor.com/receiveCFD", ReplyAction="*")]
        System.Threading.Tasks.Task<string> receiveCFDAsync(string usuario, string password, string xmlFirmado);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://edixcfdisecure.oblelor.com/getCFDI_FromCFD", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string getCFDI_FromCFD(string usuario, string password, string xmlCFD);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://edixcfdisecure.oblelor.com/getCFDI_FromCFD", ReplyAction="*")]
        System.Threading.Tasks.Task<string> getCFDI_FromCFDAsync(string usuario, string password, string xmlCFD);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://edixcfdisecure.oblelor.com/generaPDF", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string generaPDF(string usuario, string password, string rfcemisor, string uuid);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://edixcfdisecure.oblelor.com/generaPDF", ReplyAction="*")]
        System.Threading.Tasks.Task<string> generaPDFAsync(string usuario, string password, string rfcemisor, string uuid);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://edixcfdisecure.oblelor.com/getCFDI_FromCFDToken", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string getCFDI_FromCFDToken(string usuario, string password, string xmlCFD);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://edixcfdisecure.oblelor.com/getCFDI_FromCFDToken", ReplyAction="*")]
        System.Threading.Tasks.Task<string> getCFDI_FromCFDTokenAsync(string usuario, string password, string xmlCFD);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://edixcfdisecure.oblelor.com/SAT_ValidarComplementoNomina", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        SAT_ValidarComplementoNominaResponse SAT_ValidarComplementoNomina(SAT_ValidarComplementoNominaRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://edixcfdisecure.oblelor.com/SAT_ValidarComplementoNomina", ReplyAction="*")]
        System.Threading.Tasks.Task<SAT_ValidarComplementoNominaResponse> SAT_ValidarComplementoNominaAsync(SAT_ValidarComplementoNominaRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://edixcfdisecure.oblelor.com/existeConsecutivoInterno", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        existeConsecutivoInternoResponse existeConsecutivoInterno(existeConsecutivoInternoRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://edixcfdisecure.oblelor.com/existeConsecutivoInterno", ReplyAction="*")]
        System.Threading.Tasks.Task<existeConsecutivoInternoResponse> existeConsecutivoInternoAsync(existeConsecutivoInternoRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://edixcfdisecure.oblelor.com/generaPDF_Recepcion", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string generaPDF_Recepcion(string usuario, string password, string rfcReceptor, string uuid);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://edixcfdisecure.oblelor.com/generaPDF_Recepcion", ReplyAction="*")]
        System.Threading.Tasks.Task<string> generaPDF_RecepcionAsync(string usuario, string password, string rfcReceptor, string uuid);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://edixcfdisecure.oblelor.com/generaPDF_Envio", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string generaPDF_Envio(string usuario, string password, string rfcEmisor, string uuid);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://edixcfdisecure.oblelor.com/generaPDF_Envio", ReplyAction="*")]
        System.Threading.Tasks.Task<string> generaPDF_EnvioAsync(string usuario, string password, string rfcEmisor, string uuid);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://edixcfdisecure.oblelor.com/SAT_ValidarComplementoNotariosPublicos", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        SAT_ValidarComplementoNotariosPublicosResponse SAT_ValidarComplementoNotariosPublicos(SAT_ValidarComplementoNotariosPublicosRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://edixcfdisecure.oblelor.com/SAT_ValidarComplementoNotariosPublicos", ReplyAction="*")]
        System.Threading.Tasks.Task<SAT_ValidarComplementoNotariosPublicosResponse> SAT_ValidarComplementoNotariosPublicosAsync(SAT_ValidarComplementoNotariosPublicosRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://edixcfdisecure.oblelor.com/SAT_ValidarTimbre", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        SAT_ValidarTimbreResponse SAT_ValidarTimbre(SAT_ValidarTimbreRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://edixcfdisecure.oblelor.com/SAT_ValidarTimbre", ReplyAction="*")]
        System.Threading.Tasks.Task<SAT_ValidarTimbreResponse> SAT_ValidarTimbreAsync(SAT_ValidarTimbreRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://edixcfdisecure.oblelor.com/SAT_ExisteTimbreSAT", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        SAT_ExisteTimbreSATResponse SAT_ExisteTimbreSAT(SAT_ExisteTimbreSATRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://edixcfdisecure.oblelor.com/SAT_ExisteTimbreSAT", ReplyAction="*")]
        System.Threading.Tasks.Task<SAT_ExisteTimbreSATResponse> SAT_ExisteTimbreSATAsync(SAT_ExisteTimbreSATRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://edixcfdisecure.oblelor.com/procesarTextoPlanoToXML", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Xml.XmlNode procesarTextoPlanoToXML(string usuario, string password, string id, string textoPlano);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://edixcfdisecure.oblelor.com/procesarTextoPlanoToXML", ReplyAction="*")]
        System.Threading.Tasks.Task<System.Xml.XmlNode> procesarTextoPlanoToXMLAsync(string usuario, string password, string id, string textoPlano);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://edixcfdisecure.oblelor.com/getTimbreCFDIaddendacomercial", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string getTimbreCFDIaddendacomercial(string usuario, string password, string xmlFirmado);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://edixcfdisecure.oblelor.com/getTimbreCFDIaddendacomercial", ReplyAction="*")]
        System.Threading.Tasks.Task<string> getTimbreCFDIaddendacomercialAsync(string usuario, string password, string xmlFirmado);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://edixcfdisecure.oblelor.com/acuseDIAN_Envio", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        clsRespuestaConsultaAcuses_DIAN[] acuseDIAN_Envio(clsListaConsultaAcuses_DIAN[] oBuscaAcuseDIAN);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://edixcfdisecure.oblelor.com/acuseDIAN_Envio", ReplyAction="*")]
        System.Threading.Tasks.Task<clsRespuestaConsultaAcuses_DIAN[]> acuseDIAN_EnvioAsync(clsListaConsultaAcuses_DIAN[] oBuscaAcuseDIAN);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://edixcfdisecure.oblelor.com/acuseDIAN_Verificacion", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        clsRespuestaConsultaAcuses_DIAN[] acuseDIAN_Verificacion(clsListaConsultaAcuses_DIAN[] oBuscaAcuseDIAN);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://edixcfdisecure.oblelor.com/acuseDIAN_Verificacion", ReplyAction="*")]
        System.Threading.Tasks.Task<clsRespuestaConsultaAcuses_DIAN[]> acuseDIAN_VerificacionAsync(clsListaConsultaAcuses_DIAN[] oBuscaAcuseDIAN);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://edixcfdisecure.oblelor.com/getCFDI2", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        WSRespuestaTimbrado getCFDI2(string usuario, string password, string xmlBase64);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://edixcfdisecure.oblelor.com/getCFDI2", ReplyAction="*")]
        System.Threading.Tasks.Task<WSRespuestaTimbrado> getCFDI2Async(string usuario, string password, string xmlBase64);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://edixcfdisecure.oblelor.com/reportePeriodicoEmisiones", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        reportePeriodicoEmisionesResponse reportePeriodicoEmisiones(reportePeriodicoEmisionesRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://edixcfdisecure.oblelor.com/reportePeriodicoEmisiones", ReplyAction="*")]
        System.Threading.Tasks.Task<reportePeriodicoEmisionesResponse> reportePeriodicoEmisionesAsync(reportePeriodicoEmisionesRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://edixcfdisecure.oblelor.com/getListaNegra", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        ResultadoListaNegra getListaNegra(string usuario, string password, string rfcs);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://edixcfdisecure.oblelor.com/getListaNegra", ReplyAction="*")]
        System.Threading.Tasks.Task<ResultadoListaNegra> getListaNegraAsync(string usuario, string password, string rfcs);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://edixcfdisecure.oblelor.com/getListaNegraDetalle", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        ResultadoListaNegraDetalle getListaNegraDetalle(string usuario, string password, string rfcs);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://edixcfdisecure.oblelor.com/getListaNegraDetalle", ReplyAction="*")]
        System.Threading.Tasks.Task<ResultadoListaNegraDetalle> getListaNegraDetalleAsync(string usuario, string password, string rfcs);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://edixcfdisecure.oblelor.com/ReporteTimbrado", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        ReporteTimbradoResult ReporteTimbrado(string cUsuario, string cPassword, string cRFCEmisor, string cRFCReceptor, string cRazonSocialReceptor, string cSerie, string cFolio, string fechainicial, string fechafinal);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://edixcfdisecure.oblelor.com/ReporteTimbrado", ReplyAction="*")]
        System.Threading.Tasks.Task<ReporteTimbradoResult> ReporteTimbradoAsync(string cUsuario, string cPassword, string cRFCEmisor, string cRFCReceptor, string cRazonSocialReceptor, string cSerie, string cFolio, string fechainicial, string fechafinal);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://edixcfdisecure.oblelor.com/getTimbrePDF", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        ResponseXMLPDF getTimbrePDF(string usuario, string password, string xmlSinFirma);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://edixcfdisecure.oblelor.com/getTimbrePDF", ReplyAction="*")]
        System.Threading.Tasks.Task<ResponseXMLPDF> getTimbrePDFAsync(string usuario, string password, string xmlSinFirma);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://edixcfdisecure.oblelor.com/ValidarFuncionamiento", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        ValidarFuncionamientoResponse ValidarFuncionamiento(ValidarFuncionamientoRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://edixcfdisecure.oblelor.com/ValidarFuncionamiento", ReplyAction="*")]
        System.Threading.Tasks.Task<ValidarFuncionamientoResponse> ValidarFuncionamientoAsync(ValidarFuncionamientoRequest request);
    }
}
