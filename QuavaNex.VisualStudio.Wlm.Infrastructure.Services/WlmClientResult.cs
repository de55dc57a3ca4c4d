using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using QuavaNex.VisualStudio.WLMModel;

namespace QuavaNex.VisualStudio.Wlm.Infrastructure.Services
{
    /// <summary>
    /// Result of a command of the WLM command-line client: it succeeds when the command ran and
    /// its output file tells a zero result without an error. The body of the output file holds
    /// the command's data.
    /// </summary>
    public class WlmClientResult
    {
        public WlmClientResult(bool ran, WlmClientOutput output, string trace)
        {
            Ran = ran;
            Output = output;
            Trace = trace;
        }

        protected WlmClientResult(WlmClientResult result) : this(result.Ran, result.Output, result.Trace)
        {
        }

        /// <summary>
        /// False when the command ended with a non-zero code or left no readable output file.
        /// </summary>
        public bool Ran { get; private set; }

        /// <summary>
        /// The output file as read; null when the command left none.
        /// </summary>
        public WlmClientOutput Output { get; private set; }

        /// <summary>
        /// What the command printed.
        /// </summary>
        public string Trace { get; private set; }

        public bool IsSuccess
        {
            get { return Ran && Output != null && Output.ReturnCode == 0 && Output.Exception == null; }
        }

        /// <summary>
        /// The message of the output file's Error element, if any.
        /// </summary>
        public string ErrorMessage
        {
            get { return Output == null || Output.Exception == null ? null : Output.Exception.Message; }
        }

        /// <summary>
        /// The body read as one T (the body's root element is named after T); null on failure.
        /// </summary>
        protected T Read<T>() where T : class
        {
            if (!IsSuccess || string.IsNullOrEmpty(Output.InnerXml))
                return null;
            return (T)new XmlSerializer(typeof(T)).Deserialize(new StringReader(Output.InnerXml));
        }

        /// <summary>
        /// The elements under the body's root, each read as a T; empty on failure.
        /// </summary>
        protected IReadOnlyList<T> ReadList<T>()
        {
            var list = new List<T>();
            if (!IsSuccess || string.IsNullOrEmpty(Output.InnerXml))
                return list;
            var doc = new XmlDocument { XmlResolver = null };
            doc.LoadXml(Output.InnerXml);
            var serializer = new XmlSerializer(typeof(T));
            list.AddRange(doc.DocumentElement.ChildNodes.OfType<XmlElement>().Select(node => (T)serializer.Deserialize(new XmlNodeReader(node))));
            return list;
        }
    }
}
