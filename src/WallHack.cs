/*
 * Empties the AppInit_DLLs value in the 64-bit and 32-bit registry views of HKLM. Counter records
 * how many views held a non-empty string, so it ranges from 0 to 2. Each view has its own try, so
 * a failure in the first still lets the second run; errors are written to the main window.
 */
using System;
using Microsoft.Win32;

namespace pelvaNor {
	public class WallHack {
		private static MainWindow _textboxControl = MainWindow.MainWindowControl;
		public static int Counter = 0;

		//очистка запуска dll
		public static void WallHackClear() {
				//64bit
				Counter = 0;
				
				try {
					using (var localKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64)) {
						using (var key = localKey.OpenSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion\Windows", true)) {
							// A missing key makes ?. yield null, which counts as empty, so nothing
							// is written and nothing is counted.
							if (!string.IsNullOrEmpty(key?.GetValue("AppInit_DLLs") as string)) {
								Counter++;
								key.SetValue("AppInit_DLLs", "");
							}
						}
					}
				} catch(Exception ex) {
					_textboxControl.AppendTextbox(ex.Message);
				}

				//32bit
				try {
					using (var localKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32)) {
						using (var key = localKey.OpenSubKey(@"SOFTWARE\WOW6432Node\Microsoft\Windows NT\CurrentVersion\Windows", true)) {
							// An empty, missing or non-string value ends the method here; only the
							// 32-bit write is skipped.
							if (string.IsNullOrEmpty(key?.GetValue("AppInit_DLLs") as string)) {
								return;
							}
							Counter++;
							key.SetValue("AppInit_DLLs", "");
						}
					}
				}
				catch (Exception ex) {
					_textboxControl.AppendTextbox(ex.Message);
				}
		}
	}
}
