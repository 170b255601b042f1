using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using Microsoft.Win32;

namespace pelvaNor
{
    /// <summary>
    /// Saves the MTR grid as a text table, one line per hop under the grid's column titles.
    /// </summary>
    public static class MtrSaveTrace
    {
        public static void SaveTrace(ref List<object> header, ref ObservableCollection<MtrHopTraceData> data)
        {
            var control = MainWindow.MainWindowControl;
            var saveFile = new SaveFileDialog
            {
                Filter = "Text file (*.txt)|*.txt",
                InitialDirectory = AppDomain.CurrentDomain.BaseDirectory,
                FileName = "mtr_" + control.MtrGame + "_" + control.MtrServer
            };

            if (saveFile.ShowDialog() != true)
            {
                return;
            }

            // The values stand in the order of the grid's columns.
            var rows = new List<string[]> { header.Select(title => title?.ToString() ?? "").ToArray() };
            rows.AddRange(data.Select(hop => new object[]
                    { hop.HopTtl, hop.Host, hop.Name, hop.Loss, hop.Sent, hop.Recv, hop.Best, hop.Avg, hop.Worst, hop.Last }
                .Select(value => value?.ToString() ?? "").ToArray()));

            // Each column is as wide as its longest text plus four spaces, so the rows line up.
            var widths = Enumerable.Range(0, rows[0].Length)
                .Select(column => rows.Max(row => row[column].Length) + 4).ToArray();

            using (var output = File.CreateText(saveFile.FileName))
            {
                output.WriteLine(control.MtrGame + ", " + control.MtrServer);
                foreach (var row in rows)
                {
                    output.WriteLine(string.Concat(row.Select((text, column) => text.PadRight(widths[column]))).TrimEnd());
                }
            }
        }
    }
}
