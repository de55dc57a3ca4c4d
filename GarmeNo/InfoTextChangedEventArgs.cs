using System;

namespace GarmeNo
{
    /// <summary>
    /// Carries the status text from SolveTorInfo.StatusBar to ChangeInfoStatus listeners.
    /// </summary>
    public class InfoTextChangedEventArgs : EventArgs
    {
        public string Text { get; private set; } //readonly. Text of the status

        public InfoTextChangedEventArgs(string text)
        {
            Text = text;
        }
    }
}
