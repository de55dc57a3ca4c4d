/*
 * Holds the name, details, standard output, standard error and return code of one command run,
 * each set once by the constructor.
 */
namespace GarmeNo
{
    public class Cmd
    {
        private readonly string _details;
        private readonly string _name;
        private readonly int _rc;
        private readonly string _stdErr;
        private readonly string _stdOut;

        public Cmd(string cmd, string cmdDetails, string cmdStdOut, string cmdStdErr, int rc)
        {
            _name = cmd;
            _details = cmdDetails;
            _stdOut = cmdStdOut;
            _stdErr = cmdStdErr;
            _rc = rc;
        }
    }
}
