/*
 * Maps a SOAP 1.1 Fault element in the SOAP envelope namespace to its faultcode, faultstring,
 * faultactor and detail children for XmlSerializer.
 */
namespace Infragistics.Olap.Xmla
{
	using System.Xml.Serialization;

	[System.Xml.Serialization.XmlTypeAttribute(TypeName = "Fault", AnonymousType = true)]
    [System.Xml.Serialization.XmlRootAttribute(ElementName = "Fault", Namespace = "http://schemas.xmlsoap.org/soap/envelope/")]
	public class XmlaSoapFault {

        /// <summary>
        /// Unqualified form makes the serializer expect these four children with no namespace, even
        /// though the Fault root itself is in the envelope namespace.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("faultcode", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string FaultCode { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("faultstring", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string FaultString { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("faultactor", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string FaultActor { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("detail", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public FaultDetail FaultDetail { get; set; }
	}
}
