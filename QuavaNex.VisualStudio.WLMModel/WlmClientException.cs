/*
 * Carries the localized message and id from the Error element of a client response; it is not an
 * Exception, so it is stored rather than thrown.
 */
namespace QuavaNex.VisualStudio.WLMModel
{
    public class WlmClientException
    {
        private readonly string _message;
        private readonly string _type;

        public string Message
        {
            get { return _message; }
        }

        public string Type
        {
            get { return _type; }
        }

        public WlmClientException(string msg, string type)
        {
            _message = msg;
            _type = type;
        }
    }
}
