/*
 * Reads the local fixed disks (DriveType 3) through WMI and writes one row per drive to the main
 * window's text box. Each row holds the drive name and a tab, then the file system, size in GiB,
 * free space in GiB and free percentage, each padded into a ten-character column. HardDiskinfo
 * builds a map keyed by drive name, so rows come out sorted by name. DisksInfo only formats and
 * appends that map.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Management;
using System.Windows;
using pelvaNor;

namespace pelvaNor {
	public class Disks {
		//поиск конкретных данных
		private const string Comp = @"root\CIMV2";
		private const string DisksQuery = "SELECT Name, FileSystem, Size, FreeSpace FROM Win32_LogicalDisk WHERE DriveType = 3";
		/// <summary>
		/// Read once when the class is first used, so MainWindow.MainWindowControl must already be
		/// assigned by then.
		/// </summary>
		private static MainWindow _textboxControl = MainWindow.MainWindowControl;
		
		//получение данных
		private static double GbCount(object size) {
			// Converts bytes to GiB, rounded to a whole number: 500107862016 / 1073741824 ≈
			// 465.76, which gives 466.
			return Math.Round(Convert.ToDouble(size) / (Math.Pow(1024, 3)), 0);
		}
		private static double FreeGbCount(object size) {
			// Keeps one decimal: 54000000000 / 1073741824 ≈ 50.29, which gives 50.3.
			return Math.Round(Convert.ToDouble(size) / (Math.Pow(1024, 3)), 1);
		}
		private static string FreePercent(object size, object freespace) {
			// Uses the raw byte counts, not the rounded GiB values: 250 free of 1000 gives "25%".
			return (Math.Round(Convert.ToDouble(freespace) * 100 / Convert.ToDouble(size), 0)) + "%";
		}

		private static SortedDictionary<string, List<string>> HardDiskinfo() {
			SortedDictionary<string, List<string>> data = new SortedDictionary<string, List<string>>();
			if (data.Count > 0) {
				data.Clear();
			}
			ManagementObjectSearcher logicalDisk = new ManagementObjectSearcher(Comp, DisksQuery);

			try {
				foreach (var hDisk in logicalDisk.Get()) {
					var drive = hDisk["Name"].ToString();
					// Assigning through the indexer replaces a repeated drive name instead of
					// throwing. Missing values become empty strings so the later columns keep
					// their positions.
					data[drive] = new List<string> {
						hDisk["FileSystem"] != null ? hDisk["FileSystem"].ToString() : "",
						hDisk["Size"] != null ? GbCount(hDisk["Size"]).ToString(CultureInfo.CurrentCulture) : "",
						hDisk["FreeSpace"] != null ? FreeGbCount(hDisk["FreeSpace"]).ToString(CultureInfo.CurrentCulture) : ""
					};
					// The percent column is added only when both figures exist, so a row missing
					// either one has three entries instead of four.
					if (hDisk["Size"] != null && hDisk["FreeSpace"] != null) {
						data[drive].Add(FreePercent(hDisk["Size"], hDisk["FreeSpace"]));
					}
				}
			} catch (ManagementException mEx) {
                // On a WMI failure, the drives read before the error are still returned and
                // printed.
                _textboxControl.AppendTextbox(Application.Current.Resources["GetWmiError"] + mEx.Message + Environment.NewLine);
			}
			return data;
		}

		public static void DisksInfo() {
			foreach (var hDisk in HardDiskinfo()) {
				_textboxControl.AppendTextbox(hDisk.Key + "\t");
				foreach (var info in hDisk.Value) {
					// {0,-10} left-aligns each value and pads it to at least ten characters.
					_textboxControl.AppendTextbox(string.Format("{0, -10}", info));
				}
				_textboxControl.AppendTextbox(Environment.NewLine);
			}
		}
	}
}
