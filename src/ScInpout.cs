/*
 * Looks through the device driver services for names containing "inpout" in any case. Each match
 * is reported, counted in ScInpoutCount, and stopped if it is running.
 */
using System;
using System.ServiceProcess;
using System.Windows;

namespace pelvaNor
{
    /// <summary>
    /// Finds the InpOut port driver among the installed driver services and stops it;
    /// ScInpoutCount tells how many were found.
    /// </summary>
    public static class ScInpout
    {
        private static MainWindow _textboxControl = MainWindow.MainWindowControl;
        /// <summary>
        /// Counts drivers found, not drivers stopped. It is raised before the stop is tried, so a
        /// driver that fails to stop still counts.
        /// </summary>
        public static int ScInpoutCount;

        public static void SearchServices()
        {
            // Reset on every search, so the value reflects only the latest call.
            ScInpoutCount = 0;

            foreach (var service in ServiceController.GetDevices())
            {
                using (service)
                {
                    if (service.ServiceName.IndexOf("inpout", StringComparison.OrdinalIgnoreCase) < 0)
                    {
                        continue;
                    }

                    _textboxControl.AppendTextbox(Application.Current.Resources["InpoutServiceFound"] + " " + service.ServiceName + Environment.NewLine);
                    ScInpoutCount++;
                    try
                    {
                        // A driver that is already stopped, or in any other state, is only
                        // reported and counted.
                        if (service.Status == ServiceControllerStatus.Running)
                        {
                            service.Stop();
                            // Waits up to five seconds. On timeout WaitForStatus throws, and the
                            // catch below reports the message.
                            service.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromSeconds(5));
                        }
                    }
                    catch (Exception z)
                    {
                        _textboxControl.AppendTextbox(z.Message + Environment.NewLine);
                    }
                }
            }
        }
    }
}
