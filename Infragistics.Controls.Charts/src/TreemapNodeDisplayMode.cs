namespace Infragistics.Controls.Charts
{
	/// <summary>
	/// How a node is shown after layout; only UIElement nodes are shown.
	/// </summary>
	internal enum TreemapNodeDisplayMode
	{
		UIElement,
		TooSmall,
		TooDeep
	}
}
