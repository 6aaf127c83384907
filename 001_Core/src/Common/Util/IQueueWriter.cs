namespace Common.Util
{
    public interface IQueueWriter<T>
    {
        void Enqueue(T data);
        bool IsDisposed { get; }
    }
}
