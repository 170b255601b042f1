using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Management;
using System.Net;
using System.Windows;
namespace pelvaNor
{
    /// <summary>
    /// Lists running processes in the main window and checks them against a list downloaded from a
    /// server.
    /// </summary>
    public class SysProcesses
    {
        private const string Comp = @"root\CIMV2";
        private const string Queryprocess = "SELECT Name, ExecutablePath FROM Win32_Process";
        /// <summary>
        /// This is read once, when the class is first used, so MainWindow.MainWindowControl has to
        /// be set before any member here runs.
        /// </summary>
        private static MainWindow _textboxControl = MainWindow.MainWindowControl;


        /// <summary>
        /// Создает сортированный по алфавиту список всех запущенных процессов
        /// в ключе записывается полное имя процесса (svchost.exe), а в значении путь к исполняемому файлу
        /// </summary>
        private static SortedDictionary<string, string> ProcessList()
        {
            // A sorted dictionary keeps the output in alphabetical order, and its unique keys mean
            // several processes with the same name appear only once.
            var procList = new SortedDictionary<string, string>();
            //запускаем запрос в ОС на сбор информации о всех процессах
            var searcher = new ManagementObjectSearcher
                (
                    Comp,
                    Queryprocess
                );
            // The WMI query runs lazily, so its errors come from enumerating Get(), which is why
            // the try wraps the loop.
            try
            {
                //перебираем полученный список и добавляем в список
                foreach (var process in searcher.Get())
                {
                    // Only the first process with a given name is kept. For example, several
                    // svchost.exe instances collapse into one row with the first path found.
                    if (!procList.ContainsKey(process["Name"].ToString()))
                    {
                        // ExecutablePath is null for processes whose path WMI does not report, and
                        // it is stored as an empty string so later checks can use IsNullOrEmpty.
                        procList.Add(process["Name"].ToString(),
                            (process["ExecutablePath"] != null ? process["ExecutablePath"].ToString() : ""));
                    }
                }
            }
            catch (ManagementException ex)
            {
                // When WMI fails, the error is logged and whatever was collected so far is still
                // returned, which may be an empty list.
                _textboxControl.AppendTextbox(Application.Current.Resources["GetWmiError"] + ex.Message +
                                              System.Environment.NewLine);
            }
            catch (FileNotFoundException)
            {
            }

            return procList;
        }
        

        /// <summary>
        /// Downloads the list of process names, one per line.
        /// </summary>
        private static List<string> Connection()
        {
            var procDownloadList = new List<string>();
            using (var client = new WebClient())
            {
                // The download runs synchronously and a network failure throws WebException, which the
                // caller catches.
                var dataString = client.DownloadString("https://updates.example/supforgame/procs.txt");
                // Splitting on '\n' alone leaves a trailing '\r' on CRLF files, so entries are trimmed
                // when they are compared.
                procDownloadList.AddRange(dataString.Split('\n'));
            }

            return procDownloadList;
        }

        
        // получаем список процессов путем запроса к ОС, отдаем пользователю, 
        // сравниваем с черным списком, получаем новый список процессов, которые надо закрыть
        public static void GetProcessList()
        {
            // Everything is written straight to the window's textbox, so this method has to run
            // where that control can be used.
            _textboxControl.AppendTextbox(Application.Current.Resources["ProcessList"] + System.Environment.NewLine);
            // An empty process list, e.g. after a WMI failure, gives no rows and a zero width.
            var procList = ProcessList();
            
            //Получаем максимально длинное имя процесса
            var maxProcName = procList.Count == 0 ? 0 : procList.Max(pair => pair.Key.Length);
            
            //забиваем пробелами символы, соответствующие разности длины наиболее длинного имени процесса (maxProcName)
            //и имени текущего процесса. В результате надпись с максимальной длиной остается без изменений, а остальные в 
            //колонке уже становятся выровненными, что создает путем замен, ровную таблицу
            var spaces = "".PadLeft(maxProcName, ' ');
            
            //Выводим полученный отсортированный список в textbox
            foreach (var process in procList)
            {
                // The padding is the longest name's length minus this name's length, plus 4. For
                // example, with a longest name of 12 and a name of 8, 12 - (8 - 4) = 8 spaces
                // follow. A name shorter than 4 characters makes the start index negative.
                var exceed = spaces.Remove(0, process.Key.Length - 4);
                _textboxControl.AppendTextbox(process.Key + exceed);
                if (!string.IsNullOrEmpty(process.Value))
                {
                    try
                    {
                        // A file that exists but cannot be read throws an exception other than
                        // FileNotFoundException, which is not caught here.
                        var procDesc = FileVersionInfo.GetVersionInfo(process.Value).FileDescription;
                        if (!string.IsNullOrEmpty(procDesc))
                        {
                            _textboxControl.AppendTextbox(procDesc + "    ");
                        }
                    }
                    catch (FileNotFoundException)
                    {
                    }

                    // The path is printed even when no description was found.
                    _textboxControl.AppendTextbox(process.Value);
                }

                _textboxControl.AppendTextbox(System.Environment.NewLine);
            }

            _textboxControl.AppendTextbox(System.Environment.NewLine + Application.Current.Resources["GetListOfProcsFromServer"] + " ");
            // Only WebException is caught, so any other failure while downloading propagates out
            // of this method.
            try
            {
                var procDownloadList = Connection();
                _textboxControl.AppendTextbox("OK" + System.Environment.NewLine);

                _textboxControl.AppendTextbox(Application.Current.Resources["ConflictingProcesses"] + System.Environment.NewLine);
                
                int countOfConflicts = 0;
                foreach (var process in procList)
                {
                    // Each process is compared against every downloaded line, so one name listed
                    // twice in the file is reported and counted twice.
                    foreach (var listedProcess in procDownloadList)
                    {
                        // The comparison ignores case and surrounding whitespace, so "Foo.exe"
                        // matches "foo.exe\r".
                        if (process.Key.ToLower() != listedProcess.Trim().ToLower()) continue;
                        countOfConflicts++;

                        _textboxControl.AppendTextbox(process.Key);

                        if (!string.IsNullOrEmpty(process.Value))
                        {
                            _textboxControl.AppendTextbox("    " + process.Value);
                        }

                        _textboxControl.AppendTextbox(System.Environment.NewLine);
                    }

                }

                // The "no conflicts" message appears only after a successful download, and a
                // failed download shows the connection error instead.
                if (countOfConflicts == 0)
                {
                    _textboxControl.AppendTextbox(Application.Current.Resources["NoConflictingProcesses"] as string);
                }
            }
            catch (WebException)
            {
                _textboxControl.AppendTextbox(Application.Current.Resources["ServerConnectFail"] as string);
            }
        }
    }
}
