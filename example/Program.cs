// Example: signs in to the PLM server (here its replacement, stubs/PlmServer) and prints the user's
// tasks and bugs with their deliveries and file changes, through the model as the explorer uses it.
// Run: MONO_IOMAP=all mono Example.exe [server address] [user] [password]
using System;
using System.Linq;
using ElveLia;
using QuavaNex.VisualStudio.WLMModel;

internal static class Program
{
    private static int Main(string[] args)
    {
        var server = args.Length > 0 ? args[0] : "http://127.0.0.1:8123";
        var user = args.Length > 1 ? args[1] : "jdoe";
        ApplicationSettings.ServerName = server;
        var login = WlmConnection.Login2(user, args.Length > 2 ? args[2] : "jdoe-pwd", server);
        if (!login.IsSuccess)
        {
            Console.WriteLine("Sign-in refused: " + (login.RequestResult == null ? "no answer" : login.RequestResult.Description));
            return 1;
        }

        // The explorer's Refresh: the open tasks and bugs of the user, bugs only with their incident.
        ViewDefinitionManager.Instance.Current = ViewDefinitionManager.Default;
        WlmCommands.wlm_ls_task(new Pno(user, Pno.PnoUser), out var items);
        foreach (var item in items.Where(i => !(i is WlmBug) || ((WlmBug)i).RelatedIr != null && i.State != "Done").ToList())
        {
            var task = (WlmGenericTask)WlmObjectManager.Instance.AddOrUpdateObject(item);
            Console.WriteLine((task is WlmBug ? "Bug  " : "Task ") + task.Name + " [" + task.State + "] " + task.GetAttributeValue("title"));
            foreach (var delivery in task.Children.OfType<WlmDelivery>())
            {
                Console.WriteLine("  Delivery " + delivery.Name + " " + delivery.Title + ", promoted " + delivery.CreationDate);
                try { delivery.SearchForChildren(); }
                catch (Exception e) { Console.WriteLine("    " + e.Message); }
                foreach (var change in delivery.Children.OfType<WlmFileChange>())
                    Console.WriteLine("    " + change.ModificationType + " " + change.Title);
            }
        }
        WlmConnection.Logout();
        return 0;
    }
}
