/*
 * Maps one XMLA error entry for XmlSerializer, reading ErrorCode, Description and Source from XML
 * attributes, not from child elements.
 */
namespace Infragistics.Olap.Xmla
{
	using System.Xml.Serialization;

	[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
	public class Error {
        [System.Xml.Serialization.XmlAttributeAttribute(AttributeName = "ErrorCode")]
        public string ErrorCode { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute(AttributeName = "Description")]
        public string Description { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute(AttributeName = "Source")]
        public string Source { get; set; }
	}
}
