/*
 * Holds one query as row, column and slicer axes plus the cube they apply to. All four are set
 * once by the constructor, since the setters are private.
 */
namespace Infragistics.Olap.Data.Base
{
	public class Query : IQuery
	{
		public Query(IQueryAxis rowAxis, IQueryAxis columnAxis, IQueryAxis slicerAxis, ICube cube)
		{
			RowAxis = rowAxis;
			ColumnAxis = columnAxis;
			SlicerAxis = slicerAxis;
			this.Cube = cube;
		}
		#region Members
		public IQueryAxis RowAxis { get; private set; }
		public IQueryAxis ColumnAxis { get; private set; }
		public IQueryAxis SlicerAxis { get; private set; }
		public ICube Cube { get; private set; } 
		#endregion
    }
}
