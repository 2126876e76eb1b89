using System;
using System.Collections;
using System.Collections.Specialized;
using System.Windows;
using Infragistics;

namespace Infragistics.Controls.Maps
{
	#region MapBrushesChangedEventArgs

	/// <summary>
	/// Provides data for the BrushesChanged event.
	/// </summary>
	public class MapBrushesChangedEventArgs : EventArgs
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="MapBrushesChangedEventArgs"/> class.
		/// </summary>
		public MapBrushesChangedEventArgs(BrushCollection brushes)
		{
			this.Brushes = brushes;
			// No collection change detail; the whole collection is reported as changed.
			this.CollectionChangedEventArgs = null;
		}


		/// <summary>
		/// Initializes a new instance of the <see cref="MapBrushesChangedEventArgs"/> class.
		/// </summary>
		public MapBrushesChangedEventArgs(BrushCollection brushes, NotifyCollectionChangedEventArgs collectionChangedEventArgs)
		{
			this.Brushes = brushes;
			this.CollectionChangedEventArgs = collectionChangedEventArgs;
		}

		#endregion // Constructors

		#region Properties

		/// <summary>
		/// Gets the BrushCollection.
		/// </summary>
		public BrushCollection Brushes { get; private set; }
		/// <summary>
		/// Gets the NotifyCollectionChangedEventArgs.
		/// </summary>
		public NotifyCollectionChangedEventArgs CollectionChangedEventArgs { get; private set; }

		#endregion // Properties
	}

	#endregion // MapBrushesChangedEventArgs

	#region MapElementClickEventArgs

	/// <summary>
	/// Provides data for the ElementClick event.
	/// </summary>
	public class MapElementClickEventArgs : EventArgs
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="MapElementClickEventArgs"/> class.
		/// </summary>
		public MapElementClickEventArgs(MapElement element)
		{
			this.Element = element;
		}

		#endregion // Constructors

		#region Properties

		/// <summary>
		/// Gets the MapElement that was clicked.
		/// </summary>
		public MapElement Element { get; private set; }

		#endregion // Properties
	}

	#endregion // MapElementClickEventArgs

	#region MapElementHoverEventArgs

	/// <summary>
	/// Provides data for the ElementHover event.
	/// </summary>
	public class MapElementHoverEventArgs : EventArgs
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="MapElementHoverEventArgs"/> class.
		/// </summary>
		public MapElementHoverEventArgs(MapElement element)
		{
			this.Element = element;
		}

		#endregion // Constructors

		#region Properties

		/// <summary>
		/// Gets the MapElement that was hovered.
		/// </summary>
		public MapElement Element { get; private set; }

		#endregion // Properties
	}

	#endregion // MapElementHoverEventArgs

	#region MapElementRenderEventArgs

	/// <summary>
	/// Provides data for the ElementRender event.
	/// </summary>
	public class MapElementRenderEventArgs : EventArgs
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="MapElementRenderEventArgs"/> class.
		/// </summary>
		public MapElementRenderEventArgs(MapElement element)
		{
			this.Element = element;
		}

		#endregion // Constructors

		#region Properties

		/// <summary>
		/// Gets the MapElement that was rendered.
		/// </summary>
		public MapElement Element { get; internal set; }

		#endregion // Properties
	}

	#endregion // MapElementRenderEventArgs

	#region MapLayerImportEventArgs

	/// <summary>
	/// Provides data for the LayerImport event.
	/// </summary>
	public class MapLayerImportEventArgs : EventArgs
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="MapLayerImportEventArgs"/> class.
		/// </summary>
		public MapLayerImportEventArgs(MapLayerImportAction action)
		{
			this.Action = action;
			// Progress is left at 0 for this overload.
			this.Exception = null;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="MapLayerImportEventArgs"/> class.
		/// </summary>
		public MapLayerImportEventArgs(MapLayerImportAction action, Exception exception)
		{
			this.Action = action;
			this.Exception = exception;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="MapLayerImportEventArgs"/> class.
		/// </summary>
		public MapLayerImportEventArgs(MapLayerImportAction action, double progress)
		{
			this.Action = action;
			// Exception stays null for a progress report.
			this.Progress = progress;
		}

		#endregion // Constructors

		#region Properties
		/// <summary>
		/// Gets the indicator of the import action.
		/// </summary>
		public MapLayerImportAction Action { get; private set; }
		/// <summary>
		/// Gets the contents of the Exception thrown during the import.
		/// </summary>
		public Exception Exception { get; private set; }
		/// <summary>
		/// Gets the progress of the import action.
		/// </summary>
		public double Progress { get; private set; }
		#endregion // Properties
	}

	#endregion // MapLayerImportEventArgs

	#region MapLayersChangedEventArgs

	/// <summary>
	/// Provides data for the LayersChanged event.
	/// </summary>
	public class MapLayersChangedEventArgs : EventArgs
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="MapLayersChangedEventArgs"/> class.
		/// </summary>
		public MapLayersChangedEventArgs(IList oldLayers, IList newLayers)
		{
			this.OldLayers = oldLayers;
			this.NewLayers = newLayers;
		}
		#endregion // Constructors

		#region Properties

		/// <summary>
		/// Gets the old list of MapLayers.
		/// </summary>
		public IList OldLayers { get; private set; }

		/// <summary>
		/// Gets the new list of MapLayers.
		/// </summary>
		public IList NewLayers { get; private set; }

		#endregion // Properties
	}

	#endregion // MapLayersChangedEventArgs

	#region MapMouseButtonEventArgs

	/// <summary>
	/// Provides data for the MouseLeftButtonDown and MouseLeftButtonUp events.
	/// </summary>
	public class MapMouseButtonEventArgs : EventArgs
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="MapMouseButtonEventArgs"/> class.
		/// </summary>
		public MapMouseButtonEventArgs(Point position)
			: this(position, null)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="MapMouseButtonEventArgs"/> class.
		/// </summary>
		public MapMouseButtonEventArgs(Point position, MapElement element)
		{
			this.Position = position;
			this.Element = element;
		}

		#endregion // Constructors

		#region Properties

		/// <summary>
		/// Gets the MapElement under the mouse.
		/// </summary>
		public MapElement Element { get; private set; }
		/// <summary>
		/// Gets the location of the mouse.
		/// </summary>
		public Point Position { get; private set; }

		#endregion // Properties
	}

	#endregion // MapMouseButtonEventArgs

	#region MapMouseEventArgs

	/// <summary>
	/// Provides data for the MouseMove event.
	/// </summary>
	public class MapMouseEventArgs : EventArgs
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="MapMouseEventArgs"/> class.
		/// </summary>
		public MapMouseEventArgs(Point position)
			: this(position, null)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="MapMouseEventArgs"/> class.
		/// </summary>
		public MapMouseEventArgs(Point position, MapElement element)
		{
			this.Position = position;
			this.Element = element;
		}

		#endregion // Constructors

		#region Properties

		/// <summary>
		/// Gets the MapElement under the mouse.
		/// </summary>
		public MapElement Element { get; private set; }
		/// <summary>
		/// Gets the location of the mouse.
		/// </summary>
		public Point Position { get; private set; }

		#endregion // Properties
	}

	#endregion // MapMouseEventArgs

	#region MapRectChangedEventArgs

	/// <summary>
	/// Provides data for the various Rect changed events.
	/// </summary>
	public class MapRectChangedEventArgs : EventArgs
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="MapRectChangedEventArgs"/> class.
		/// </summary>
		public MapRectChangedEventArgs(Rect rect)
		{
			this.Rect = rect;
		}
		#endregion // Constructors

		#region Properties

		/// <summary>
		/// Gets the new Rect.
		/// </summary>
		public Rect Rect { get; private set; }
		#endregion // Properties
	}

	#endregion // MapRectChangedEventArgs

	#region MapSelectionChangedEventArgs

	/// <summary>
	/// Carries no data; handlers must read the current selection from the sender.
	/// </summary>
	public class MapSelectionChangedEventArgs : EventArgs
	{
		#region Constructors

		public MapSelectionChangedEventArgs()
		{
		}

		#endregion // Constructors
	}

	#endregion // MapSelectionChangedEventArgs

	#region MapValueScaleChangedEventArgs

	/// <summary>
	/// Carries no data; handlers must read the new scale from the sender.
	/// </summary>
	public class MapValueScaleChangedEventArgs : EventArgs
	{
		#region Constructors

		public MapValueScaleChangedEventArgs()
		{
		}

		#endregion // Constructors
	}

	#endregion // MapValueScaleChangedEventArgs

	#region MapWindowRectChangedEventArgs

	/// <summary>
	/// Provides data for the WindowRectChanged event.
	/// </summary>
	public class MapWindowRectChangedEventArgs : EventArgs
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="MapWindowRectChangedEventArgs"/> class.
		/// </summary>
		public MapWindowRectChangedEventArgs(Rect windowRect, Point windowCenter, double windowScale)
		{
			this.WindowRect = windowRect;
			this.WindowCenter = windowCenter;
			this.WindowScale = windowScale;
		}
		#endregion // Constructors

		#region Properties

		/// <summary>
		/// Gets the new Rect.
		/// </summary>
		public Rect WindowRect { get; private set; }
		/// <summary>
		/// Gets the new Window Center.
		/// </summary>
		public Point WindowCenter { get; private set; }
		/// <summary>
		/// Gets the new Window Scale.
		/// </summary>
		public double WindowScale { get; private set; }
		#endregion // Properties
	}

	#endregion // MapWindowRectChangedEventArgs

	#region MapWorldRectChangedEventArgs

	/// <summary>
	/// Provides data for the WorldRectChanged event.
	/// </summary>
	public class MapWorldRectChangedEventArgs : EventArgs
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="MapWorldRectChangedEventArgs"/> class.
		/// </summary>
		public MapWorldRectChangedEventArgs(Rect oldWorldRect, Rect newWorldRect)
		{
			this.OldWorldRect = oldWorldRect;
			this.NewWorldRect = newWorldRect;
		}
		#endregion // Constructors

		#region Properties

		/// <summary>
		/// Gets the old Rect.
		/// </summary>
		public Rect OldWorldRect { get; private set; }
		/// <summary>
		/// Gets the new Rect.
		/// </summary>
		public Rect NewWorldRect { get; private set; }
		#endregion // Properties
	}

	#endregion // MapWorldRectChangedEventArgs

	#region MapStoryboardEndEventArgs

	/// <summary>
	/// Raised by MapStoryboard when its animation ends; it carries no data.
	/// </summary>
	internal class MapStoryboardEndEventArgs : EventArgs
	{
		public MapStoryboardEndEventArgs()
		{
		}
	}

	#endregion // MapStoryboardEndEventArgs
}
