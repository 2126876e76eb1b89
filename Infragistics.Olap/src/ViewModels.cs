using System.Collections.Generic;
using Infragistics.Olap.Data;
namespace Infragistics.Olap
{
	public interface IConnectionSettings
	{
	}

	public interface IOlapViewModel
	{
	}

	/// <summary>
	/// An item placed on the filters, rows, columns or measures area.
	/// </summary>
	public interface IAreaItemViewModel
	{
	}

	public interface IFilterViewModel : IAreaItemViewModel
	{
		IEnumerable<IFilterMember> FilterMembers { get; }
		bool ParentInFront { get; }
		IHierarchy Hierarchy { get; }
	}

	public interface IFilterMember
	{
		IMember Member { get; }
		/// <summary>
		/// Null when only some of the children are selected.
		/// </summary>
		bool? IsSelected { get; }
		bool IsExpanded { get; }
		IEnumerable<IFilterMember> FilterMembers { get; }
	}

	public interface IMeasureViewModel : IAreaItemViewModel
	{
		IMeasure Measure { get; }
	}

	public interface IMeasureListViewModel : IAreaItemViewModel
	{
		OlapElementCollection<IMeasure> Measures { get; }
	}

	/// <summary>
	/// One link of the ancestor chain of a prefiltered member.
	/// </summary>
	public class PrefilteredMemberInfo
	{
		public string UniqueName { get; set; }
		public bool IsSelected { get; set; }
		public PrefilteredMemberInfo Parent { get; set; }
		public PrefilteredMemberInfo Child { get; set; }
	}
}
