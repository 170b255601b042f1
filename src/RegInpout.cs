/*
 * Deletes every service key under HKLM\SYSTEM\CurrentControlSet\Services whose name contains
 * "inpout" in any case, together with all its subkeys. RegInpoutCount counts the deletions so a
 * caller can read it afterwards. If the Services key is not found, the method returns with the
 * count at zero.
 */
using System;
using System.Linq;
using System.Windows;
using Microsoft.Win32;

namespace pelvaNor
{
    /// <summary>
    /// Deletes the service keys of the InpOut port driver, so that it no longer loads after a
    /// restart; RegInpoutCount tells how many were deleted.
    /// </summary>
    public static class RegInpout
    {
        private static MainWindow _textboxControl = MainWindow.MainWindowControl;
        /// <summary>
        /// Reset at the start of every RegSearch, so it holds only the last run's deletions.
        /// </summary>
        public static int RegInpoutCount;

        public static void RegSearch()
        {
            RegInpoutCount = 0;

            using (var services = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Services", true))
            {
                if (services == null)
                {
                    return;
                }

                // The names are read into an array first, so deleting subkeys does not disturb the
                // enumeration.
                foreach (var name in services.GetSubKeyNames().Where(name => name.IndexOf("inpout", StringComparison.OrdinalIgnoreCase) >= 0))
                {
                    try
                    {
                        services.DeleteSubKeyTree(name);
                        _textboxControl.AppendTextbox(Application.Current.Resources["InpoutKeyDeleted"] + " " + name + Environment.NewLine);
                        // Raised only after a successful delete. A key that fails is reported with
                        // its name and skipped.
                        RegInpoutCount++;
                    }
                    catch (Exception z)
                    {
                        _textboxControl.AppendTextbox(name + ": " + z.Message + Environment.NewLine);
                    }
                }
            }
        }
    }
}
