/*
 * Represents a tuple as a collection of members plus an IsTotal flag. Empty builds a new tuple
 * each call holding only Member.Empty.
 */
using System;
using System.Collections.Generic;
namespace Infragistics.Olap.Data.Base
{
	#region Tuple
	#region Implementation
	public class Tuple : ITuple
	{
		public Tuple(OlapElementCollection<IMember> members)
		{
			Members = members;
		}

		public static Tuple Empty
		{
			get
			{
				return new Tuple(new OlapElementCollection<IMember>(new List<IMember> { Member.Empty }));
			}
		}

		public OlapElementCollection<IMember> Members { get; private set; }

		/// <summary>
		/// Only this property has a public setter, so it can be changed after construction.
		/// </summary>
		public bool IsTotal { get; set; }
	}
	#endregion 
	#endregion
}
