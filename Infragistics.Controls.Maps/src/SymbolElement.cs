/*
 * Symbols are drawn as point elements. The world rect of a SymbolElement is a zero-size rect at
 * SymbolOrigin, and culling tests only that point. Each Symbol* setter re-renders through the
 * owning layer when there is one. Each Actual* getter falls back to the layer's values.
 * RenderOverride scales the chosen geometry by ActualSymbolSize over the layer's ViewportScale and
 * moves it to the origin. It always adds a SymbolText, which offers label positions to the right
 * first.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Infragistics.Controls.Maps
{
	internal class SymbolText : SmartTextBlock
	{
		#region Member Variables

		/// <summary>
		/// Candidate label positions in order of preference; the same static array is handed to
		/// every caller.
		/// </summary>
		private static SmartPosition[] smartPositions = new[] { SmartPosition.RightCenter, SmartPosition.RightTop, SmartPosition.CenterTop, SmartPosition.RightBottom, SmartPosition.CenterBottom, SmartPosition.LeftTop, SmartPosition.LeftCenter, SmartPosition.LeftBottom };

		#endregion // Member Variables

		#region Methods (Public Overridden)

		public override SmartPosition[] GetSmartPositions()
		{
			return SymbolText.smartPositions;
		}

		#endregion // Methods (Public Overridden)
	}

	public class SymbolElement : MapElement
	{
		#region Member Variables

		/// <summary>
		/// NaN marks the size as unset, which makes ActualSymbolSize use the layer's SymbolSize.
		/// </summary>
		private double symbolSize = double.NaN;
		private MapSymbolType? symbolType;
		private Geometry symbolGeometry;

		#endregion // Member Variables

		#region Overridden Properties

		public override Rect WorldRect
		{
			get
			{
				return new Rect(this.SymbolOrigin.X, this.SymbolOrigin.Y, 0, 0);
			}
			set
			{
				// Only the center is kept: setting Rect(10,20,4,6) moves the origin to (12,23),
				// and reading gives a zero-size rect there.
				this.SymbolOrigin = RectUtil.GetCenter(value);
			}
		}

		#endregion // Overridden Properties

		#region Methods (Overridden Internal)

		internal override MapCullFlag Cull(Rect rect)
		{
			// A symbol is either Fully inside or Outside, never Clipped, because only its origin
			// point is tested.
			if (rect.Contains(this.SymbolOrigin))
				return this.CullFlag = MapCullFlag.Fully;
			return this.CullFlag = MapCullFlag.Outside;
		}

		public override int ActualZIndex { get { return ZIndex + SymbolZIndexBase; } }

		#endregion // Methods (Overridden Internal)

		#region Symbol Properties

		public virtual MapSymbolType? SymbolType
		{
			get { return symbolType; }
			set
			{
				this.symbolType = value;
				if (this.Layer != null)
					this.Layer.RenderElement(this);
			}
		}

		public virtual MapSymbolType ActualSymbolType
		{
			get
			{
				// When SymbolType is null this reads the layer's type, so the element must be
				// attached to a layer.
				return (this.SymbolType != null)
					? this.SymbolType.GetValueOrDefault()
					: this.Layer.SymbolType;
			}
		}

		public virtual double SymbolSize
		{
			get { return symbolSize; }
			set
			{
				this.symbolSize = value;
				if (this.Layer != null)
					this.Layer.RenderElement(this);
			}
		}

		public double ActualSymbolSize
		{
			get
			{
				return double.IsNaN(this.SymbolSize)
					? this.Layer.SymbolSize
					: this.SymbolSize;
			}
		}

		public Geometry SymbolGeometry
		{
			get { return symbolGeometry; }
			set
			{
				this.symbolGeometry = value;
				if (this.Layer != null)
					this.Layer.RenderElement(this);
			}
		}

		public Geometry ActualSymbolGeometry
		{
			get
			{
				// Precedence: explicit geometry first, then the element's own symbol type, then
				// the layer's geometry.
				if (this.symbolGeometry != null) 
					return this.symbolGeometry;
				if (null != this.symbolType)
					return MapLayer.GetSymbolGeometry(this.SymbolType);
				return this.Layer.ActualSymbolGeometry;
			}
		}

		#endregion // Symbol Properties

		#region Methods (Overridden Internal)

		internal override void RenderOverride()
		{
			Geometry geometry = this.ActualSymbolGeometry;
			this.Visual = new MapElementVisual();

			// For example, a symbol size of 10 with ViewportScale 2 gives 5 world units.
			double scaledSize = this.ActualSymbolSize / this.Layer.ViewportScale;

			if (geometry != null)
			{
				// The transform goes on the result of GeometryUtil.Duplicate, not on the geometry
				// from ActualSymbolGeometry, which may belong to the layer.
				geometry = GeometryUtil.Duplicate(geometry);
				// Scale then translate: a geometry point (1,0) with scaledSize 5 and origin
				// (100,50) maps to (105,50).
				geometry.Transform = new MatrixTransform
				{
					Matrix = new Matrix
					{
						M11 = scaledSize,
						M12 = 0.0,
						OffsetX = this.SymbolOrigin.X,
						M21 = 0.0,
						M22 = scaledSize,
						OffsetY = this.SymbolOrigin.Y,
					}
				};
				this.Visual.Shape = new Path { Data = geometry };
			}

			// The text block is created even when there is no geometry, using the same origin and
			// scaled size.
			this.Visual.TextBlocks = new SmartTextBlock[1];
			this.Visual.TextBlocks[0] = new SymbolText
			{
				Origin = this.SymbolOrigin,
				SmartSize = scaledSize,
			};
		}

		#endregion // Methods (Overridden Internal)
	}
}
