using System.Collections.Generic;
using System.Xml.Linq;

namespace Infragistics.Olap.Xmla
{
	/// <summary>
	/// An XMLA method that builds the headers and body parameters of its SOAP message.
	/// </summary>
	public interface IXmlaSoapMethod
	{
		string Name { get; }
		void Construct(XNamespace headerNamespace);
		List<XElement> Parameters { get; }
		List<XElement> Headers { get; }
	}

	/// <summary>
	/// The result of an XMLA method, read from the response body.
	/// </summary>
	public interface IXmlaMethodResult
	{
	}

	public static class XmlaResources
	{
		public static string GetString(string resourceName)
		{
			return global::SR.GetString(resourceName);
		}
	}
}
