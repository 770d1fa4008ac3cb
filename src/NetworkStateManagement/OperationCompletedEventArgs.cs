using System;

namespace NetworkStateManagement
{
    /// <summary>
    /// Event arguments carrying the result of a completed asynchronous operation.
    /// </summary>
    class OperationCompletedEventArgs : EventArgs
    {
        IAsyncResult asyncResult;

        /// <summary>
        /// Holds the result of an asynchronous operation so handlers can finish it when the event
        /// fires.
        /// </summary>
        public IAsyncResult AsyncResult
        {
            get { return asyncResult; }
            set { asyncResult = value; }
        }

        public OperationCompletedEventArgs(IAsyncResult asyncResult)
        {
            this.asyncResult = asyncResult;
        }
    }
}
