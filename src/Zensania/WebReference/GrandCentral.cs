/*
 * Message types for an XML web service, each a request deriving from XmlRequest or a response
 * deriving from XmlResponse or XmlStopResponse. XmlSerializer maps their public fields to XML
 * elements in one shared schema namespace. Several requests add no fields and send only what the
 * base request carries. Array fields marked with XmlElement serialize as repeated sibling elements
 * with no wrapper element, and they deserialize back the same way.
 */
namespace Zensania.WebReference {
    using System.Diagnostics;
    using System.Xml.Serialization;
    
    /// <summary>
    /// Sends a batch of building scans; every element of scans is written as its own scans element,
    /// so an empty or null array sends none.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://wwwapps.carrier.example/tpd/tpd.xsd")]
    public class BuildingScanRequest : XmlRequest {
        
        /// <summary>
        /// Declared as schema type token, so the value is meant to hold no leading, trailing or
        /// repeated internal whitespace.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(DataType="token")]
        public string slicOverride;
        
        [System.Xml.Serialization.XmlElementAttribute("scans")]
        public XmlBuildingScan[] scans;
    }

    /// <summary>
    /// Reply to a building scan batch, made of three counts: scans received, accepted and rejected.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://wwwapps.carrier.example/tpd/tpd.xsd")]
    public class BuildingScanResponse : XmlResponse {
        
        public int scansReceived;
        
        public int scansAccepted;
        
        public int scansRejected;
    }

    /// <summary>
    /// Carries no fields of its own; the reply fills PlannedStopsByLoopResponse.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://wwwapps.carrier.example/tpd/tpd.xsd")]
    public class PlannedStopsByLoopRequest : XmlRequest {
    }

    /// <summary>
    /// Returns the planned delivery stops and pickup stops as two separate repeated element lists,
    /// either of which may be absent.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://wwwapps.carrier.example/tpd/tpd.xsd")]
    public class PlannedStopsByLoopResponse : XmlResponse {
        
        [System.Xml.Serialization.XmlElementAttribute("deliveries")]
        public XmlPlannedDeliveryStop[] deliveries;
        
        [System.Xml.Serialization.XmlElementAttribute("pickups")]
        public XmlPlannedPickupStop[] pickups;
    }

    /// <summary>
    /// Asks the service for its clock; the reply is TimeSyncResponse.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://wwwapps.carrier.example/tpd/tpd.xsd")]
    public class TimeSyncRequest : XmlRequest {
    }

    /// <summary>
    /// Gives the service time both as UTC and as local time, along with a zone name typed as token;
    /// the DateTime fields serialize as xs:dateTime.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://wwwapps.carrier.example/tpd/tpd.xsd")]
    public class TimeSyncResponse : XmlResponse {
        
        public System.DateTime utcTime;
        
        public System.DateTime localTime;
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="token")]
        public string timeZoneName;
    }

    /// <summary>
    /// Sends one planned delivery stop; the reply adds nothing beyond XmlStopResponse.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://wwwapps.carrier.example/tpd/tpd.xsd")]
    public class PlannedDeliveryRequest : XmlRequest {
        
        public XmlPlannedDeliveryStop stop;
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://wwwapps.carrier.example/tpd/tpd.xsd")]
    public class PlannedDeliveryResponse : XmlStopResponse {
    }

    /// <summary>
    /// Sends one final pickup stop, of type XmlFinalPickupStop.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://wwwapps.carrier.example/tpd/tpd.xsd")]
    public class FinalPickupRequest : XmlRequest {
        
        public XmlFinalPickupStop stop;
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://wwwapps.carrier.example/tpd/tpd.xsd")]
    public class FinalPickupResponse : XmlStopResponse {
    }

    /// <summary>
    /// Sends one stop whose type is XmlFinalDeliveryStop; the reply is InterimDeliveryResponse.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://wwwapps.carrier.example/tpd/tpd.xsd")]
    public class InterimDeliveryRequest : XmlRequest {
        
        public XmlFinalDeliveryStop stop;
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://wwwapps.carrier.example/tpd/tpd.xsd")]
    public class InterimDeliveryResponse : XmlStopResponse {
    }

    /// <summary>
    /// Carries no fields; the reply lists customers as XmlAddress entries.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://wwwapps.carrier.example/tpd/tpd.xsd")]
    public class CustomersByLoopRequest : XmlRequest {
    }

    /// <summary>
    /// Each customer arrives as a repeated customers element that deserializes into one XmlAddress.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://wwwapps.carrier.example/tpd/tpd.xsd")]
    public class CustomersByLoopResponse : XmlResponse {
        
        [System.Xml.Serialization.XmlElementAttribute("customers")]
        public XmlAddress[] customers;
    }
}
