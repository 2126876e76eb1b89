/*
 * Carries an execute command's result together with the error, cancel flag and user state that the
 * base class keeps.
 */
using System;
using Infragistics.Olap.Data;
using System.ComponentModel;
namespace Infragistics.Olap
{
	public class ExecuteCommandCompletedEventArgs : AsyncCompletedEventArgs
	{
		readonly IResult _result;

		public ExecuteCommandCompletedEventArgs(IResult result, Exception exception, bool canceled, object userState)
			: base(exception, canceled, userState)
		{
			_result = result;
		}
		public IResult Result
		{
			get
			{
				// Returns the stored result directly, with no check of Error or Cancelled.
				return _result;
			}
		}
	}
}
