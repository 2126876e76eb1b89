using System;
using System.Collections.Generic;
using System.ComponentModel;
using Infragistics.Olap.Data;

namespace Infragistics.Olap.Xmla
{
	/// <summary>
	/// Builds a query from the items placed on the filters, rows, columns and measures of a cube,
	/// and runs it on a BackgroundWorker; subclasses do the work in BuildDataInternal.
	/// </summary>
	public abstract class XmlaDataSource : IOlapViewModel
	{
		private readonly BackgroundWorker _worker = new BackgroundWorker { WorkerSupportsCancellation = true };

		protected XmlaDataSource()
		{
			Filters = new List<IAreaItemViewModel>();
			Rows = new List<IAreaItemViewModel>();
			Columns = new List<IAreaItemViewModel>();
			Measures = new List<IAreaItemViewModel>();
			_worker.DoWork += (sender, e) => BuildDataInternal((BackgroundWorker)sender, e);
			_worker.RunWorkerCompleted += WorkerCompleted;
		}

		protected XmlaDataSource(IDataProvider provider)
			: this()
		{
			DataProvider = provider;
		}

		/// <summary>
		/// Raised once per build, with the result, the error, or the cancellation.
		/// </summary>
		public event EventHandler<ExecuteCommandCompletedEventArgs> BuildDataCompleted;

		public virtual bool ParentInFront { get; set; }

		public IDataProvider DataProvider { get; set; }

		public ICube Cube { get; set; }

		public List<IAreaItemViewModel> Filters { get; private set; }
		public List<IAreaItemViewModel> Rows { get; private set; }
		public List<IAreaItemViewModel> Columns { get; private set; }
		public List<IAreaItemViewModel> Measures { get; private set; }

		/// <summary>
		/// The query of the last build.
		/// </summary>
		public IQuery CurrentQuery { get; private set; }

		public void BuildDataAsync()
		{
			CurrentQuery = XmlaDataProvider.CreateQuery(Filters, Rows, Columns, Measures, Cube);
			_worker.RunWorkerAsync();
		}

		public void CancelBuildData()
		{
			_worker.CancelAsync();
		}

		/// <summary>
		/// Runs CurrentQuery on the worker thread and puts the IResult in e.Result.
		/// </summary>
		protected abstract void BuildDataInternal(BackgroundWorker backgroundWorker, DoWorkEventArgs e);

		private void WorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			IResult result = e.Error == null && !e.Cancelled ? (IResult)e.Result : null;
			if (BuildDataCompleted != null)
				BuildDataCompleted(this, new ExecuteCommandCompletedEventArgs(result, e.Error, e.Cancelled, CurrentQuery));
		}
	}
}
