using System;
using System.Collections.Generic;
using System.Threading;

namespace ASAM.XIL.Implementation.VeriStand.TestBench.Tools
{
    /// <summary>
    /// Provides the functionality to queue events that are to be handled sequentially.
    /// </summary>
    internal static class SequentialEventHandlingThread
    {
        static SequentialEventHandlingThread()
        {
            // A background thread does not keep the process alive at exit.
            _workerThread = new Thread(Worker) { IsBackground = true };
            _workerThread.Start();
        }

        /// <summary>
        /// Queue a certain event handler and its arguments to be called in the order that they are received.
        /// </summary>
        /// <param name="workItem">An event handler to be called at a later time.</param>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="eventArgs">The event handler arguments.</param>
        public static void QueueWorkItem(Action<object, object> workItem, object sender, object eventArgs)
        {
            lock(_workItemsQueue)
            {
                _workItemsQueue.Enqueue(new WorkItem(workItem, sender, eventArgs));
            }

            // Set is called after the lock is released. Several Sets before the worker wakes
            // collapse into one signal, so the worker must drain the whole queue on each wake-up.
            _actionRequest.Set();
        }

        /// <summary>
        /// Continuously load and execute event handlers and their corresponding parameter from a queue.
        /// </summary>
        private static void Worker()
        {
            // The loop never exits; the thread ends only with the process.
            while(true)
            {
                // Sleep until an event occurs on the worker thread.
                _actionRequest.WaitOne();

                List<WorkItem> workItems;
                // Items are copied out under the lock, so handlers run without holding it and
                // callers queuing new work are not blocked.
                lock(_workItemsQueue)
                {
                    // Make sure all added work items are moved into the list.
                    workItems = new List<WorkItem>(_workItemsQueue.Count);
                    while(_workItemsQueue.Count > 0)
                    {
                        workItems.Add(_workItemsQueue.Dequeue());
                    }
                }

                foreach(WorkItem item in workItems)
                {
                    try
                    {
                        item.EventHandler.Invoke(item.Sender, item.EventArgs);
                    }
                    catch(Exception ex)
                    {
                        ELNELIOTrace.Instance.TraceMsg($"Event handler failed: {ex}");
                    }
                }
            }
        }

        private static readonly Queue<WorkItem> _workItemsQueue = new Queue<WorkItem>();
        private static readonly Thread _workerThread;
        private static readonly AutoResetEvent _actionRequest = new AutoResetEvent(false);

        private class WorkItem
        {
            public WorkItem(Action<object, object> eventHandler, object sender, object eventArgs)
            {
                EventHandler = eventHandler;
                Sender = sender;
                EventArgs = eventArgs;
            }

            public Action<object, object> EventHandler { get; }
            public object Sender { get; }
            public object EventArgs { get; }
        }
    }
}
