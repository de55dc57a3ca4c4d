using HttpRequestResult = QuavaNex.VisualStudio.Common.Infrastructure.Services.HttpRequest.RequestResult;

namespace QuavaNex.VisualStudio.Rfl.Infrastructure.Services
{
    /// <summary>
    /// Result of a command sent to the server: it succeeds when the HTTP request did.
    /// </summary>
    public class RflCommandResult
    {
        public RflCommandResult(HttpRequestResult requestResult)
        {
            RequestResult = requestResult;
        }

        protected RflCommandResult(RflCommandResult commandResult) : this(commandResult.RequestResult)
        {
        }

        /// <summary>
        /// Null when no answer was received.
        /// </summary>
        public HttpRequestResult RequestResult { get; private set; }

        public bool IsSuccess
        {
            get { return RequestResult != null && RequestResult.IsSuccess; }
        }
    }
}
