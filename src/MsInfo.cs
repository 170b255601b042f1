using System;
using System.Diagnostics;
using System.IO;
using System.Windows;

namespace pelvaNor
{
    /// <summary>
    /// Writes an msinfo32 report into the temp "sup4game" folder, so that the next Data collect
    /// archive holds it.
    /// </summary>
    public class MsInfo
    {
        private MainWindow _textboxControl = MainWindow.MainWindowControl;

        public void MsInfo32()
        {
            _textboxControl.AppendTextbox(Application.Current.Resources["MsInfoStart"] + Environment.NewLine);
            try
            {
                var tempFolder = Path.Combine(Path.GetTempPath(), "sup4game");
                Directory.CreateDirectory(tempFolder);
                var report = Path.Combine(tempFolder, "msinfo.nfo");

                using (var proc = Process.Start("msinfo32.exe", "/nfo \"" + report + "\""))
                {
                    // msinfo32 takes a minute or more to gather the report.
                    proc?.WaitForExit();
                }

                // msinfo32 writes no file when its report is cancelled.
                _textboxControl.AppendTextbox((File.Exists(report) ? Application.Current.Resources["MsInfoComplete"] : Application.Current.Resources["JustError"]) + " " + report + Environment.NewLine);
            }
            catch (Exception z)
            {
                _textboxControl.AppendTextbox(Application.Current.Resources["JustError"] + " " + z.Message + Environment.NewLine);
            }
        }
    }
}
