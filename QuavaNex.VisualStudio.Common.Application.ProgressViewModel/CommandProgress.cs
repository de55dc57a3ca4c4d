namespace QuavaNex.VisualStudio.Common.Application.ProgressViewModel
{
    /// <summary>
    /// The progress of an operation: the command it runs now.
    /// </summary>
    public class CommandProgress
    {
        public CommandProgress(CommandInfo commandInfo)
        {
            CommandInfo = commandInfo;
        }

        public CommandInfo CommandInfo { get; private set; }
    }
}
