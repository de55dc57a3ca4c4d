using QuavaNex.VisualStudio.Common.Application.Services;

namespace QuavaNex.VisualStudio.Common.Package.Services
{
    /// <summary>
    /// The message service of the packages.
    /// </summary>
    public class MessageService : IMessageService
    {
    }
}
