namespace QuavaNex.VisualStudio.Common.Application.ProgressViewModel
{
    /// <summary>
    /// The progress of an operation with what its command gave so far.
    /// </summary>
    public class CommandProgress<T> : CommandProgress
    {
        public CommandProgress(CommandInfo commandInfo, T commandData) : base(commandInfo)
        {
            CommandData = commandData;
        }

        public T CommandData { get; private set; }
    }
}
