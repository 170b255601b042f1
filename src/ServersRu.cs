/*
 * Builds the table of named entries for a given game title in the same shape as the other regional
 * table, where outer names map to small dictionaries from integer keys to text values.
 * ServerListGet clears one static dictionary, fills it from the branch whose label equals the
 * title, and returns that shared object, so each call replaces what earlier callers were handed.
 * In most branches the first entry is named "Сервер авторизации" rather than "Auth server", so
 * code that looks entries up by name has to use this class's key. An unmatched or null title
 * yields an empty table.
 */
using System.Collections.Generic;

namespace pelvaNor
{
    /// <summary>
    /// Holds no instance state, since everything lives in the static field below, so creating
    /// instances changes nothing.
    /// </summary>
    public class ServersRu
    {
        /// <summary>
        /// One dictionary is reused for every call. After a call it holds what that call's branch
        /// added, plus anything a caller has since added through the returned reference.
        /// </summary>
        private static Dictionary<string, Dictionary<int, string>> ServersList = new Dictionary<string, Dictionary<int, string>>();

        // получаем лист всех серверов для указанной в параметре game игры
        public static Dictionary<string, Dictionary<int, string>> ServerListGet(string game)
        {
            // если список серверов не пустой - очищаем
            if (ServersList.Count > 0)
            {
                // Without this Clear, adding a name already present from an earlier call, such as
                // the first entry of most branches, would throw ArgumentException.
                ServersList.Clear();
            }
            
            // Labels must match character for character, including the ampersand in one title. A
            // near miss skips every branch and returns the just-emptied table.
            switch (game)
            {
                case "Aion":
                    // Unlike most entries, this value is a dotted name containing letters rather
                    // than four groups of digits, so code reading the values cannot assume they
                    // are numeric.
                    ServersList.Add("Сервер авторизации", new Dictionary<int, string> { { 2106, "geo.aion.ru" } });
                    // Entries with two keys pair another integer with 17453, and both keys map to
                    // the same text, so looking up either one gives the same value.
                    ServersList.Add("Асгард", new Dictionary<int, string> { { 7777, "109.105.133.56" }, {17453, "109.105.133.56"} });
                    ServersList.Add("Межсервер", new Dictionary<int, string> {{7777, "109.105.133.52"}, {17453, "109.105.133.52"}});
                    ServersList.Add("Battle", new Dictionary<int, string> {{7777, "109.105.133.72"}, {17453, "109.105.133.72"}});
                    break;
                case "Lineage 2":
                    ServersList.Add("Сервер авторизации", new Dictionary<int, string> {{2106, "5.63.132.147"}});
                    ServersList.Add("Hatos", new Dictionary<int, string> { { 7777, "109.105.133.37" }, { 17453, "109.105.133.37" } });
                    ServersList.Add("Elcardia", new Dictionary<int, string> { { 7777, "109.105.133.38" }, { 17453, "109.105.133.38" } });
                    ServersList.Add("Blackbird", new Dictionary<int, string> { { 7777, "109.105.133.39" }, { 17453, "109.105.133.39" } });
                    ServersList.Add("Naga", new Dictionary<int, string> { { 7777, "109.105.133.51" }, { 17453, "109.105.133.51" } });
                    ServersList.Add("Sirra", new Dictionary<int, string> {{7777, "109.105.133.53"}, {17453, "109.105.133.53"}});
                    break;
                case "Lineage 2 Legacy":
                    ServersList.Add("Сервер авторизации", new Dictionary<int, string> { { 2106, "5.63.133.16" } });
                    ServersList.Add("Gran Kain", new Dictionary<int, string> { { 7777, "109.105.133.32" }, { 17453, "109.105.133.32" } });
                    ServersList.Add("Shillien", new Dictionary<int, string> { { 7777, "109.105.133.33" }, { 17453, "109.105.133.33" } });
                    ServersList.Add("Valakas", new Dictionary<int, string> { { 7777, "109.105.133.70" }, { 17453, "109.105.133.70" } });
                    break;
                case "Lineage 2 Essence":
                    ServersList.Add("Сервер авторизации", new Dictionary<int, string> { { 2106, "109.105.140.17" } });
                    ServersList.Add("Amber", new Dictionary<int, string> { { 7777, "109.105.133.113" }, { 17453, "109.105.133.113" } });
                    ServersList.Add("Aqua", new Dictionary<int, string> { { 7777, "109.105.133.110" }, { 17453, "109.105.133.110" } });
                    ServersList.Add("Coral", new Dictionary<int, string> { { 7777, "109.105.133.115" }, { 17453, "109.105.133.115" } });
                    ServersList.Add("Indigo", new Dictionary<int, string> { { 7777, "109.105.133.120" }, { 17453, "109.105.133.120" } });
                    ServersList.Add("Pearl", new Dictionary<int, string> { { 7777, "109.105.133.111" }, { 17453, "109.105.133.111" } });
                    break;
                case "Blade&Soul":
                    // This branch starts with three entries ahead of the named ones. The second
                    // and third share a text value but have different keys, so a value alone does
                    // not identify an entry.
                    ServersList.Add("Сервер авторизации", new Dictionary<int, string> {{6600, "5.63.134.26"}});
                    ServersList.Add("Сервер авторизации лобби", new Dictionary<int, string> {{12100, "5.63.134.30"}});
                    ServersList.Add("Сервер лобби", new Dictionary<int, string> {{10900, "5.63.134.30"}});
                    // This entry's only key is 17453 with no partner key, unlike the two-key
                    // entries in other branches.
                    ServersList.Add("Frost", new Dictionary<int, string> { { 17453, "109.105.133.64" } });
                    ServersList.Add("Аметист", new Dictionary<int, string> { { 10100, "5.63.134.42" } });
                    ServersList.Add("Рубин", new Dictionary<int, string> { { 10100, "5.63.134.43" } });
                    ServersList.Add("Арена 1", new Dictionary<int, string> { { 11900, "5.63.134.36" } });
                    ServersList.Add("Арена 2", new Dictionary<int, string> { { 11900, "5.63.134.37" } });
                    break;
                case "Point Blank":
                    ServersList.Add("Сервер авторизации", new Dictionary<int, string> {{39190, "5.63.135.16"}});
                    // The first key of each numbered entry equals the key of the first entry, so
                    // the integer alone cannot tell the first entry from the others, and the outer
                    // name has to be used.
                    ServersList.Add("Server 001", new Dictionary<int, string> {{39190, "109.105.133.24"}, 
                        {17453, "109.105.133.24"}});
                    ServersList.Add("Server 002", new Dictionary<int, string> {{39190, "109.105.133.27"}, 
                        {17453, "109.105.133.27"}});
                    ServersList.Add("Server 003", new Dictionary<int, string> {{39190, "109.105.133.28"}, 
                        {17453, "109.105.133.28"}});
                    break;
                case "R2 Online":
                    ServersList.Add("Сервер авторизации", new Dictionary<int, string> { { 11004, "5.63.132.21" } });
                    ServersList.Add("Хронос", new Dictionary<int, string> {{11005, "109.105.133.11"}, {17453, "109.105.133.11"}});
                    ServersList.Add("Югенес", new Dictionary<int, string> { { 11005, "109.105.133.9" }, { 17453, "109.105.133.9" } });
                    break;
                case "RF Online":
                    ServersList.Add("Сервер авторизации", new Dictionary<int, string> { { 27780, "5.63.134.144" } });
                    ServersList.Add("Гомер", new Dictionary<int, string> {{27780, "109.105.133.19"}, {17453, "109.105.133.19"}});
                    ServersList.Add("Вальхалла", new Dictionary<int, string> {{27780, "109.105.133.18"}, {17453, "109.105.133.18"}});
                    break;
                case "Crowfall":
                    // The first entry's key differs from that of the four numbered entries that
                    // follow, which all share one key across four distinct values.
                    ServersList.Add("Сервер авторизации", new Dictionary<int, string> { { 443, "109.105.141.148" } });
                    ServersList.Add("Game 1", new Dictionary<int, string> { { 12000, "109.105.141.161" } });
                    ServersList.Add("Game 2", new Dictionary<int, string> { { 12000, "109.105.141.162" } });
                    ServersList.Add("Game 3", new Dictionary<int, string> { { 12000, "109.105.141.163" } });
                    ServersList.Add("Game 4", new Dictionary<int, string> { { 12000, "109.105.141.164" } });
                    break;
                case "Kritika":
                    // This branch has no entry named "Сервер авторизации", so a caller looking up
                    // that name gets no match for this title, because its first entry uses a
                    // different Russian name.
                    ServersList.Add("Логин", new Dictionary<int, string> { { 10331, "109.105.142.34" } });
                    // Nine numbered entries cycle through three consecutive keys on each of three
                    // values. Entries 1–3 share one value, 4–6 the next and 7–9 the last, so
                    // entries 1, 4 and 7 share a key.
                    ServersList.Add("Канал 1", new Dictionary<int, string> { { 10334, "109.105.133.14" } });
                    ServersList.Add("Канал 2", new Dictionary<int, string> { { 10335, "109.105.133.14" } });
                    ServersList.Add("Канал 3", new Dictionary<int, string> { { 10336, "109.105.133.14" } });
                    ServersList.Add("Канал 4", new Dictionary<int, string> { { 10334, "109.105.133.78" } });
                    ServersList.Add("Канал 5", new Dictionary<int, string> { { 10335, "109.105.133.78" } });
                    ServersList.Add("Канал 6", new Dictionary<int, string> { { 10336, "109.105.133.78" } });
                    ServersList.Add("Канал 7", new Dictionary<int, string> { { 10334, "109.105.133.79" } });
                    ServersList.Add("Канал 8", new Dictionary<int, string> { { 10335, "109.105.133.79" } });
                    ServersList.Add("Канал 9", new Dictionary<int, string> { { 10336, "109.105.133.79" } });
                    break;
                case "Ragnarok Prime":
                    // Gives 21 entries: one first entry, four Frost entries with a single shared
                    // key, then sixteen numbered entries using four keys on each Frost value. For
                    // example, Zone Server 9 reuses the first key on the third Frost value.
                    ServersList.Add("Сервер авторизации", new Dictionary<int, string> { { 6800, "109.105.141.16" } });
                    ServersList.Add("Frost 1", new Dictionary<int, string> { { 17453, "109.105.130.17" } });
                    ServersList.Add("Frost 2", new Dictionary<int, string> { { 17453, "109.105.130.18" } });
                    ServersList.Add("Frost 3", new Dictionary<int, string> { { 17453, "109.105.130.19" } });
                    ServersList.Add("Frost 4", new Dictionary<int, string> { { 17453, "109.105.130.20" } });
                    ServersList.Add("Zone Server 1", new Dictionary<int, string> { { 10001, "109.105.130.17" } });
                    ServersList.Add("Zone Server 2", new Dictionary<int, string> { { 10002, "109.105.130.17" } });
                    ServersList.Add("Zone Server 3", new Dictionary<int, string> { { 10003, "109.105.130.17" } });
                    ServersList.Add("Zone Server 4", new Dictionary<int, string> { { 10004, "109.105.130.17" } });
                    ServersList.Add("Zone Server 5", new Dictionary<int, string> { { 10001, "109.105.130.18" } });
                    ServersList.Add("Zone Server 6", new Dictionary<int, string> { { 10002, "109.105.130.18" } });
                    ServersList.Add("Zone Server 7", new Dictionary<int, string> { { 10003, "109.105.130.18" } });
                    ServersList.Add("Zone Server 8", new Dictionary<int, string> { { 10004, "109.105.130.18" } });
                    ServersList.Add("Zone Server 9", new Dictionary<int, string> { { 10001, "109.105.130.19" } });
                    ServersList.Add("Zone Server 10", new Dictionary<int, string> { { 10002, "109.105.130.19" } });
                    ServersList.Add("Zone Server 11", new Dictionary<int, string> { { 10003, "109.105.130.19" } });
                    ServersList.Add("Zone Server 12", new Dictionary<int, string> { { 10004, "109.105.130.19" } });
                    ServersList.Add("Zone Server 13", new Dictionary<int, string> { { 10001, "109.105.130.20" } });
                    ServersList.Add("Zone Server 14", new Dictionary<int, string> { { 10002, "109.105.130.20" } });
                    ServersList.Add("Zone Server 15", new Dictionary<int, string> { { 10003, "109.105.130.20" } });
                    ServersList.Add("Zone Server 16", new Dictionary<int, string> { { 10004, "109.105.130.20" } });
                    break;
            }

            // The returned reference is the static field, and a later call for any title clears it
            // in place, so a caller should hold a copy if the contents must survive.
            return ServersList;
        }
    }
}
