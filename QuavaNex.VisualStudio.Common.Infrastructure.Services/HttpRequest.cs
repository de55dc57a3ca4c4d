using System.Net;

namespace QuavaNex.VisualStudio.Common.Infrastructure.Services
{
    public static class HttpRequest
    {
        /// <summary>
        /// Status, description and body of the answer to an HTTP request.
        /// </summary>
        public class RequestResult
        {
            public RequestResult(HttpStatusCode status, string description) : this(status, description, null)
            {
            }

            public RequestResult(HttpStatusCode status, string description, string content)
            {
                Status = status;
                Description = description;
                Content = content;
            }

            public HttpStatusCode Status { get; private set; }

            public string Description { get; private set; }

            public string Content { get; private set; }

            /// <summary>
            /// A 2xx status.
            /// </summary>
            public bool IsSuccess
            {
                get { return (int)Status >= 200 && (int)Status < 300; }
            }
        }
    }
}
