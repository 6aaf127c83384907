/*
 * Splits a queue into a read side and a write side. Readers dequeue single items or batches,
 * optionally with a timeout or a wait handle. Writers only enqueue, and IQueueWriter is
 * contravariant in T.
 */
using System.Collections.Generic;
using System.Threading;

namespace Common.Util
{
	public interface IQueueReader<T>
	{
		T Dequeue();
		T Dequeue(int millisecondTimeout);
		T Dequeue(out WaitHandle waitHandle);
		List<T> DequeueAll();
		List<T> DequeueAll(int millisecondTimeout);
		List<T> DequeueAll(out WaitHandle waitHandle);
		void SetNotifyData(SynchronizationContext context, SendOrPostCallback handler, bool onlyWhenEmpty);
		WaitHandle GetWaitHandle();

		bool HasData { get; }
        string GroupName { get; set; }
        bool IsClientServerQueue { get; set; }

        void Dispose();
    }

	public interface IQueueWriter<in T>
	{
		void Enqueue(T data);
		bool IsDisposed { get; }
	}
}
