/*
 * Carries the schema from a schema load, along with the error, cancel flag and user state kept by
 * the base class.
 */
using System;
using System.ComponentModel;
using Infragistics.Olap.Data;
namespace Infragistics.Olap
{
	public class LoadSchemaCompletedEventArgs : AsyncCompletedEventArgs
	{
		readonly ISchema _schema;

		public LoadSchemaCompletedEventArgs(ISchema schema, Exception exception, bool canceled, object userState)
			: base(exception, canceled, userState)
		{
			_schema = schema;
		}
		public ISchema Result
		{
			get
			{
				// Throws if the load failed or was cancelled, so a schema is returned only after a
				// normal completion.
				RaiseExceptionIfNecessary();

				return _schema;
			}
		}
	}
}
