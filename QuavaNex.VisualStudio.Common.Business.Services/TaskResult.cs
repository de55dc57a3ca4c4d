namespace QuavaNex.VisualStudio.Common.Business.Services
{
    /// <summary>
    /// The outcome of an operation of a business service: success, or failure with its message.
    /// </summary>
    public class TaskResult
    {
        public TaskResult(bool isSuccess, string message = null)
        {
            IsSuccess = isSuccess;
            Message = message;
        }

        public bool IsSuccess { get; private set; }

        public string Message { get; private set; }
    }
}
