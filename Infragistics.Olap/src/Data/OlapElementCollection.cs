using System.Collections.Generic;
using System.Collections.ObjectModel;
namespace Infragistics.Olap.Data
{
	/// <summary>
	/// A read-only view over its owner's list; the owner adds to the list, and the changes show
	/// through.
	/// </summary>
	public class OlapElementCollection<T> : ReadOnlyCollection<T> where T : class
	{
		public OlapElementCollection(IList<T> list)
			: base(list)
		{
		}

		/// <summary>
		/// The element with the given unique name, or null when there is none.
		/// </summary>
		public T this[string uniqueName]
		{
			get
			{
				foreach (T item in Items)
				{
					IOlapElement element = item as IOlapElement;
					if (element != null && element.UniqueName == uniqueName)
						return item;
				}
				return null;
			}
		}
	}
}
