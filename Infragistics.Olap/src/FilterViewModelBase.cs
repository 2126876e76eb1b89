using System.Collections.Generic;
using Infragistics.Olap.Data;
namespace Infragistics.Olap
{
	/// <summary>
	/// A hierarchy placed on the filters, rows or columns, with the members chosen from it. With
	/// no filter members, the query uses the hierarchy's default member.
	/// </summary>
	public class FilterViewModelBase : IFilterViewModel
	{
		public FilterViewModelBase(IDataProvider dataProvider, ICube cube, IHierarchy hierarchy, bool parentInFront)
		{
			DataProvider = dataProvider;
			Cube = cube;
			Hierarchy = hierarchy;
			ParentInFront = parentInFront;
		}

		public IDataProvider DataProvider { get; private set; }
		public ICube Cube { get; private set; }
		public IHierarchy Hierarchy { get; private set; }
		public bool ParentInFront { get; private set; }
		public IEnumerable<IFilterMember> FilterMembers { get; set; }
	}

	/// <summary>
	/// A member of a filter, with its selection, expansion and child filter members.
	/// </summary>
	public class FilterMember : IFilterMember
	{
		public FilterMember(IMember member, bool? isSelected, bool isExpanded, IEnumerable<IFilterMember> filterMembers)
		{
			Member = member;
			IsSelected = isSelected;
			IsExpanded = isExpanded;
			FilterMembers = filterMembers;
		}

		public IMember Member { get; private set; }
		public bool? IsSelected { get; private set; }
		public bool IsExpanded { get; private set; }
		public IEnumerable<IFilterMember> FilterMembers { get; private set; }
	}

	public class BaseMeasureViewModel : IMeasureViewModel
	{
		public BaseMeasureViewModel(IOlapViewModel viewModel, IDataProvider dataProvider, ICube cube, IMeasure measure)
		{
			ViewModel = viewModel;
			DataProvider = dataProvider;
			Cube = cube;
			Measure = measure;
		}

		public IOlapViewModel ViewModel { get; private set; }
		public IDataProvider DataProvider { get; private set; }
		public ICube Cube { get; private set; }
		public IMeasure Measure { get; private set; }
	}

	/// <summary>
	/// Stands for the measures on the rows or columns when there are several of them.
	/// </summary>
	public class MeasureListViewModel : IMeasureListViewModel
	{
		public MeasureListViewModel(IList<IMeasure> measures)
		{
			Measures = new OlapElementCollection<IMeasure>(measures);
		}

		public OlapElementCollection<IMeasure> Measures { get; private set; }
	}
}
