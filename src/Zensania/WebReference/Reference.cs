/*
 * Holds XmlSerializer data classes for the request and response messages of a web service bound to
 * a fixed XML namespace. XmlRequest carries the caller's identifying fields, and each concrete
 * request adds one stop of a matching XmlStop subclass. XmlStop lists its four subclasses in
 * XmlInclude attributes, so the serializer can write and read them through a base-typed reference
 * using xsi:type. Responses build up from XmlResponse's success and message fields, through
 * XmlStopResponse's package counts, to per-message types that add nothing. Value-type fields are
 * always emitted, while null references are omitted, and stopId and futureDate are written only
 * when their Specified flag is true.
 */
namespace Zensania.WebReference {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System;
    using System.Web.Services.Protocols;
    using System.ComponentModel;
    using System.Web.Services;
    
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://wwwapps.ups.com/tpd/tpd.xsd")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class XmlRequest {
        
        /// <summary>
        /// DataType token maps this string to the schema type xs:token, and every other token-typed
        /// field here follows the same rule.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(DataType="token")]
        public string location;
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="token")]
        public string loop;
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="token")]
        public string deviceName;
        
        /// <summary>
        /// version is a non-nullable long, so it is always serialized, as 0 when never set.
        /// </summary>
        public long version;
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="token")]
        public string language;
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="token")]
        public string country;
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="token")]
        public string key;
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://wwwapps.ups.com/tpd/tpd.xsd")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class PlannedPickupRequest : XmlRequest {
        
        /// <summary>
        /// The only member PlannedPickupRequest adds to the common request header. AnonymousType
        /// marks it as a type defined inline in its schema element.
        /// </summary>
        public XmlPlannedPickupStop stop;
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://wwwapps.ups.com/tpd/tpd.xsd")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(XmlFinalDeliveryStop))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(XmlFinalPickupStop))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(XmlPlannedPickupStop))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(XmlPlannedDeliveryStop))]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class XmlStop {
        
        /// <summary>
        /// XmlSerializer pairs stopId with stopIdSpecified. The element is written only when the
        /// flag is true, and the flag is set to true when the element is read.
        /// </summary>
        public long stopId;
        
        /// <summary>
        /// XmlIgnore keeps the flag itself out of the XML.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool stopIdSpecified;
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="token")]
        public string slicOverride;
        
        /// <summary>
        /// DataType date writes only the calendar date, as yyyy-MM-dd, so any time of day on
        /// planDate is lost.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(DataType="date")]
        public System.DateTime planDate;
        
        /// <summary>
        /// planSequence has no Specified flag, so it is always written, as 0 by default.
        /// </summary>
        public int planSequence;
        
        /// <summary>
        /// Enum values serialize by member name, for example RESIDENTIAL. An unset density is
        /// written as UNKNOWN, the first member.
        /// </summary>
        public XmlDensity density;
        
        /// <summary>
        /// A null address is left out of the XML rather than written empty.
        /// </summary>
        public XmlAddress address;
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="token")]
        public string userRefOne;
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="token")]
        public string userRefTwo;
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="token")]
        public string userRefThree;
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://wwwapps.ups.com/tpd/tpd.xsd")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class XmlPlannedPickupStop : XmlStop {
        
        /// <summary>
        /// XmlElement on an array writes one repeated packages element per item directly inside the
        /// stop, with no wrapper, so two packages give two sibling packages elements.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("packages")]
        public XmlPackage[] packages;
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://wwwapps.ups.com/tpd/tpd.xsd")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(XmlFinalPackage))]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class XmlPackage {
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="token")]
        public string trackingNumber;
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="token")]
        public string trackNumType;
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="token")]
        public string shipperAccount;
        
        /// <summary>
        /// Both monetary values are optional nested elements, and each pairs an amount with its
        /// currency.
        /// </summary>
        public XmlMonetaryValue declaredValue;
        
        public XmlMonetaryValue paymentDue;
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://wwwapps.ups.com/tpd/tpd.xsd")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class XmlMonetaryValue {
        
        /// <summary>
        /// amount is written in invariant form, for example 12.50, whatever the device culture.
        /// </summary>
        public decimal amount;
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="token")]
        public string currency;
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://wwwapps.ups.com/tpd/tpd.xsd")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class XmlBuildingScan {
        
        /// <summary>
        /// normalizedString maps to xs:normalizedString, which is looser than token and keeps
        /// internal space runs.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(DataType="normalizedString")]
        public string scanCode;
        
        /// <summary>
        /// scanTime has no DataType, so it is written as a full xs:dateTime with its time of day,
        /// unlike futureDate.
        /// </summary>
        public System.DateTime scanTime;
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="date")]
        public System.DateTime futureDate;
        
        /// <summary>
        /// futureDate is written only when this flag is true, and reading the element sets the
        /// flag.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool futureDateSpecified;
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="token")]
        public string trackingNumber;
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="token")]
        public string trackNumType;
        
        /// <summary>
        /// oldAddress and newAddress share the XmlAddress shape, and either one is omitted when
        /// null.
        /// </summary>
        public XmlAddress oldAddress;
        
        public XmlAddress newAddress;
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="token")]
        public string remarks;
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="token")]
        public string userRefOne;
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="token")]
        public string userRefTwo;
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="token")]
        public string userRefThree;
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="token")]
        public string dlLoop;
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="token")]
        public string dlCar;
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://wwwapps.ups.com/tpd/tpd.xsd")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class XmlAddress {
        
        /// <summary>
        /// Every address part is an optional token string, and null parts produce no element.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(DataType="token")]
        public string customerName;
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="token")]
        public string streetNumber;
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="token")]
        public string streetNamePrefix;
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="token")]
        public string streetName;
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="token")]
        public string streetType;
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="token")]
        public string streetNameSuffix;
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="token")]
        public string floorNumber;
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="token")]
        public string suiteNumber;
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="token")]
        public string state;
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="token")]
        public string municipality;
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="token")]
        public string barrio;
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="token")]
        public string postalCode;
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="token")]
        public string country;
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://wwwapps.ups.com/tpd/tpd.xsd")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(XmlStopResponse))]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class XmlResponse {
        
        /// <summary>
        /// success is always written and defaults to false. msgName and msgText are optional
        /// strings alongside it.
        /// </summary>
        public bool success;
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="token")]
        public string msgName;
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="token")]
        public string msgText;
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="token")]
        public string txId;
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://wwwapps.ups.com/tpd/tpd.xsd")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class XmlStopResponse : XmlResponse {
        
        /// <summary>
        /// Unlike XmlStop.stopId, this stopId has no Specified flag, so a response always carries
        /// it.
        /// </summary>
        public long stopId;
        
        /// <summary>
        /// The three package counts are plain ints that default to 0 when the element is absent on
        /// read.
        /// </summary>
        public int pkgsReceived;
        
        public int pkgsAccepted;
        
        public int pkgsRejected;
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://wwwapps.ups.com/tpd/tpd.xsd")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class PlannedPickupResponse : XmlStopResponse {
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://wwwapps.ups.com/tpd/tpd.xsd")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class XmlPayment {
        
        /// <summary>
        /// A null value is omitted, while type is an enum and is always written, as CASH by
        /// default.
        /// </summary>
        public XmlMonetaryValue value;
        
        public XmlPaymentType type;
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://wwwapps.carrier.example/tpd/tpd.xsd")]
    public enum XmlDensity {
        
        /// <summary>
        /// As the first member, UNKNOWN is the value of any density that is never assigned.
        /// </summary>
        UNKNOWN,
        
        RESIDENTIAL,
        
        COMMERCIAL,
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://wwwapps.carrier.example/tpd/tpd.xsd")]
    public enum XmlPaymentType {
        
        /// <summary>
        /// As the first member, CASH is the value of any payment type that is never assigned.
        /// </summary>
        CASH,
        
        CHEQUE,
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://wwwapps.ups.com/tpd/tpd.xsd")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class XmlFinalDeliveryStop : XmlStop {
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="token")]
        public string sigConfirm;
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="token")]
        public string delLocCode;
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="token")]
        public string infoNotice;
        
        /// <summary>
        /// stopTime is written as a full dateTime, while the inherited planDate keeps only the
        /// date.
        /// </summary>
        public System.DateTime stopTime;
        
        /// <summary>
        /// signature has no DataType, so it maps to plain xs:string and keeps its whitespace as
        /// given.
        /// </summary>
        public string signature;
        
        /// <summary>
        /// Final stops carry XmlFinalPackage items, which add a scan code, a remark and a payment
        /// to the base package fields.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("packages")]
        public XmlFinalPackage[] packages;
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://wwwapps.ups.com/tpd/tpd.xsd")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class XmlFinalPackage : XmlPackage {
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="normalizedString")]
        public string scanCode;
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="token")]
        public string delRemark;
        
        /// <summary>
        /// payment is omitted when null.
        /// </summary>
        public XmlPayment payment;
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://wwwapps.ups.com/tpd/tpd.xsd")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class XmlPlannedDeliveryStop : XmlStop {
        
        /// <summary>
        /// Same repeated packages layout as XmlPlannedPickupStop, with base XmlPackage items.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("packages")]
        public XmlPackage[] packages;
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://wwwapps.ups.com/tpd/tpd.xsd")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class XmlFinalPickupStop : XmlStop {
        
        /// <summary>
        /// stopTime is always serialized, as DateTime.MinValue if never set.
        /// </summary>
        public System.DateTime stopTime;
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="normalizedString")]
        public string scanCode;
        
        [System.Xml.Serialization.XmlElementAttribute("packages")]
        public XmlFinalPackage[] packages;
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://wwwapps.ups.com/tpd/tpd.xsd")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class FinalDeliveryRequest : XmlRequest {
        
        /// <summary>
        /// The only member FinalDeliveryRequest adds to the request header.
        /// </summary>
        public XmlFinalDeliveryStop stop;
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://wwwapps.ups.com/tpd/tpd.xsd")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class FinalDeliveryResponse : XmlStopResponse {
    }
}
