namespace Infragistics.Olap
{
	/// <summary>
	/// Provides strongly typed methods for using the localized string resources.
	/// </summary>
	public static class OlapResources
	{
		#region Resource Names
		/// <summary>
		/// These constants match the keys passed to GetString elsewhere; renaming one without the
		/// other breaks the lookup.
		/// </summary>
		public const string NotSupportedObjectTypeStringConstant = "NotSupportedObjectType";
		public const string MissingConstructorStringConstant = "MissingConstructor";
		public const string ClassRequiredStringConstant = "ClassRequired";
		public const string WrongCubeStringConstant = "WrongCube";
		#endregion //Resource Names

		/// <summary>
		/// Retrieves the String from the Olap resources.
		/// </summary>
		/// <param name="resourceName">The name of the resource, the value of the String.</param>
		public static string GetString(string resourceName)
		{
			// Delegates to the global SR class, so the resource table it reads decides which keys
			// exist.
			return global::SR.GetString(resourceName);
		}
	}
}
