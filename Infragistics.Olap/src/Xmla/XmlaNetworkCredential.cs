/*
 * Adds nothing to NetworkCredential; its three constructors pass their arguments straight to the
 * base class.
 */
using System.Net;

namespace Infragistics.Olap.Xmla
{
	public class XmlaNetworkCredential : NetworkCredential
	{
		public XmlaNetworkCredential() : base()
		{}

		public XmlaNetworkCredential(string username, string password) : base(username, password)
		{}

		public XmlaNetworkCredential(string username, string password, string domain) : base(username, password, domain)
		{}
	}
}
