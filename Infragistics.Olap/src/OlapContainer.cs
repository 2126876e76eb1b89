using System;
using System.Collections.Generic;
namespace Infragistics.Olap
{
	/// <summary>
	/// This class resolves multiple objects based on their inheritance. If there are multiple object constructors
	/// registered for the same type they are resolved in the order of their declaration. This allows the user
	/// to set up composition-instructions where he wants the first approach to be, and where he wants
	/// the fail-safe approach to be.
	/// </summary>
	public class OlapContainer<T> where T : class
	{
		private readonly Dictionary<Type, IOlapComposition> _olapCompositions = new Dictionary<Type, IOlapComposition>();
		private const string ParametersPropertyName = "parameters";

		/// <summary>
		/// Each closed generic type T has its own static instance. Lazy creation here has no
		/// locking.
		/// </summary>
		private static OlapContainer<T> _instance;

		public static OlapContainer<T> Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = new OlapContainer<T>();
				}
				return _instance;
			}
		}


		/// <summary>
		/// Registers a composition for the given declaring type. When resolving, the type of the first
		/// parameter of the array selects the composition to use.
		/// </summary>
		public void Register(Type type, IOlapComposition composition)
		{
			// Dictionary.Add throws if the same type is registered twice.
			_olapCompositions.Add(type, composition);
		}

		public bool IsRegistered(Type type)
		{
			return _olapCompositions.ContainsKey(type);
		}

		public T Resolve(params object[] parameters)
		{
			if (parameters != null && parameters.Length > 0)
			{
				// Lookup uses the runtime type of the first parameter, or else its nearest
				// registered base type. A null first element throws here.
				Type declaringType = parameters[0].GetType();
				while (declaringType != null && !_olapCompositions.ContainsKey(declaringType))
					declaringType = declaringType.BaseType;

				if (declaringType != null)
				{
					IOlapComposition composition = _olapCompositions[declaringType];
					T resolvedObject = composition.ResolveOlapPart<T>(parameters);

					if (resolvedObject != null)
						return resolvedObject;
				}
			}

			// Reached both when no composition is registered for the first parameter's type or its
			// bases and when the composition returns null.
			throw new ArgumentOutOfRangeException(ParametersPropertyName, OlapResources.GetString("NotSupportedObjectType"));
		}
	} 
}
