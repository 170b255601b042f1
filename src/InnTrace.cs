/*
 * Runs network checks and writes their results to the main window. It reads the external IP from a
 * web service and runs tracert to a given server, streaming its output line by line. A back-trace
 * first probes a host whose name is built from MainWindow.ActiveLanguage, then posts a trace
 * request to it and prints the reply with the markup removed. The public methods are synchronous,
 * and InnBacktrace blocks its caller on the async request with Wait.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;

namespace pelvaNor {
    public class InnTrace {
		private static MainWindow _textboxControl = MainWindow.MainWindowControl;

        /// <summary>
        /// Posts the form body action=Trace and returns the reply as non-empty lines. Tags are
        /// stripped, and lines containing "document" are dropped. Send and read errors propagate;
        /// the caller's Wait wraps them in an AggregateException.
        /// </summary>
        private static async Task<List<string>> LansatoTrace() {
            var client = new HttpClient();
            var request = new HttpRequestMessage(
                new HttpMethod("POST"),
                "http://trace." + MainWindow.ActiveLanguage + ".example/") {
                Content = new StringContent("action=Trace", Encoding.UTF8, "application/x-www-form-urlencoded")
            };

			var response = await client.SendAsync(request);
            var responseBody = await response.Content.ReadAsStringAsync();
            // Removes everything from a < up to the next >, so "<b>ok</b>" becomes "ok".
            responseBody = Regex.Replace(responseBody, "<[^>]*>", "");
            
            List<string> innInfo = new List<string>();

			if (innInfo.Count > 0) {
				innInfo.Clear();
			}

			// Splitting on both \r and \n leaves empty entries between CRLF pairs, and the filter
			// discards them.
			innInfo.AddRange(responseBody.Split('\r', '\n').Where(el => el != "" && !el.Contains("document")));
			response.Dispose();
			client.Dispose();
			
			return innInfo;
		}

        /// <summary>
        /// Fetches an image from the same host and returns the HTTP status description, such as
        /// "OK". GetResponse throws on error statuses, so failures land in InnBacktrace's first
        /// catch.
        /// </summary>
        private static string InnTraceTest() {
                var request = (HttpWebRequest)WebRequest.Create("http://trace." + MainWindow.ActiveLanguage + ".example/img/logo.png");
                var response = (HttpWebResponse)request.GetResponse();
                var status = response.StatusDescription;
                response.Close();
                return status;
        }

        /// <summary>
        /// Prints a label, then downloads the address as plain text and prints it. On any failure
        /// it prints the error message and returns an empty string.
        /// </summary>
        public static string ExtIpAddress () {
                _textboxControl.AppendTextbox(Application.Current.Resources["CheckExtIp"] + " ");
                
                var wc = new WebClient();
                string ipAddress = "";
                try {
	                    ipAddress = wc.DownloadString("https://ipcheck.example/supforgame/ipaddress.php");
                        _textboxControl.AppendTextbox(ipAddress);
                }
				catch (Exception ex) {
					// Strips the service host name from the error text before showing it.
					_textboxControl.AppendTextbox(ex.Message.Replace(": 'ipcheck.example'", ""));
				}
                wc.Dispose();
                return ipAddress;
        }

        public static void Traceroute(string serverIp, string game, string server) {
				_textboxControl.AppendTextbox(Environment.NewLine + Environment.NewLine);
				_textboxControl.AppendTextbox(Application.Current.Resources["TraceToServer"] + " " + game + ", " + server + ": ");
                // Code page 866 decodes tracert's console output. The target has its inner quotes
                // removed and is wrapped in quotes; a null target becomes an empty quoted
                // argument.
                var proc = new Process {
                    StartInfo = { 
                        StandardOutputEncoding = Encoding.GetEncoding(866),
                        StandardErrorEncoding = Encoding.GetEncoding(866),
                        RedirectStandardError = true,
                        RedirectStandardOutput = true,
                        UseShellExecute = false,
                        CreateNoWindow = true,
                        FileName = "tracert.exe",
                        Arguments = "\"" + (serverIp ?? "").Replace("\"", "") + "\""
                    },
                    EnableRaisingEvents = true
                };

                // One handler serves both stdout and stderr, so lines from the two streams are
                // interleaved in the order they arrive.
                proc.OutputDataReceived += ProcTraceData;
                proc.ErrorDataReceived += ProcTraceData;
                proc.Start();
                // Both output and error lines are read asynchronously.
                proc.BeginOutputReadLine();
                proc.BeginErrorReadLine();

                // Blocks until tracert ends. With asynchronous reads started, the parameterless
                // WaitForExit also waits for both redirected streams to be drained.
                proc.WaitForExit();
                proc.Close();
            }

        private static void ProcTraceData (object sender, DataReceivedEventArgs e) {
                // At end of stream e.Data is null, so only a newline is appended.
                _textboxControl.AppendTextbox(e.Data + Environment.NewLine);
            }
            
        public static void InnBacktrace() {
			_textboxControl.AppendTextbox(Environment.NewLine + Application.Current.Resources["BackTraceMsg"] + Environment.NewLine);
			_textboxControl.AppendTextbox(Application.Current.Resources["CheckingAccessibility"] + " trace." + MainWindow.ActiveLanguage + ".example: ");
            
                try {
                    _textboxControl.AppendTextbox(InnTraceTest() + Environment.NewLine);
                    _textboxControl.AppendTextbox(Application.Current.Resources["SendingRequestW8Answer"] + Environment.NewLine);
                } catch (Exception ex) {
                    _textboxControl.AppendTextbox(ex.Message + Environment.NewLine);
                }
                
				// Runs even when the probe above failed, so the trace request is always attempted.
				try {
                    var task = LansatoTrace();
					task.Wait();
                    
	                foreach (var str in task.Result) {
                        _textboxControl.AppendTextbox(str + Environment.NewLine);
                    }
                } catch (Exception ex) {
                    _textboxControl.AppendTextbox(Application.Current.Resources["JustError"] + " " + ex.Message);
                }
            }
    }
}
