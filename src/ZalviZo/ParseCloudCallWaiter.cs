using System.Collections.Generic;
using System.Threading.Tasks;
using Parse;

namespace ZalviZo
{
    /// <summary>
    /// Calls a cloud function and lets a coroutine poll for its end.
    /// </summary>
    public class ParseCloudCallWaiter<T>
    {
        private Task<T> m_task;

        public ParseCloudCallWaiter(string functionName, IDictionary<string, object> parameters = null)
        {
            m_task = ParseCloud.CallFunctionAsync<T>(functionName, parameters ?? new Dictionary<string, object>());
        }

        public bool IsDone()
        {
            return m_task.IsCompleted;
        }

        public bool IsError()
        {
            return m_task.IsFaulted || m_task.IsCanceled;
        }

        public T GetResult()
        {
            return m_task.IsCompletedSuccessfully ? m_task.Result : default(T);
        }
    }
}
