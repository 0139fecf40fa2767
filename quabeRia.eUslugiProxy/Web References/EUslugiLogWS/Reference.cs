//------------------------------------------------------------------------------
// Klient usługi sieciowej EUslugiLog (SOAP 1.1, document/literal).
//------------------------------------------------------------------------------

namespace quabeRia.eUslugiProxy.EUslugiLogWS {
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [WebServiceBinding(Name="EUslugiLogSoap", Namespace="http://tempuri.org/")]
    public partial class EUslugiLog : SoapHttpClientProtocol {
        
        public EUslugiLog() {
            this.Url = global::quabeRia.eUslugiProxy.Properties.Settings.Default.quabeRia_eUslugiProxy_EUslugiLogWS_EUslugiLog;
        }
        
        [SoapDocumentMethod("http://tempuri.org/EPodatnikLog", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public string EPodatnikLog(string uzytkownik, string podatnik, string formularz, string nip, string data, string podpis, int liczbaDeklaracji) {
            object[] results = this.Invoke("EPodatnikLog", new object[] {
                        uzytkownik,
                        podatnik,
                        formularz,
                        nip,
                        data,
                        podpis,
                        liczbaDeklaracji});
            return ((string)(results[0]));
        }
        
        [SoapDocumentMethod("http://tempuri.org/ZarejestrujProgram", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public string ZarejestrujProgram(string kluczProduktu) {
            object[] results = this.Invoke("ZarejestrujProgram", new object[] {
                        kluczProduktu});
            return ((string)(results[0]));
        }
        
        [SoapDocumentMethod("http://tempuri.org/ZarejestrujProgram2", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public string ZarejestrujProgram2(string kluczProduktu, string idProgramu, string idSprzetu, string nazwaKomputera) {
            object[] results = this.Invoke("ZarejestrujProgram2", new object[] {
                        kluczProduktu,
                        idProgramu,
                        idSprzetu,
                        nazwaKomputera});
            return ((string)(results[0]));
        }
        
        [SoapDocumentMethod("http://tempuri.org/AktualizujLicencje", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public string AktualizujLicencje(string licencja) {
            object[] results = this.Invoke("AktualizujLicencje", new object[] {
                        licencja});
            return ((string)(results[0]));
        }
        
        [SoapDocumentMethod("http://tempuri.org/DajNajnowszaWersje", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public InformacjaOWersji DajNajnowszaWersje(string programName) {
            object[] results = this.Invoke("DajNajnowszaWersje", new object[] {
                        programName});
            return ((InformacjaOWersji)(results[0]));
        }
        
        [SoapDocumentMethod("http://tempuri.org/DajNajnowszeFormularze", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public InformacjaOWersji DajNajnowszeFormularze() {
            object[] results = this.Invoke("DajNajnowszeFormularze", new object[0]);
            return ((InformacjaOWersji)(results[0]));
        }
    }
    
    /// <summary>
    /// A published version and the address it is downloaded from.
    /// </summary>
    [System.Serializable()]
    [DesignerCategory("code")]
    [XmlType(Namespace="http://tempuri.org/")]
    public partial class InformacjaOWersji {
        
        public string Wersja { get; set; }
        
        public string AdresUrl { get; set; }
    }
}
