/*
 * Root type for deserializing an ExecuteResponse element in the XMLA namespace.
 */
using System.Xml.Serialization;

namespace Infragistics.Olap.Xmla
{
	[XmlRoot("ExecuteResponse", Namespace = "urn:schemas-microsoft-com:xml-analysis")]
	public class ExecuteResponseResult : XmlaSoapMethodResult
	{
	}
}
