/*
 * Describes an XMLA Execute call. Construct wraps the statement text in Command/Statement and the
 * property map in Properties/PropertyList, all in the XMLA namespace, and adds them to Parameters
 * in that order. It adds no headers.
 */
using System.Collections.Generic;
using System.Xml.Linq;

namespace Infragistics.Olap.Xmla
{
	public class XmlaSoapMethodExecute : XmlaSoapMethod
	{
		private const string MethodName = "Execute";
		private const string CommandConstant = "Command";
		private const string StatementConstant = "Statement";

		private Dictionary<string, string> _properties;

		public XmlaSoapMethodExecute(string statement)
		{
			Statement = statement;
			_properties = new Dictionary<string, string>();
		}

		public override string Name
		{
			get { return MethodName; }
		}

		public string Statement { get; private set; }

		public Dictionary<string, string> Properties
		{
			get { return _properties; }
		}

		public override void Construct(XNamespace headerNamespace)
		{
			XNamespace xmlnsNamespace = "urn:schemas-microsoft-com:xml-analysis";

			XElement commandElement = new XElement(xmlnsNamespace + CommandConstant);
			XElement statementElement = new XElement(xmlnsNamespace + StatementConstant);
			statementElement.Value = Statement;
			commandElement.Add(statementElement);

			XElement propertiesElement = new XElement(
				XName.Get(PropertiesConstant, "urn:schemas-microsoft-com:xml-analysis"));
			XElement propertyListElement = new XElement(propertiesElement.Name.Namespace + PropertyListConstant);
			propertiesElement.Add(propertyListElement);

			// Keys become element local names, so Properties["Format"] = "Tabular" yields
			// <Format>Tabular</Format> under PropertyList.
			foreach (KeyValuePair<string, string> pair in _properties)
			{
				propertyListElement.Add(new XElement(
					XName.Get(pair.Key, "urn:schemas-microsoft-com:xml-analysis"),
					pair.Value));
			}

			Parameters.Add(commandElement);
			Parameters.Add(propertiesElement);
		}
	}
}
