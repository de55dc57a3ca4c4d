/*
 * Publishes a status message in two ways: as the Visual Studio status bar text, through the DTE
 * object from the shared service provider, and as a ChangeInfoStatus event.
 */
using EnvDTE;
using System;

namespace GarmeNo
{
    public static class SolveTorInfo
    {
        public static event InfoStatusChangeEventHandler ChangeInfoStatus;

        public static string StatusBar
        {
            set
            {
                IServiceProvider serviceProvider = SolveTorServiceProvider.ServiceProvider;
                // Without a provider or a DTE object the status bar is skipped, but subscribers
                // are still notified.
                if (null != serviceProvider)
                {
                    //Use Infobar:
                    DTE dte = serviceProvider.GetService(typeof(DTE)) as DTE;
                    if (null != dte)
                    {
                        _DTE local_dte = dte as _DTE;
                        local_dte.StatusBar.Text = value;
                        local_dte.StatusBar.Highlight(false);
                    }
                }
                //Launch event

                if (null != ChangeInfoStatus)
                {
                    ChangeInfoStatus(null, new InfoTextChangedEventArgs(value));
                }
            }
        }
    }
}
