/*
 * Main window of a diagnostic tool. Each button handler disables the controls, runs one or more
 * helper routines on background tasks and re-enables the controls. The helpers write their output
 * into the text box through AppendTextbox. Choosing a language loads a resource dictionary and
 * rebuilds ServerListArray, which fills the server combo box and supplies the target address for
 * the trace and MTR handlers. The MTR mode finds the route by pinging with a rising TTL, starts
 * one long-running task per hop to fill a grid row, and runs a DNS loop that adds host names. The
 * grid refreshes every second until the same button cancels the shared CancellationTokenSource.
 * Controls are enabled by toggling, so every disable call must be matched by exactly one re-enable
 * call.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Win32;
using static System.Windows.MessageBox;
using pelvaNor.Properties;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Windows.Media.Animation;

namespace pelvaNor
{
    [SuppressMessage("ReSharper", "UnusedParameter.Local")]
    [SuppressMessage("ReSharper", "RedundantDelegateCreation")]
    [SuppressMessage("ReSharper", "EmptyGeneralCatchClause")]
    [SuppressMessage("ReSharper", "CompareOfFloatsByEqualityOperator")]
    [SuppressMessage("ReSharper", "UnusedVariable")]
    [SuppressMessage("ReSharper", "AccessToDisposedClosure")]
    public partial class MainWindow
    {
        /// <summary>
        /// Either "ru" or "eu", and set only by LanguageSwitch. It decides whether ActualServerList
        /// reads the ServersRu list or the ServersEu list.
        /// </summary>
        public static string ActiveLanguage { get; private set; }

        /// <summary>
        /// Holds one row per hop of the current MTR run and is bound to TraceGrid in OnLoaded. Rows
        /// are added and removed on the UI thread. The field is passed by ref to MtrSaveTrace when
        /// the grid is saved.
        /// </summary>
        public ObservableCollection<MtrHopTraceData> GridTraceData = new ObservableCollection<MtrHopTraceData>();

        /// <summary>
        /// Filled in OnLoaded, so ButtonsStatusCheck must not run before the window has loaded.
        /// </summary>
        private List<Button> _allButtons;

        private List<ComboBox> _allComboBox;

        /// <summary>
        /// Holds one task per hop and is cleared only when a new MTR run starts. A non-zero count
        /// therefore means TokenSource has been created, which btnClose_Click relies on.
        /// </summary>
        private readonly List<Task> Tasks = new List<Task>();
        /// <summary>
        /// Maps each TTL to the address that answered, or to "noresponse". Add throws on a
        /// duplicate key, so the map is cleared before each route discovery.
        /// </summary>
        private readonly Dictionary<int, string> HopData = new Dictionary<int, string>();

        /// <summary>
        /// Set in the constructor, so code without a reference to the window can still reach this
        /// instance through the static field.
        /// </summary>
        public static MainWindow MainWindowControl;

        /// <summary>
        /// Maps each server name to an inner dictionary. The trace and MTR handlers use the first
        /// value of that inner dictionary as the target address. The whole map is replaced by
        /// ActualServerList.
        /// </summary>
        public static Dictionary<string, Dictionary<int, string>> ServerListArray;

        /// <summary>
        /// Decides whether a click on the MTR button starts a run or stops the current one.
        /// </summary>
        public bool TraceActive;
        /// <summary>
        /// MaxHop and MaxTasks are both reset to zero and incremented once per started hop task, so
        /// after a full start each equals the number of hops found.
        /// </summary>
        public int MaxHop;
        public int MaxTasks;
        public string MtrGame;
        public string MtrServer;
        /// <summary>
        /// The payload sent by the route-discovery pings, made of MtrBuffer.Text copies of 'a'.
        /// </summary>
        public byte[] Buffer;
        /// <summary>
        /// A new source is created for each MTR run. Its token is shared by every hop task and by
        /// the DNS loop, so one Cancel stops them all.
        /// </summary>
        private CancellationTokenSource TokenSource;

        public MainWindow()
        {
            // If the XAML fails to load, the code shows a message and ends the process with exit
            // code 0.
            try
            {
                InitializeComponent();
            }
            catch (Exception)
            {
                MessageBox.Show("Initialization error." + Environment.NewLine + "Net Framework could be damaged.", "Error!");
                Environment.Exit(0);
            }

            MainWindowControl = this;

            // Control lists, grid binding and language selection are deferred until the window has
            // loaded.
            Loaded += OnLoaded;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            TraceGrid.ItemsSource = GridTraceData;

            _allButtons = new List<Button>
            {
                SystemInfoButton,
                PortTestButton,
                TracertButton,
                CleanCacheButton,
                DataCollectButton,
                MsInfoButton,
                MtrButton,
                TcpTuneButton,
                SaveFileButton
            };

            _allComboBox = new List<ComboBox>
            {
                ServerlistBox,
                ServerAddrBox,
                CleanOptionBox
            };

            // The saved value "ru" or "eu" forces that language. "none" falls back to the UI
            // culture. Any other value selects no language here.
            var defaultLanguage = Settings.Default["DefaultLanguage"] as string;

            switch (defaultLanguage)
            {
                case "ru":
                    LanguageSwitch(false);
                    return;
                case "eu":
                    LanguageSwitch(true);
                    return;
                case "none":
                    CheckLocale();
                    break;
            }
        }

        private void CheckLocale()
        {
            var cultureInfo = System.Globalization.CultureInfo.CurrentUICulture;

            // Only these three culture names get the Russian resources; every other culture gets
            // the "eu" resources.
            if (cultureInfo.Name == "ru-RU" || cultureInfo.Name == "uk-UA" || cultureInfo.Name == "hy-AM")
            {
                LanguageSwitch(false);
            }
            else
            {
                LanguageSwitch(true);
            }
        }

        private void UpdateWindow()
        {
            // UpdateLayout must run on the UI thread, so calls from other threads are marshalled
            // with a blocking Invoke.
            if (Dispatcher != null && !Dispatcher.CheckAccess())
            {
                Dispatcher.Invoke(() => { Application.Current.MainWindow?.UpdateLayout(); });
            }
            else
            {
                Application.Current.MainWindow?.UpdateLayout();
            }
        }

        private void ActualServerList()
        {
            var game = GameButtonText();

            ServerListArray = ActiveLanguage == "ru" ?
                ServersRu.ServerListGet(game) : ServersEu.ServerListGet(game);
        }

        /// <summary>
        /// A false argument loads the Russian dictionary and "ru"; a true argument loads the "eu"
        /// dictionary. The toggle's check state is set to match.
        /// </summary>
        private void LanguageSwitch(bool toggle)
        {
            var dict = new ResourceDictionary();
            if (toggle == false)
            {
                dict.Source = new Uri("Resources/Language/lang.ru-RU.xaml", UriKind.Relative);
                ToggleSwitch.IsChecked = false;
                ActiveLanguage = "ru";
            }
            else
            {
                dict.Source = new Uri("Resources/Language/lang.eu-US.xaml", UriKind.Relative);
                ToggleSwitch.IsChecked = true;
                ActiveLanguage = "eu";
            }

            // The prefix is built from the language that was just set. A dictionary of that same
            // language that is already merged is swapped for the new one; otherwise the new one is
            // appended. In WPF, later merged dictionaries win for duplicate keys, so the appended
            // strings take effect.
            var oldLang = Application.Current.Resources.MergedDictionaries
                .Where(d => d.Source != null && d.Source.OriginalString.StartsWith("Resources/Language/lang." + ActiveLanguage))
                .FirstOrDefault();

            if (oldLang != null)
            {
                Application.Current.Resources.MergedDictionaries.Remove(oldLang);
                Application.Current.Resources.MergedDictionaries.Add(dict);
            }
            else
            {
                Application.Current.Resources.MergedDictionaries.Add(dict);
            }

            // Lays the window out again so text bound to the new resources is measured with the
            // new strings.
            UpdateWindow();

            // Selecting the first game makes ServerlistBox.Text valid before ActualServerList
            // reads it.
            ServerlistBox.SelectedIndex = 0;
            ActualServerList();

            // The server combo is rebuilt from the map keys in enumeration order, and its first
            // entry is selected.
            ServerAddrBox.Items.Clear();

            foreach (var server in ServerListArray)
            {
                ServerAddrBox.Items.Add(server.Key);
            }
            ServerAddrBox.SelectedIndex = 0;

            TextBox1.Clear();
            AppendTextbox("Ready!");
        }

        /// <summary>
        /// Checked means "eu" and unchecked means "ru". The choice is saved, so on the next start
        /// OnLoaded uses it instead of checking the locale.
        /// </summary>
        private void ToggleSwitch_click(object sender, EventArgs e)
        {
            LanguageSwitch(ToggleSwitch.IsChecked == true);

            if (ToggleSwitch.IsChecked == false)
            {
                Settings.Default["DefaultLanguage"] = "ru";
                Settings.Default.Save();
            }
            else
            {
                Settings.Default["DefaultLanguage"] = "eu";
                Settings.Default.Save();
            }
        }

        /// <summary>
        /// After the game selection changes, the server map is reloaded and the server combo is
        /// repopulated with its keys.
        /// </summary>
        private void ServerlistBoxOnSelected(object sender, EventArgs e)
        {
            ActualServerList();
            ServerAddrBox.Items.Clear();
            foreach (var server in ServerListArray)
            {
                ServerAddrBox.Items.Add(server.Key);
            }
            ServerAddrBox.SelectedIndex = 0;
        }

        private void Window_StateChanged(object sender, EventArgs e)
        {
            // The border is 4 units when the window is maximized and 1 unit otherwise.
            BorderThickness = WindowState == WindowState.Maximized ? new Thickness(4) : new Thickness(1);
            BtnMaximize.Content = WindowState == WindowState.Maximized ? "2" : "1";
        }


        /// <summary>
        /// Safe to call from the helper tasks. Invoke blocks the caller until the text is appended,
        /// so output from one thread keeps its order.
        /// </summary>
        public void AppendTextbox(string text)
        {
            if (Dispatcher != null && !Dispatcher.CheckAccess())
            {
                Dispatcher.Invoke(() => { TextBox1.AppendText(text); });
            }
            else
            {
                TextBox1.AppendText(text);
            }
        }

        private string GameButtonText()
        {
            // Invoke is synchronous, so the captured variable is assigned before the method
            // returns it.
            var value = "";
            if (Dispatcher != null && !Dispatcher.CheckAccess())
            {
                Dispatcher.Invoke(() => { value = ServerlistBox.Text; });
            }
            else
            {
                value = ServerlistBox.Text;
            }
            return value;
        }

        /// <summary>
        /// Each button's IsEnabled is flipped rather than set, so calls must come in pairs. For
        /// example, in an MTR run the first call disables every button, then MtrButton is
        /// re-enabled by hand. On stop, MtrButton is disabled first, so the second call turns every
        /// button back on, MtrButton included.
        /// </summary>
        private void ButtonsStatusCheck()
        {
            if (Dispatcher != null && !Dispatcher.CheckAccess())
            {
                Dispatcher.Invoke(() =>
                {
                    foreach (var z in _allButtons)
                    {
                        z.IsEnabled = !z.IsEnabled;
                    }
                });
            }
            else
            {
                foreach (var z in _allButtons)
                {
                    z.IsEnabled = !z.IsEnabled;
                }
            }
        }

        /// <summary>
        /// Works like ButtonsStatusCheck, but for the three combo boxes. Only the trace,
        /// data-collection and MTR handlers call it.
        /// </summary>
        private void ComboBoxStatusCheck()
        {
            if (Dispatcher != null && !Dispatcher.CheckAccess())
            {
                Dispatcher.Invoke(() =>
                {
                    foreach (var z in _allComboBox)
                    {
                        z.IsEnabled = !z.IsEnabled;
                    }
                });
            }
            else
            {
                foreach (var z in _allComboBox)
                {
                    z.IsEnabled = !z.IsEnabled;
                }
            }
        }

        /// <summary>
        /// The three reports run one after another, each in its own try, so a failure in one is
        /// printed and the next still runs. Blank lines separate the reports.
        /// </summary>
        private async void SystemInfo_Click(object sender, EventArgs e)
        {
            TextGridCheck("textbox");

            CircleProgressBar.Visibility = Visibility.Visible;
            TextBox1.Clear();
            ButtonsStatusCheck();
            ToggleSwitch.IsEnabled = false;
            //------------------Div
            try
            {
                await Task.Run(SystemInformation.SystemInfo);
            }
            catch (Exception z)
            {
                AppendTextbox(z.Message + Environment.NewLine);
            }
            AppendTextbox(Environment.NewLine);
            try
            {
                await Task.Run(Disks.DisksInfo);
            }
            catch (Exception z)
            {
                AppendTextbox(z.Message + Environment.NewLine);
            }
            AppendTextbox(Environment.NewLine);
            try
            {
                await Task.Run(SysProcesses.GetProcessList);
            }
            catch (Exception z)
            {
                AppendTextbox(z.Message + Environment.NewLine);
            }
            //------------------Div
            CircleProgressBar.Visibility = Visibility.Hidden;
            ButtonsStatusCheck();
            ToggleSwitch.IsEnabled = true;
        }

        private async void PortTestButton_Click(object sender, EventArgs e)
        {
            TextGridCheck("textbox");

            // This game returns a fixed message before anything is disabled, so it needs no
            // re-enable toggle.
            if (ServerlistBox.Text == "Crowfall")
            {
                TextBox1.Clear();
                AppendTextbox("Для игры Crowfall проверка портов недоступна.");
                return;
            }

            CircleProgressBar.Visibility = Visibility.Visible;
            TextBox1.Clear();
            ButtonsStatusCheck();
            ToggleSwitch.IsEnabled = false;
            // The game name is read on the UI thread into a local, which the background task then
            // captures.
            var game = GameButtonText();
            //------------------Div
            try
            {
                await Task.Run(() => { PortTest.CheckPorts(game); });
            }
            catch (Exception z)
            {
                AppendTextbox(z.Message + Environment.NewLine);
            }

            //------------------Div
            CircleProgressBar.Visibility = Visibility.Hidden;
            ButtonsStatusCheck();
            ToggleSwitch.IsEnabled = true;
        }

        /// <summary>
        /// Prints the external address, then the traceroute, then the backtrace. Combo boxes are
        /// disabled too, so the game and server cannot change during the run.
        /// </summary>
        private async void TracertButton_Click(object sender, EventArgs e)
        {
            TextGridCheck("textbox");

            CircleProgressBar.Visibility = Visibility.Visible;
            TextBox1.Clear();
            ButtonsStatusCheck();
            ComboBoxStatusCheck();
            ToggleSwitch.IsEnabled = false;
            var game = GameButtonText();
            // The server name is read here because the combo box cannot be read from inside the
            // task.
            var server = ServerAddrBox.Text;
            //------------------Div
            try
            {
                await Task.Run(InnTrace.ExtIpAddress);
            }
            catch (Exception z)
            {
                AppendTextbox(z.Message + Environment.NewLine);
            }
            try
            {
                // The first value of the selected server's inner dictionary is used as the trace
                // target. An unknown server name throws here and is shown like any other error.
                await Task.Run(() => { InnTrace.Traceroute(ServerListArray[server].ElementAt(0).Value, game, server); });
            }
            catch (Exception z)
            {
                AppendTextbox(z.Message + Environment.NewLine);
            }

            try
            {
                await Task.Run(InnTrace.InnBacktrace);
            }
            catch (Exception z)
            {
                AppendTextbox(z.Message + Environment.NewLine);
            }
            //------------------Div
            CircleProgressBar.Visibility = Visibility.Hidden;
            ButtonsStatusCheck();
            ComboBoxStatusCheck();
            ToggleSwitch.IsEnabled = true;
        }

        /// <summary>
        /// Collects data for every server in the map, saves the text box contents as a log, then
        /// runs ZipData. The log is written before ZipData starts.
        /// </summary>
        private async void DataCollectButton_Click(object sender, EventArgs e)
        {
            TextGridCheck("textbox");

            CircleProgressBar.Visibility = Visibility.Visible;
            TextBox1.Clear();
            ButtonsStatusCheck();
            ComboBoxStatusCheck();
            ToggleSwitch.IsEnabled = false;
            var game = GameButtonText();
            //------------------Div
            try
            {
                await Task.Run(() => { DataCollection.Collect(ServerListArray, game); });
            }
            catch (Exception z)
            {
                AppendTextbox(z.Message + Environment.NewLine);
            }

            try
            {
                // Writes UTF-8 and overwrites any existing file. If the folder under the temp path
                // does not exist, the StreamWriter throws and the message is shown in the text
                // box.
                using (var outputfile = new StreamWriter(Path.Combine(Path.GetTempPath(), "sup4game") + @"\sup4game_log.txt", false, Encoding.UTF8))
                {
                    outputfile.Write(TextBox1.Text);
                }
            }
            catch (Exception z)
            {
                AppendTextbox(z.Message + Environment.NewLine);
            }

            await Task.Run(DataCollection.ZipData);
            //------------------Div
            CircleProgressBar.Visibility = Visibility.Hidden;
            ButtonsStatusCheck();
            ComboBoxStatusCheck();
            ToggleSwitch.IsEnabled = true;
        }

        /// <summary>
        /// The option text picks the branch: "Ciber" searches services and the registry, "Wall"
        /// runs WallHackClear, and any other text is passed as a folder choice to
        /// CleanDotnetFolder.
        /// </summary>
        private async void CleanCache_Click(object sender, EventArgs e)
        {
            TextGridCheck("textbox");
            TextBox1.Clear();

            CircleProgressBar.Visibility = Visibility.Visible;
            ButtonsStatusCheck();
            ToggleSwitch.IsEnabled = false;

            var choise = CleanOptionBox.Text;

            switch (choise)
            {
                case "Ciber":
                    //------------------Div
                    try
                    {
                        await Task.Run(ScInpout.SearchServices);
                    }
                    catch (Exception z)
                    {
                        AppendTextbox(z.Message + Environment.NewLine);
                    }

                    AppendTextbox(Environment.NewLine);

                    try
                    {
                        await Task.Run(RegInpout.RegSearch);
                    }
                    catch (Exception e1)
                    {
                        AppendTextbox(e1.Message + Environment.NewLine);
                    }

                    AppendTextbox(Environment.NewLine + Application.Current.Resources["CleanComplete"]?.ToString());

                    // The counters are read after both awaited searches finish. If either counter
                    // is non-zero, something was found and a restart message is appended.
                    if (ScInpout.ScInpoutCount != 0 || RegInpout.RegInpoutCount != 0)
                    {
                        AppendTextbox(" " + Application.Current.Resources["SysRestartNeeded"]?.ToString());
                    }
                    else
                    {
                        AppendTextbox(" " + Application.Current.Resources["ProblemNotFound"]?.ToString());
                    }

                    //------------------Div
                    break;
                case "Wall":
                    try
                    {
                        // The result messages sit inside the try, so a failure shows only the
                        // error. The break inside the try leaves the switch.
                        await Task.Run(WallHack.WallHackClear);
                        AppendTextbox(Environment.NewLine + Application.Current.Resources["CleanComplete"]?.ToString());
                        if (WallHack.Counter != 0)
                        {
                            AppendTextbox(" " + Application.Current.Resources["SysRestartNeeded"]?.ToString());
                        }
                        else
                        {
                            AppendTextbox(" " + Application.Current.Resources["ProblemNotFound"]?.ToString());
                        }
                        break;
                    }

                    catch (Exception z)
                    {
                        AppendTextbox(z.Message + Environment.NewLine);
                    }
                    break;
                default:
                    try
                    {
                        // The kill step has its own try, so the folder cleaning below still runs
                        // if it fails.
                        await Task.Run(ForgameCache.ForgameKill);
                    }
                    catch (Exception z)
                    {
                        AppendTextbox(z.Message + Environment.NewLine);
                    }

                    try
                    {
                        await Task.Run(() =>
                        {
                            new ForgameCache().CleanDotnetFolder(choise);
                        });
                    }
                    catch (Exception z)
                    {
                        AppendTextbox(z.Message + Environment.NewLine);
                    }

                    break;
            }
            //------------------Div
            CircleProgressBar.Visibility = Visibility.Hidden;
            ButtonsStatusCheck();
            ToggleSwitch.IsEnabled = true;
        }

        private async void MsInfoButton_Click(object sender, EventArgs e)
        {
            TextGridCheck("textbox");

            //------------------Div
            CircleProgressBar.Visibility = Visibility.Visible;
            TextBox1.Clear();
            ButtonsStatusCheck();
            ToggleSwitch.IsEnabled = false;

            try
            {
                var msinfo = new MsInfo();
                await Task.Run(msinfo.MsInfo32);
            }
            catch (Exception z)
            {
                AppendTextbox(z.Message + Environment.NewLine);
            }

            //------------------Div
            CircleProgressBar.Visibility = Visibility.Hidden;
            ButtonsStatusCheck();
            ToggleSwitch.IsEnabled = true;
        }
        /// <summary>
        /// The same button both starts and stops a run, choosing by TraceActive. A stop click is a
        /// separate call of this handler while the start call is still awaiting inside its refresh
        /// loop.
        /// </summary>
        private async void MtrButton_Click(object sender, EventArgs e)
        {
            TextGridCheck("mtr");

            if (TraceActive == false)
            {
                // For example, "32" in MtrBuffer gives a 32-byte payload of 'a'.
                Buffer = Encoding.ASCII.GetBytes("".PadRight(Convert.ToInt32(MtrBuffer.Text), 'a'));
                TokenSource = new CancellationTokenSource();
                // TraceActive is set before the server lookup, so the lookup's catch has to set it
                // back to false.
                TraceActive = true;
                var game = GameButtonText();
                var server = ServerAddrBox.Text;
                string serverIp;
                try
                {
                    // An unknown server name is shown before any button or combo box is disabled.
                    serverIp = ServerListArray[server].ElementAt(0).Value;
                }
                catch (Exception z)
                {
                    TraceActive = false;
                    MessageBox.Show(z.Message);
                    return;
                }
                MtrGame = game;
                MtrServer = server;
                CircleProgressBar.Visibility = Visibility.Visible;
                ButtonsStatusCheck();
                ComboBoxStatusCheck();
                ToggleSwitch.IsEnabled = false;
                // Counters, tasks, rows and hop addresses from the previous run are cleared, so
                // the HopData keys cannot collide.
                MaxHop = 0;
                MaxTasks = 0;
                Tasks.Clear();
                GridTraceData.Clear();
                HopData.Clear();

                //Запускаем трейс

                var pingSender = new Ping();
                // The same PingOptions object is reused, so its Ttl must rise in step with the
                // loop. DontFragment is set on every probe.
                var options = new PingOptions { Ttl = 1, DontFragment = true };

                for (var ttl = 1; ttl < 31; ttl++)
                {
                    try
                    {
                        PingReply reply = await pingSender.SendPingAsync(serverIp, 1000, Buffer, options);
                        var ipAddress = reply?.Address != null && reply.Address?.ToString() != "0.0.0.0" ? reply.Address.ToString() : "noresponse";
                        HopData.Add(ttl, ipAddress);

                        options.Ttl++;

                        if (reply?.Status == IPStatus.Success)
                        {
                            break;
                        }
                    }
                    catch (Exception z)
                    {
                        // Any ping exception, such as an unresolvable address, ends the run. The
                        // second toggle calls restore the controls before the message is shown.
                        pingSender.Dispose();
                        TraceActive = false;
                        CircleProgressBar.Visibility = Visibility.Hidden;
                        ButtonsStatusCheck();
                        ComboBoxStatusCheck();
                        ToggleSwitch.IsEnabled = true;
                        MtrButton.Content = "MTR";
                        MessageBox.Show(z.Message);
                        return;
                    }
                }
                pingSender.Dispose();

                //Добавляем Таск на каждый ТТЛ
                foreach (var z in HopData)
                {
                    // The row is added before its task is created. The task captures the row, so
                    // the values it writes appear in the bound grid.
                    var hopTraceData = new MtrHopTraceData();
                    GridTraceData.Add(hopTraceData);
                    // Each hop task gets its TTL, the address found for that TTL, the target
                    // address and the run's token. LongRunning hints the scheduler to give each
                    // task its own thread instead of a pool thread.
                    var child = new Task(() => { hopTraceData.Trace(z.Key, z.Value, serverIp, TokenSource.Token); },
                        TaskCreationOptions.LongRunning);
                    Tasks.Add(child);
                }
                //Запускаем Таски
                try
                {
                    // MaxHop and MaxTasks count only the tasks that actually started.
                    foreach (var task in Tasks)
                    {
                        task.Start();
                        MaxHop++;
                        MaxTasks++;
                    }
                }
                catch (Exception z)
                {
                    TraceActive = false;
                    CircleProgressBar.Visibility = Visibility.Hidden;
                    ButtonsStatusCheck();
                    ComboBoxStatusCheck();
                    ToggleSwitch.IsEnabled = true;
                    MtrButton.Content = "MTR";
                    MessageBox.Show(z.Message);
                    return;
                }

                CircleProgressBar.Visibility = Visibility.Hidden;

                // The run waits one second after starting the hop tasks before it adds the HopTtl
                // ascending sort to the grid.
                await Task.Delay(1000);

                TraceGrid.Items.SortDescriptions.Add(new SortDescription("HopTtl", ListSortDirection.Ascending));

                // DnsNameResolve is async void, so this task finishes at the method's first await.
                // The loop then continues in continuations that this task does not track.
                var dnsTask = new Task(() => { DnsNameResolve(TokenSource.Token); }, TaskCreationOptions.LongRunning);
                try
                {
                    dnsTask.Start();
                }
                catch (Exception)
                {
                    // ignored
                }

                // The button was disabled by ButtonsStatusCheck, so it is re-enabled here to act
                // as the stop button.
                MtrButton.Content = Application.Current.Resources["MtrButtonStop"];
                MtrButton.IsEnabled = true;

                //Выполняем до получения токена на отмену
                while (!TokenSource.Token.IsCancellationRequested)
                {
                    //Обновляем грид
                    TraceGrid.Items.Refresh();
                    // The grid is refreshed once per second until the stop click cancels the
                    // token, and only then does the start call return.
                    await Task.Delay(1000);
                }

            }
            else //Если требуется отмена
            {
                // MtrButton is disabled before ButtonsStatusCheck runs, so that call flips it back
                // on along with the others.
                TokenSource.Cancel();
                MtrButton.IsEnabled = false;
                TraceActive = false;
                TraceGrid.Items.Refresh();
                ButtonsStatusCheck();
                ComboBoxStatusCheck();
                ToggleSwitch.IsEnabled = true;
                MtrButton.Content = "MTR";
            }
        }

        /// <summary>
        /// Every five seconds, looks up the names of rows that have a host address but no name.
        /// Task.Delay throws when the token is cancelled; that exception is swallowed, so the loop
        /// re-checks the token and exits.
        /// </summary>
        private async void DnsNameResolve(CancellationToken token)
        {
            while (!token.IsCancellationRequested)
            {
                //Задержка на 5 сек
                try
                {
                    await Task.Delay(5000, token);
                }
                catch (Exception)
                {
                    // ignored
                }

                //Если последний хоп - целевой, пропускаем цикл
                // The rows are read on the UI thread, which removes them, and a route of one hop
                // has no hop before the last.
                if (Dispatcher.Invoke(() => GridTraceData.Count > 1 && GridTraceData[GridTraceData.Count - 1].Host == GridTraceData[GridTraceData.Count - 2].Host))
                {
                    continue;
                }
                //Берем все хосты кроме Солнца (ResponseError) и без имени хоста
                foreach (var z in Dispatcher.Invoke(() => GridTraceData.Where(z =>
                    z.Host != "No response from host" &&
                    !string.IsNullOrEmpty(z.Host) && string.IsNullOrEmpty(z.Name)).ToList()))
                {
                    //И пробуем разрешить их в DNS
                    try
                    {
                        // Lookups run one at a time over a list copied on the UI thread. Rows
                        // removed in the meantime are still resolved without touching the
                        // collection, and names set here appear at the next grid refresh.
                        var hostEntry = await Dns.GetHostEntryAsync(z.Host);
                        z.Name = hostEntry.HostName;
                    }
                    catch
                    {
                        // ignored
                    }
                }
            }
        }

        /// <summary>
        /// Removes the last grid row on the UI thread. Last throws InvalidOperationException if the
        /// grid has no rows.
        /// </summary>
        public void GridDataHopRemove()
        {
            if (Dispatcher != null && !Dispatcher.CheckAccess())
            {
                Dispatcher.Invoke(() =>
                {
                    //Удаляем последний хоп, если он выбивается в трейсе.
                    GridTraceData.Remove(GridTraceData.Last());
                });
            }
            else
            {
                //Удаляем последний хоп, если он выбивается в трейсе.
                GridTraceData.Remove(GridTraceData.Last());
            }
        }

        /// <summary>
        /// "textbox" shows the text box and hides the grid, and "mtr" does the reverse. Nothing
        /// changes if the wanted view is already visible or if the string is anything else.
        /// </summary>
        private void TextGridCheck(string status)
        {
            switch (status)
            {
                case "textbox":
                    {
                        if (TextBox1.Visibility != Visibility.Hidden) break;
                        TextBox1.Visibility = Visibility.Visible;
                        TraceGrid.Visibility = Visibility.Hidden;
                        break;
                    }
                case "mtr":
                    {
                        if (TraceGrid.Visibility != Visibility.Hidden) break;
                        TextBox1.Visibility = Visibility.Hidden;
                        TraceGrid.Visibility = Visibility.Visible;
                        break;
                    }
            }
        }

        /// <summary>
        /// Applies the TCP tuning on a background task. The result message is appended after the
        /// controls are re-enabled.
        /// </summary>
        private async void TcpTuneButton_Click(object sender, EventArgs e)
        {
            TextGridCheck("textbox");

            CircleProgressBar.Visibility = Visibility.Visible;
            TextBox1.Clear();
            ButtonsStatusCheck();
            ToggleSwitch.IsEnabled = false;
            //------------------Div
            try
            {
                await Task.Run(TcpAckDelay.TcpAckNoDelay);
            }
            catch (Exception z)
            {
                AppendTextbox(z.Message + Environment.NewLine);
            }
            //------------------Div
            CircleProgressBar.Visibility = Visibility.Hidden;
            ButtonsStatusCheck();
            ToggleSwitch.IsEnabled = true;

            // A non-zero counter means settings were changed, so the tuning message is followed by
            // a restart message.
            if (TcpAckDelay.Counter != 0)
            {
                AppendTextbox(Application.Current.Resources["CustomTune"] + " " + Application.Current.Resources["SysRestartNeeded"]);
            }
            else
            {
                AppendTextbox(Application.Current.Resources["CustomTuneDontNeeded"] as string);
            }
        }

        /// <summary>
        /// If the text box is visible, its text is saved through a file dialog. Otherwise the grid
        /// rows are saved through MtrSaveTrace together with the column headers.
        /// </summary>
        private void SaveFileButton_Click(object sender, EventArgs e)
        {
            if (TextBox1.Visibility == Visibility.Visible)
            {
                var saveFile = new SaveFileDialog
                {
                    Filter = "Text file (*.txt)|*.txt",
                    InitialDirectory = AppDomain.CurrentDomain.BaseDirectory,
                    FileName = "brinedex_supp"
                };

                // Closing or cancelling the dialog saves nothing.
                if (saveFile.ShowDialog() != true)
                {
                    return;
                }

                try
                {
                    // File.CreateText writes UTF-8 and overwrites any file already at that path.
                    using (var output = File.CreateText(saveFile.FileName))
                    {
                        output.Write(TextBox1.Text);
                    }
                }
                catch (Exception)
                {
                    AppendTextbox(Application.Current.Resources["SaveFileError"] as string);
                }

            }
            else
            {
                // The headers are listed in the order of the grid's Columns collection.
                var header = TraceGrid.Columns.ToList().Select(column => column.Header).ToList();

                try
                {
                    MtrSaveTrace.SaveTrace(ref header, ref GridTraceData);
                }
                catch (Exception z)
                {
                    MessageBox.Show(z.Message);
                }
            }
        }

        /// <summary>
        /// Only a left-button press starts dragging the window.
        /// </summary>
        private void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs mouseButtonEventArgs)
        {
            if (mouseButtonEventArgs.ChangedButton == MouseButton.Left)
            {
                DragMove();
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // Tasks is non-empty only after an MTR run has created TokenSource. Cancelling it
            // signals the hop tasks and the DNS loop before the process ends without waiting for
            // them.
            if (Tasks.Count != 0)
            {
                TokenSource.Cancel();
            }
            Environment.Exit(0);
        }

        private void btnMaximize_Click(object sender, RoutedEventArgs e) => WindowState = WindowState == WindowState.Maximized ? WindowState.Normal : WindowState.Maximized;

        private void btnMinimize_Click(object sender, RoutedEventArgs e) => WindowState = WindowState.Minimized;

        /// <summary>
        /// A double click on the title toggles between maximized and normal size.
        /// </summary>
        private void TitleDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (e.ClickCount == 2)
            {
                WindowState = WindowState == WindowState.Maximized ? WindowState.Normal : WindowState.Maximized;
            }
        }

    }
}
