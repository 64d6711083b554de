/*
 * SOAP client for the dispatch service, with the service URL taken from MyAppSettings when the
 * proxy is built. Each public call wraps one request object and passes it to
 * SoapHttpClientProtocol.Invoke under the method's own name. The single result is then cast to the
 * matching response type. The calls do not raise a GPRS link themselves, so a caller that needs
 * one calls RaiseGPRSConnection first; a failure there or in Invoke reaches the caller as an
 * exception.
 */
namespace Zensania {
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    using OpenNETCF.Net;
    using Zensania.WebReference;
    
    /// <summary>
    /// Proxy for the dispatch service. Every call is document/literal with the request type as the
    /// body's element and the response type as the answer's element.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="GrandCentralSoap", Namespace="http://wwwapps.carrier.example/tpd/tpd.xsd")]
    public class myService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <summary>
        /// One connection manager per proxy, whose Status is checked so that a live link is not
        /// connected again.
        /// </summary>
        private ConnectionManager connMgr = new ConnectionManager();
        
        public myService() {
            // Read once at construction, so a later change to the URL setting reaches only proxies
            // made after it.
            this.Url = MyAppSettings.Default.URL;
        }
        
        /// <summary>
        /// With GPRS enabled, connects to the destination named by the Connection setting unless
        /// already connected. A failed connect throws to the caller.
        /// </summary>
        public void RaiseGPRSConnection() {
            // Returns at once when GPRS is off or a connection is already up, without listing
            // destinations.
            if (!MyAppSettings.Default.GPRSEnabled || connMgr.Status == ConnectionStatus.Connected) {
                return;
            }
            // Only the first destination whose Description equals the Connection setting exactly
            // is used. When none matches, the method returns without connecting and without an
            // error.
            foreach (DestinationInfo dest in connMgr.EnumDestinations()) {
                if (dest.Description == MyAppSettings.Default.Connection) {
                    // Synchronous mode makes the call wait until the connection is made or fails
                    // before the loop breaks.
                    connMgr.Connect(dest.Guid, false, ConnectionMode.Synchronous);
                    break;
                }
            }
        }
        
        /// <summary>
        /// The SOAP action is the namespace plus "/TimeSync". Bare style makes the request object
        /// itself the body element, named after the parameter, so renaming the parameter changes
        /// what is sent. The return attribute fixes the expected answer element.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://wwwapps.carrier.example/tpd/tpd.xsd/TimeSync", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElementAttribute("TimeSyncResponse", Namespace="http://wwwapps.carrier.example/tpd/tpd.xsd")]
        public TimeSyncResponse TimeSync([System.Xml.Serialization.XmlElementAttribute(Namespace="http://wwwapps.carrier.example/tpd/tpd.xsd")] TimeSyncRequest TimeSyncRequest) {
            // Invoke finds this method's attributes by the name passed in, so the string must stay
            // equal to the method name.
            object[] results = this.Invoke("TimeSync", new object[] {TimeSyncRequest});
            // results[0] is the return value. A SOAP fault is raised by Invoke as an exception, so
            // this cast is reached only on a normal answer.
            return ((TimeSyncResponse)(results[0]));
        }
        
        /// <summary>
        /// Sent as a BuildingScanRequest element in the service namespace; the same naming rule as
        /// TimeSync applies.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://wwwapps.carrier.example/tpd/tpd.xsd/BuildingScan", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElementAttribute("BuildingScanResponse", Namespace="http://wwwapps.carrier.example/tpd/tpd.xsd")]
        public BuildingScanResponse BuildingScan([System.Xml.Serialization.XmlElementAttribute(Namespace="http://wwwapps.carrier.example/tpd/tpd.xsd")] BuildingScanRequest BuildingScanRequest) {
            // "BuildingScan" must match the method name for Invoke to find these attributes.
            object[] results = this.Invoke("BuildingScan", new object[] {BuildingScanRequest});
            return ((BuildingScanResponse)(results[0]));
        }
        
        /// <summary>
        /// Sends a FinalPickupRequest element and expects FinalPickupResponse back.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://wwwapps.carrier.example/tpd/tpd.xsd/FinalPickup", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElementAttribute("FinalPickupResponse", Namespace="http://wwwapps.carrier.example/tpd/tpd.xsd")]
        public FinalPickupResponse FinalPickup([System.Xml.Serialization.XmlElementAttribute(Namespace="http://wwwapps.carrier.example/tpd/tpd.xsd")] FinalPickupRequest FinalPickupRequest) {
            // The name passed must equal this method's name.
            object[] results = this.Invoke("FinalPickup", new object[] {FinalPickupRequest});
            return ((FinalPickupResponse)(results[0]));
        }
        
        /// <summary>
        /// Sends a PlannedPickupRequest element and expects PlannedPickupResponse back.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://wwwapps.carrier.example/tpd/tpd.xsd/PlannedPickup", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElementAttribute("PlannedPickupResponse", Namespace="http://wwwapps.carrier.example/tpd/tpd.xsd")]
        public PlannedPickupResponse PlannedPickup([System.Xml.Serialization.XmlElementAttribute(Namespace="http://wwwapps.carrier.example/tpd/tpd.xsd")] PlannedPickupRequest PlannedPickupRequest) {
            // Like every call here, this blocks until the answer arrives or Invoke throws.
            object[] results = this.Invoke("PlannedPickup", new object[] {PlannedPickupRequest});
            return ((PlannedPickupResponse)(results[0]));
        }
        
        /// <summary>
        /// Sends a FinalDeliveryRequest element and expects FinalDeliveryResponse back.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://wwwapps.carrier.example/tpd/tpd.xsd/FinalDelivery", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElementAttribute("FinalDeliveryResponse", Namespace="http://wwwapps.carrier.example/tpd/tpd.xsd")]
        public FinalDeliveryResponse FinalDelivery([System.Xml.Serialization.XmlElementAttribute(Namespace="http://wwwapps.carrier.example/tpd/tpd.xsd")] FinalDeliveryRequest FinalDeliveryRequest) {
            // The name passed must equal this method's name.
            object[] results = this.Invoke("FinalDelivery", new object[] {FinalDeliveryRequest});
            return ((FinalDeliveryResponse)(results[0]));
        }
        
        /// <summary>
        /// Sends a PlannedDeliveryRequest element and expects PlannedDeliveryResponse back.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://wwwapps.carrier.example/tpd/tpd.xsd/PlannedDelivery", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElementAttribute("PlannedDeliveryResponse", Namespace="http://wwwapps.carrier.example/tpd/tpd.xsd")]
        public PlannedDeliveryResponse PlannedDelivery([System.Xml.Serialization.XmlElementAttribute(Namespace="http://wwwapps.carrier.example/tpd/tpd.xsd")] PlannedDeliveryRequest PlannedDeliveryRequest) {
            // The name passed must equal this method's name.
            object[] results = this.Invoke("PlannedDelivery", new object[] {PlannedDeliveryRequest});
            return ((PlannedDeliveryResponse)(results[0]));
        }
        
        /// <summary>
        /// Sends a CustomersByLoopRequest element and expects CustomersByLoopResponse back.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://wwwapps.carrier.example/tpd/tpd.xsd/CustomersByLoop", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElementAttribute("CustomersByLoopResponse", Namespace="http://wwwapps.carrier.example/tpd/tpd.xsd")]
        public CustomersByLoopResponse CustomersByLoop([System.Xml.Serialization.XmlElementAttribute(Namespace="http://wwwapps.carrier.example/tpd/tpd.xsd")] CustomersByLoopRequest CustomersByLoopRequest) {
            // The name passed must equal this method's name.
            object[] results = this.Invoke("CustomersByLoop", new object[] {CustomersByLoopRequest});
            return ((CustomersByLoopResponse)(results[0]));
        }
        
        /// <summary>
        /// Sends a PlannedStopsByLoopRequest element and expects PlannedStopsByLoopResponse back.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://wwwapps.carrier.example/tpd/tpd.xsd/PlannedStopsByLoop", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElementAttribute("PlannedStopsByLoopResponse", Namespace="http://wwwapps.carrier.example/tpd/tpd.xsd")]
        public PlannedStopsByLoopResponse PlannedStopsByLoop([System.Xml.Serialization.XmlElementAttribute(Namespace="http://wwwapps.carrier.example/tpd/tpd.xsd")] PlannedStopsByLoopRequest PlannedStopsByLoopRequest) {
            // The name passed must equal this method's name.
            object[] results = this.Invoke("PlannedStopsByLoop", new object[] {PlannedStopsByLoopRequest});
            return ((PlannedStopsByLoopResponse)(results[0]));
        }
    }
}
