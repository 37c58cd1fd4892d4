/*
 * Holds a replaceable list; readers wait until the first Update supplies data, and later reads see
 * the list stored by the latest Update.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Linq;

namespace CALBETOR.Mobile.CrossPlatform.Common.Library
{
    public class AsyncCollection<T>
    {
        private List<T> Data { get; set; }

        private TaskCompletionSource<object> InitalSet { get; } = new TaskCompletionSource<object>();

        public void Update(params T[] data)
        {
            Update(data.ToList());
        }

        public void Update(IEnumerable<T> toUpdate)
        {
            lock (this)
            {
                // Copies the input under the lock and completes the one-shot signal only on the
                // first call, so later updates never set it again.
                List<T> newData = toUpdate.ToList();
                Data = newData;

                if (!InitalSet.Task.IsCompleted)
                {
                    InitalSet.SetResult(new object());
                }
            }
        }

        public async Task<List<T>> GetData()
        {
            await InitalSet.Task;
            // Returns the stored list itself, not a copy.
            return Data;
        }

        public async Task<T> ElementAt(int i)
        {
            await InitalSet.Task;
            return Data[i];
        }

        public Task<T> this[int i] => ElementAt(i);
    }
}
