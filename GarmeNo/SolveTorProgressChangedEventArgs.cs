/*
 * Immutable event data carrying the progress value sent to ChangeProgressBar subscribers, fixed
 * once by the constructor.
 */
using EnvDTE;
using System;

namespace GarmeNo
{
    public class SolveTorProgressChangedEventArgs : EventArgs
    {
        private readonly int _progress;

        public int Progress
        {
            get { return _progress; }
        }

        public SolveTorProgressChangedEventArgs(int progress)
        {
            _progress = progress;
        }
    }
}
