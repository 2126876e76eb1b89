namespace Infragistics.Olap.Data.Xmla
{
	public static class Namespaces
	{
		/// <summary>
		/// The namespace of the rows of a Discover response.
		/// </summary>
		public const string Rowset = Provider.SqlAnalysisServices2008.Deserializer.XmlaNamespaceRowSet;
	}

	/// <summary>
	/// A set form found on an mddataset axis.
	/// </summary>
	public interface ISetType
	{
	}
}
