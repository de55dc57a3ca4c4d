/*
 * Publishes a progress value to the Visual Studio status bar progress indicator and to
 * ChangeProgressBar subscribers, taking the same provider, DTE, then event path as the status text
 * setter.
 */
using EnvDTE;
using System;

namespace GarmeNo
{
    public static class SolveTorProgressBar
    {
        public static event ProgressChangeEventHandler ChangeProgressBar;

        public static int Progress
        {
            set
            {
                IServiceProvider serviceProvider = SolveTorServiceProvider.ServiceProvider;
                if (null != serviceProvider)
                {
                    //Use Infobar:
                    DTE dte = serviceProvider.GetService(typeof (DTE)) as DTE;
                    if (null != dte)
                    {
                        var local_dte = dte as _DTE;
                        // The bar stays shown for any value but 100, which removes it; the total
                        // is 100, so a value of 40 shows 40 percent under the current status text.
                        local_dte.StatusBar.Progress(value != 100,
                                                     local_dte.StatusBar.Text,
                                                     value,
                                                     100);
                    }
                }
                //Launch event
                if (null != ChangeProgressBar)
                {
                    ChangeProgressBar(null, new SolveTorProgressChangedEventArgs(value));
                }
            }
        }
    }
}
