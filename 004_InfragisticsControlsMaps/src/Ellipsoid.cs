namespace Infragistics.Controls.Maps
{
	/// <summary>
	/// A reference ellipsoid: semi-major axis in metres and flattening.
	/// </summary>
	public class Ellipsoid
	{
		public Ellipsoid(EllipsoidType type)
		{
			this.EllipsoidType = type;
			switch (type)
			{
				case EllipsoidType.GRS1980:
					this.SemiMajorAxis = 6378137.0;
					this.Flattening = 1.0 / 298.257222101;
					break;
			}
		}

		public EllipsoidType EllipsoidType { get; private set; }
		public double SemiMajorAxis { get; private set; }
		public double Flattening { get; private set; }
	}
}
