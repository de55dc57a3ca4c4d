namespace QuavaNex.VisualStudio.Common.Application.ProgressViewModel
{
    /// <summary>
    /// The command an operation is running.
    /// </summary>
    public class CommandInfo
    {
        public CommandInfo(string commandName)
        {
            CommandName = commandName;
        }

        public string CommandName { get; private set; }
    }
}
