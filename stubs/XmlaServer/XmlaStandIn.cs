// Stand-in for an OLAP server's XMLA endpoint: a small SOAP 1.1 server over HTTP on loopback
// (HttpListener, port chosen by the caller). It answers Discover from the cube in CubeData, with
// rows filtered by the restrictions sent, Execute with the members and sums its statement
// names (see Execute), and a SOAP Fault for what it does not know.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml.Linq;

namespace XmlaServer
{
	public sealed class XmlaStandIn : IDisposable
	{
		private static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
		private static readonly XNamespace Xmla = "urn:schemas-microsoft-com:xml-analysis";
		private static readonly XNamespace Rowset = "urn:schemas-microsoft-com:xml-analysis:rowset";

		private readonly HttpListener _listener = new HttpListener();

		public XmlaStandIn(int port)
		{
			Address = new Uri("http://127.0.0.1:" + port + "/xmla/");
			_listener.Prefixes.Add(Address.AbsoluteUri);
		}

		public Uri Address { get; private set; }

		/// <summary>The statement of the last Execute request.</summary>
		public string LastStatement { get; private set; }

		public void Start()
		{
			_listener.Start();
			new Thread(Listen) { IsBackground = true }.Start();
		}

		public void Dispose()
		{
			_listener.Close();
		}

		private void Listen()
		{
			while (_listener.IsListening)
			{
				HttpListenerContext context;
				try
				{
					context = _listener.GetContext();
				}
				catch (Exception)
				{
					return;
				}
				ThreadPool.QueueUserWorkItem(_ => Answer(context));
			}
		}

		private void Answer(HttpListenerContext context)
		{
			string reply;
			try
			{
				string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
				XElement method = XDocument.Parse(body).Root.Element(Soap + "Body").Elements().First();
				XElement result;
				if (method.Name.LocalName == "Discover")
					result = new XElement(Xmla + "DiscoverResponse", new XElement(Xmla + "return", Discover(method)));
				else if (method.Name.LocalName == "Execute")
					result = new XElement(Xmla + "ExecuteResponse", new XElement(Xmla + "return", Execute(method)));
				else
					throw new InvalidOperationException("Unknown method " + method.Name.LocalName + ".");
				reply = Envelope(result);
			}
			catch (Exception e)
			{
				// Every failure, from a malformed envelope to an unknown member, becomes the same
				// fault with code XMLAnalysisError and ErrorCode 1, whereas a real XMLA server
				// reports distinct error codes.
				reply = Envelope(new XElement(Soap + "Fault",
					new XElement("faultcode", "XMLAnalysisError"),
					new XElement("faultstring", e.Message),
					new XElement("detail", new XElement("Error",
						new XAttribute("ErrorCode", "1"), new XAttribute("Description", e.Message), new XAttribute("Source", "XmlaServer")))));
			}
			byte[] bytes = Encoding.UTF8.GetBytes(reply);
			context.Response.ContentType = "text/xml; charset=utf-8";
			context.Response.OutputStream.Write(bytes, 0, bytes.Length);
			context.Response.Close();
		}

		private static string Envelope(XElement content)
		{
			return new XElement(Soap + "Envelope", new XAttribute(XNamespace.Xmlns + "soap", Soap),
				new XElement(Soap + "Body", content)).ToString();
		}

		/// <summary>Child elements of the named list that are in the XMLA namespace, by local name.</summary>
		private static Dictionary<string, string> List(XElement method, string listName)
		{
			var list = method.Descendants().FirstOrDefault(e => e.Name.LocalName == listName);
			return list == null ? new Dictionary<string, string>()
				: list.Elements().Where(e => e.Name.Namespace == Xmla).ToDictionary(e => e.Name.LocalName, e => e.Value);
		}

		#region Discover
		private XElement Discover(XElement method)
		{
			string requestType = method.Elements().First(e => e.Name.LocalName == "RequestType").Value;
			var restrictions = List(method, "RestrictionList");
			var properties = List(method, "PropertyList");

			string catalog;
			// Of the properties only Catalog is read; others a real server honours, such as Format
			// and Content, are ignored, so the shape of the reply never changes.
			if ((properties.TryGetValue("Catalog", out catalog) || restrictions.TryGetValue("CATALOG_NAME", out catalog))
				&& catalog != CubeData.Catalog)
				throw new InvalidOperationException("Catalog " + catalog + " not found.");

			IEnumerable<Dictionary<string, string>> rows = Rows(requestType);
			string treeOp;
			if (restrictions.TryGetValue("TREE_OP", out treeOp))
			{
				rows = TreeRows(restrictions["MEMBER_UNIQUE_NAME"], int.Parse(treeOp));
				restrictions.Remove("TREE_OP");
				restrictions.Remove("MEMBER_UNIQUE_NAME");
			}
			// A row is kept when every restriction naming one of its columns matches it.
			rows = rows.Where(row => restrictions.All(r => !row.ContainsKey(r.Key) || row[r.Key] == r.Value));

			return new XElement(Rowset + "root",
				rows.Select(row => new XElement(Rowset + "row",
					row.Where(c => c.Value != null).Select(c => new XElement(Rowset + c.Key, c.Value)))));
		}

		private static Dictionary<string, string> Row(params string[] columns)
		{
			var row = new Dictionary<string, string> { { "CATALOG_NAME", CubeData.Catalog }, { "CUBE_NAME", CubeData.Cube } };
			for (int i = 0; i < columns.Length; i += 2)
				row[columns[i]] = columns[i + 1];
			return row;
		}

		/// <summary>
		/// Only these schema rowsets exist here; any other request type, including
		/// DISCOVER_PROPERTIES or MDSCHEMA_SETS, which real servers answer, ends in a fault.
		/// </summary>
		private static IEnumerable<Dictionary<string, string>> Rows(string requestType)
		{
			switch (requestType)
			{
				case "DBSCHEMA_CATALOGS":
					return new[] { new Dictionary<string, string> { { "CATALOG_NAME", CubeData.Catalog }, { "DESCRIPTION", "Sales sample" } } };
				case "MDSCHEMA_CUBES":
					return new[] { Row("CUBE_TYPE", "CUBE", "CUBE_CAPTION", CubeData.Cube,
						"LAST_DATA_UPDATE", "2026-01-01T00:00:00", "LAST_SCHEMA_UPDATE", "2026-01-01T00:00:00") };
				case "MDSCHEMA_MEASURES":
					return CubeData.Measures.Select(m => Row("MEASURE_NAME", m[1], "MEASURE_UNIQUE_NAME", m[0], "MEASURE_CAPTION", m[1],
						"MEASURE_AGGREGATOR", "1", "DEFAULT_FORMAT_STRING", "#,#", "MEASUREGROUP_NAME", CubeData.MeasureGroup));
				case "MDSCHEMA_DIMENSIONS":
					return CubeData.Dimensions.Select(d => Row("DIMENSION_NAME", d[1], "DIMENSION_UNIQUE_NAME", d[0],
						"DIMENSION_CAPTION", d[1], "DIMENSION_TYPE", d[2]));
				case "MDSCHEMA_HIERARCHIES":
					return CubeData.Hierarchies.Select(h => Row("DIMENSION_UNIQUE_NAME", DimensionOf(h[0]), "HIERARCHY_NAME", h[1],
						"HIERARCHY_UNIQUE_NAME", h[0], "HIERARCHY_CAPTION", h[1], "HIERARCHY_ORIGIN", "1",
						"DEFAULT_MEMBER", TopMember(h[0]), "ALL_MEMBER", TopMember(h[0])));
				case "MDSCHEMA_LEVELS":
					return CubeData.Hierarchies.SelectMany(h => h.Skip(2).Select((name, number) => Row("DIMENSION_UNIQUE_NAME", DimensionOf(h[0]),
						"HIERARCHY_UNIQUE_NAME", h[0], "LEVEL_NAME", name, "LEVEL_CAPTION", name,
						"LEVEL_UNIQUE_NAME", CubeData.LevelUniqueName(h[0], number), "LEVEL_NUMBER", number.ToString())));
				case "MDSCHEMA_MEASUREGROUPS":
					return new[] { Row("MEASUREGROUP_NAME", CubeData.MeasureGroup, "MEASUREGROUP_CAPTION", CubeData.MeasureGroup) };
				case "MDSCHEMA_MEASUREGROUP_DIMENSIONS":
					return CubeData.Dimensions.Skip(1).Select(d => Row("MEASUREGROUP_NAME", CubeData.MeasureGroup, "DIMENSION_UNIQUE_NAME", d[0]));
				case "MDSCHEMA_MEMBERS":
					return CubeData.Members.Select(MemberRow);
				default:
					throw new InvalidOperationException("Request type " + requestType + " is not supported.");
			}
		}

		private static string DimensionOf(string hierarchy)
		{
			return hierarchy.Substring(0, hierarchy.IndexOf(']') + 1);
		}

		private static string TopMember(string hierarchy)
		{
			var top = CubeData.Members.FirstOrDefault(m => m.Hierarchy == hierarchy && m.Parent == null);
			return top == null ? null : top.UniqueName;
		}

		private static Dictionary<string, string> MemberRow(CubeMember m)
		{
			return Row("DIMENSION_UNIQUE_NAME", DimensionOf(m.Hierarchy), "HIERARCHY_UNIQUE_NAME", m.Hierarchy,
				"LEVEL_UNIQUE_NAME", CubeData.LevelUniqueName(m.Hierarchy, m.LevelNumber), "LEVEL_NUMBER", m.LevelNumber.ToString(),
				"MEMBER_NAME", m.Caption, "MEMBER_UNIQUE_NAME", m.UniqueName, "MEMBER_CAPTION", m.Caption,
				"PARENT_UNIQUE_NAME", m.Parent == null ? null : m.Parent.UniqueName,
				"CHILDREN_CARDINALITY", CubeData.Members.Count(c => c.Parent == m).ToString());
		}

		/// <summary>
		/// Members related to the named one by the XMLA tree operator flags: 1 children, 2 siblings,
		/// 4 parent, 8 self, 16 descendants, 32 ancestors (nearest first).
		/// </summary>
		private static IEnumerable<Dictionary<string, string>> TreeRows(string uniqueName, int treeOp)
		{
			var member = CubeData.Members.FirstOrDefault(m => m.UniqueName == uniqueName);
			var found = new List<CubeMember>();
			if (member != null)
			{
				if ((treeOp & 8) != 0) found.Add(member);
				if ((treeOp & 1) != 0) found.AddRange(CubeData.Members.Where(m => m.Parent == member));
				if ((treeOp & 2) != 0) found.AddRange(CubeData.Members.Where(m => m != member && m.Parent == member.Parent && m.Hierarchy == member.Hierarchy));
				if ((treeOp & 16) != 0) found.AddRange(CubeData.Members.Where(m => m != member && member.IsSelfOrAncestorOf(m)));
				if ((treeOp & 4) != 0 && member.Parent != null) found.Add(member.Parent);
				if ((treeOp & 32) != 0)
					for (var m = member.Parent; m != null; m = m.Parent)
						found.Add(m);
			}
			return found.Select(MemberRow);
		}
		#endregion

		#region Execute
		private static readonly XNamespace Mddataset = "urn:schemas-microsoft-com:xml-analysis:mddataset";
		private static readonly Regex Select = new Regex(
			@"^\s*(?:WITH(?<with>.*?))?SELECT(?<columns>.*?)ON\s+COLUMNS(?:\s*,(?<rows>.*?)ON\s+ROWS)?\s*FROM\s*\[(?<cube>[^\]]*)\](?:\s*WHERE(?<where>.*))?$",
			RegexOptions.Singleline | RegexOptions.IgnoreCase);
		private static readonly Regex UniqueName = new Regex(@"\[[^\]]*\](?:\.\[[^\]]*\])+");
		private static readonly Regex Aggregate = new Regex(@"MEMBER\s+(?<name>\S+)\s+AS\s+Aggregate\(\{(?<members>[^}]*)\}\)");

		/// <summary>
		/// Understands only which members and measures the statement names on each axis and in the
		/// WHERE clause (a WITH member aggregating a list stands for that list); several
		/// hierarchies on one axis are crossed. Each cell sums the fact rows under its members.
		/// </summary>
		private XElement Execute(XElement method)
		{
			string statement = method.Descendants().First(e => e.Name.LocalName == "Statement").Value;
			LastStatement = statement;
			// A single regular expression stands in for an MDX parser, so set functions such as
			// Children or CrossJoin are never evaluated and only the bracketed names inside them
			// count.
			Match select = Select.Match(statement);
			if (!select.Success)
				throw new InvalidOperationException("The statement is not understood.");
			if (select.Groups["cube"].Value != CubeData.Cube)
				throw new InvalidOperationException("Cube " + select.Groups["cube"].Value + " not found.");

			var aggregates = Aggregate.Matches(select.Groups["with"].Value).Cast<Match>()
				.ToDictionary(m => m.Groups["name"].Value, m => Names(m.Groups["members"].Value).Select(Find).ToList());
			var slicer = Names(select.Groups["where"].Value)
				.Select(n => aggregates.ContainsKey(n) ? aggregates[n] : new List<object> { Find(n) }).ToList();

			var axes = new List<List<object[]>> { Tuples(select.Groups["columns"].Value) };
			if (select.Groups["rows"].Success)
				axes.Add(Tuples(select.Groups["rows"].Value));

			var cells = new XElement(Mddataset + "CellData");
			int count0 = axes[0].Count;
			int count1 = axes.Count > 1 ? axes[1].Count : 1;
			for (int i1 = 0; i1 < count1; i1++)
				for (int i0 = 0; i0 < count0; i0++)
				{
					var items = axes[0][i0].Concat(axes.Count > 1 ? axes[1][i1] : new object[0]);
					decimal value = Sum(items.Select(item => new List<object> { item }).Concat(slicer).ToList());
					// Ordinals run across the columns first: with 3 columns, the cell in row 1,
					// column 2 has ordinal 2 + 1 × 3 = 5.
					cells.Add(new XElement(Mddataset + "Cell", new XAttribute("CellOrdinal", i0 + i1 * count0),
						new XElement(Mddataset + "Value", value.ToString(CultureInfo.InvariantCulture)),
						new XElement(Mddataset + "FmtValue", value.ToString("#,0", CultureInfo.InvariantCulture))));
				}

			// The root holds only Axes and CellData; the OlapInfo section that a real server sends
			// to describe the cube, axes and cell properties is left out, and a cell is written
			// for every ordinal even when its sum is zero.
			return new XElement(Mddataset + "root",
				new XElement(Mddataset + "Axes", axes.Select((tuples, i) => new XElement(Mddataset + "Axis", new XAttribute("name", "Axis" + i),
					new XElement(Mddataset + "Tuples", tuples.Select(t => new XElement(Mddataset + "Tuple", t.Select(AxisMember))))))),
				cells);
		}

		private static IEnumerable<string> Names(string text)
		{
			return UniqueName.Matches(text).Cast<Match>().Select(m => m.Value);
		}

		/// <summary>A CubeMember, or the string[] of a measure.</summary>
		private static object Find(string uniqueName)
		{
			object found = CubeData.Members.FirstOrDefault(m => m.UniqueName == uniqueName)
				?? (object)CubeData.Measures.FirstOrDefault(m => m[0] == uniqueName);
			if (found == null)
				throw new InvalidOperationException("Member " + uniqueName + " not found.");
			return found;
		}

		private static string HierarchyOf(object item)
		{
			var member = item as CubeMember;
			return member == null ? "[Measures]" : member.Hierarchy;
		}

		/// <summary>The named items grouped by hierarchy, in order, and crossed.</summary>
		private static List<object[]> Tuples(string axis)
		{
			var tuples = new List<object[]> { new object[0] };
			foreach (var hierarchy in Names(axis).Distinct().Select(Find).GroupBy(HierarchyOf))
				tuples = tuples.SelectMany(t => hierarchy.Select(item => t.Concat(new[] { item }).ToArray())).ToList();
			return tuples;
		}

		/// <summary>
		/// Sums the measure over the facts that meet every constraint; a constraint is met by any
		/// of its members. The first measure is used when none is named.
		/// </summary>
		private static decimal Sum(List<List<object>> constraints)
		{
			// Every measure is summed here, whereas a real server applies each measure's own
			// aggregation function.
			var measure = constraints.SelectMany(c => c).OfType<string[]>().FirstOrDefault() ?? CubeData.Measures[0];
			int index = 2 + Array.IndexOf(CubeData.Measures, measure);
			var memberConstraints = constraints.Select(c => c.OfType<CubeMember>().ToList()).Where(c => c.Count > 0).ToList();
			return CubeData.Facts
				.Where(fact => memberConstraints.All(c => c.Any(m => fact.Take(2).Cast<CubeMember>().Any(m.IsSelfOrAncestorOf))))
				.Sum(fact => (decimal)fact[index]);
		}

		private static XElement AxisMember(object item)
		{
			var member = item as CubeMember;
			if (member == null)
			{
				var measure = (string[])item;
				return new XElement(Mddataset + "Member", new XAttribute("Hierarchy", "[Measures]"),
					new XElement(Mddataset + "UName", measure[0]), new XElement(Mddataset + "Caption", measure[1]),
					new XElement(Mddataset + "LName", CubeData.LevelUniqueName("[Measures]", 0)), new XElement(Mddataset + "LNum", 0),
					new XElement(Mddataset + "DisplayInfo", 0));
			}
			int children = CubeData.Members.Count(c => c.Parent == member);
			return new XElement(Mddataset + "Member", new XAttribute("Hierarchy", member.Hierarchy),
				new XElement(Mddataset + "UName", member.UniqueName), new XElement(Mddataset + "Caption", member.Caption),
				new XElement(Mddataset + "LName", CubeData.LevelUniqueName(member.Hierarchy, member.LevelNumber)),
				new XElement(Mddataset + "LNum", member.LevelNumber), new XElement(Mddataset + "DisplayInfo", children),
				new XElement(Mddataset + "PARENT_UNIQUE_NAME", member.Parent == null ? null : member.Parent.UniqueName),
				new XElement(Mddataset + "CHILDREN_CARDINALITY", children));
		}
		#endregion
	}
}
