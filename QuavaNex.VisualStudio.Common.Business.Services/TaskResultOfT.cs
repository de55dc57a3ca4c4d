namespace QuavaNex.VisualStudio.Common.Business.Services
{
    /// <summary>
    /// The outcome of an operation with the data it gives.
    /// </summary>
    public class TaskResult<T> : TaskResult
    {
        public TaskResult(bool isSuccess, T data, string message = null) : base(isSuccess, message)
        {
            Data = data;
        }

        public T Data { get; private set; }
    }
}
