using System;
using System.ComponentModel;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Threading.Tasks;
using System.Xml;

namespace IxmeRel
{
    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    public class WSCFDBuilderPlusSoapClient : ClientBase<WSCFDBuilderPlusSoap>, WSCFDBuilderPlusSoap
    {
        public WSCFDBuilderPlusSoapClient(EndpointConfiguration endpointConfiguration)
            : base(GetBindingForEndpoint(endpointConfiguration), GetEndpointAddress(endpointConfiguration))
        {
            Endpoint.Name = endpointConfiguration.ToString();
        }

        public WSCFDBuilderPlusSoapClient(EndpointConfiguration endpointConfiguration, string remoteAddress)
            : base(GetBindingForEndpoint(endpointConfiguration), new EndpointAddress(remoteAddress))
        {
            Endpoint.Name = endpointConfiguration.ToString();
        }

        public WSCFDBuilderPlusSoapClient(EndpointConfiguration endpointConfiguration, EndpointAddress remoteAddress)
            : base(GetBindingForEndpoint(endpointConfiguration), remoteAddress)
        {
            Endpoint.Name = endpointConfiguration.ToString();
        }

        public WSCFDBuilderPlusSoapClient(Binding binding, EndpointAddress remoteAddress)
            : base(binding, remoteAddress)
        {
        }

        public Result RecuperarCFDIByMisc30(string usuario, string password, string id, string Misc30)
        {
            return Channel.RecuperarCFDIByMisc30(usuario, password, id, Misc30);
        }

        public Task<Result> RecuperarCFDIByMisc30Async(string usuario, string password, string id, string Misc30)
        {
            return Channel.RecuperarCFDIByMisc30Async(usuario, password, id, Misc30);
        }

        public string ValidacionFacturasCFDI(string usuario, string password, string xmlFirmado)
        {
            return Channel.ValidacionFacturasCFDI(usuario, password, xmlFirmado);
        }

        public Task<string> ValidacionFacturasCFDIAsync(string usuario, string password, string xmlFirmado)
        {
            return Channel.ValidacionFacturasCFDIAsync(usuario, password, xmlFirmado);
        }

        public string about()
        {
            return Channel.about();
        }

        public Task<string> aboutAsync()
        {
            return Channel.aboutAsync();
        }

        public string HelloWorld()
        {
            return Channel.HelloWorld();
        }

        public Task<string> HelloWorldAsync()
        {
            return Channel.HelloWorldAsync();
        }

        public string procesarTextoPlano(string usuario, string password, string id, string textoPlano)
        {
            return Channel.procesarTextoPlano(usuario, password, id, textoPlano);
        }

        public Task<string> procesarTextoPlanoAsync(string usuario, string password, string id, string textoPlano)
        {
            return Channel.procesarTextoPlanoAsync(usuario, password, id, textoPlano);
        }

        public string getCFDI_Email(string usuario, string password, string xmlFirmado, string email)
        {
            return Channel.getCFDI_Email(usuario, password, xmlFirmado, email);
        }

        public Task<string> getCFDI_EmailAsync(string usuario, string password, string xmlFirmado, string email)
        {
            return Channel.getCFDI_EmailAsync(usuario, password, xmlFirmado, email);
        }

        public string getCFDI(string usuario, string password, string xmlFirmado)
        {
            return Channel.getCFDI(usuario, password, xmlFirmado);
        }

        public Task<string> getCFDIAsync(string usuario, string password, string xmlFirmado)
        {
            return Channel.getCFDIAsync(usuario, password, xmlFirmado);
        }

        public string getCFDI_Sign(string usuario, string password, string xmlFirmado)
        {
            return Channel.getCFDI_Sign(usuario, password, xmlFirmado);
        }

        public Task<string> getCFDI_SignAsync(string usuario, string password, string xmlFirmado)
        {
            return Channel.getCFDI_SignAsync(usuario, password, xmlFirmado);
        }

        public string getTimbreCFDI(string usuario, string password, string xmlFirmado)
        {
            return Channel.getTimbreCFDI(usuario, password, xmlFirmado);
        }

        public Task<string> getTimbreCFDIAsync(string usuario, string password, string xmlFirmado)
        {
            return Channel.getTimbreCFDIAsync(usuario, password, xmlFirmado);
        }

        public string cancelarCFDI(string usuario, string password, string rfcEmisor, string uuid)
        {
            return Channel.cancelarCFDI(usuario, password, rfcEmisor, uuid);
        }

        public Task<string> cancelarCFDIAsync(string usuario, string password, string rfcEmisor, string uuid)
        {
            return Channel.cancelarCFDIAsync(usuario, password, rfcEmisor, uuid);
        }

        public string anularFacturaGuatemala(string usuario, string password, string nitEmisor, string textoPlano)
        {
            return Channel.anularFacturaGuatemala(usuario, password, nitEmisor, textoPlano);
        }

        public Task<string> anularFacturaGuatemalaAsync(string usuario, string password, string nitEmisor, string textoPlano)
        {
            return Channel.anularFacturaGuatemalaAsync(usuario, password, nitEmisor, textoPlano);
        }

        public string cancelarRetencion(string usuario, string password, string rfcEmisor, string uuid)
        {
            return Channel.cancelarRetencion(usuario, password, rfcEmisor, uuid);
        }

        public Task<string> cancelarRetencionAsync(string usuario, string password, string rfcEmisor, string uuid)
        {
            return Channel.cancelarRetencionAsync(usuario, password, rfcEmisor, uuid);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        SAT_ValidarListaBlancaResponse WSCFDBuilderPlusSoap.SAT_ValidarListaBlanca(SAT_ValidarListaBlancaRequest request)
        {
            return Channel.SAT_ValidarListaBlanca(request);
        }

        public long SAT_ValidarListaBlanca(string cRFC, string cNumeroCertificado, DateTime dFechaFAK, ref string cMensaje)
        {
            var request = new SAT_ValidarListaBlancaRequest
            {
                cRFC = cRFC,
                cNumeroCertificado = cNumeroCertificado,
                dFechaFAK = dFechaFAK,
                cMensaje = cMensaje
            };
            var response = ((WSCFDBuilderPlusSoap)this).SAT_ValidarListaBlanca(request);
            cMensaje = response.cMensaje;
            return response.SAT_ValidarListaBlancaResult;
        }

        public Task<SAT_ValidarListaBlancaResponse> SAT_ValidarListaBlancaAsync(SAT_ValidarListaBlancaRequest request)
        {
            return Channel.SAT_ValidarListaBlancaAsync(request);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        SAT_ValidarCertificadoPropiosMediosResponse WSCFDBuilderPlusSoap.SAT_ValidarCertificadoPropiosMedios(SAT_ValidarCertificadoPropiosMediosRequest request)
        {
            return Channel.SAT_ValidarCertificadoPropiosMedios(request);
        }

        public bool SAT_ValidarCertificadoPropiosMedios(string cRFC, string cNumeroCertificado, string cCertificadoBase64, ref EnValidacionCertificado nValidacionCertificado, ref string cMensaje)
        {
            var request = new SAT_ValidarCertificadoPropiosMediosRequest
            {
                cRFC = cRFC,
                cNumeroCertificado = cNumeroCertificado,
                cCertificadoBase64 = cCertificadoBase64,
                nValidacionCertificado = nValidacionCertificado,
                cMensaje = cMensaje
            };
            var response = ((WSCFDBuilderPlusSoap)this).SAT_ValidarCertificadoPropiosMedios(request);
            nValidacionCertificado = response.nValidacionCertificado;
            cMensaje = response.cMensaje;
            return response.SAT_ValidarCertificadoPropiosMediosResult;
        }

        public Task<SAT_ValidarCertificadoPropiosMediosResponse> SAT_ValidarCertificadoPropiosMediosAsync(SAT_ValidarCertificadoPropiosMediosRequest request)
        {
            return Channel.SAT_ValidarCertificadoPropiosMediosAsync(request);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        SAT_ValidarCertificadoPropiosMediosFechaDocResponse WSCFDBuilderPlusSoap.SAT_ValidarCertificadoPropiosMediosFechaDoc(SAT_ValidarCertificadoPropiosMediosFechaDocRequest request)
        {
            return Channel.SAT_ValidarCertificadoPropiosMediosFechaDoc(request);
        }

        public bool SAT_ValidarCertificadoPropiosMediosFechaDoc(string cRFC, string cNumeroCertificado, string cCertificadoBase64, ref EnValidacionCertificado nValidacionCertificado, ref string cMensaje, DateTime dFechaDocumento)
        {
            var request = new SAT_ValidarCertificadoPropiosMediosFechaDocRequest
            {
                cRFC = cRFC,
                cNumeroCertificado = cNumeroCertificado,
                cCertificadoBase64 = cCertificadoBase64,
                nValidacionCertificado = nValidacionCertificado,
                cMensaje = cMensaje,
                dFechaDocumento = dFechaDocumento
            };
            var response = ((WSCFDBuilderPlusSoap)this).SAT_ValidarCertificadoPropiosMediosFechaDoc(request);
            nValidacionCertificado = response.nValidacionCertificado;
            cMensaje = response.cMensaje;
            return response.SAT_ValidarCertificadoPropiosMediosFechaDocResult;
        }

        public Task<SAT_ValidarCertificadoPropiosMediosFechaDocResponse> SAT_ValidarCertificadoPropiosMediosFechaDocAsync(SAT_ValidarCertificadoPropiosMediosFechaDocRequest request)
        {
            return Channel.SAT_ValidarCertificadoPropiosMediosFechaDocAsync(request);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        SAT_ConsecutivoDentroRangoResponse WSCFDBuilderPlusSoap.SAT_ConsecutivoDentroRango(SAT_ConsecutivoDentroRangoRequest request)
        {
            return Channel.SAT_ConsecutivoDentroRango(request);
        }

        public bool SAT_ConsecutivoDentroRango(string cRFC, object oSerie, long nFolio, long nAnoAprob, string nNumAprob, ref string cMensaje)
        {
            var request = new SAT_ConsecutivoDentroRangoRequest
            {
                cRFC = cRFC,
                oSerie = oSerie,
                nFolio = nFolio,
                nAnoAprob = nAnoAprob,
                nNumAprob = nNumAprob,
                cMensaje = cMensaje
            };
            var response = ((WSCFDBuilderPlusSoap)this).SAT_ConsecutivoDentroRango(request);
            cMensaje = response.cMensaje;
            return response.SAT_ConsecutivoDentroRangoResult;
        }

        public Task<SAT_ConsecutivoDentroRangoResponse> SAT_ConsecutivoDentroRangoAsync(SAT_ConsecutivoDentroRangoRequest request)
        {
            return Channel.SAT_ConsecutivoDentroRangoAsync(request);
        }

        public string SATint_AgregarCertificadoParaFIEL(string cRFC, string cNumCert, string cFechaIni, string cFechaFin)
        {
            return Channel.SATint_AgregarCertificadoParaFIEL(cRFC, cNumCert, cFechaIni, cFechaFin);
        }

        public Task<string> SATint_AgregarCertificadoParaFIELAsync(string cRFC, string cNumCert, string cFechaIni, string cFechaFin)
        {
            return Channel.SATint_AgregarCertificadoParaFIELAsync(cRFC, cNumCert, cFechaIni, cFechaFin);
        }

        public string anularDocumentoElectronicoXML(string usuario, string password, string id, string datosDocumentoXML)
        {
            return Channel.anularDocumentoElectronicoXML(usuario, password, id, datosDocumentoXML);
        }

        public Task<string> anularDocumentoElectronicoXMLAsync(string usuario, string password, string id, string datosDocumentoXML)
        {
            return Channel.anularDocumentoElectronicoXMLAsync(usuario, password, id, datosDocumentoXML);
        }

        public string anularDocumentoElectronicoXML_SinNotaDeCredito(string usuario, string password, string id, string datosDocumentoXML)
        {
            return Channel.anularDocumentoElectronicoXML_SinNotaDeCredito(usuario, password, id, datosDocumentoXML);
        }

        public Task<string> anularDocumentoElectronicoXML_SinNotaDeCreditoAsync(string usuario, string password, string id, string datosDocumentoXML)
        {
            return Channel.anularDocumentoElectronicoXML_SinNotaDeCreditoAsync(usuario, password, id, datosDocumentoXML);
        }

        public string receiveCFD(string usuario, string password, string xmlFirmado)
        {
            return Channel.receiveCFD(usuario, password, xmlFirmado);
        }

        public Task<string> receiveCFDAsync(string usuario, string password, string xmlFirmado)
        {
            return Channel.receiveCFDAsync(usuario, password, xmlFirmado);
        }

        public string getCFDI_FromCFD(string usuario, string password, string xmlCFD)
        {
            return Channel.getCFDI_FromCFD(usuario, password, xmlCFD);
        }

        public Task<string> getCFDI_FromCFDAsync(string usuario, string password, string xmlCFD)
        {
            return Channel.getCFDI_FromCFDAsync(usuario, password, xmlCFD);
        }

        public string generaPDF(string usuario, string password, string rfcemisor, string uuid)
        {
            return Channel.generaPDF(usuario, password, rfcemisor, uuid);
        }

        public Task<string> generaPDFAsync(string usuario, string password, string rfcemisor, string uuid)
        {
            return Channel.generaPDFAsync(usuario, password, rfcemisor, uuid);
        }

        public string getCFDI_FromCFDToken(string usuario, string password, string xmlCFD)
        {
            return Channel.getCFDI_FromCFDToken(usuario, password, xmlCFD);
        }

        public Task<string> getCFDI_FromCFDTokenAsync(string usuario, string password, string xmlCFD)
        {
            return Channel.getCFDI_FromCFDTokenAsync(usuario, password, xmlCFD);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        SAT_ValidarComplementoNominaResponse WSCFDBuilderPlusSoap.SAT_ValidarComplementoNomina(SAT_ValidarComplementoNominaRequest request)
        {
            return Channel.SAT_ValidarComplementoNomina(request);
        }

        public bool SAT_ValidarComplementoNomina(XmlNode oXMLDocument, ref string cMensaje)
        {
            var request = new SAT_ValidarComplementoNominaRequest
            {
                oXMLDocument = oXMLDocument,
                cMensaje = cMensaje
            };
            var response = ((WSCFDBuilderPlusSoap)this).SAT_ValidarComplementoNomina(request);
            cMensaje = response.cMensaje;
            return response.SAT_ValidarComplementoNominaResult;
        }

        public Task<SAT_ValidarComplementoNominaResponse> SAT_ValidarComplementoNominaAsync(SAT_ValidarComplementoNominaRequest request)
        {
            return Channel.SAT_ValidarComplementoNominaAsync(request);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        existeConsecutivoInternoResponse WSCFDBuilderPlusSoap.existeConsecutivoInterno(existeConsecutivoInternoRequest request)
        {
            return Channel.existeConsecutivoInterno(request);
        }

        public bool existeConsecutivoInterno(string cConsecutivoInterno, ref string cErrorMensaje)
        {
            var request = new existeConsecutivoInternoRequest
            {
                cConsecutivoInterno = cConsecutivoInterno,
                cErrorMensaje = cErrorMensaje
            };
            var response = ((WSCFDBuilderPlusSoap)this).existeConsecutivoInterno(request);
            cErrorMensaje = response.cErrorMensaje;
            return response.existeConsecutivoInternoResult;
        }

        public Task<existeConsecutivoInternoResponse> existeConsecutivoInternoAsync(existeConsecutivoInternoRequest request)
        {
            return Channel.existeConsecutivoInternoAsync(request);
        }

        public string generaPDF_Recepcion(string usuario, string password, string rfcReceptor, string uuid)
        {
            return Channel.generaPDF_Recepcion(usuario, password, rfcReceptor, uuid);
        }

        public Task<string> generaPDF_RecepcionAsync(string usuario, string password, string rfcReceptor, string uuid)
        {
            return Channel.generaPDF_RecepcionAsync(usuario, password, rfcReceptor, uuid);
        }

        public string generaPDF_Envio(string usuario, string password, string rfcEmisor, string uuid)
        {
            return Channel.generaPDF_Envio(usuario, password, rfcEmisor, uuid);
        }

        public Task<string> generaPDF_EnvioAsync(string usuario, string password, string rfcEmisor, string uuid)
        {
            return Channel.generaPDF_EnvioAsync(usuario, password, rfcEmisor, uuid);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        SAT_ValidarComplementoNotariosPublicosResponse WSCFDBuilderPlusSoap.SAT_ValidarComplementoNotariosPublicos(SAT_ValidarComplementoNotariosPublicosRequest request)
        {
            return Channel.SAT_ValidarComplementoNotariosPublicos(request);
        }

        public bool SAT_ValidarComplementoNotariosPublicos(XmlNode oXMLDocument, ref string cMensaje)
        {
            var request = new SAT_ValidarComplementoNotariosPublicosRequest
            {
                oXMLDocument = oXMLDocument,
                cMensaje = cMensaje
            };
            var response = ((WSCFDBuilderPlusSoap)this).SAT_ValidarComplementoNotariosPublicos(request);
            cMensaje = response.cMensaje;
            return response.SAT_ValidarComplementoNotariosPublicosResult;
        }

        public Task<SAT_ValidarComplementoNotariosPublicosResponse> SAT_ValidarComplementoNotariosPublicosAsync(SAT_ValidarComplementoNotariosPublicosRequest request)
        {
            return Channel.SAT_ValidarComplementoNotariosPublicosAsync(request);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        SAT_ValidarTimbreResponse WSCFDBuilderPlusSoap.SAT_ValidarTimbre(SAT_ValidarTimbreRequest request)
        {
            return Channel.SAT_ValidarTimbre(request);
        }

        public bool SAT_ValidarTimbre(string cCadenaOriginalTimbre, string cNumeroCertificadoPAC, string cSelloTimbre, ref string cMensaje)
        {
            var request = new SAT_ValidarTimbreRequest
            {
                cCadenaOriginalTimbre = cCadenaOriginalTimbre,
                cNumeroCertificadoPAC = cNumeroCertificadoPAC,
                cSelloTimbre = cSelloTimbre,
                cMensaje = cMensaje
            };
            var response = ((WSCFDBuilderPlusSoap)this).SAT_ValidarTimbre(request);
            cMensaje = response.cMensaje;
            return response.SAT_ValidarTimbreResult;
        }

        public Task<SAT_ValidarTimbreResponse> SAT_ValidarTimbreAsync(SAT_ValidarTimbreRequest request)
        {
            return Channel.SAT_ValidarTimbreAsync(request);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        SAT_ExisteTimbreSATResponse WSCFDBuilderPlusSoap.SAT_ExisteTimbreSAT(SAT_ExisteTimbreSATRequest request)
        {
            return Channel.SAT_ExisteTimbreSAT(request);
        }

        public bool SAT_ExisteTimbreSAT(string cRFCEmisor, string cRFCReceptor, decimal nMontoTotal, string cUUID, ref string cMensaje)
        {
            var request = new SAT_ExisteTimbreSATRequest
            {
                cRFCEmisor = cRFCEmisor,
                cRFCReceptor = cRFCReceptor,
                nMontoTotal = nMontoTotal,
                cUUID = cUUID,
                cMensaje = cMensaje
            };
            var response = ((WSCFDBuilderPlusSoap)this).SAT_ExisteTimbreSAT(request);
            cMensaje = response.cMensaje;
            return response.SAT_ExisteTimbreSATResult;
        }

        public Task<SAT_ExisteTimbreSATResponse> SAT_ExisteTimbreSATAsync(SAT_ExisteTimbreSATRequest request)
        {
            return Channel.SAT_ExisteTimbreSATAsync(request);
        }

        public XmlNode procesarTextoPlanoToXML(string usuario, string password, string id, string textoPlano)
        {
            return Channel.procesarTextoPlanoToXML(usuario, password, id, textoPlano);
        }

        public Task<XmlNode> procesarTextoPlanoToXMLAsync(string usuario, string password, string id, string textoPlano)
        {
            return Channel.procesarTextoPlanoToXMLAsync(usuario, password, id, textoPlano);
        }

        public string getTimbreCFDIaddendacomercial(string usuario, string password, string xmlFirmado)
        {
            return Channel.getTimbreCFDIaddendacomercial(usuario, password, xmlFirmado);
        }

        public Task<string> getTimbreCFDIaddendacomercialAsync(string usuario, string password, string xmlFirmado)
        {
            return Channel.getTimbreCFDIaddendacomercialAsync(usuario, password, xmlFirmado);
        }

        public clsRespuestaConsultaAcuses_DIAN[] acuseDIAN_Envio(clsListaConsultaAcuses_DIAN[] oBuscaAcuseDIAN)
        {
            return Channel.acuseDIAN_Envio(oBuscaAcuseDIAN);
        }

        public Task<clsRespuestaConsultaAcuses_DIAN[]> acuseDIAN_EnvioAsync(clsListaConsultaAcuses_DIAN[] oBuscaAcuseDIAN)
        {
            return Channel.acuseDIAN_EnvioAsync(oBuscaAcuseDIAN);
        }

        public clsRespuestaConsultaAcuses_DIAN[] acuseDIAN_Verificacion(clsListaConsultaAcuses_DIAN[] oBuscaAcuseDIAN)
        {
            return Channel.acuseDIAN_Verificacion(oBuscaAcuseDIAN);
        }

        public Task<clsRespuestaConsultaAcuses_DIAN[]> acuseDIAN_VerificacionAsync(clsListaConsultaAcuses_DIAN[] oBuscaAcuseDIAN)
        {
            return Channel.acuseDIAN_VerificacionAsync(oBuscaAcuseDIAN);
        }

        public WSRespuestaTimbrado getCFDI2(string usuario, string password, string xmlBase64)
        {
            return Channel.getCFDI2(usuario, password, xmlBase64);
        }

        public Task<WSRespuestaTimbrado> getCFDI2Async(string usuario, string password, string xmlBase64)
        {
            return Channel.getCFDI2Async(usuario, password, xmlBase64);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        reportePeriodicoEmisionesResponse WSCFDBuilderPlusSoap.reportePeriodicoEmisiones(reportePeriodicoEmisionesRequest request)
        {
            return Channel.reportePeriodicoEmisiones(request);
        }

        public Emision[] reportePeriodicoEmisiones(string usuario, string password, string rfcemisor, string fechainicial, string fechafinal, string rfcreceptor, string serie, string folioinicial, string foliofinal, ref string cRetVal, ref string cContenidoCSV)
        {
            var request = new reportePeriodicoEmisionesRequest
            {
                usuario = usuario,
                password = password,
                rfcemisor = rfcemisor,
                fechainicial = fechainicial,
                fechafinal = fechafinal,
                rfcreceptor = rfcreceptor,
                serie = serie,
                folioinicial = folioinicial,
                foliofinal = foliofinal,
                cRetVal = cRetVal,
                cContenidoCSV = cContenidoCSV
            };
            var response = ((WSCFDBuilderPlusSoap)this).reportePeriodicoEmisiones(request);
            cRetVal = response.cRetVal;
            cContenidoCSV = response.cContenidoCSV;
            return response.reportePeriodicoEmisionesResult;
        }

        public Task<reportePeriodicoEmisionesResponse> reportePeriodicoEmisionesAsync(reportePeriodicoEmisionesRequest request)
        {
            return Channel.reportePeriodicoEmisionesAsync(request);
        }

        public ResultadoListaNegra getListaNegra(string usuario, string password, string rfcs)
        {
            return Channel.getListaNegra(usuario, password, rfcs);
        }

        public Task<ResultadoListaNegra> getListaNegraAsync(string usuario, string password, string rfcs)
        {
            return Channel.getListaNegraAsync(usuario, password, rfcs);
        }

        public ResultadoListaNegraDetalle getListaNegraDetalle(string usuario, string password, string rfcs)
        {
            return Channel.getListaNegraDetalle(usuario, password, rfcs);
        }

        public Task<ResultadoListaNegraDetalle> getListaNegraDetalleAsync(string usuario, string password, string rfcs)
        {
            return Channel.getListaNegraDetalleAsync(usuario, password, rfcs);
        }

        public ReporteTimbradoResult ReporteTimbrado(string cUsuario, string cPassword, string cRFCEmisor, string cRFCReceptor, string cRazonSocialReceptor, string cSerie, string cFolio, string fechainicial, string fechafinal)
        {
            return Channel.ReporteTimbrado(cUsuario, cPassword, cRFCEmisor, cRFCReceptor, cRazonSocialReceptor, cSerie, cFolio, fechainicial, fechafinal);
        }

        public Task<ReporteTimbradoResult> ReporteTimbradoAsync(string cUsuario, string cPassword, string cRFCEmisor, string cRFCReceptor, string cRazonSocialReceptor, string cSerie, string cFolio, string fechainicial, string fechafinal)
        {
            return Channel.ReporteTimbradoAsync(cUsuario, cPassword, cRFCEmisor, cRFCReceptor, cRazonSocialReceptor, cSerie, cFolio, fechainicial, fechafinal);
        }

        public ResponseXMLPDF getTimbrePDF(string usuario, string password, string xmlSinFirma)
        {
            return Channel.getTimbrePDF(usuario, password, xmlSinFirma);
        }

        public Task<ResponseXMLPDF> getTimbrePDFAsync(string usuario, string password, string xmlSinFirma)
        {
            return Channel.getTimbrePDFAsync(usuario, password, xmlSinFirma);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        ValidarFuncionamientoResponse WSCFDBuilderPlusSoap.ValidarFuncionamiento(ValidarFuncionamientoRequest request)
        {
            return Channel.ValidarFuncionamiento(request);
        }

        public bool ValidarFuncionamiento(ref string cMensaje)
        {
            var request = new ValidarFuncionamientoRequest
            {
                cMensaje = cMensaje
            };
            var response = ((WSCFDBuilderPlusSoap)this).ValidarFuncionamiento(request);
            cMensaje = response.cMensaje;
            return response.ValidarFuncionamientoResult;
        }

        public Task<ValidarFuncionamientoResponse> ValidarFuncionamientoAsync(ValidarFuncionamientoRequest request)
        {
            return Channel.ValidarFuncionamientoAsync(request);
        }

        public virtual Task OpenAsync()
        {
            var communicationObject = (ICommunicationObject)this;
            return Task.Factory.FromAsync(communicationObject.BeginOpen(null, null), communicationObject.EndOpen);
        }

        public virtual Task CloseAsync()
        {
            var communicationObject = (ICommunicationObject)this;
            return Task.Factory.FromAsync(communicationObject.BeginClose(null, null), communicationObject.EndClose);
        }

        private static Binding GetBindingForEndpoint(EndpointConfiguration endpointConfiguration)
        {
            if (endpointConfiguration == EndpointConfiguration.WSCFDBuilderPlusSoap)
            {
                var binding = new BasicHttpBinding
                {
                    MaxBufferSize = int.MaxValue,
                    ReaderQuotas = XmlDictionaryReaderQuotas.Max,
                    MaxReceivedMessageSize = int.MaxValue,
                    AllowCookies = true
                };
                binding.Security.Mode = BasicHttpSecurityMode.Transport;
                return binding;
            }

            if (endpointConfiguration == EndpointConfiguration.WSCFDBuilderPlusSoap12)
            {
                var binding = new CustomBinding();
                var textBindingElement = new TextMessageEncodingBindingElement
                {
                    MessageVersion = MessageVersion.CreateVersion(EnvelopeVersion.Soap12, AddressingVersion.None)
                };
                binding.Elements.Add(textBindingElement);
                var httpsBindingElement = new HttpsTransportBindingElement
                {
                    AllowCookies = true,
                    MaxBufferSize = int.MaxValue,
                    MaxReceivedMessageSize = int.MaxValue
                };
                binding.Elements.Add(httpsBindingElement);
                return binding;
            }

            throw new InvalidOperationException(string.Format("No se pudo encontrar un punto de conexión con el nombre \"{0}\".", endpointConfiguration));
        }

        private static EndpointAddress GetEndpointAddress(EndpointConfiguration endpointConfiguration)
        {
            if (endpointConfiguration == EndpointConfiguration.WSCFDBuilderPlusSoap)
            {
                return new EndpointAddress("https://pac-service.example/wscfdibuilderpluscolombia/WSCFDBuilderPlus.asmx");
            }

            if (endpointConfiguration == EndpointConfiguration.WSCFDBuilderPlusSoap12)
            {
                return new EndpointAddress("https://pac-service.example/wscfdibuilderpluscolombia/WSCFDBuilderPlus.asmx");
            }

            throw new InvalidOperationException(string.Format("No se pudo encontrar un punto de conexión con el nombre \"{0}\".", endpointConfiguration));
        }

        public enum EndpointConfiguration
        {
            WSCFDBuilderPlusSoap = 0,
            WSCFDBuilderPlusSoap12 = 1,
        }
    }
}
