/*
 * Base exception for XML deserialization failures, with the three usual constructors; the
 * one-argument form passes its message through String.Format.
 */
using System;

namespace Infragistics.Olap.Data.Xmla.Provider.SqlAnalysisServices2008
{
	public class DeserializeException : Exception
	{
		public DeserializeException()
		{			
		}

		public DeserializeException(string message)
			: base(String.Format(System.Globalization.CultureInfo.CurrentCulture,
            message))
		{
			
		}

		public DeserializeException(string message, Exception innerException)
			: base(
			 message,
				innerException
			)
		{
			
		}
	}
}
