/*
 * Delegate signature for handlers receiving a sender and InfoTextChangedEventArgs.
 */
namespace GarmeNo
{
    public delegate void InfoStatusChangeEventHandler(object sender, InfoTextChangedEventArgs e);
}
