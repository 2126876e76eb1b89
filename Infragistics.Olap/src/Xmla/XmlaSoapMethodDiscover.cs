/*
 * Describes an XMLA Discover call. It holds a request type, a property map and a restriction map.
 * Construct turns these into RequestType, Restrictions/RestrictionList and Properties/PropertyList
 * parameters in the XMLA namespace, plus an optional session header. Callers set Properties,
 * Restrictions, HeaderType and SessionId before the builder calls Construct.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace Infragistics.Olap.Xmla
{
	public sealed class XmlaSoapMethodDiscover : XmlaSoapMethod
	{
		private const string MethodName = "Discover";
		private const string RequestTypeConstant = "RequestType";
		private const string RestrictionsConstant = "Restrictions";
		private const string RestrictionListConstant = "RestrictionList";
		private const string SessionIdConstant = "SessionId";

		private Dictionary<string, string> _properties;
		private Dictionary<string, object> _restrictions;

		public XmlaSoapMethodDiscover(string requestType)
		{
			RequestType = requestType;
			_properties = new Dictionary<string, string>();
			_restrictions = new Dictionary<string, object>();
		}

		public Dictionary<string, string> Properties
		{
			get { return _properties; }
		}

		public Dictionary<string, object> Restrictions
		{
			get { return _restrictions; }
		}

		public string RequestType
		{
			get;
			private set;
		}

		public override string Name
		{
			get { return MethodName; }
		}

		public XmlaSoapMessageHeader HeaderType { get; set; }

		public string SessionId { get; set; }

		public override void Construct(XNamespace headersNamespace)
		{
			XNamespace xmlnsNamespace = "urn:schemas-microsoft-com:xml-analysis";
			XElement requestTypeElement = new XElement(xmlnsNamespace + RequestTypeConstant);
			requestTypeElement.Value = RequestType;

			XElement propertiesElement = new XElement(
				XName.Get(PropertiesConstant, "urn:schemas-microsoft-com:xml-analysis"));
			XElement propertyListElement = new XElement(propertiesElement.Name.Namespace + PropertyListConstant);
			propertiesElement.Add(propertyListElement);

			XElement restrictionsElement = new XElement(XName.Get(RestrictionsConstant, "urn:schemas-microsoft-com:xml-analysis"));
			XElement restrictionListElement = new XElement(restrictionsElement.Name.Namespace + RestrictionListConstant);
			restrictionsElement.Add(restrictionListElement);
            
			// Each key becomes an element local name, so it must be a valid XML name;
			// Properties["Catalog"] = "Sales" yields <Catalog>Sales</Catalog> under PropertyList,
			// in the dictionary's enumeration order.
			foreach (KeyValuePair<string, string> pair in _properties)
			{
				propertyListElement.Add(new XElement(
                    XName.Get(pair.Key, "urn:schemas-microsoft-com:xml-analysis"),
					pair.Value));
			}

			// Values are objects, so an XElement value nests as child content and a null value
			// leaves the restriction element empty.
			foreach (KeyValuePair<string, object> pair in _restrictions)
			{
				// Restriction elements take the XMLA namespace, as property elements do.
				restrictionListElement.Add(new XElement(XName.Get(pair.Key, "urn:schemas-microsoft-com:xml-analysis"), pair.Value));
			}

			// Restrictions come before Properties in Parameters, the reverse of the order in which
			// they were built above.
			Parameters.Add(requestTypeElement);
			Parameters.Add(restrictionsElement);
			Parameters.Add(propertiesElement);


			// HeaderType None adds no header at all, so SessionId is then ignored.
			if (HeaderType == XmlaSoapMessageHeader.None)
				return;

			// The header element is named after the enum member, for example BeginSession, in the
			// namespace passed in by the builder.
			string headerName = HeaderType.ToString();
			XElement header = new XElement(headersNamespace + headerName);

			// Only BeginSession may go without a session id. Any other header needs SessionId,
			// written as an attribute with no namespace; otherwise Construct throws after the
			// three parameters have already been added.
			if (HeaderType != XmlaSoapMessageHeader.BeginSession)
			{
				if (String.IsNullOrEmpty(SessionId))
					throw new InvalidOperationException(
						String.Format("{0} needs SessionId.", HeaderType));

				header.Add(new XAttribute(XName.Get(SessionIdConstant), SessionId));
			}

			Headers.Add(header);

			return;
		}
	}
}
