using System;
using System.ComponentModel;
using System.Threading;
using Infragistics.Olap.Data;

namespace Infragistics.Olap.Xmla.Sap
{
    /// <summary>
    /// Data source for SAP servers accessed through XMLA.
    /// </summary>
    public class XmlaSapDataSource : XmlaDataSource
    {
        public XmlaSapDataSource()
        {
        }

        public XmlaSapDataSource(IDataProvider provider)
            : base(provider)
        {
        }

        public override bool ParentInFront
        {
            get
            {
                // Always reports true; setting false is ignored so the SAP query never adds the
                // POST hierarchize.
                return true;
            }
            set
            {
                if (value)
                {
                    base.ParentInFront = true;
                }
            }
        }

        /// <summary>
        /// Use asynchronous command to build data.
        /// </summary>
        /// <param name="e">Do work parameter.</param>
        /// <param name="backgroundWorker">Background worker that is processing the request.</param>
        protected override void BuildDataInternal(BackgroundWorker backgroundWorker, DoWorkEventArgs e)
        {
            // State from a previous build is reset before the new command starts.
            _buildDataException = null;
            _buildDataEventArgs = e;

            _buildDataWorking = true;

            // This cast requires the data provider to be an XmlaDataProvider.
            var command = OlapContainer<XmlaSapCommand>.Instance.Resolve(((XmlaDataProvider)this.DataProvider).Connection);

            command.ExecuteCommandCompleted += XmlaSapCommandExecuteCompleted;
            command.ExecuteCommandAsync(CurrentQuery);

            // The worker thread polls every 300 ms until the completion handler clears the flag,
            // turning the asynchronous command into a blocking call.
            while (_buildDataWorking)
            {
                if (backgroundWorker.CancellationPending)
                {
                    // On cancel the work is marked cancelled and the wait ends at once; the command
                    // no longer reports here, so its late completion can't write into the next build.
                    e.Cancel = true;
                    _buildDataWorking = false;
                    command.ExecuteCommandCompleted -= XmlaSapCommandExecuteCompleted;
                    command.ExecuteCommandCancelAsync();

                    return;
                }

                Thread.Sleep(300);
            }

            if (_buildDataException != null)
            {
                // An error from the command is rethrown on the worker thread so it reaches the
                // worker's completion as its error.
                throw _buildDataException;
            }
        }

        /// <summary>
        /// Command execute completed with results or error.
        /// </summary>
        private void XmlaSapCommandExecuteCompleted(object sender, ExecuteCommandCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                // On error no result is stored, only the cancel state and the exception.
                _buildDataEventArgs.Cancel = e.Cancelled;

                _buildDataException = e.Error;
            }
            else
            {
                _buildDataEventArgs.Result = e.Result;
                _buildDataEventArgs.Cancel = e.Cancelled;
            }

            // Cleared last, so the waiting loop sees result and error already set.
            _buildDataWorking = false;
        }

        bool _buildDataWorking;
        DoWorkEventArgs _buildDataEventArgs;
        Exception _buildDataException;
    }
}
