using System.Collections.ObjectModel;
namespace Infragistics.Controls.Charts
{
	/// <summary>
	/// A collection of ValueMappers that represent the Node appearance in the Treemap.
	/// </summary>
	public class ValueMapperCollection : ObservableCollection<ValueMapper>
	{
		/// <summary>
		/// Initializes a new instance of the ValueMapperCollection class.
		/// </summary>
		public ValueMapperCollection()
			: base()
		{
		}

		private XamTreemap _treemap;

		internal XamTreemap Treemap
		{
			get { return _treemap; }
			// Mappers already in the collection are pointed at the new treemap. Mappers added
			// later receive it in InsertItem.
			set
			{
				_treemap = value;
				foreach (var mapper in this)
					mapper.Treemap = value;
			}
		}

		internal void ResetMappingValues()
		{
			foreach (ValueMapper mapper in this)
				mapper.ResetMappingValues();
		}

		/// <summary>
		/// This must be called for every node after ResetMappingValues and before the mappers are
		/// applied, so that data-derived ranges are complete.
		/// </summary>
		internal void PrepareMappers(TreemapNodeInfo nodeInfo)
		{
			foreach (ValueMapper mapper in this)
				mapper.PrepareMapping(nodeInfo);
		}

		/// <summary>
		/// Only mappers that are not group mappers run here. Group mappers are applied through
		/// SetGroupMappers.
		/// </summary>
		internal void SetMappers(TreemapNode node)
		{
			foreach (ValueMapper mapper in this)
				if (!mapper.IsGroupMapping)
					mapper.MapValue(node);
		}

		internal void SetGroupMappers(TreemapNode node)
		{
			for (int mapperIndex = 0; mapperIndex < this.Count; mapperIndex++)
			{
				var mapper = this[mapperIndex];
				if (mapper.IsGroupMapping)
				{
					if (ShouldApplyGroupMapper(mapper as GroupValueMapper, mapperIndex, node))
						mapper.MapValue(node);
				}
			}
		}

		/// <summary>
		/// A group mapper is skipped when a later mapper in the collection, applied to this node's
		/// children, targets the same property. The later mapper would override it, so in effect
		/// the last matching mapper wins.
		/// </summary>
		private bool ShouldApplyGroupMapper(GroupValueMapper mapper, int mapperIndex, TreemapNode node)
		{
			// Check to see if the mapper applies to all children, including those which don't match this mapper by 
			// checking if the next mapper affects the same properties. Otherwise it should be applied to the child node
			// now.
			for (int j = mapperIndex + 1; j < this.Count; j++)
			{
				if (node.NodeInfo.IsMapperAppliedToChildren(this[j]))
					if (mapper.TargetProperty == this[j].TargetProperty)
						return false;
			}

			return true;
		}

		/// <inheritdoc />
		protected override void InsertItem(int index, ValueMapper item)
		{
			// The treemap is assigned before insertion, so change handlers raised afterwards can
			// reach the treemap.
			item.Treemap = this.Treemap;
			base.InsertItem(index, item);
			// The mapper is also added to the treemap's MappersGrid, presumably so it joins the
			// visual tree. The Contains check prevents adding it twice.
			if (Treemap != null && Treemap.MappersGrid != null && !Treemap.MappersGrid.Children.Contains(item))
				Treemap.MappersGrid.Children.Add(item);
		}


	}
}
