using System.Text;

namespace QuavaNex.VisualStudio.CATSCMBase
{
    /// <summary>
    /// Where a command line runs and what it printed.
    /// </summary>
    public partial class CatDosCommand
    {
        private readonly StringBuilder _trace = new StringBuilder();

        public string WorkingPath { get; set; }

        public StringBuilder Trace
        {
            get { return _trace; }
        }
    }
}
