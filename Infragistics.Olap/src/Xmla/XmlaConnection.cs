using System;
using Infragistics.Olap.Data;

namespace Infragistics.Olap.Xmla
{
	/// <summary>
	/// The address of an XMLA endpoint and the credentials to call it with.
	/// </summary>
	public class XmlaConnectionSettings : IConnectionSettings
	{
		public Uri ServerUri { get; set; }

		/// <summary>
		/// When null, the current user's default credentials are sent.
		/// </summary>
		public XmlaNetworkCredential Credentials { get; set; }
	}

	public class XmlaConnection : IOlapConnection
	{
		public XmlaConnection(IConnectionSettings settings)
		{
			ConnectionSettings = settings;
		}

		public IConnectionSettings ConnectionSettings { get; private set; }

		/// <summary>
		/// Returns a new client on each call, since callers attach a handler to every client they
		/// take and never detach it.
		/// </summary>
		public XmlaSoapWebClient<T> GetXmlaSoapWebClient<T>() where T : class, IXmlaMethodResult
		{
			var settings = (XmlaConnectionSettings)ConnectionSettings;
			return new XmlaSoapWebClient<T>(settings.ServerUri) { Credentials = settings.Credentials };
		}
	}
}
