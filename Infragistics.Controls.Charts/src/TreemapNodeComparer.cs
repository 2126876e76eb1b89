namespace Infragistics.Controls.Charts
{
	/// <summary>
	/// Orders nodes by the mapper's value of their data, largest first.
	/// </summary>
	internal class TreemapNodeComparer
	{
		private readonly ValueMapper _mapper;

		internal TreemapNodeComparer(ValueMapper mapper)
		{
			_mapper = mapper;
		}

		/// <summary>
		/// Largest first, so with Order Ascending the smallest values get the first GroupValues
		/// entry. NaN values sort last.
		/// </summary>
		internal int CompareValue(TreemapNodeInfo x, TreemapNodeInfo y)
		{
			return _mapper.GetDoubleValue(y.DataContext).CompareTo(_mapper.GetDoubleValue(x.DataContext));
		}
	}
}
