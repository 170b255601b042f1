/*
 * Collects hardware and OS details through several WMI queries and System.Windows.Forms screen
 * data, then prints them as "label: value" lines. WmiGetData builds an ordered list of pairs whose
 * labels come from application resources; a value is empty where WMI returned null. The order is
 * motherboard, BIOS, processors, video cards, screens, OS details and memory, installed RAM, page
 * files, then UI language. An exception stops collection, but the pairs gathered before it are
 * still returned and printed after the error message.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Management;
using System.Linq;
using System.Windows;
using pelvaNor;

namespace pelvaNor {
	public class SystemInformation {
		//поиск конкретных данных
		private const string Comp = @"root\CIMV2";
		private const string MbQuery = "SELECT Manufacturer, Product FROM Win32_BaseBoard";
		private const string BiosQuery = "SELECT SMBIOSBIOSVersion FROM Win32_BIOS";
		private const string ProcesorQuery = "SELECT Name, NumberOfCores, NumberOfLogicalProcessors FROM Win32_Processor";
		private const string VideocardQuery = "SELECT Description, DriverVersion FROM Win32_VideoController";
		/// <summary>
		/// Win32_OperatingSystem reports its memory sizes in KiB, which is why they are divided by
		/// 1024 below to get MiB.
		/// </summary>
		private const string SystemQuery = @"SELECT Caption, OSArchitecture, BuildNumber, LastBootUpTime, InstallDate, TotalVisibleMemorySize, FreePhysicalMemory FROM Win32_OperatingSystem";
		/// <summary>
		/// Capacity is in bytes; Speed is read separately from the first module only.
		/// </summary>
		private const string MemoryQuery = @"SELECT Capacity, Speed FROM Win32_PhysicalMemory";
		private const string PagefileQuery = @"SELECT AllocatedBaseSize FROM Win32_PageFileUsage";

		/// <summary>
		/// Captured once at type initialization, so the main window must be set before this class
		/// is first touched.
		/// </summary>
		private static MainWindow _textboxControl = MainWindow.MainWindowControl;

		//получение данных
		public static List<KeyValuePair<string, string>> WmiGetData()
		{
			// Uses a list rather than a dictionary so that labels may repeat and insertion order
			// is kept for printing.
			List<KeyValuePair<string, string>> data = new List<KeyValuePair<string, string>>();

			double installedRam = 0;
			int ramSticksNumber = 0;
			int procNumber = 0;
			int videocardNumber = 0;
			// The processor and video card searchers each run Get twice, first to count and then
			// to read.
			ManagementObjectSearcher mbSearcher = new ManagementObjectSearcher(Comp, MbQuery);
			ManagementObjectSearcher biosSearcher = new ManagementObjectSearcher(Comp, BiosQuery);
			ManagementObjectSearcher procSearcher = new ManagementObjectSearcher(Comp, ProcesorQuery);
			ManagementObjectSearcher videoCardSearcher = new ManagementObjectSearcher(Comp, VideocardQuery);
			ManagementObjectSearcher sysSearcher = new ManagementObjectSearcher(Comp, SystemQuery);
			ManagementObjectSearcher ramSearcher = new ManagementObjectSearcher(Comp, MemoryQuery);
			ManagementObjectSearcher pageFileSearcher = new ManagementObjectSearcher(Comp, PagefileQuery);


			try {
				foreach (ManagementObject mbInfo in mbSearcher.Get()) {
					//motherboard
					data.Add(new KeyValuePair<string, string>(Application.Current.Resources["Motherboard"] as string, mbInfo["Manufacturer"] != null ? mbInfo["Manufacturer"].ToString() : ""));
					data.Add(new KeyValuePair<string, string>(Application.Current.Resources["MotherboardModel"] as string, mbInfo["Product"] != null ? mbInfo["Product"].ToString() : ""));
				}

				foreach (ManagementObject biosInfo in biosSearcher.Get()) {
					//BIOS version
					data.Add(new KeyValuePair<string, string>(Application.Current.Resources["BiosVersion"] as string, biosInfo["SMBIOSBIOSVersion"] != null ? biosInfo["SMBIOSBIOSVersion"].ToString() : ""));
				}
				// Counts only processors with a non-null Name. That count picks plain or numbered
				// labels, but the listing pass still includes every processor.
				foreach (var item in procSearcher.Get()) {
					if (item["Name"] != null) {
						procNumber++;
					}
				}
				// Exactly one named processor gets plain labels. Zero or several get " No1", "
				// No2" suffixes, so two CPUs produce six pairs, ending with the logical-core label
				// plus " No2".
				if (procNumber == 1) {
					foreach (ManagementObject procInfo in procSearcher.Get()) {
						//processor info
						data.Add(new KeyValuePair<string, string>(Application.Current.Resources["Processor"] as string, procInfo["Name"] != null ? procInfo["Name"].ToString() : ""));
						data.Add(new KeyValuePair<string, string>(Application.Current.Resources["NumberOfCores"] as string, procInfo["NumberOfCores"] != null ? procInfo["NumberOfCores"].ToString() : ""));
						data.Add(new KeyValuePair<string, string>(Application.Current.Resources["NumberOfLogicalCores"] as string, procInfo["NumberOfLogicalProcessors"] != null ? procInfo["NumberOfLogicalProcessors"].ToString() : ""));
					}
				}
				else {
					int j = 0;
					foreach (ManagementObject procInfo in procSearcher.Get()) {
						j++;
						// Concatenating the resource object with the suffix turns it into a
						// string; the single-processor case casts with as string instead.
						data.Add(new KeyValuePair<string, string>(Application.Current.Resources["Processor"] + string.Format(" No{0}", j), procInfo["Name"] != null ? procInfo["Name"].ToString() : ""));
						data.Add(new KeyValuePair<string, string>(Application.Current.Resources["NumberOfCores"] + string.Format(" No{0}", j), procInfo["NumberOfCores"] != null ? procInfo["NumberOfCores"].ToString() : ""));
						data.Add(new KeyValuePair<string, string>(Application.Current.Resources["NumberOfLogicalCores"] + string.Format(" No{0}", j), procInfo["NumberOfLogicalProcessors"] != null ? procInfo["NumberOfLogicalProcessors"].ToString() : ""));
					}
				}
				foreach (var item in videoCardSearcher.Get()) {
					if (item["Description"] != null) {
						videocardNumber++;
					}
				}
				// Follows the same rule as processors: exactly one described card gets plain
				// labels, otherwise every card is numbered.
				if (videocardNumber == 1) {
					foreach (ManagementObject videoCardInfo in videoCardSearcher.Get()) {
						//video card
						data.Add(new KeyValuePair<string, string>(Application.Current.Resources["Videocard"] as string, videoCardInfo["Description"] != null ? videoCardInfo["Description"].ToString() : ""));
						data.Add(new KeyValuePair<string, string>(Application.Current.Resources["DriverVersion"] as string, videoCardInfo["DriverVersion"] != null ? videoCardInfo["DriverVersion"].ToString() : ""));
					}
				}
				else {
					int i = 0;

					foreach (ManagementObject videoCardInfo in videoCardSearcher.Get()) {
						i++;
						data.Add(new KeyValuePair<string, string>(Application.Current.Resources["Videocard"] + string.Format(" No{0}", i), videoCardInfo["Description"] != null ? videoCardInfo["Description"].ToString() : ""));
						// Numbered cards use the DriverVersionOfVideocard key for the driver
						// label, while the single-card case uses DriverVersion.
						data.Add(new KeyValuePair<string, string>(Application.Current.Resources["DriverVersionOfVideocard"] + string.Format(" No{0}", i), videoCardInfo["DriverVersion"] != null ? videoCardInfo["DriverVersion"].ToString() : ""));
					}
				}

				//screen resolution
				var screens = System.Windows.Forms.Screen.AllScreens;
				// Zero screens add nothing, and one screen gets a plain label. Several screens are
				// numbered from 1 in AllScreens order, with the primary one tagged by the
				// PrimaryScreen resource text.
				if (screens.Length > 0) {
					if (screens.Length == 1) {
						// Writes the bounds as width x height, for example "1920x1080".
						data.Add(new KeyValuePair<string, string>(Application.Current.Resources["ScreenResolution"].ToString(), string.Format("{0}x{1}", screens[0].Bounds.Width, screens[0].Bounds.Height)));
					}
					else {
						int sr = 0;
						foreach (var screen in screens) {
							sr++;
							if (screen.Primary) {
								data.Add(new KeyValuePair<string, string>(Application.Current.Resources["ScreenResolution"] + string.Format(" {0}", sr), string.Format("{0}x{1} {2}", screen.Bounds.Width, screen.Bounds.Height, Application.Current.Resources["PrimaryScreen"])));
							}
							else {
								data.Add(new KeyValuePair<string, string>(Application.Current.Resources["ScreenResolution"] + string.Format(" {0}", sr), string.Format("{0}x{1}", screen.Bounds.Width, screen.Bounds.Height)));
							}
						}
					}
				}

				// ManagementDateTimeConverter parses WMI's DMTF date strings. Uptime is now minus
				// last boot, formatted as days.hh:mm:ss, so 2 days, 3 h, 4 min and 5 s prints as
				// "2.03:04:05".
				foreach (ManagementObject sysInfo in sysSearcher.Get()) {
					//system version
					data.Add(new KeyValuePair<string, string>(Application.Current.Resources["SystemButton"] as string, sysInfo["Caption"] != null ? sysInfo["Caption"].ToString() : ""));
					//system architecture
					data.Add(new KeyValuePair<string, string>(Application.Current.Resources["SysArchitecture"] as string, sysInfo["OSArchitecture"] != null ? sysInfo["OSArchitecture"].ToString() : ""));
					//build version
					data.Add(new KeyValuePair<string, string>(Application.Current.Resources["BuildVersion"] as string, sysInfo["BuildNumber"] != null ? sysInfo["BuildNumber"].ToString() : ""));
					//uptime
					data.Add(new KeyValuePair<string, string>(Application.Current.Resources["SysUptime"] as string, sysInfo["LastBootUpTime"] != null ? string.Format("{0:d\\.hh\\:mm\\:ss}", (DateTime.Now).Subtract(ManagementDateTimeConverter.ToDateTime(sysInfo["LastBootUpTime"].ToString()))) : ""));
					//install date
					data.Add(new KeyValuePair<string, string>(Application.Current.Resources["InstallDate"] as string, sysInfo["InstallDate"] != null ? ManagementDateTimeConverter.ToDateTime(sysInfo["InstallDate"].ToString()).ToString(CultureInfo.CurrentCulture) : ""));
					//physical memory (OS)
					if (sysInfo["TotalVisibleMemorySize"] != null) {
						// Converts KiB to MiB, rounding up: 16663752 / 1024 ≈ 16273.2, which gives
						// 16274.
						data.Add(new KeyValuePair<string, string>(Application.Current.Resources["SysAvailableRam"] + " (Mb)", Math.Ceiling(Convert.ToDouble(sysInfo["TotalVisibleMemorySize"]) / 1024).ToString(CultureInfo.CurrentCulture)));
					}
					//free physical memory (OS)
					if (sysInfo["FreePhysicalMemory"] != null) {
						data.Add(new KeyValuePair<string, string>(Application.Current.Resources["SysFreeRam"] + " (Mb)", Math.Ceiling(Convert.ToDouble(sysInfo["FreePhysicalMemory"]) / 1024).ToString(CultureInfo.CurrentCulture)));
					}
				}
				// Only modules that report a Capacity are counted and summed.
				foreach (ManagementObject ramInfo in ramSearcher.Get()) {
					//installed RAM (all ram modules total size)
					if (ramInfo["Capacity"] != null) {
						ramSticksNumber++;
						installedRam += Convert.ToDouble(ramInfo["Capacity"]);
					}
				}
				// Converts bytes to MiB, rounding up: two 8589934592-byte modules sum to
				// 17179869184, and 17179869184 / 1048576 = 16384. With no modules, both lines
				// still appear with 0.
				data.Add(new KeyValuePair<string, string>(Application.Current.Resources["InstalledRam"] + " (Mb)", Math.Ceiling(installedRam / 1048576).ToString(CultureInfo.CurrentCulture)));
				//count number of installed sticks
				data.Add(new KeyValuePair<string, string>(Application.Current.Resources["RamModulesNumber"] as string, ramSticksNumber.ToString()));
				//RAM freq
				var ramFreq = ramSearcher.Get().Cast<ManagementBaseObject>().Select(c => c["Speed"]).FirstOrDefault();
				// Speed comes from a third run of ramSearcher and reflects the first module only.
				// No line is added when there are no modules or the first one lacks a Speed.
				if (ramFreq != null) {
					data.Add(new KeyValuePair<string, string>(Application.Current.Resources["MemoryFrequency"] as string, ramFreq.ToString()));
				}
				// Adds one line per page file, all under the same label, with AllocatedBaseSize as
				// the value.
				foreach (ManagementObject pageInfo in pageFileSearcher.Get()) {
					//pagefile info
					data.Add(new KeyValuePair<string, string>(Application.Current.Resources["SwapFile"] + " (Mb)", pageInfo["AllocatedBaseSize"] != null ? pageInfo["AllocatedBaseSize"].ToString() : ""));
				}
				//UI language
				data.Add(new KeyValuePair<string, string>(Application.Current.Resources["InterfaceLanguage"] as string, CultureInfo.CurrentUICulture.NativeName));

			} catch (ManagementException mEx) {
                // The error text gets no trailing newline, so the next appended text continues on
                // the same line.
                _textboxControl.AppendTextbox(Application.Current.Resources["GetWmiError"] + mEx.Message);
			} catch (Exception ex) {
                // Exceptions raised before the try, or while appending, are left to SystemInfo's
                // own catch.
                _textboxControl.AppendTextbox(Application.Current.Resources["JustError"] + ex.Message);
			}
			return data;
		}

		//вывод полученной информации в окошко
		public static void SystemInfo() {
			try {
				foreach (var info in WmiGetData()) {
					_textboxControl.AppendTextbox(info.Key + ": " + info.Value + Environment.NewLine);
				}
			} catch (Exception ex) {
				_textboxControl.AppendTextbox(ex.Message + Environment.NewLine);
			}
		}
	}
}
