/*
 * Builds an XMLA SOAP request string. Build has the method object fill its Headers and Parameters
 * lists through Construct, then wraps those lists in a soap Envelope with a Header and a Body. The
 * method element, in the XMLA namespace, holds the parameters. The result is text such as
 * <soap:Envelope xmlns:soap=...><soap:Header/><soap:Body><Execute
 * xmlns=...><Command>...</Command><Properties>...</Properties></Execute></soap:Body></soap:Envelope>.
 */
using System;
using System.Xml.Linq;

namespace Infragistics.Olap.Xmla
{
    internal class XmlaSoapMessageBuilder
    {
        private const string EnvelopeConstant = "Envelope";
        private const string HeaderConstant = "Header";
        private const string BodyConstant = "Body";
        private const string SoapPrefixConstant = "soap";
        private const string XmlnsEnvelope = "http://schemas.xmlsoap.org/soap/envelope/";
		
        public IXmlaSoapMethod XmlaMethod { get; set; }

        public string Build()
        {
            if (XmlaMethod == null)
            {
                throw new InvalidOperationException("XmlaMethod is not specified.");
            }

			XNamespace headerNamespace = "urn:schemas-microsoft-com:xml-analysis";

			// Construct appends to the method's lists, so a second Build on the same method object
			// writes each header and parameter twice.
			XmlaMethod.Construct(headerNamespace);

            return CreateEnvelope().ToString();
        }

        private XElement CreateEnvelope()
        {
			XNamespace envelopeNamespace = XmlnsEnvelope;            
            XElement envelopeElement = new XElement(XName.Get(EnvelopeConstant, XmlnsEnvelope));
            // Declaring the soap prefix makes the serialized Envelope, Header and Body elements
            // carry soap: instead of a default namespace declaration.
            envelopeElement.Add(new XAttribute((XNamespace.Xmlns + SoapPrefixConstant), envelopeNamespace));
            AddHeader(envelopeElement);
            AddBody(envelopeElement);

            return envelopeElement;
        }

        private void AddHeader(XElement parentElement)
        {
            // The Header element is always written, and stays empty when the method added no
            // headers.
            XElement headerElement = new XElement(parentElement.Name.Namespace + HeaderConstant);
            parentElement.Add(headerElement);

            foreach (XElement el in XmlaMethod.Headers)
            {
                headerElement.Add(el);
            }
        }

        private void AddBody(XElement parentElement)
        {
            XElement bodyElement = new XElement(parentElement.Name.Namespace + BodyConstant);
            parentElement.Add(bodyElement);
            // The method element is named by XmlaMethod.Name, and parameters go into it in list
            // order, which each method sets in Construct.
            XElement methodElement = new XElement(XName.Get(XmlaMethod.Name, "urn:schemas-microsoft-com:xml-analysis"));
            bodyElement.Add(methodElement);

            foreach (XElement el in XmlaMethod.Parameters)
            {
                methodElement.Add(el);
            }
        }
    }
}
