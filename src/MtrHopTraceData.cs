using System;
using System.Diagnostics;
using System.Net.NetworkInformation;
using System.Threading;

namespace pelvaNor
{
    /// <summary>
    /// One row of the MTR grid: the replies of one hop. The grid refreshes itself every second,
    /// so the properties raise no change notification.
    /// </summary>
    public class MtrHopTraceData
    {
        public int HopTtl { get; set; }
        public string Host { get; set; }
        public string Name { get; set; }
        public double Loss { get; set; }
        public int Sent { get; set; }
        public int Recv { get; set; }
        public long Best { get; set; }
        public long Avg { get; set; }
        public long Worst { get; set; }
        public long Last { get; set; }

        /// <summary>
        /// Pings the server with this hop's TTL about once a second until the token is cancelled.
        /// </summary>
        public void Trace(int ttl, string hopIp, string serverIp, CancellationToken token)
        {
            var control = MainWindow.MainWindowControl;
            var options = new PingOptions { Ttl = ttl, DontFragment = true };
            long total = 0;
            HopTtl = ttl;
            Host = hopIp == "noresponse" ? "No response from host" : hopIp;

            using (var pingSender = new Ping())
            {
                while (!token.IsCancellationRequested)
                {
                    Sent++;
                    // A TtlExpired reply carries no RoundtripTime, so every send is timed here.
                    var stopwatch = Stopwatch.StartNew();
                    try
                    {
                        var reply = pingSender.Send(serverIp, 1000, control.Buffer, options);
                        stopwatch.Stop();
                        if (reply != null && (reply.Status == IPStatus.TtlExpired || reply.Status == IPStatus.Success))
                        {
                            Recv++;
                            Host = reply.Address.ToString();
                            Last = stopwatch.ElapsedMilliseconds;
                            total += Last;
                            Best = Recv == 1 ? Last : Math.Min(Best, Last);
                            Worst = Math.Max(Worst, Last);
                            Avg = total / Recv;

                            // The server already answers at the hop before the last one, so the
                            // last row is not part of the route.
                            if (reply.Status == IPStatus.Success && ttl == control.MaxHop - 1)
                            {
                                Interlocked.Decrement(ref control.MaxHop);
                                control.GridDataHopRemove();
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // A failed ping counts as lost.
                    }

                    Loss = Math.Round((Sent - Recv) * 100.0 / Sent, 1);
                    token.WaitHandle.WaitOne(Math.Max(0, 1000 - (int)stopwatch.ElapsedMilliseconds));

                    // The row of a hop above the shortened route is already gone. MaxHop is
                    // checked after the wait, since it is counted up while the tasks start.
                    if (ttl > control.MaxHop)
                    {
                        break;
                    }
                }
            }

            Interlocked.Decrement(ref control.MaxTasks);
        }
    }
}
