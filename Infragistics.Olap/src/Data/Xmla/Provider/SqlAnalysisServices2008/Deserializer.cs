/*
 * Turns the mddataset part of an XMLA response, read with LINQ to XML, into the provider's object
 * tree: GetAxes gives Axis, Tuples, Tuple and Member objects, and GetCellData gives Cell objects
 * with their properties. Each helper checks its element for null at call time and throws
 * NullElementException. It then returns an unevaluated LINQ query, so child elements are read and
 * objects built only when the result is enumerated, and again on every enumeration.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Collections;


namespace Infragistics.Olap.Data.Xmla.Provider.SqlAnalysisServices2008
{
	public static class Deserializer
	{
		public const string XmlaNamespace = "urn:schemas-microsoft-com:xml-analysis";
		public const string XmlaNamespaceRowSet = "urn:schemas-microsoft-com:xml-analysis:rowset";
		public const string XmlaNamespaceDataSet = "urn:schemas-microsoft-com:xml-analysis:mddataset";

		/// <summary>
		/// If xml has no Axes child in the mddataset namespace, Element returns null and
		/// DeserializeAxes throws NullElementException at once.
		/// </summary>
		public static Axes GetAxes(XContainer xml)
		{
			return new Axes(DeserializeAxes(xml.Element(XName.Get(Axes.TagName, XmlaNamespaceDataSet))));			
		}

		public static CellData GetCellData(XContainer xml)
		{
			return new CellData(DeserializeCells(xml.Element(XName.Get(CellData.TagName, XmlaNamespaceDataSet))));			
		}

		private static IEnumerable<Axis> DeserializeAxes(XContainer element)
		{
			if (element == null)
				throw new NullElementException();

			// A missing name attribute gives a null Name, because casting a null XAttribute to
			// string yields null.
			return from axis in element.Elements(XName.Get(Axis.TagName, XmlaNamespaceDataSet))
				   select new Axis( 
					   (string)axis.Attribute(Axis.NameAttribute),
					   DeserializeAxis(axis)
				   );
		}

		private static IEnumerable<ISetType> DeserializeAxis (XContainer axis)
		{
			if (axis == null)
				throw new NullElementException();

			// Each axis yields only Tuples objects: Tuples children in the mddataset namespace are
			// read, and any other children are skipped.
			return from tuples in axis.Elements(XName.Get(Provider.SqlAnalysisServices2008.Tuples.TagName, XmlaNamespaceDataSet))
					   select new Tuples(DeserializeTuples(tuples));
		}

		private static IEnumerable<Tuple> DeserializeTuples(XContainer tuples)
		{
			if (tuples == null)
				throw new NullElementException();

			return from tuple in tuples.Elements(XName.Get(Provider.SqlAnalysisServices2008.Tuple.TagName, XmlaNamespaceDataSet))
					   select new Tuple(DeserializeTuple(tuple));
		}

		private static IEnumerable<Member> DeserializeTuple(XContainer tuple)
		{
			if (tuple == null)
				throw new NullElementException();

			return from member in tuple.Elements(XName.Get(SqlAnalysisServices2008.Member.TagName, XmlaNamespaceDataSet))
					   select new Member(
						   (string)member.Attribute(SqlAnalysisServices2008.Member.HierarchyAttributeName),
						   DeserializeMember(member)
					   );
		}

		private static IEnumerable<XmlaProperty> DeserializeMember(XContainer member)
		{
			if (member == null)
				throw new NullElementException();

			// Takes every child element whatever its namespace, keyed by local name, with Value as
			// its concatenated text; for example <Caption>All</Caption> gives Name "Caption" and
			// Value "All".
			return from property in member.Elements()
					   select new XmlaProperty(property.Name.LocalName, property.Value);
		}

		private static IEnumerable<Cell> DeserializeCells(XContainer element)
		{
			if (element == null)
				throw new NullElementException();

			// The int cast of the CellOrdinal attribute throws if the attribute is missing or not
			// an integer, and does so while the cells are enumerated, not when this method
			// returns.
			return from cell in element.Elements(XName.Get(Provider.SqlAnalysisServices2008.Cell.TagName, XmlaNamespaceDataSet))
				   select new Cell(
					   (int)cell.Attribute(Cell.CellOrdinalAttribute),
					   DeserializeCell(cell)
				   );		
		}

		private static IEnumerable<XmlaProperty> DeserializeCell(XContainer cell)
		{
			if (cell == null)
				throw new NullElementException();

			return from property in cell.Elements()
					   select new XmlaProperty(property.Name.LocalName, property.Value);
		}
	}
}
