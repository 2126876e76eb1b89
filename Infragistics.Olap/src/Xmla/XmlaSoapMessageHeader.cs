/*
 * Lists the SOAP header kinds for an XMLA message; None is zero and thus the default.
 */
namespace Infragistics.Olap.Xmla
{
    public enum XmlaSoapMessageHeader
    {
        None,
        Session,
        BeginSession,
        EndSession        
    }
}
