/*
 * Signals that an expected XML element was absent. The first two constructors take their text from
 * XmlaResources, and the second fills in a tag name. Deserializer uses the parameterless one.
 */
using System;
using Infragistics.Olap.Xmla;

namespace Infragistics.Olap.Data.Xmla.Provider.SqlAnalysisServices2008
{
	public class NullElementException : DeserializeException
	{
		public NullElementException()
			: base(String.Format(System.Globalization.CultureInfo.CurrentCulture, XmlaResources.GetString("NullElementException")))
		{
		}

		public NullElementException(string tagName)
			: base(String.Format(System.Globalization.CultureInfo.CurrentCulture,
									XmlaResources.GetString("NullElementExceptionWithTag"), 
                                    tagName)
			) {}

		public NullElementException(string message, Exception innerException)
			: base(
				message,
				innerException
			)
		{}	
	}
}
