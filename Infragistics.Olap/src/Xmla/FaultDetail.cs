/*
 * Maps a SOAP fault detail to the array of unqualified Error elements it contains.
 */
namespace Infragistics.Olap.Xmla
{
	using System.Xml.Serialization;

	[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
	public class FaultDetail {
        [XmlElement(ElementName = "Error", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Error[] Error { get; set; }
	}
}
