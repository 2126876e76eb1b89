/*
 * Carries the typed result of an asynchronous XMLA request together with the error, cancellation
 * and user-state data of AsyncCompletedEventArgs.
 */
namespace Infragistics.Olap.Xmla
{
	using System;
	using System.ComponentModel;

	public class RequestCompletedEventArgs<T> : AsyncCompletedEventArgs where T : IXmlaMethodResult
	{
		private T _result;

		public RequestCompletedEventArgs(T result, Exception exception, bool cancelled, object userState)
			: base(exception, cancelled, userState)
		{
			_result = result;
		}

		public T Result
		{
			get
			{
				// Throws instead of returning when the request failed or was cancelled.
				RaiseExceptionIfNecessary();
				return _result;
			}
		}
	}
}
