/*
 * Holds a fixed greeting text that Say returns unchanged.
 */
namespace ResolverExample.Plugin
{
    public static class Greeting
    {
        public const string Text = "Hello from the editor folder";

        public static string Say()
        {
            return Text;
        }
    }
}
