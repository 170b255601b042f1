using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace pelvaNor
{
    /// <summary>
    /// Writes every report of the window into the text box, one after another, and zips the temp
    /// "sup4game" folder.
    /// </summary>
    public static class DataCollection
    {
        private static MainWindow _textboxControl = MainWindow.MainWindowControl;

        public static void Collect(Dictionary<string, Dictionary<int, string>> serverList, string game)
        {
            // The log and the archive are written into this folder.
            Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "sup4game"));

            var steps = new List<Action>
            {
                SystemInformation.SystemInfo,
                Disks.DisksInfo,
                SysProcesses.GetProcessList,
                () => InnTrace.ExtIpAddress()
            };

            // Each address is traced once, under the first server that uses it.
            var tracedAddresses = new HashSet<string>();
            foreach (var server in serverList)
            {
                var serverIp = server.Value.ElementAt(0).Value;
                if (!tracedAddresses.Add(serverIp))
                {
                    continue;
                }
                steps.Add(() => InnTrace.Traceroute(serverIp, game, server.Key));
            }

            steps.Add(InnTrace.InnBacktrace);

            // A failed step is reported and the next one still runs.
            foreach (var step in steps)
            {
                try
                {
                    step();
                }
                catch (Exception z)
                {
                    _textboxControl.AppendTextbox(z.Message + Environment.NewLine);
                }
                _textboxControl.AppendTextbox(Environment.NewLine);
            }
        }

        public static void ZipData()
        {
            // The caller has no try, so nothing may escape from here.
            try
            {
                new Zipping().Archiver("sup4game_");
            }
            catch (Exception z)
            {
                _textboxControl.AppendTextbox(z.Message + Environment.NewLine);
            }
        }
    }
}
