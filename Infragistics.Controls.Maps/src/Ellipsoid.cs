namespace Infragistics.Controls.Maps
{
	/// <summary>
	/// The reference ellipsoid of an EllipsoidType. Nothing in the part projects, so it holds no
	/// parameters.
	/// </summary>
	public class Ellipsoid
	{
		public Ellipsoid(EllipsoidType type)
		{
		}
	}
}
