using System;
namespace Infragistics.Olap
{
	/// <summary>
	/// Registers classes with the constructor signatures to build them by, and builds them.
	/// </summary>
	public interface IOlapComposition
	{
		void AddOlapPart<T>(params Type[] interfaceConnectors) where T : class;
		T ResolveOlapPart<T>(params object[] parameters) where T : class;
	}
}
