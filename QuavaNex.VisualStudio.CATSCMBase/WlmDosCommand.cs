namespace QuavaNex.VisualStudio.CATSCMBase
{
    /// <summary>
    /// A command of the WLM command-line client, with the file it writes its output to.
    /// </summary>
    public class WlmDosCommand : CatDosCommand
    {
        public WlmDosCommand(string category, string commandText, string description, string outputFile)
            : base(category, commandText, description)
        {
            OutputFile = outputFile;
        }

        public string OutputFile { get; private set; }
    }
}
