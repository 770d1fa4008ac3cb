// Stand-in for the asynchronous results of the Xbox Guide, avatar and storage services: on the
// PC every such operation has finished when its Begin* call returns.
using System;
using System.Threading;

namespace Microsoft.Xna.Framework.GamerServices
{
    internal sealed class CompletedResult : IAsyncResult
    {
        internal readonly object Value;
        readonly object state;
        readonly ManualResetEvent handle = new ManualResetEvent(true);

        CompletedResult(object value, object state)
        {
            Value = value;
            this.state = state;
        }

        public object AsyncState { get { return state; } }
        public WaitHandle AsyncWaitHandle { get { return handle; } }
        public bool CompletedSynchronously { get { return true; } }
        public bool IsCompleted { get { return true; } }

        /// <summary>
        /// Builds a finished result and calls the callback with it before returning.
        /// </summary>
        internal static IAsyncResult Complete(object value, AsyncCallback callback, object state)
        {
            CompletedResult result = new CompletedResult(value, state);
            if (callback != null)
                callback(result);
            return result;
        }

        /// <summary>
        /// The value of a result made by Complete.
        /// </summary>
        internal static object ValueOf(IAsyncResult result)
        {
            CompletedResult completed = result as CompletedResult;
            if (completed == null)
                throw new ArgumentException("The result did not come from this service.", "result");
            return completed.Value;
        }
    }
}
