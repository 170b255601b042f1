/*
 * Stops every running process whose name begins with "4game", and clears what lies inside a chosen
 * folder under the local application data. Each outcome is reported into the main window's text
 * box. Both methods catch failures item by item, so a process that cannot be killed or a locked
 * entry is reported and the loop goes on. Messages come from Application.Current.Resources, so
 * both methods need a running WPF Application.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows;

namespace pelvaNor
{
    /// <summary>
    /// Ends the running launcher and empties its folder under the local application data.
    /// </summary>
    public class ForgameCache
    {
        /// <summary>
        /// Read once from MainWindow.MainWindowControl and never refreshed, so that window must
        /// exist before this class is first used.
        /// </summary>
        private static MainWindow _textboxControl = MainWindow.MainWindowControl;

        public static void ForgameKill()
        {
            foreach (var process in Process.GetProcesses())
            {
                // Every Process returned by GetProcesses is disposed here, whether its name
                // matches or not.
                using (process)
                {
                    if (!process.ProcessName.StartsWith("4game", StringComparison.OrdinalIgnoreCase))
                    {
                        continue;
                    }

                    try
                    {
                        process.Kill();
                        // This waits at most five seconds, and its result is not checked. The
                        // message below is written even if the process is still exiting.
                        process.WaitForExit(5000);
                        _textboxControl.AppendTextbox(Application.Current.Resources["ProcessKilled"] + " " + process.ProcessName + Environment.NewLine);
                    }
                    catch (Exception z)
                    {
                        _textboxControl.AppendTextbox(process.ProcessName + ": " + z.Message + Environment.NewLine);
                    }
                }
            }
        }

        /// <summary>
        /// Deletes everything inside %LOCALAPPDATA%\choice, the folder itself staying.
        /// </summary>
        public void CleanDotnetFolder(string choice)
        {
            var folder = new DirectoryInfo(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), choice));
            if (!folder.Exists)
            {
                _textboxControl.AppendTextbox(Application.Current.Resources["FolderNotFound"] + " " + folder.FullName + Environment.NewLine);
                return;
            }

            // Counts only top-level entries deleted without error. With three entries and one
            // locked file, the report says 2.
            var removed = 0;
            foreach (var item in folder.GetFileSystemInfos())
            {
                try
                {
                    if (item is DirectoryInfo directory)
                    {
                        // The delete is recursive, so a subfolder counts as one item however much
                        // it held.
                        directory.Delete(true);
                    }
                    else
                    {
                        item.Delete();
                    }
                    removed++;
                }
                catch (Exception z)
                {
                    _textboxControl.AppendTextbox(item.FullName + ": " + z.Message + Environment.NewLine);
                }
            }

            _textboxControl.AppendTextbox(Application.Current.Resources["ItemsRemoved"] + " " + removed + Environment.NewLine);
            _textboxControl.AppendTextbox(Application.Current.Resources["CleanComplete"] as string);
        }
    }
}
