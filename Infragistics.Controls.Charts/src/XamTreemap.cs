using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;

namespace Infragistics.Controls.Charts
{
	/// <summary>
	/// A treemap: each item of ItemsSource, and each item of the collection at ChildrenPath on an
	/// item, becomes a node sized by its value at ValuePath, laid out inside its parent with
	/// LayoutType, and styled by the ValueMappers.
	/// </summary>
	[TemplatePart(Name = "MappersGrid", Type = typeof(Panel))]
	[TemplatePart(Name = "RootPanel", Type = typeof(Panel))]
	public class XamTreemap : Control
	{
		public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register(
			"ItemsSource", typeof(IEnumerable), typeof(XamTreemap), new PropertyMetadata(null, OnItemsSourceChanged));

		public static readonly DependencyProperty ValuePathProperty = DependencyProperty.Register(
			"ValuePath", typeof(string), typeof(XamTreemap), new PropertyMetadata(null, OnDataChanged));

		public static readonly DependencyProperty ChildrenPathProperty = DependencyProperty.Register(
			"ChildrenPath", typeof(string), typeof(XamTreemap), new PropertyMetadata(null, OnDataChanged));

		public static readonly DependencyProperty LayoutTypeProperty = DependencyProperty.Register(
			"LayoutType", typeof(LayoutType), typeof(XamTreemap), new PropertyMetadata(LayoutType.Squarified, OnLayoutChanged));

		public static readonly DependencyProperty LayoutOrientationProperty = DependencyProperty.Register(
			"LayoutOrientation", typeof(Orientation), typeof(XamTreemap), new PropertyMetadata(Orientation.Horizontal, OnLayoutChanged));

		public static readonly DependencyProperty ShowingDepthProperty = DependencyProperty.Register(
			"ShowingDepth", typeof(int), typeof(XamTreemap), new PropertyMetadata(-1, OnLayoutChanged));

		private readonly ValueMapperCollection _valueMappers = new ValueMapperCollection();
		private Panel _mappersGrid;
		private Panel _rootPanel;
		private TreemapNodeInfo _root;
		private bool _mappingsPending;

		static XamTreemap()
		{
			DefaultStyleKeyProperty.OverrideMetadata(typeof(XamTreemap), new FrameworkPropertyMetadata(typeof(XamTreemap)));
		}

		public XamTreemap()
		{
			_valueMappers.Treemap = this;
			_valueMappers.CollectionChanged += delegate { UpdateMappings(); };
		}

		public IEnumerable ItemsSource
		{
			get { return (IEnumerable)GetValue(ItemsSourceProperty); }
			set { SetValue(ItemsSourceProperty, value); }
		}

		/// <summary>
		/// The property of a data item that holds its area. An item without one takes the sum of
		/// its children's areas.
		/// </summary>
		public string ValuePath
		{
			get { return (string)GetValue(ValuePathProperty); }
			set { SetValue(ValuePathProperty, value); }
		}

		/// <summary>
		/// The property of a data item that holds the collection of its child items.
		/// </summary>
		public string ChildrenPath
		{
			get { return (string)GetValue(ChildrenPathProperty); }
			set { SetValue(ChildrenPathProperty, value); }
		}

		public LayoutType LayoutType
		{
			get { return (LayoutType)GetValue(LayoutTypeProperty); }
			set { SetValue(LayoutTypeProperty, value); }
		}

		/// <summary>
		/// The direction of the strips of the Stripped layout.
		/// </summary>
		public Orientation LayoutOrientation
		{
			get { return (Orientation)GetValue(LayoutOrientationProperty); }
			set { SetValue(LayoutOrientationProperty, value); }
		}

		/// <summary>
		/// How many levels below the root are shown; below zero, all of them.
		/// </summary>
		public int ShowingDepth
		{
			get { return (int)GetValue(ShowingDepthProperty); }
			set { SetValue(ShowingDepthProperty, value); }
		}

		public ValueMapperCollection ValueMappers
		{
			get { return _valueMappers; }
		}

		/// <summary>
		/// The hidden panel of the template that holds the mappers, so they join the element tree.
		/// </summary>
		internal Panel MappersGrid
		{
			get { return _mappersGrid; }
		}

		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();
			if (_mappersGrid != null)
				_mappersGrid.Children.Clear();
			if (_rootPanel != null)
				_rootPanel.Children.Clear();
			_mappersGrid = GetTemplateChild("MappersGrid") as Panel;
			_rootPanel = GetTemplateChild("RootPanel") as Panel;
			if (_mappersGrid != null)
			{
				foreach (ValueMapper mapper in _valueMappers)
					_mappersGrid.Children.Add(mapper);
			}
			ShowRoot();
		}

		/// <summary>
		/// The mappings of a new tree are made once it is laid out, when the nodes have their
		/// templates, so mappers with a TargetName find their elements.
		/// </summary>
		protected override Size ArrangeOverride(Size arrangeBounds)
		{
			Size size = base.ArrangeOverride(arrangeBounds);
			if (_mappingsPending)
			{
				// Cleared only here: a remap made before the nodes had templates does not count.
				_mappingsPending = false;
				UpdateMappings();
			}
			return size;
		}

		/// <summary>
		/// The level of the node shown as the root.
		/// </summary>
		internal int CalculateRootLevel()
		{
			return _root != null ? _root.Level : 0;
		}

		internal void ArrangeNode(TreemapNodeInfo nodeInfo)
		{
			if (LayoutType == LayoutType.Stripped)
				Stripped.ArrangeTreemapNode(this, nodeInfo);
			else
				Squarified.ArrangeTreemapNode(this, nodeInfo);
		}

		/// <summary>
		/// Undoes every mapping, newest first, then finds the mappers' ranges over all nodes and
		/// maps the nodes again, parents before their children. The root stands for no data item:
		/// only its children are group mapped.
		/// </summary>
		internal void UpdateMappings()
		{
			if (_root == null)
				return;
			List<TreemapNodeInfo> nodes = new List<TreemapNodeInfo>();
			CollectNodes(_root, nodes);
			for (int i = nodes.Count - 1; i >= 0; i--)
				nodes[i].ResetMappings(true, null);

			_valueMappers.ResetMappingValues();
			foreach (TreemapNodeInfo nodeInfo in nodes)
				_valueMappers.PrepareMappers(nodeInfo);

			foreach (TreemapNodeInfo nodeInfo in nodes)
			{
				if (nodeInfo != _root)
					_valueMappers.SetMappers(nodeInfo.Node);
				_valueMappers.SetGroupMappers(nodeInfo.Node);
			}
		}

		private static void OnItemsSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			XamTreemap treemap = (XamTreemap)d;
			INotifyCollectionChanged oldItems = e.OldValue as INotifyCollectionChanged;
			INotifyCollectionChanged newItems = e.NewValue as INotifyCollectionChanged;
			if (oldItems != null)
				oldItems.CollectionChanged -= treemap.ItemsSource_CollectionChanged;
			if (newItems != null)
				newItems.CollectionChanged += treemap.ItemsSource_CollectionChanged;
			treemap.BuildTree();
		}

		private void ItemsSource_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			BuildTree();
		}

		private static void OnDataChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			((XamTreemap)d).BuildTree();
		}

		/// <summary>
		/// A layout setting changes the layout of every node, at unchanged node sizes.
		/// </summary>
		private static void OnLayoutChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			XamTreemap treemap = (XamTreemap)d;
			if (treemap._root == null)
				return;
			List<TreemapNodeInfo> nodes = new List<TreemapNodeInfo>();
			CollectNodes(treemap._root, nodes);
			foreach (TreemapNodeInfo nodeInfo in nodes)
				nodeInfo.Node.InvalidateArrange();
		}

		private void BuildTree()
		{
			_root = CreateNode(null, 0, ItemsSource);
			ShowRoot();
			_mappingsPending = true;
			InvalidateArrange();
		}

		private void ShowRoot()
		{
			if (_rootPanel == null)
				return;
			_rootPanel.Children.Clear();
			if (_root != null)
				_rootPanel.Children.Add(_root.Node);
		}

		private TreemapNodeInfo CreateNode(object data, int level, IEnumerable items)
		{
			TreemapNodeInfo nodeInfo = new TreemapNodeInfo(data, level);
			if (items != null)
			{
				foreach (object item in items)
					nodeInfo.Children.Add(CreateNode(item, level + 1, GetPathValue(item, ChildrenPath) as IEnumerable));
			}
			object value = GetPathValue(data, ValuePath);
			nodeInfo.Area = value is IConvertible ? Convert.ToDouble(value) : double.NaN;
			if (double.IsNaN(nodeInfo.Area) && nodeInfo.Children.Count > 0)
			{
				nodeInfo.Area = 0;
				foreach (TreemapNodeInfo child in nodeInfo.Children)
				{
					if (!double.IsNaN(child.Area))
						nodeInfo.Area += child.Area;
				}
			}
			new TreemapNode(this, nodeInfo);
			return nodeInfo;
		}

		private static object GetPathValue(object data, string path)
		{
			if (data == null || string.IsNullOrEmpty(path))
				return null;
			PropertyInfo propInfo = data.GetType().GetProperty(path);
			return propInfo != null ? propInfo.GetValue(data, null) : null;
		}

		private static void CollectNodes(TreemapNodeInfo nodeInfo, List<TreemapNodeInfo> nodes)
		{
			nodes.Add(nodeInfo);
			foreach (TreemapNodeInfo child in nodeInfo.Children)
				CollectNodes(child, nodes);
		}
	}
}
