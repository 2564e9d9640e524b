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
                int n = i;
                queue.AddTask(_ => { lock (order) order.Add(n); if (n == 4) done.Set(); });
            }
            Assert.True(done.WaitOne(5000));
            queue.Stop();
            Assert.Equal(new[] { 0, 1, 2, 3, 4 }, order);
        }
    }
}
