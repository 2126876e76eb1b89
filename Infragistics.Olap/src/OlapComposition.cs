using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
namespace Infragistics.Olap
{
	/// <summary>
	/// This is a simple implementation of IOlapComposition. It is based on constructor inspection approach.
	/// It is intentionally done in a very "easy to read" way so there are some corners being cut mostly for optimization purposes.
	/// </summary>
	public class OlapComposition : IOlapComposition
	{
		/// <summary>
		/// Maps each registered class to its list of constructor signatures in registration order;
		/// a null entry stands for the parameterless constructor.
		/// </summary>
		private readonly Dictionary<Type, List<Type[]>> _parts = new Dictionary<Type, List<Type[]>>();

		public void AddOlapPart<T>(params Type[] interfaceConnectors) where T : class
		{
			Type objectType = typeof(T);

			//check if object passed is a class
			if (!objectType.IsClass)
				throw new ArgumentException(OlapResources.GetString("ClassRequired"));

			//if no parameters are passed try using a empty factory call so we store NULLs later for faster processing later
			if (interfaceConnectors != null && interfaceConnectors.Length == 0)
				interfaceConnectors = null;

			// Only checks that a matching public constructor exists; whether the listed types can
			// actually be resolved is decided later, at resolve time.
			if (!HasProperConstructor(objectType, interfaceConnectors))
				throw new ArgumentException(OlapResources.GetString("MissingConstructor"));

			List<Type[]> factories;
			
			//add factory types to the dictionary
			if (_parts.TryGetValue(objectType, out factories))
				factories.Add(interfaceConnectors);
			else
				_parts.Add(objectType, new List<Type[]> { interfaceConnectors });
		}

		/// <summary>
		/// Returns null rather than throwing when nothing matches, and also when the resolved
		/// object is not a T.
		/// </summary>
		public T ResolveOlapPart<T>(params object[] parameters) where T : class
		{
			return ResolveOlapPart(typeof(T), parameters) as T;
		}

		private static bool HasProperConstructor(Type mainType, Type[] interfaceConnectors)
		{
			//parameterless constructor is a proper one so we're fine:)
			if (interfaceConnectors == null)
				return true;

			//check first for exact match, it's the fastest way
			if (mainType.GetConstructor(interfaceConnectors) != null)
				return true;

			//examine and check all available constructors
			foreach (ConstructorInfo ctor in mainType.GetConstructors())
			{
				ParameterInfo[] parameters = ctor.GetParameters();

				//check the number of parameters - it must match
				if (parameters.Length == interfaceConnectors.Length)
				{
					//flag if all types match
					bool matchingTypes = true;
					for (int i = 0; i < parameters.Length; i++)
					{
						// The check runs from parameter to connector, so each connector type must
						// be the parameter type or derive from it. Loop continues after a
						// mismatch but the result is unaffected.
						if (!parameters[i].ParameterType.IsAssignableFrom(interfaceConnectors[i]))
						{
							//no match set ourSelves up for failure
							matchingTypes = false;
						}
					}
					//all types match so we may succeed
					if (matchingTypes)
						return true;
				}
			}
			//there is no such constructor
			return false;
		}

		/// <summary>
		/// Values already present in parameters take priority over anything constructed, which lets
		/// callers hand in ready-made dependencies.
		/// </summary>
		private object ResolveOlapPart(Type partType, params object[] parameters)
		{
			//we may pass an semi-resolved object inside our parameters to begin with
			if (parameters != null)
			{
				foreach (object param in parameters)
				{
					// A null element in parameters would throw here when GetType is called.
					if (partType.IsAssignableFrom(param.GetType()))
						return param;
				}
			}

			// Dictionary enumeration order decides which of several assignable registered classes
			// wins.
			foreach (var kvp in _parts)
			{
				//first of all we check if main type is the same
				if (partType.IsAssignableFrom(kvp.Key))
				{
					//get our list of interface connector composition instructions
					List<Type[]> listOfConstructors = kvp.Value;

					//try all possible constructors, the first successful one is being returned
					foreach (Type[] interfaceConnector in listOfConstructors)
					{
						//if the constructor was a parameterless one we just call Activator.CreateInstance
						if (interfaceConnector == null)
						{
							//if the requested type is a class use it
							if (partType.IsClass)
								return Activator.CreateInstance(partType);
							//otherwise use the association's key
							else
								return Activator.CreateInstance(kvp.Key);
						}

						//in the factory method however we need to create our array and populate it
						//e.g. inside it won't be null but contain populated items instead
						object[] convertedParameters = new object[interfaceConnector.Length];

						//no failure so far
						bool failure = false;

						//small optimization - only if the factory method's parameter count does not exceed the passed parameter count
						if (parameters != null && convertedParameters.Length <= parameters.Length)
						{
							//we have to fill in our array before passing it on
							for (int i = 0; i < interfaceConnector.Length; i++)
							{
								//get our current type interface connector
								Type curInterfaceType = interfaceConnector[i];
								//use recurrence to resolve a current dependency and cache it inside our converted parameters array
								convertedParameters[i] = ResolveOlapPart(curInterfaceType, parameters);
								//this time we've found out that there is at least one constructor missing in our factory method instructor list
								if (convertedParameters[i] == null)
								{
									// One unresolvable dependency rejects this signature only; the
									// next registered signature for the same class is still tried.
									failure = true;
									break;
								}
							}
							//our created array wasn't a failure so we may use it to resolve our argument
							if (!failure)
							{
								// Example: connectors { IA, IB } with parameters { a, b } resolves
								// each from the passed values and calls the two-argument
								// constructor.
								return Activator.CreateInstance(kvp.Key, convertedParameters);
							}
						}
					}
				}
			}
			
			//all is lost, there was no working constructor for you
			return null;
		}
	}
}
