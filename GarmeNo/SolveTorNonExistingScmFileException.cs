/*
 * Serializable exception type that carries only a caller-supplied message.
 */
using System;

namespace GarmeNo
{
    [Serializable]
    public class SolveTorNonExistingScmFileException : Exception
    {
        public SolveTorNonExistingScmFileException(string message)
            : base(message) { }
    }
}
