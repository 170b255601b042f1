/*
 * Zips the sup4game folder from the user's temp directory into the application's base directory.
 * The file name is the given prefix followed directly by the local time. The method then reports
 * the path and opens Explorer with the new file selected. Any failure is shown in the main window.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Windows;

namespace pelvaNor {
    public class Zipping {
	    private MainWindow _textboxControl = MainWindow.MainWindowControl;

        public void Archiver(string zipName) {
				_textboxControl.AppendTextbox(Application.Current.Resources["ZippingArchive"] + Environment.NewLine);
				var tempFolder = Path.Combine(System.IO.Path.GetTempPath(), "sup4game");
				var output = AppDomain.CurrentDomain.BaseDirectory;
				// Uses dots and hyphens so the time is valid in a file name. A prefix "log" yields
				// "log" + day.month.year-hour.minute.second + ".zip".
				var currentTime = DateTime.Now.ToString(@"dd.MM.yyyy-HH.mm.ss");
				
				try {
					// If the folder is missing or the file exists, the error is shown and nothing
					// more is done.
					ZipFile.CreateFromDirectory(tempFolder, output + zipName + currentTime + ".zip");
				} catch (Exception ex) {
					_textboxControl.AppendTextbox(ex.Message + Environment.NewLine);
					return;
				}
				
				_textboxControl.AppendTextbox(Application.Current.Resources["CollectDataComplete"] + " " + output + zipName + currentTime + ".zip" + Environment.NewLine);
                //открытие файла в Проводнике
				try {
					// Removes any quotes from the path and wraps it in quotes, so /select,
					// receives it as one argument even when it contains spaces.
					var info = new ProcessStartInfo("explorer.exe", " /select,\"" + (output + zipName + currentTime + ".zip").Replace("\"", "") + "\"");
					Process.Start(info);
				} catch (Exception ex) {
					_textboxControl.AppendTextbox(ex.Message);
				}
        }
    }
}
