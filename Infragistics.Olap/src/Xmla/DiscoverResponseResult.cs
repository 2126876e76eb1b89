using System.Xml.Schema;
using System.Xml.Serialization;

namespace Infragistics.Olap.Xmla
{
	/// <summary>
	/// Class that defines the response considering deserialization to .Net entities
	/// </summary>
	[XmlRoot("DiscoverResponse", Namespace = "urn:schemas-microsoft-com:xml-analysis")]
	public class DiscoverResponseResult : XmlaSoapMethodResult
	{
	}
}
