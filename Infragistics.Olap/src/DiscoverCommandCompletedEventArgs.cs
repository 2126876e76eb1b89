/*
 * Carries a discover command's result together with the error, cancel flag and user state that the
 * base class keeps.
 */
using System;
using Infragistics.Olap.Data;
using System.ComponentModel;
namespace Infragistics.Olap
{
	public class DiscoverCommandCompletedEventArgs : AsyncCompletedEventArgs
	{
		readonly IResult _result;

		public DiscoverCommandCompletedEventArgs(IResult result, Exception exception, bool canceled, object userState)
			: base(exception, canceled, userState)
		{
			_result = result;
		}
		public IResult Result
		{
			get
			{
				// Throws a TargetInvocationException wrapping Error if one was set, or an
				// InvalidOperationException if the operation was cancelled.
				RaiseExceptionIfNecessary();

				return _result;
			}
		}
	}
}
