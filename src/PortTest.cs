using System;
using System.Net.Sockets;
using System.Windows;

namespace pelvaNor
{
    /// <summary>
    /// Tries a TCP connection to every port of every server in the active server list.
    /// </summary>
    public static class PortTest
    {
        private static MainWindow _textboxControl = MainWindow.MainWindowControl;

        public static void CheckPorts(string game)
        {
            _textboxControl.AppendTextbox(Application.Current.Resources["PortTestGame"] + " " + game + Environment.NewLine);

            // ServerListArray holds the list that ActualServerList made for the chosen game and
            // the interface language.
            foreach (var server in MainWindow.ServerListArray)
            {
                foreach (var port in server.Value)
                {
                    var open = false;
                    using (var client = new TcpClient())
                    {
                        try
                        {
                            // A port that gives no answer within three seconds counts as closed.
                            open = client.ConnectAsync(port.Value, port.Key).Wait(3000) && client.Connected;
                        }
                        catch (Exception)
                        {
                            // A refused or failed connection leaves the port closed.
                        }
                    }

                    _textboxControl.AppendTextbox(string.Format("{0, -30}{1, -25}{2}", server.Key, port.Value + ":" + port.Key,
                        Application.Current.Resources[open ? "PortOpen" : "PortClosed"]) + Environment.NewLine);
                }
            }
        }
    }
}
