/*
 * Base class for XMLA SOAP methods: each subclass gives its method name and, in Construct, fills
 * the Parameters and Headers lists that XmlaSoapMessageBuilder wraps into the envelope. Both lists
 * are created once per instance and exposed directly for appending.
 */
using System.Collections.Generic;
using System.Xml.Linq;

namespace Infragistics.Olap.Xmla
{
	public abstract class XmlaSoapMethod : IXmlaSoapMethod
	{
		protected const string PropertiesConstant = "Properties";
		protected const string PropertyListConstant = "PropertyList";

		private List<XElement> _parameters;
		private List<XElement> _headers;

		public abstract string Name { get; }

		public abstract void Construct(XNamespace headerNamespace);

		protected XmlaSoapMethod()
		{
			_parameters = new List<XElement>();
			_headers = new List<XElement>();
		}

		public List<XElement> Parameters
		{
			get { return _parameters; }
		}

		public List<XElement> Headers
		{
			get { return _headers; }
		}
	}
}
