/*
 * Loads OLAP metadata and members from an XMLA server through SOAP Discover requests, and turns
 * pivot area view models into query axes. Each loader gets a new web client from the connection,
 * attaches a completion handler, and builds a Discover request. The request carries the catalog
 * property, an optional DataSourceInfo and rowset restrictions, and is sent with a user-state
 * object: a schema, cube, level, member or filter view model. The handler reads that object back
 * to know what to fill, maps each rowset "row" element into metadata objects through base-class
 * helpers, and raises the matching completion event. Dimension metadata arrives over three
 * requests sent one after another. CreateQuery walks the filter-member selection trees to build
 * row, column and slicer axes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml.Linq;
using Infragistics.Olap.Data;
using Infragistics.Olap.Data.Xmla;
using SqlAnalysisServices2008 = Infragistics.Olap.Data.Xmla.SqlAnalysisServices2008;
using Tuple = Infragistics.Olap.Data.Xmla.SqlAnalysisServices2008.Tuple;
using System.Collections.ObjectModel;

namespace Infragistics.Olap.Xmla
{
    /// <summary>
    /// Direct XMLAspx provider
    /// </summary>
    public class XmlaDataProvider : DataProviderBase
    {
        /// <summary>
        /// Source of the settings and of every SOAP web client used by the loaders; each request
        /// takes a new client from it.
        /// </summary>
        private readonly XmlaConnection _xmlaConnection;

        /// <summary>
        /// The XmlaDataProvider constructor. As a parameter needs an instance of the XmlaConnection class.
        /// </summary>
        /// <param name="connection"></param>
        public XmlaDataProvider(IOlapConnection connection)
        {
            // Stored through an `as` cast, so a connection of any other type leaves this field
            // null.
            _xmlaConnection = connection as XmlaConnection;
        }

        /// <summary>
        /// Connection settings
        /// </summary>
        public override IConnectionSettings ConnectionSettings
        {
            get
            {
                // Read straight from the connection on each access; nothing is cached here.
                return _xmlaConnection.ConnectionSettings;
            }
        }

        /// <summary>
        /// Connection
        /// </summary>
        public XmlaConnection Connection
        {
            get
            {
                // The same instance given to the constructor, after the cast.
                return _xmlaConnection;
            }
        }

        #region Non overridden
        /// <summary>
        /// A string that contains the content for the DataSourceInfo property of the Discover call. Empty if there is no specific value. 
        /// If you are using Analysis Services the format of the content of this property is: ProviderName=MSOLAP.4;CATALOG=AdventureWorks
        /// </summary>
        public string DataSourceInfo { get; set; }
        #endregion

        #region Schema, cube

        /// <summary>
        /// Function to load schema using XmlaWebClient
        /// </summary>
        public override void LoadSchemaAsync()
        {
            // The handler is attached before RequestAsync is called, so it is in place whenever
            // the response arrives.
            var webClient = _xmlaConnection.GetXmlaSoapWebClient<DiscoverResponseResult>();
            webClient.RequestCompleted += XmlaServiceDiscoverSchemaCompleted;
            // The catalogs rowset is requested without restrictions, so every catalog row the
            // server returns becomes a database.
            var request = new XmlaSoapMethodDiscover(SchemaCatalogsStringConstant);
            if (!String.IsNullOrEmpty(DataSourceInfo))
            {
                // Sent only when set; both null and empty leave the property out of the request.
                request.Properties.Add("DataSourceInfo", DataSourceInfo);
            }
            // A new, empty OlapSchema travels as user state; the schema handler adds the databases
            // to it and passes it out in the completion event args.
            webClient.RequestAsync(request, new SqlAnalysisServices2008.OlapSchema());
        }
        /// <summary>
        /// Function to load cubes using XmlaWebClient
        /// </summary>
        /// <param name="catalogName">Catalog</param>
        public override void LoadCubesAsync(string catalogName)
        {
            var webClient = _xmlaConnection.GetXmlaSoapWebClient<DiscoverResponseResult>();
            webClient.RequestCompleted += XmlaServiceDiscoverCubesCompleted;
            var request = new XmlaSoapMethodDiscover(SchemaCubesStringConstant);
            // The catalog goes twice: as the Catalog property of the request and as the
            // CATALOG_NAME restriction that filters the returned rows.
            request.Properties.Add(CatalogPropertyNameStringConstant, catalogName);
            if (!String.IsNullOrEmpty(DataSourceInfo))
            {
                request.Properties.Add("DataSourceInfo", DataSourceInfo);
            }
            request.Restrictions.Add(CatalogNameStringConstant, catalogName);
            // Again a new OlapSchema, not the one from LoadSchemaAsync; the cubes handler clears
            // its cubes and fills it, so the event delivers a schema holding only these cubes.
            webClient.RequestAsync(request, new SqlAnalysisServices2008.OlapSchema());
        }
        #endregion

        #region Measures
        /// <summary>
        /// Function to load measures using XmlaWebClient
        /// </summary>
        /// <param name="cube">Cube to use</param>
        public override void LoadMeasuresAsync(ICube cube)
        {
            // Any ICube that is not this provider's cube type returns here without a request, so
            // no measures completion event is raised for it.
            var xmlaCube = cube as SqlAnalysisServices2008.Cube;
            if (xmlaCube == null)
            {
                return;
            }
            var webClient = _xmlaConnection.GetXmlaSoapWebClient<DiscoverResponseResult>();
            webClient.RequestCompleted += XmlaServiceDiscoverMeasuresCompleted;
            var request = new XmlaSoapMethodDiscover(SchemaMeasuresStringConstant);
            request.Properties.Add(CatalogPropertyNameStringConstant, xmlaCube.CatalogName);
            if (!String.IsNullOrEmpty(DataSourceInfo))
            {
                request.Properties.Add("DataSourceInfo", DataSourceInfo);
            }
            request.Restrictions.Add(CatalogNameStringConstant, xmlaCube.CatalogName);
            // Narrows the rowset to one catalog and one cube; cube.Name and xmlaCube.Name refer to
            // the same object.
            request.Restrictions.Add(CubeNameStringConstant, cube.Name);
            // The cube itself is the user state; the measures handler adds each parsed measure to
            // it.
            webClient.RequestAsync(request, xmlaCube);
        }
        #endregion

        #region Dimensions, MeasureGroupDimensions
        /// <summary>
        /// Function to load dimensions using XmlaWebClient
        /// </summary>
        /// <param name="cube">Cube to use</param>
        public override void LoadDimensionsAsync(ICube cube)
        {
            var xmlaCube = cube as SqlAnalysisServices2008.Cube;
            if (xmlaCube == null)
            {
                return;
            }
            var webClient = _xmlaConnection.GetXmlaSoapWebClient<DiscoverResponseResult>();
            // Starts the dimension chain; this handler loads the dimensions and then sends the
            // hierarchies request itself.
            webClient.RequestCompleted += XmlaServiceDiscoverDimensionsCompleted;
            var request = new XmlaSoapMethodDiscover(SchemaDimensionsStringConstant);
            request.Properties.Add(CatalogPropertyNameStringConstant, xmlaCube.CatalogName);
            if (!String.IsNullOrEmpty(DataSourceInfo))
            {
                request.Properties.Add("DataSourceInfo", DataSourceInfo);
            }
            request.Restrictions.Add(CatalogNameStringConstant, xmlaCube.CatalogName);
            request.Restrictions.Add(CubeNameStringConstant, cube.Name);
            // The cube stays the user state through all three steps, so each handler adds to the
            // same cube.
            webClient.RequestAsync(request, xmlaCube);
        }

        /// <summary>
        /// Function to load relations between dimensions and meausure groups using XmlaWebClient
        /// </summary>
        /// <param name="cube">Cube to use</param>
        public override void LoadMeasureGroupDimensionsAsync(ICube cube)
        {
            var xmlaCube = cube as SqlAnalysisServices2008.Cube;
            if (xmlaCube == null)
            {
                return;
            }
            var webClient = _xmlaConnection.GetXmlaSoapWebClient<DiscoverResponseResult>();
            // Rows of this rowset pair a dimension unique name with a measure group name; the
            // handler links each pair on the cube.
            webClient.RequestCompleted += XmlaServiceDiscoverMeasureGroupDimensionsCompleted;
            var request = new XmlaSoapMethodDiscover(SchemaMeasureGroupDimensionsStringConstant);
            request.Properties.Add(CatalogPropertyNameStringConstant, xmlaCube.CatalogName);
            if (!String.IsNullOrEmpty(DataSourceInfo))
            {
                request.Properties.Add("DataSourceInfo", DataSourceInfo);
            }
            request.Restrictions.Add(CatalogNameStringConstant, xmlaCube.CatalogName);
            request.Restrictions.Add(CubeNameStringConstant, cube.Name);
            // The handler reports the cube's MeasureGroups collection as user state, not the cube
            // passed here.
            webClient.RequestAsync(request, xmlaCube);
        }

        /// <summary>
        /// Function to load measure groups using XmlaWebClient
        /// </summary>
        /// <param name="cube">Cube to use</param>
        public override void LoadMeasureGroupsAsync(ICube cube)
        {
            var xmlaCube = cube as SqlAnalysisServices2008.Cube;
            if (xmlaCube == null)
            {
                return;
            }
            var webClient = _xmlaConnection.GetXmlaSoapWebClient<DiscoverResponseResult>();
            // On success the handler adds a shared all-groups entry ahead of the groups parsed
            // from the rows.
            webClient.RequestCompleted += XmlaServiceDiscoverMeasureGroupsCompleted;
            var request = new XmlaSoapMethodDiscover(SchemaMeasureGroupsStringConstant);
            request.Properties.Add(CatalogPropertyNameStringConstant, xmlaCube.CatalogName);
            if (!String.IsNullOrEmpty(DataSourceInfo))
            {
                request.Properties.Add("DataSourceInfo", DataSourceInfo);
            }
            request.Restrictions.Add(CatalogNameStringConstant, xmlaCube.CatalogName);
            request.Restrictions.Add(CubeNameStringConstant, cube.Name);
            // As with measure-group dimensions, the completion event carries cube.MeasureGroups
            // rather than the cube.
            webClient.RequestAsync(request, xmlaCube);
        }
        #endregion

        #region Levels, Members
        /// <summary>
        /// Function to load members using WebClient
        /// </summary>
        /// <param name="cube">Cube to use</param>
        /// <param name="level">Level to use</param>
        public override void LoadMembersAsync(ICube cube, ILevel level)
        {
            // Only a level of this provider's type is loaded; the Level object becomes the user
            // state, so the handler adds the members to the level.
            var xmlaLevel = level as SqlAnalysisServices2008.Level;
            if (xmlaLevel == null) return;
            // Merged into the request after the catalog and cube restrictions in
            // LoadMembersAsyncImpl.
            var restrictions = new Dictionary<string, object>
                                   {
                                       {LevelUniqueNameStringConstant, level.UniqueName}
                                   };
            LoadMembersAsyncImpl(cube, xmlaLevel, restrictions);
        }

        /// <summary>
        /// Function to load members using WebClient
        /// </summary>
        /// <param name="cube">Cube to use</param>
        /// <param name="filterMember">FilterMember to use</param>
        public override void LoadMembersAsync(ICube cube, IFilterMember filterMember)
        {
            // The filter member's own Member supplies the unique name of the parent whose children
            // are requested.
            var member = filterMember.Member as SqlAnalysisServices2008.Member;
            // Passed as the TREE_OP restriction, together with the member unique name.
            const int treeOpChildren = 1;
            if (member == null) return;
            var restrictions = new Dictionary<string, object>
                                   {
                                       {TreeOpStringConstant, treeOpChildren},
                                       {MemberUniqueNameStringConstant, member.UniqueName}
                                   };
            // The IFilterMember, not its Member, is the user state; the members handler recognises
            // it and adds the children under fm.Member.
            LoadMembersAsyncImpl(cube, filterMember, restrictions);
        }
        
        /// <summary>
        /// Function to load members using WebClient
        /// </summary>
        /// <param name="cube">Cube to use</param>
        /// <param name="member">Member to use</param>
        public override void LoadMembersAsync(ICube cube, IMember member)
        {
            // Children of an already loaded member; only this provider's member type is accepted.
            var xmlaMember = member as SqlAnalysisServices2008.Member;
            const int treeOpChildren = 1;
            if (xmlaMember == null) return;
            var restrictions = new Dictionary<string, object>
                                   {
                                       {TreeOpStringConstant, treeOpChildren},
                                       {MemberUniqueNameStringConstant, xmlaMember.UniqueName}
                                   };
            // The member is the user state; the handler gives the children the next deeper level
            // of the member's hierarchy.
            LoadMembersAsyncImpl(cube, xmlaMember, restrictions);
        }

	    /// <summary>
	    /// protected function to load filtering members
	    /// </summary>
		/// <param name="cube">Cube</param>
	    /// <param name="filterViewModel">filtered ViewModel</param>
	    /// <param name="memberUniqueName">Member</param>
	    /// <param name="treeOpValue">Int represeting filter</param>
	    /// <param name="action">Action to use</param>
	    public override void LoadMembers(ICube cube, IFilterViewModel filterViewModel, string memberUniqueName, int treeOpValue, Action<IFilterViewModel, PrefilteredMemberInfo> action)
		{
            // A cube of another type returns without a request, and the action is then never
            // called.
            if (!(cube is SqlAnalysisServices2008.Cube))
            {
                return;
            }

			// Unlike the other loaders this one uses an inline handler and reports through the
			// caller's action instead of a base-class completion event.
			var webClient = this._xmlaConnection.GetXmlaSoapWebClient<DiscoverResponseResult>();
    		webClient.RequestCompleted += (sender, args) =>
				{
                    // The user state is the filterViewModel passed to RequestAsync below, handed
                    // back to the action unchanged.
                    var vm = args.UserState as IFilterViewModel;

					// A failed or cancelled request has no rows to read; the action gets no chain.
					if (args.Error != null || args.Cancelled)
					{
						action(vm, null);
						return;
					}

					// Lazy query, enumerated once by the loop below; only MEMBER_UNIQUE_NAME is
					// read, and a row lacking it yields a null name.
					var members = from c in args.Result.Return.Elements(XName.Get(RowStringConstant, Namespaces.Rowset))
								  select StringOrNull(c.Element(XName.Get(MemberUniqueNameStringConstant, Namespaces.Rowset)));

    				// The requested member forms the tail of the chain: selected, no child, its
    				// parent set by the first row.
    				PrefilteredMemberInfo lastInfoItem = new PrefilteredMemberInfo()
    				                                         {
    				                                         	UniqueName = memberUniqueName,
    				                                         	IsSelected = true,
    				                                         	Parent = null
    				                                         };

    				// Each row is pushed in front of the chain. Example: requested X and rows A
    				// then B give B → A → X, with B returned as the head with a null Parent, so
    				// the last row becomes the root. With no rows the action gets X alone.
    				foreach(var uniqueName in members)
			{
				var infoItem = new PrefilteredMemberInfo() {UniqueName = uniqueName, IsSelected = false};
				infoItem.Child = lastInfoItem;
				infoItem.Parent = null;
				lastInfoItem.Parent = infoItem;
				lastInfoItem = infoItem;
			}
                    // Head of the chain, or X itself when the rowset was empty.
                    action(vm, lastInfoItem);
				};
            // Members rowset, restricted to the cube and filtered by the caller's tree operation
            // and member.
            var request = new XmlaSoapMethodDiscover(SchemaMembersStringConstant);
            request.Properties.Add(CatalogPropertyNameStringConstant, ((SqlAnalysisServices2008.Cube)cube).CatalogName);
            if (!String.IsNullOrEmpty(DataSourceInfo))
            {
                request.Properties.Add("DataSourceInfo", DataSourceInfo);
            }
            request.Restrictions.Add(CatalogNameStringConstant, ((SqlAnalysisServices2008.Cube)cube).CatalogName);
            request.Restrictions.Add(CubeNameStringConstant, cube.Name);
			// treeOpValue is passed through unchanged; its meaning is decided by the caller.
			request.Restrictions.Add(TreeOpStringConstant, treeOpValue);
    		request.Restrictions.Add(MemberUniqueNameStringConstant, memberUniqueName);
			// The filter view model is the user state read back as vm in the handler above.
			webClient.RequestAsync(request, filterViewModel);			
		}

        #endregion

        #region Implementation

        /// <summary>
        /// Builds the three axes for one query. Row and column axes get the full measures list, but
        /// GetQueryAxis adds a measure set only when there are two or more measures, while
        /// GetSlicerAxis puts a measure on the slicer only when there is exactly one. Example: one
        /// measure lands on the slicer; three measures land on whichever axis holds the
        /// IMeasureListViewModel; zero measures appear nowhere.
        /// </summary>
        internal static IQuery CreateQuery(List<IAreaItemViewModel> filterItems, List<IAreaItemViewModel> rowItems, 
            List<IAreaItemViewModel> columnItems, List<IAreaItemViewModel> measures, ICube cube)
        {
            IQueryAxis columnAxis = GetQueryAxis(columnItems, measures);
            IQueryAxis rowAxis = GetQueryAxis(rowItems, measures);
            IQueryAxis slicerAxis = GetSlicerAxis(measures, filterItems);

            // The Query constructor takes rows first, then columns, then the slicer; any axis may
            // be null when it yields no sets.
            return new SqlAnalysisServices2008.Query(rowAxis, columnAxis, slicerAxis, cube);
        }

        /// <summary>
        /// Exposes the base class's protected static helper to other code in this assembly and to
        /// FillMembers below.
        /// </summary>
        internal static void AddMember(SqlAnalysisServices2008.Member parentMember, IMember member)
        {
            DataProviderBase.AddMember(parentMember, member);
        }

        /// <summary>
        /// Same pass-through pattern for the base helper that sets a member's total flag.
        /// </summary>
        internal static void SetMemberTotal(SqlAnalysisServices2008.Member member, bool isTotal)
        {
            DataProviderBase.SetMemberIsTotal(member, isTotal);
        }
        #endregion

        #region Kpis
        protected static void AddKeyPerformanceIndicator(SqlAnalysisServices2008.Cube cube, SqlAnalysisServices2008.KeyPerformanceIndicator keyPerformanceIndicator)
        {
            // Adds straight to the cube's KPI collection with no further handling.
            cube.KeyPerformanceIndicatorsCollection.Add(keyPerformanceIndicator);
        }
        #endregion
        
		#region Databases

		/// <summary>
		/// Method adds a database to the schema.
		/// </summary>
		/// <param name="schema">Schema to add database</param>
		/// <param name="database">Database to add to schema</param>
		protected static void AddDatabase(SqlAnalysisServices2008.OlapSchema schema, IDatabase database)
		{
			// Adds straight to the schema's database collection; the schema handler calls this
			// once per catalog row.
			schema.DatabasesCollection.Add(database);
		}

		#endregion

		#region Utils
		/// <summary>
		/// A missing element gives null; a present one gives its text through the XElement string
		/// conversion, so an empty element gives an empty string.
		/// </summary>
		private static string StringOrNull(XElement element)
		{
			return (element == null) ? null : (string)element;
		}

		/// <summary>
		/// A missing element gives the caller's default; a present one is converted with XML date
		/// rules, and text that is not a valid date throws FormatException.
		/// </summary>
		private static DateTime DateTimeOrDefault(XElement element, DateTime defaultDateTime)
		{
			return (element == null) ? defaultDateTime : (DateTime)element;
		}

		/// <summary>
		/// A missing element gives 0; text that is not an integer throws during the conversion.
		/// </summary>
		private static int IntValue(XElement element)
		{
			return (element == null) ? 0 : (int)element;
		}

		/// <summary>
		/// A missing element gives the default enum's number as text; Enum.Parse accepts numeric
		/// strings, so the caller can parse either result the same way.
		/// </summary>
		private static string EnumValue(XElement element, int enumDefault)
		{
			return (element == null) ? enumDefault.ToString() : (string) element;
		}

		/// <summary>
		/// Top-level walk of a filter tree. Items with IsSelected true or null are copied into
		/// members; top-level items with false are dropped, not added to exceptMembers. Children go
		/// under each copy through the overload that takes a parent Member.
		/// </summary>
		private static void FillMembers(ICollection<IMember> exceptMembers, ICollection<IMember> members, IEnumerable<IFilterMember> filterMembers)
		{
			foreach (var fm in filterMembers)
			{
				// IsSelected is a nullable bool; both true and null count as included here.
				if (fm.IsSelected == true || fm.IsSelected == null)
				{
					// A new Member is built from fm.Member's values, so the children added below
					// attach to the copy and leave the view model's member untouched.
					var m = new SqlAnalysisServices2008.Member(fm.Member.Name,
															   fm.Member.UniqueName,
															   fm.Member.Caption,
															   fm.Member.ParentUniqueName,
															   fm.Member.LevelName,
															   fm.Member.LevelDepth,
															   fm.Member.ParentLevel,
															   fm.Member.ChildCount,
															   fm.Member.DrilledDown,
															   fm.Member.ParentSameAsPrevious,
															   fm.Member.IsTotal);
					members.Add(m);

					// Recursion rule: selected and collapsed stops here, so the member stands
					// alone; selected and expanded descends; null always descends.
					if (!fm.IsExpanded && fm.IsSelected != null) continue;

					if (fm.FilterMembers != null)
					{
						// m has the concrete Member type, so this call binds to the overload that
						// adds children under m.
						FillMembers(exceptMembers, m, fm.FilterMembers);
					}
				}
			}
		}

		/// <summary>
		/// Flattens every item whose IsSelected is exactly true, at any depth, into one list,
		/// descending into all children whatever their selection or expansion. Example: a selected
		/// parent with one selected and one unselected child adds the parent and the first child.
		/// </summary>
		private static void FillMembersSelected(ICollection<IMember> members, IEnumerable<IFilterMember> filterMembers)
		{
			foreach (var fm in filterMembers)
			{
				if (fm.IsSelected == true)
				{
					var m = new SqlAnalysisServices2008.Member(fm.Member.Name,
															   fm.Member.UniqueName,
															   fm.Member.Caption,
															   fm.Member.ParentUniqueName,
															   fm.Member.LevelName,
															   fm.Member.LevelDepth,
															   fm.Member.ParentLevel,
															   fm.Member.ChildCount,
															   fm.Member.DrilledDown,
															   fm.Member.ParentSameAsPrevious,
															   fm.Member.IsTotal);
					members.Add(m);
				}
				if (fm.FilterMembers != null)
				{
					FillMembersSelected(members, fm.FilterMembers);
				}
			}
		}

		/// <summary>
		/// Child-level walk. Every item gets a copy; included items (true or null) are attached
		/// under parentMember, and unselected ones go to exceptMembers. Children of unselected
		/// items are not visited.
		/// </summary>
		private static void FillMembers(ICollection<IMember> exceptMembers, SqlAnalysisServices2008.Member parentMember, IEnumerable<IFilterMember> filterMembers)
		{
			foreach (var fm in filterMembers)
			{
				var m = new SqlAnalysisServices2008.Member(fm.Member.Name,
															  fm.Member.UniqueName,
															  fm.Member.Caption,
															  fm.Member.ParentUniqueName,
															  fm.Member.LevelName,
															  fm.Member.LevelDepth,
															  fm.Member.ParentLevel,
															  fm.Member.ChildCount,
															  fm.Member.DrilledDown,
															  fm.Member.ParentSameAsPrevious,
															  fm.Member.IsTotal);
				if (fm.IsSelected == true || fm.IsSelected == null)
				{
					if (fm.FilterMembers != null)
					{
						// Same descent rule as the top level, applied only when the item has
						// children.
						if (fm.IsExpanded || fm.IsSelected == null)
						{
							FillMembers(exceptMembers, m, fm.FilterMembers);	
						}							
					}
					// Attached after the recursion, so the copy already carries its own subtree
					// when it is added.
					AddMember(parentMember, m);
				}
				else
				{
					// exceptMembers is one flat list of every unselected member found under
					// included parents, at any depth.
					exceptMembers.Add(m);
				}
			}
		}

        /// <summary>
        /// Returns null when there are neither filter items nor measures, and also when none of
        /// them yields a set.
        /// </summary>
        private static IQueryAxis GetSlicerAxis(ICollection<IAreaItemViewModel> measures, ICollection<IAreaItemViewModel> filterItems)
        {
            if (measures.Count > 0 || filterItems.Count > 0)
            {
                List<IQuerySet> querySets = new List<IQuerySet>();
                if (filterItems.Count() > 0)
                {
                    // Every filter item must be an IFilterViewModel; the explicit cast in foreach
                    // throws InvalidCastException for any other type.
                    foreach (IFilterViewModel filterViewModel in filterItems)
                    {
                        List<ITuple> tuples = new List<ITuple>();
                        List<IMember> members = new List<IMember>();

                        if (filterViewModel.FilterMembers != null)
						{
							// Only fully selected members count on the slicer, flattened across
							// the whole tree.
							FillMembersSelected(members, filterViewModel.FilterMembers);
						}
						if (members.Count > 0)
						{
							// All selected members of one filter go into a single tuple; a filter
							// with no selection adds no set at all.
							tuples.Add(new Tuple(new OlapElementCollection<IMember>(members)));
						}

                        if (tuples.Count > 0)
                        {
                            SqlAnalysisServices2008.QueryMemberSet tmpSet;

                            // Slicer sets carry no except collection; only ParentInFront comes
                            // from the view model.
                            tmpSet = new SqlAnalysisServices2008.QueryMemberSet(new ReadOnlyCollection<ITuple>(tuples), null, filterViewModel.ParentInFront);

						    querySets.Add(tmpSet);
					
                        }
                    }
                }
                // Add measures
                if (measures.Count == 1)
                {
                    // Reached only for exactly one measure; each measures item must be an
                    // IMeasureViewModel or the foreach cast throws.
                    foreach (IMeasureViewModel measure in measures)
                    {
                        List<ITuple> tuples = new List<ITuple>();
                        List<IMember> members = new List<IMember>();

						// Only the measure's unique name is set; every other member field is null,
						// zero or false.
						members.Add(new SqlAnalysisServices2008.Member(null, measure.Measure.UniqueName, null, null, null, 0, null, 0, false, false,false));

                        tuples.Add(new Tuple(new OlapElementCollection<IMember>(members)));

						// ParentInFront is fixed to true for the measure set.
						SqlAnalysisServices2008.QueryMemberSet tmpSet = new SqlAnalysisServices2008.QueryMemberSet(new ReadOnlyCollection<ITuple>(tuples), null, true);

                        querySets.Add(tmpSet);

                    }

                }
                // Filter sets come first in the list, then the measure set, in the order they were
                // added.
                if (querySets.Count > 0)
                {
                    return new SqlAnalysisServices2008.QueryAxis(querySets.AsReadOnly(), null);
                }
            }
            return null;
        }

        /// <summary>
        /// Builds one axis: each filter view model becomes a member set, and other items become a
        /// measure set only when there are two or more measures. An empty items list or no
        /// resulting sets gives null.
        /// </summary>
        private static IQueryAxis GetQueryAxis(ICollection<IAreaItemViewModel> items, ICollection<IAreaItemViewModel> measures)
        {

            List<IQuerySet> querySets = new List<IQuerySet>();
            if (items.Count > 0)
            {
                foreach (IAreaItemViewModel itemVM in items)
                {
                    List<ITuple> tuples = new List<ITuple>();
                    List<IMember> members = new List<IMember>();
					List<IMember> exceptMembers = new List<IMember>();
                    IFilterViewModel filterViewModel = itemVM as IFilterViewModel;
                    if (filterViewModel != null)
                    {
					    if (filterViewModel.FilterMembers != null)
					    {
					    	// With a selection tree, included members go into the tuple and
					    	// unselected ones under included parents go into exceptMembers.
					    	FillMembers(exceptMembers, members, filterViewModel.FilterMembers);
					    }
                        else
                        {
                            // Without a selection tree the hierarchy's DefaultMember unique name
                            // is used, tied to the first level, so Levels must have at least one
                            // entry.
                            var m = new SqlAnalysisServices2008.Member(null, filterViewModel.Hierarchy.DefaultMember, null, null, filterViewModel.Hierarchy.Levels[0].UniqueName, 0, filterViewModel.Hierarchy.Levels[0], 0, false, false, false);
                            members.Add(m);
                        }

						if (members.Count > 0)
						{
							// One tuple holds every member collected for this area item.
							tuples.Add(new Tuple(new OlapElementCollection<IMember>(members)));
						}

                        if (tuples.Count > 0)
                        {
                            SqlAnalysisServices2008.QueryMemberSet tmpSet;

                            // The except collection is passed even when empty, unlike on the
                            // slicer axis.
                            tmpSet = new SqlAnalysisServices2008.QueryMemberSet(
								new ReadOnlyCollection<ITuple>(tuples), 
								new OlapElementCollection<IMember>(exceptMembers), 
								filterViewModel.ParentInFront);

						    querySets.Add(tmpSet);
					
                        }
                    }
                    else if (measures.Count > 1)
                    {
                        // With exactly one measure the measure list item is skipped here, because
                        // the slicer axis carries that measure.
                        IMeasureListViewModel measureListVM = itemVM as IMeasureListViewModel;
                        if (measureListVM != null)
						{
							// The measure list view model's measures are passed as they are.
							querySets.Add(new SqlAnalysisServices2008.QueryMeasureSet(measureListVM.Measures));
						}
					}
                }
                if (querySets.Count > 0)
                {
                    // The axis keeps the sets in area-item order.
                    return new SqlAnalysisServices2008.QueryAxis(querySets.AsReadOnly(), null);
                }
            }
            return null;

        }

        #region Get
		/// <summary>
		/// Private method implementation of LoadMembersAsync.
		/// </summary>
		/// <param name="cube">Cube to use</param>
		/// <param name="userState">User State object to use</param>
		/// <param name="restrictions">Restrictions to use</param>
        private void LoadMembersAsyncImpl(ICube cube, object userState, IDictionary<string, object> restrictions)
        {
            // A non-cube cube or a null user state returns without a request and without a
            // completion event.
            if (!(cube is SqlAnalysisServices2008.Cube) || userState == null)
            {
                return;
            }

            var webClient = _xmlaConnection.GetXmlaSoapWebClient<DiscoverResponseResult>();
            // Every member load shares this handler, which tells level, member and filter member
            // apart by the user state's type.
            webClient.RequestCompleted += XmlaServiceDiscoverMembersCompleted;
            var request = new XmlaSoapMethodDiscover(SchemaMembersStringConstant);
            request.Properties.Add(CatalogPropertyNameStringConstant, ((SqlAnalysisServices2008.Cube)cube).CatalogName);
            if (!String.IsNullOrEmpty(DataSourceInfo))
            {
                request.Properties.Add("DataSourceInfo", DataSourceInfo);
            }
            request.Restrictions.Add(CatalogNameStringConstant, ((SqlAnalysisServices2008.Cube)cube).CatalogName);
            request.Restrictions.Add(CubeNameStringConstant, cube.Name);

			// The caller's restrictions are added after the catalog and cube restrictions.
			foreach (var restriction in restrictions)
			{
				request.Restrictions.Add(restriction.Key, restriction.Value);
			}
            // The user state is the level, member or filter member the handler fills.
            webClient.RequestAsync(request, userState);			
        }

		/// <summary>
		/// Builds databases from catalog rows, using CATALOG_NAME for the first three constructor
		/// arguments and DESCRIPTION for the fourth.
		/// </summary>
		private void XmlaServiceDiscoverSchemaCompleted(object sender, RequestCompletedEventArgs<DiscoverResponseResult> e)
		{
			var schema = e.UserState as SqlAnalysisServices2008.OlapSchema;
			// With an error nothing is parsed, but the completion event below is still raised.
			if (e.Error == null)
			{						
				var result = e.Result;
				if (result != null)
				{
					// DATABASES
					var databases = from c in result.Return.Elements(XName.Get(RowStringConstant, Namespaces.Rowset))
									select new SqlAnalysisServices2008.Database(StringOrNull(c.Element(XName.Get(CatalogNameStringConstant, Namespaces.Rowset))),
																				StringOrNull(c.Element(XName.Get(CatalogNameStringConstant, Namespaces.Rowset))),
																				StringOrNull(c.Element(XName.Get(CatalogNameStringConstant, Namespaces.Rowset))),
                                                                                StringOrNull(c.Element(XName.Get(DescriptionStringConstant, Namespaces.Rowset))));
					// Enumerating runs the query; each row's database is added to the schema from
					// the user state.
					foreach (var database in databases)
					{
						AddDatabase(schema, database);
					}
				}
			}
			// Raised in every case, carrying the schema (possibly empty) and the error and cancel
			// flags.
			OnLoadSchemaCompleted(new LoadSchemaCompletedEventArgs(schema, e.Error, e.Cancelled, e.UserState));
		}

		private void XmlaServiceDiscoverCubesCompleted(object sender, RequestCompletedEventArgs<DiscoverResponseResult> e)
		{
			var schema = e.UserState as SqlAnalysisServices2008.OlapSchema;
			// Both a schema user state and no error are needed before any cube is parsed.
			if (schema != null && e.Error == null)
			{
				var result = e.Result;
				// CUBE_TYPE text is compared exactly with CUBE and DIMENSION; anything else, a
				// missing element included, becomes Generic. Missing update times become
				// DateTime.MinValue.
				if (result != null)
				{
					// CUBES
					var cubes = from c in result.Return.Elements(XName.Get(RowStringConstant, Namespaces.Rowset))
								select new SqlAnalysisServices2008.Cube(StringOrNull(c.Element(XName.Get(CubeNameStringConstant, Namespaces.Rowset))),
																		StringOrNull(c.Element(XName.Get(CubeCaptionStringConstant, Namespaces.Rowset))),
																		StringOrNull(c.Element(XName.Get(DescriptionStringConstant, Namespaces.Rowset))),
																		(
																		(StringOrNull(c.Element(XName.Get(CubeTypeStringConstant, Namespaces.Rowset)))) == CubeStringConstant ? 
                                                                        SqlAnalysisServices2008.CubeType.Cube :
                                                                            (string)c.Element(XName.Get(CubeTypeStringConstant, Namespaces.Rowset)) == DimensionStringConstant ?
                                                                            SqlAnalysisServices2008.CubeType.Dimension :
                                                                            SqlAnalysisServices2008.CubeType.Generic),
																		StringOrNull(c.Element(XName.Get(CatalogNameStringConstant, Namespaces.Rowset))),
																		DateTimeOrDefault(c.Element(XName.Get(LastDataUpdateStringConstant, Namespaces.Rowset)), DateTime.MinValue),
																		DateTimeOrDefault(c.Element(XName.Get(LastSchemaUpdateStringConstant, Namespaces.Rowset)), DateTime.MinValue));
					// Existing cubes are removed before the new ones are added, so the schema
					// holds only this response's cubes.
					ClearCubes(schema);
					foreach (var cube in cubes)
					{
						AddCube(schema, cube);
					}
				}
			}	
			// Raised whether or not parsing ran; on error the schema is passed as it was.
			OnLoadCubesCompleted(	new LoadCubesCompletedEventArgs(schema, 
																    e.Error,						
                                                                    e.Cancelled, 
                                                                    e.UserState));
		}

		/// <summary>
		/// Loading measures from XML data received by XmlaWebClient.
		/// After that fires event OnLoadMeasuresCompleted.
		/// </summary>
		/// <param name="sender">WebClient object that sender</param>
		/// <param name="e">Arguments</param>
		private void XmlaServiceDiscoverMeasuresCompleted(object sender, RequestCompletedEventArgs<DiscoverResponseResult> e)
		{
			// Measures are parsed only without an error; the completion event below is raised in
			// both cases.
			if (e.Error == null)
			{
				var result = e.Result;
				// A non-cube user state returns here, and no measures completion event is raised.
				var cube = e.UserState as SqlAnalysisServices2008.Cube;
				if (cube == null)
				{
					return;
				}

				// MEASURES
				var measures = from c in result.Return.Elements(XName.Get(RowStringConstant, Namespaces.Rowset))
							   select new SqlAnalysisServices2008.Measure(StringOrNull(c.Element(XName.Get(MeasureNameStringConstant, Namespaces.Rowset))),
																		  StringOrNull(c.Element(XName.Get(MeasureUniqueNameStringConstant, Namespaces.Rowset))),
																		  StringOrNull(c.Element(XName.Get(MeasureCaptionStringConstant, Namespaces.Rowset))),
																		  StringOrNull(c.Element(XName.Get(DescriptionStringConstant, Namespaces.Rowset))),
																		  StringOrNull(c.Element(XName.Get(DefaultFormatStringConstant, Namespaces.Rowset))),
																		  StringOrNull(c.Element(XName.Get(MeasureGroupNameStringConstant, Namespaces.Rowset))),
																		  (MeasureAggregator)
																		  Enum.Parse(typeof(MeasureAggregator), StringOrNull(c.Element(XName.Get(MeasureAggregatorStringConstant, Namespaces.Rowset))), true));
						
				// The query runs here. MEASURE_AGGREGATOR text, name or number, is parsed
				// case-insensitively, and a missing element passes null to Enum.Parse, which
				// throws.
				foreach (var measure in measures)
				{
					AddMeasure(cube, measure);
				}
			}		
			// Carries the original user state, the cube.
			OnLoadMeasuresCompleted(new AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
		}

		private void XmlaServiceDiscoverDimensionsCompleted(object sender, RequestCompletedEventArgs<DiscoverResponseResult> e)
		{
			if (e.Error != null)
			{
				OnLoadDimensionsCompleted(new AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
				return;
			}

            var dimensionsCube = e.UserState as SqlAnalysisServices2008.Cube;
	        if (dimensionsCube == null)
	        {
	            return;
	        }

            // DIMENSION_TYPE is read with an explicit int conversion and cast to DimensionType; a
            // missing element makes the conversion throw when the query runs.
            var dimensions = from c in e.Result.Return.Elements(XName.Get(RowStringConstant, Namespaces.Rowset))
						  select new SqlAnalysisServices2008.Dimension(StringOrNull(c.Element(XName.Get(DimensionNameStringConstant, Namespaces.Rowset))),
																		StringOrNull(c.Element(XName.Get(DimensionUniqueNameStringConstant, Namespaces.Rowset))),
																		StringOrNull(c.Element(XName.Get(DimensionCaptionStringConstant, Namespaces.Rowset))),
                                                                        StringOrNull(c.Element(XName.Get(DescriptionStringConstant, Namespaces.Rowset))),
																		(SqlAnalysisServices2008.DimensionType)(int)(c.Element(XName.Get(DimensionTypeStringConstant, Namespaces.Rowset))));
			
			
		    foreach (var dimension in dimensions)
		    {
		        // Rows whose type is Measure are not added to the cube.
		        if (dimension.DimensionType != SqlAnalysisServices2008.DimensionType.Measure)
		        {
		            AddDimension(dimensionsCube, dimension);
		        }   
		    }

			// Dimensions, hierarchies and levels load in a chain. OnLoadDimensionsCompleted is
			// raised from the levels handler, so it fires after all three steps. An error in the
			// first two steps raises it at once; a non-cube user state returns without raising it.
			XmlaSoapWebClient<DiscoverResponseResult> webClient = this._xmlaConnection.GetXmlaSoapWebClient<DiscoverResponseResult>();
			webClient.RequestCompleted += XmlaServiceDiscoverHierarchiesCompleted;
			var request = new XmlaSoapMethodDiscover(SchemaHierarchiesStringConstant);
			// Same catalog property, optional DataSourceInfo and restrictions as the first request
			// of the chain.
			request.Properties.Add(CatalogPropertyNameStringConstant, dimensionsCube.CatalogName);
			if (!String.IsNullOrEmpty(DataSourceInfo))
			{
				request.Properties.Add("DataSourceInfo", DataSourceInfo);
			}
			request.Restrictions.Add(CatalogNameStringConstant, dimensionsCube.CatalogName);
			request.Restrictions.Add(CubeNameStringConstant, dimensionsCube.Name);
			// Sent with the same cube, so the hierarchies handler fills the dimensions added
			// above.
			webClient.RequestAsync(request, dimensionsCube);
		}

		private void XmlaServiceDiscoverMeasureGroupDimensionsCompleted(object sender, RequestCompletedEventArgs<DiscoverResponseResult> e)
		{
			// Stays null on error, so the event then carries no user state.
			object userState = null;
			if (e.Error == null)
			{
                var cube = e.UserState as SqlAnalysisServices2008.Cube;
                if (cube == null)
			    {
			        return;
			    }

				// Each row becomes a pair of dimension unique name and measure group name.
				var dimensionUniqueNameMeasureGroupName = from c in e.Result.Return.Elements(XName.Get(RowStringConstant, Namespaces.Rowset))
													  select new
													  {
														  DimensionUniqueName = StringOrNull(c.Element(XName.Get(DimensionUniqueNameStringConstant, Namespaces.Rowset))),
                                                          MeasureGroupName = StringOrNull(c.Element(XName.Get(MeasureGroupNameStringConstant, Namespaces.Rowset)))
													  };

				foreach (var values in dimensionUniqueNameMeasureGroupName)
				{
					// Links the dimension to the named measure group on the cube.
					AddMeasureGroupDimensions(cube, values.MeasureGroupName, values.DimensionUniqueName);
				}
				// The event reports the updated measure group collection instead of the cube.
				userState = cube.MeasureGroups;
			}
            OnLoadMeasureGroupDimensionsCompleted(new AsyncCompletedEventArgs(e.Error, e.Cancelled, userState));
		}

		private void XmlaServiceDiscoverMeasureGroupsCompleted(object sender, RequestCompletedEventArgs<DiscoverResponseResult> e)
		{
			// Null unless parsing succeeds, as in the measure-group dimensions handler.
			object userState = null;
			if (e.Error == null)
			{
				var result = e.Result;
                var cube = e.UserState as SqlAnalysisServices2008.Cube;
                if (cube == null)
                {
                    return;
                }
				// MEASURE GROUPS
				var measureGroups = from c in result.Return.Elements(XName.Get(RowStringConstant, Namespaces.Rowset))
									select new Data.Base.MeasureGroup(StringOrNull(c.Element(XName.Get(MeasureGroupNameStringConstant, Namespaces.Rowset))),
																				StringOrNull(c.Element(XName.Get(MeasureGroupCaptionStringConstant, Namespaces.Rowset))),
                                                                                StringOrNull(c.Element(XName.Get(DescriptionStringConstant, Namespaces.Rowset))));

				// The all-groups entry is added first, and only when at least one row exists; with
				// zero rows the cube gets no groups.
				if (measureGroups.Count() > 0)
				{
				    AddMeasureGroup(cube, Data.Base.MeasureGroup.AllMeasureGroup);
				}
					
				foreach (var measureGroup in measureGroups)
				{
					AddMeasureGroup(cube, measureGroup);
				}
				// cube.MeasureGroups already includes the all-groups entry ahead of the parsed
				// ones.
				userState = cube.MeasureGroups;
            }
            OnLoadMeasureGroupsCompleted(new AsyncCompletedEventArgs(e.Error, e.Cancelled, userState));
        }

        private void XmlaServiceDiscoverHierarchiesCompleted(object sender, RequestCompletedEventArgs<DiscoverResponseResult> e)
        {
            if (e.Error != null)
            {
                OnLoadDimensionsCompleted(new AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
                return;
            }

            var dimensionsCube = e.UserState as SqlAnalysisServices2008.Cube;
            if (dimensionsCube == null)
            {
                return;
            }

			// Each hierarchy's parent dimension is looked up in the cube by DIMENSION_UNIQUE_NAME.
			// A missing HIERARCHY_ORIGIN falls back to UserDefined through EnumValue; present text
			// is parsed case-insensitively.
			var hierarchies = from c in e.Result.Return.Elements(XName.Get(RowStringConstant, Namespaces.Rowset))
							  select new SqlAnalysisServices2008.Hierarchy(StringOrNull(c.Element(XName.Get(HierarchyNameStringConstant, Namespaces.Rowset))),
							  											   StringOrNull(c.Element(XName.Get(HierarchyUniqueNameStringConstant, Namespaces.Rowset))),
							  											   StringOrNull(c.Element(XName.Get(HierarchyCaptionStringConstant, Namespaces.Rowset))),
                                                                           StringOrNull(c.Element(XName.Get(DescriptionStringConstant, Namespaces.Rowset))),
							  											   StringOrNull(c.Element(XName.Get(DefaultMemberStringConstant, Namespaces.Rowset))),
							  											   StringOrNull(c.Element(XName.Get(AllMemberStringConstant, Namespaces.Rowset))),
							  											   dimensionsCube.Dimensions[StringOrNull(c.Element(XName.Get(DimensionUniqueNameStringConstant, Namespaces.Rowset)))],
																		   StringOrNull(c.Element(XName.Get(HierarchyDisplayFolderStringConstant, Namespaces.Rowset))),
							  											   (HierarchyOrigin)
																		   Enum.Parse(typeof(HierarchyOrigin), (EnumValue(c.Element(XName.Get(HierarchyOriginStringConstant, Namespaces.Rowset)), (int)HierarchyOrigin.UserDefined)), true));
			foreach (var hierarchy in hierarchies)
			{
                // Rows whose lookup gives no parent dimension are skipped.
                if (hierarchy.ParentDimension != null)
                {
					AddHierarchy(hierarchy.ParentDimension as SqlAnalysisServices2008.Dimension, hierarchy);
                }
			}

            // Last step of the chain: levels for the same cube, sent with the same user state.
            XmlaSoapWebClient<DiscoverResponseResult> webClient = this._xmlaConnection.GetXmlaSoapWebClient<DiscoverResponseResult>();
            webClient.RequestCompleted += XmlaServiceDiscoverLevelsCompleted;
            var request = new XmlaSoapMethodDiscover(SchemaLevelsStringConstant);
            request.Properties.Add(CatalogPropertyNameStringConstant, dimensionsCube.CatalogName);
            if (!String.IsNullOrEmpty(DataSourceInfo))
            {
                request.Properties.Add("DataSourceInfo", DataSourceInfo);
            }
            request.Restrictions.Add(CatalogNameStringConstant, dimensionsCube.CatalogName);
            request.Restrictions.Add(CubeNameStringConstant, dimensionsCube.Name);
            webClient.RequestAsync(request, dimensionsCube);
        }

        private void XmlaServiceDiscoverLevelsCompleted(object sender, RequestCompletedEventArgs<DiscoverResponseResult> e)
        {
            if (e.Error == null)
            {
                var dimensionsCube = e.UserState as SqlAnalysisServices2008.Cube;
                if (dimensionsCube == null)
                {
                    return;
                }

                // The parent hierarchy is found in two steps, dimension by DIMENSION_UNIQUE_NAME
                // and then hierarchy by HIERARCHY_UNIQUE_NAME; a null dimension gives a null
                // parent. LEVEL_NUMBER uses an explicit int conversion, which throws when the
                // element is missing.
                var levels = from c in e.Result.Return.Elements(XName.Get(RowStringConstant, Namespaces.Rowset))
							 select new SqlAnalysisServices2008.Level(StringOrNull(c.Element(XName.Get(LevelNameStringConstant, Namespaces.Rowset))),
							 										  StringOrNull(c.Element(XName.Get(LevelCaptionStringConstant, Namespaces.Rowset))),
							 										  StringOrNull(c.Element(XName.Get(LevelUniqueNameStringConstant, Namespaces.Rowset))),
                                                                      StringOrNull(c.Element(XName.Get(DescriptionStringConstant, Namespaces.Rowset))),
							 										  (int)(c.Element(XName.Get(LevelNumberStringConstant, Namespaces.Rowset))),
																	  dimensionsCube.Dimensions[StringOrNull(c.Element(XName.Get(DimensionUniqueNameStringConstant, Namespaces.Rowset)))] == null ? null : dimensionsCube.Dimensions[StringOrNull(c.Element(XName.Get(DimensionUniqueNameStringConstant, Namespaces.Rowset)))].Hierarchies[StringOrNull(c.Element(XName.Get(HierarchyUniqueNameStringConstant, Namespaces.Rowset)))]);
                foreach (var level in levels)
                {
                    // Levels without a parent hierarchy are left out.
                    if (level.ParentHierarchy != null)
                    {
						AddLevel(level.ParentHierarchy as SqlAnalysisServices2008.Hierarchy, level);
                    }
                }
            }
            // Raised after success and after a levels error alike, always with the cube as user
            // state.
            OnLoadDimensionsCompleted(new AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
        }

		/// <summary>
		/// The user state picks the target: a Level gets the members directly, while a Member or an
		/// IFilterMember's Member gets them as children. Any other type, or a filter member
		/// wrapping another member type, returns without the completion event.
		/// </summary>
		private void XmlaServiceDiscoverMembersCompleted(object sender, RequestCompletedEventArgs<DiscoverResponseResult> e)
		{
			if (e.Error == null)
			{
				var levelToFill = e.UserState as SqlAnalysisServices2008.Level;
				SqlAnalysisServices2008.Member parentMember = null;
				
				if (levelToFill == null)
				{
					parentMember = e.UserState as SqlAnalysisServices2008.Member;
					if (parentMember == null)
					{
						var fm = e.UserState as IFilterMember;
						if (fm == null)
						{
							return;
						}
						parentMember = fm.Member as SqlAnalysisServices2008.Member;
						if (parentMember == null)
						{
							return;	
						}
					}
				}
				// For a parent member the children's level is the next one down in its hierarchy.
				// Example: a parent at depth 1 gives its children Levels[2]. Missing LEVEL_NUMBER
				// and CHILDREN_CARDINALITY become 0.
				var members = from c in e.Result.Return.Elements(XName.Get(RowStringConstant, Namespaces.Rowset))
							  select new SqlAnalysisServices2008.Member(StringOrNull(c.Element(XName.Get(MemberNameStringConstant, Namespaces.Rowset))),
							  											StringOrNull(c.Element(XName.Get(MemberUniqueNameStringConstant, Namespaces.Rowset))),
							  											StringOrNull(c.Element(XName.Get(MemberCaptionStringConstant, Namespaces.Rowset))),
							  											StringOrNull(c.Element(XName.Get(ParentUniqueNameStringConstant, Namespaces.Rowset))),
							  											StringOrNull(c.Element(XName.Get(LevelUniqueNameStringConstant, Namespaces.Rowset))),
																		IntValue(c.Element(XName.Get(LevelNumberStringConstant, Namespaces.Rowset))),
							  											levelToFill != null ? levelToFill : parentMember.ParentLevel.ParentHierarchy.Levels[parentMember.ParentLevel.Depth + 1],
							  											IntValue(c.Element(XName.Get(ChildrenCardinalityStringConstant, Namespaces.Rowset))),
							  											false,
							  											false,
							  											false
							  	);
				// Existing members are cleared before adding, so a reload replaces rather than
				// appends.
				if (levelToFill != null)
				{
			ClearMemberChildren(levelToFill);
				}
				else
				{
					ClearMemberChildren(parentMember);
				}

				foreach (var member in members)
				{
					if (levelToFill != null)
					{
						// A level target uses the base overload directly; a member target goes
						// through the local wrapper.
						DataProviderBase.AddMember(levelToFill, member);
					}
					else
					{
						AddMember(parentMember, member);
					}
				}
			}
			// Raised whenever a target was found, with the original user state and any error.
			OnLoadMembersCompleted(new AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
		}
		#endregion

		#region Basic Members

		/// <summary>
		/// Rowset and column names used in requests and in the XName lookups, which compare names
		/// case-sensitively, so they must match the server's names exactly.
		/// </summary>
		private const string SchemaCatalogsStringConstant = "DBSCHEMA_CATALOGS";

		private const string SchemaCubesStringConstant = "MDSCHEMA_CUBES";

		private const string RestrictionListStringConstant = "RestrictionList";
		private const string PropertyListStringConstant = "PropertyList";

		/// <summary>
		/// Used both as a restriction name and as the catalog column read from catalog, cube and
		/// other rows.
		/// </summary>
		private const string CatalogNameStringConstant = "CATALOG_NAME";
		/// <summary>
		/// Name of the request property, distinct from the CATALOG_NAME restriction.
		/// </summary>
		private const string CatalogPropertyNameStringConstant = "Catalog";
		private const string SchemaNameStringConstant = "SCHEMA_NAME";

		/// <summary>
		/// Every rowset handler reads its records as elements of this name in the rowset namespace.
		/// </summary>
		private const string RowStringConstant = "row";
		private const string CubeNameStringConstant = "CUBE_NAME";
		private const string CubeCaptionStringConstant = "CUBE_CAPTION";
		private const string DescriptionStringConstant = "DESCRIPTION";
		private const string CubeTypeStringConstant = "CUBE_TYPE";
		private const string LastDataUpdateStringConstant = "LAST_DATA_UPDATE";
		private const string LastSchemaUpdateStringConstant = "LAST_SCHEMA_UPDATE";

		/// <summary>
		/// Compared exactly with the CUBE_TYPE text to pick the cube type.
		/// </summary>
		private const string CubeStringConstant = "CUBE";
		private const string DimensionStringConstant = "DIMENSION";

        private const string SchemaDimensionsStringConstant = "MDSCHEMA_DIMENSIONS";
        
        private const string SchemaMeasureGroupsStringConstant = "MDSCHEMA_MEASUREGROUPS";
        
        private const string MeasureGroupNameStringConstant = "MEASUREGROUP_NAME";
        private const string MeasureGroupCaptionStringConstant = "MEASUREGROUP_CAPTION";
        
        private const string SchemaMeasureGroupDimensionsStringConstant = "MDSCHEMA_MEASUREGROUP_DIMENSIONS";
        private const string DimensionNameStringConstant = "DIMENSION_NAME";
        private const string DimensionUniqueNameStringConstant = "DIMENSION_UNIQUE_NAME";
        private const string DimensionCaptionStringConstant = "DIMENSION_CAPTION";

        private const string SchemaMeasuresStringConstant = "MDSCHEMA_MEASURES";
        private const string MeasureNameStringConstant = "MEASURE_NAME";
        private const string MeasureUniqueNameStringConstant = "MEASURE_UNIQUE_NAME";
        private const string MeasureCaptionStringConstant = "MEASURE_CAPTION";
        private const string MeasureAggregatorStringConstant = "MEASURE_AGGREGATOR";
        private const string DimensionTypeStringConstant = "DIMENSION_TYPE";

        private const string SchemaHierarchiesStringConstant = "MDSCHEMA_HIERARCHIES";
        private const string HierarchyNameStringConstant = "HIERARCHY_NAME";
        private const string HierarchyUniqueNameStringConstant = "HIERARCHY_UNIQUE_NAME";
        private const string HierarchyCaptionStringConstant = "HIERARCHY_CAPTION";
        private const string HierarchyOriginStringConstant = "HIERARCHY_ORIGIN";
        private const string DefaultMemberStringConstant = "DEFAULT_MEMBER";
        private const string AllMemberStringConstant = "ALL_MEMBER";

        private const string LevelNameStringConstant = "LEVEL_NAME";
        private const string LevelCaptionStringConstant = "LEVEL_CAPTION";
        private const string LevelUniqueNameStringConstant = "LEVEL_UNIQUE_NAME";
        private const string LevelNumberStringConstant = "LEVEL_NUMBER";

        private const string SchemaLevelsStringConstant = "MDSCHEMA_LEVELS";
        
        private const string SchemaMembersStringConstant = "MDSCHEMA_MEMBERS";
        /// <summary>
        /// Restriction sent with a member unique name when loading children or filter chains.
        /// </summary>
        private const string TreeOpStringConstant = "TREE_OP";
        private const string MemberNameStringConstant = "MEMBER_NAME";
        /// <summary>
        /// Read from member rows and also used as the restriction that names the parent member.
        /// </summary>
        private const string MemberUniqueNameStringConstant = "MEMBER_UNIQUE_NAME";
        private const string MemberCaptionStringConstant = "MEMBER_CAPTION";
        private const string ParentUniqueNameStringConstant = "PARENT_UNIQUE_NAME";
        private const string ChildrenCardinalityStringConstant = "CHILDREN_CARDINALITY";

        private const string DefaultFormatStringConstant = "DEFAULT_FORMAT_STRING";
        private const string HierarchyDisplayFolderStringConstant = "HIERARCHY_DISPLAY_FOLDER";
		#endregion
	}
    #endregion
}
