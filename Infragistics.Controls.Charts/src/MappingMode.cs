namespace Infragistics.Controls.Charts
{
	/// <summary>
	/// Which nodes a value mapper maps.
	/// </summary>
	public enum MappingMode
	{
		/// <summary>Only nodes without children.</summary>
		LeafNodesOnly,
		/// <summary>Every node.</summary>
		AllNodes
	}
}
