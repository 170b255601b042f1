/*
 * Sets TcpAckFrequency and TCPNoDelay to DWORD 1 under each TCP/IP interface key in HKLM, and
 * stores in Counter how many interfaces were rewritten. An interface whose two values already read
 * "1" is left unchanged.
 */
using Microsoft.Win32;

namespace pelvaNor {
    public class TcpAckDelay {
        /// <summary>
        /// Holds the result of the most recent run and is reset to 0 once the interfaces key has
        /// opened.
        /// </summary>
        public static int Counter = 0;

        public static void TcpAckNoDelay() {
			//отключение алгоритма Нагла
							//https://www.sevenforums.com/general-discussion/130698-tutorial-reduce-internet-latency-mmos-alt-tab-crashes-1-registry-edit.html
				var key = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\services\Tcpip\Parameters\Interfaces");
            
				// Without the interfaces key, nothing changes and Counter keeps its previous
				// value.
				if (key == null) {
					return;
				}

				Counter = 0;
				foreach (var subkeyName in key.GetSubKeyNames()) {
					var subkey = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\services\Tcpip\Parameters\Interfaces\" + subkeyName);
					// Rewrites when either value is missing or is not "1". For example,
					// TcpAckFrequency 2 with TCPNoDelay 1 is rewritten and counted.
					if (subkey?.GetValue("TcpAckFrequency") == null || subkey.GetValue("TCPNoDelay") == null || subkey.GetValue("TcpAckFrequency").ToString() != "1" || subkey.GetValue("TCPNoDelay").ToString() != "1") {
						var subkeyWrite = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\services\Tcpip\Parameters\Interfaces\" + subkeyName, true);
						subkeyWrite?.SetValue("TcpAckFrequency", 1, RegistryValueKind.DWord);
						subkeyWrite?.SetValue("TCPNoDelay", 1, RegistryValueKind.DWord);
						subkeyWrite?.Close();
						subkey?.Close();
						Counter++;
					}
					else {
						subkey.Close();
					}
				}
				key.Close();
			}
	}
}
