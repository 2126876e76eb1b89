using System.Xml.Serialization;
using System.Xml;
using System.Xml.Linq;

namespace Infragistics.Olap.Xmla
{
	/// <summary>
	/// Base class that implements IXmlaMethodResult. Serves as the base class for per-method resultsets.
	/// </summary>
	public abstract class XmlaSoapMethodResult : IXmlaMethodResult 
	{
		private const string ReturnPropertyName = "return";

		/// <summary>
		/// Holds the serialized return element of the response body.
		/// </summary>
		private XElement _returnField;

		/// <summary>
		/// Gets or sets the result XML of the XMLA dialog.
		/// </summary>
		[XmlElement(ElementName = ReturnPropertyName, Order = 0)]
		public XElement Return
		{
			get{ return _returnField; }
			set{ _returnField = value; }
		}
	}
}
