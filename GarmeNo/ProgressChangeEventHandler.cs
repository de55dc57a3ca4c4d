/*
 * Delegate signature for handlers receiving a sender and SolveTorProgressChangedEventArgs.
 */
namespace GarmeNo
{
    public delegate void ProgressChangeEventHandler(object sender, SolveTorProgressChangedEventArgs e);
}
