/*
 * Describes a unit of measure by name, abbreviation, size and display subdivisions; only this
 * assembly can create one, and the public setters are private.
 */
namespace Infragistics.Controls.Maps
{
	public class UltraUnit
	{
		#region Constructors

		/// <summary>
		/// The subdivisions array reference is stored as given.
		/// </summary>
		internal UltraUnit(string name, string abbreviation, double size, int[] displaySubdivisions)
		{
			this.Name = name;
			this.Abbreviation = abbreviation;
			this.Size = size;
			this.DisplaySubdivisions = displaySubdivisions;
		}

		#endregion // Constructors

		#region Public Properties

		public string Name { get; private set; }
		public string Abbreviation { get; private set; }
		public double Size { get; private set; }
		public int[] DisplaySubdivisions { get; private set; }

		#endregion // Public Properties
	}
}
