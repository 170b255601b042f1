/*
 * Maps a game title to a fixed table of named entries, each holding a small map from integer keys
 * to text values, and hands that table back to the caller. The single public method empties one
 * static dictionary, refills it from the switch branch whose label equals the title, and returns
 * that same dictionary object rather than a new one. Any result a caller keeps is therefore the
 * live shared table, which the next call clears and overwrites whatever title it is given. A title
 * with no matching branch, null included, leaves the table empty.
 */
using System.Collections.Generic;

namespace pelvaNor
{
    public class ServersEu
    {
        /// <summary>
        /// Shared by every call and handed out by reference, so any edit a caller makes to a
        /// returned table lands here and lasts only until the next call clears it.
        /// </summary>
        private static Dictionary<string, Dictionary<int, string>> ServersList = new Dictionary<string, Dictionary<int, string>>();

        // получаем лист всех серверов для указанной в параметре game игры
        public static Dictionary<string, Dictionary<int, string>> ServerListGet(string game)
        {
            // если список серверов не пустой - очищаем
            if (ServersList.Count > 0)
            {
                // Emptying first lets the Add calls below run again without throwing, since
                // Dictionary.Add raises ArgumentException when a name such as "Auth server" is
                // already present.
                ServersList.Clear();
            }
            
            // Matching is exact and case-sensitive, so a title that differs only by case or
            // spacing falls through every label and the empty table is returned.
            switch (game)
            {
                case "Lineage 2":
                    ServersList.Add("Auth server", new Dictionary<int, string> { { 2106, "185.47.157.161" } });
                    // Both integer keys here map to the same text value. Inside each inner map an
                    // integer must be unique, while the same integer may recur across different
                    // outer entries.
                    ServersList.Add("Core", new Dictionary<int, string> { { 7777, "185.47.156.193" }, {17453, "185.47.156.193"} });
                    break;
                case "Lineage 2 Essence":
                    ServersList.Add("Auth server", new Dictionary<int, string> { { 2106, "185.47.158.120" } });
                    ServersList.Add("Purple", new Dictionary<int, string> { { 7777, "185.47.156.149" }, { 17453, "185.47.156.149" } });
                    ServersList.Add("Ruby", new Dictionary<int, string> { { 7777, "185.47.156.150" }, { 17453, "185.47.156.150" } });
                    ServersList.Add("Battle", new Dictionary<int, string> { { 7777, "185.47.156.148" }, { 17453, "185.47.156.148" } });
                    ServersList.Add("Olymp", new Dictionary<int, string> { { 7777, "185.47.156.147" }, { 17453, "185.47.156.147" } });
                    break;
                case "RF Online":
                    ServersList.Add("Auth server", new Dictionary<int, string> { { 27780, "185.47.158.40" } });
                    ServersList.Add("Kaza", new Dictionary<int, string> { { 27780, "185.47.156.209" }, { 17453, "185.47.156.209" } });
                    break;
                case "Ragnarok Online":
                    ServersList.Add("Auth server", new Dictionary<int, string> { { 6800, "185.47.158.72" } });
                    // Each entry here has a single key. The numbered entries below reuse the same
                    // four integers across two values, so Zone Server 1 and Zone Server 5 share a
                    // key but not a value, and only the outer name tells them apart.
                    ServersList.Add("Frost 1", new Dictionary<int, string> { { 17453, "185.47.156.161" } });
                    ServersList.Add("Frost 2", new Dictionary<int, string> { { 17453, "185.47.156.162" } });
                    ServersList.Add("Zone Server 1", new Dictionary<int, string> { { 10001, "185.47.156.161" } });
                    ServersList.Add("Zone Server 2", new Dictionary<int, string> { { 10002, "185.47.156.161" } });
                    ServersList.Add("Zone Server 3", new Dictionary<int, string> { { 10003, "185.47.156.161" } });
                    ServersList.Add("Zone Server 4", new Dictionary<int, string> { { 10004, "185.47.156.161" } });
                    ServersList.Add("Zone Server 5", new Dictionary<int, string> { { 10001, "185.47.156.162" } });
                    ServersList.Add("Zone Server 6", new Dictionary<int, string> { { 10002, "185.47.156.162" } });
                    ServersList.Add("Zone Server 7", new Dictionary<int, string> { { 10003, "185.47.156.162" } });
                    ServersList.Add("Zone Server 8", new Dictionary<int, string> { { 10004, "185.47.156.162" } });
                    break;
                case "Ragnarok Prime":
                    // Same layout as the branch above, scaled up to 1 + 4 + 16 = 21 entries, with
                    // the sixteen numbered entries cycling through four integers on each of the
                    // four values used by the Frost entries.
                    ServersList.Add("Auth server", new Dictionary<int, string> { { 6800, "185.47.157.145" } });
                    ServersList.Add("Frost 1", new Dictionary<int, string> { { 17453, "185.47.156.141" } });
                    ServersList.Add("Frost 2", new Dictionary<int, string> { { 17453, "185.47.156.142" } });
                    ServersList.Add("Frost 3", new Dictionary<int, string> { { 17453, "185.47.156.143" } });
                    ServersList.Add("Frost 4", new Dictionary<int, string> { { 17453, "185.47.156.144" } });
                    ServersList.Add("Zone Server 1", new Dictionary<int, string> { { 10001, "185.47.156.141" } });
                    ServersList.Add("Zone Server 2", new Dictionary<int, string> { { 10002, "185.47.156.141" } });
                    ServersList.Add("Zone Server 3", new Dictionary<int, string> { { 10003, "185.47.156.141" } });
                    ServersList.Add("Zone Server 4", new Dictionary<int, string> { { 10004, "185.47.156.141" } });
                    ServersList.Add("Zone Server 5", new Dictionary<int, string> { { 10001, "185.47.156.142" } });
                    ServersList.Add("Zone Server 6", new Dictionary<int, string> { { 10002, "185.47.156.142" } });
                    ServersList.Add("Zone Server 7", new Dictionary<int, string> { { 10003, "185.47.156.142" } });
                    ServersList.Add("Zone Server 8", new Dictionary<int, string> { { 10004, "185.47.156.142" } });
                    ServersList.Add("Zone Server 9", new Dictionary<int, string> { { 10001, "185.47.156.143" } });
                    ServersList.Add("Zone Server 10", new Dictionary<int, string> { { 10002, "185.47.156.143" } });
                    ServersList.Add("Zone Server 11", new Dictionary<int, string> { { 10003, "185.47.156.143" } });
                    ServersList.Add("Zone Server 12", new Dictionary<int, string> { { 10004, "185.47.156.143" } });
                    ServersList.Add("Zone Server 13", new Dictionary<int, string> { { 10001, "185.47.156.144" } });
                    ServersList.Add("Zone Server 14", new Dictionary<int, string> { { 10002, "185.47.156.144" } });
                    ServersList.Add("Zone Server 15", new Dictionary<int, string> { { 10003, "185.47.156.144" } });
                    ServersList.Add("Zone Server 16", new Dictionary<int, string> { { 10004, "185.47.156.144" } });
                    break;
            }

            // The returned object is the static field itself, not a copy, so a caller that needs
            // the table to survive a later call has to copy it.
            return ServersList;
        }
    }
}
