namespace Infragistics.Olap.Xmla.Sap
{
    /// <summary>
    /// Xmla Connection that has default capabilities and provides a test command. 
    /// </summary>
    public class XmlaSapConnection : XmlaConnection
    {
        /// <summary>
        /// Static constructor.
        /// </summary>
        static XmlaSapConnection()
        {
            var composition = new OlapComposition();
            composition.AddOlapPart<XmlaSapCommand>(typeof(XmlaSapConnection));
            composition.AddOlapPart<XmlaSapConnection>();

            // The type initializer registers the SAP command and connection parts once, so
            // resolving XmlaSapCommand for this connection type yields the SAP-specific MDX.
            OlapContainer<XmlaSapCommand>.Instance.Register(typeof(XmlaSapConnection), composition);
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="settings">Connection settings.</param>
        public XmlaSapConnection(IConnectionSettings settings)
            : base(settings)
        {
        }
    }
}
