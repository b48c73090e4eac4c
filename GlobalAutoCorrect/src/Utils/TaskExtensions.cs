using System.Threading.Tasks;
using GlobalAutoCorrect.Core.Logging;

namespace GlobalAutoCorrect.Utils
{
    public static class TaskExtensions
    {
        /// <summary>
        /// Lets the task run on without waiting for it; a fault it ends with is logged.
        /// </summary>
        public static void IgnoreOutCome(this Task task)
        {
            task.ContinueWith(t => LogProvider.Log(LogLevel.Error, t.Exception?.ToString()), TaskContinuationOptions.OnlyOnFaulted);
        }
    }
}
