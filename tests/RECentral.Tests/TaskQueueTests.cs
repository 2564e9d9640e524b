/*
 * Checks TaskQueue's worker thread: five tasks added back to back run in the order they were
 * added, and Stop ends the worker. Each test waits up to five seconds on an event set by a task
 * before stopping the queue.
 */
using System.Collections.Generic;
using System.Threading;
using DorteRo.UTIL;
using Xunit;

namespace RECentral.Tests
{
    public class TaskQueueTests
    {
        [Fact]
        public void RunsTasksOneAtATimeInOrder()
        {
            TaskQueue queue = new TaskQueue();
            List<int> order = new List<int>();
            ManualResetEvent done = new ManualResetEvent(false);
            for (int i = 0; i < 5; i++)
            {
                // n copies i so each closure keeps its own value. The lock guards the list, which
                // the worker thread fills.
                int n = i;
                queue.AddTask(_ => { lock (order) order.Add(n); if (n == 4) done.Set(); });
            }
            Assert.True(done.WaitOne(5000));
            queue.Stop();
            Assert.Equal(new[] { 0, 1, 2, 3, 4 }, order);
        }

        [Fact]
        public void StopEndsTheWorkerSoItHoldsNoProcessOpen()
        {
            TaskQueue queue = new TaskQueue(false);
            Thread worker = null;
            ManualResetEvent ran = new ManualResetEvent(false);
            queue.AddTask(_ => { worker = Thread.CurrentThread; ran.Set(); });
            Assert.True(ran.WaitOne(5000));

            queue.Stop();

            // IsAlive is checked immediately, so the test requires the worker thread to have
            // finished by the time Stop returns.
            Assert.False(worker.IsAlive);
        }
    }
}
