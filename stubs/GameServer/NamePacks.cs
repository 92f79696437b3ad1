// The name packs, in the data file's format (sections split by \x01, records by \x02, fields by \x03):
// 16 is the bundled pack as it is; 18 ("no data pack") has empty sections, so the game falls back to its
// placeholder names; 11 ("default") and every other pack of the list rename the players and clubs of the
// bundled pack, deterministically from the pack's id.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace GameServer
{
    public sealed partial class Server
    {
        readonly Dictionary<int, string> packs = new Dictionary<int, string>();

        // The text of a pack, or null for a pack that is not offered.
        string PackText(int id)
        {
            lock (packs)
            {
                string text;
                if (packs.TryGetValue(id, out text)) return text;
                bool offered;
                lock (gate) offered = id == 11 || state.NamePacks.Any(p => p.ID == id);
                string bundled = Resource("NamePack-2018-11");
                if (id == 18) text = "\x01\x01\x01";
                else if (bundled == null || !(offered || id == 16)) return null;
                else text = id == 16 ? bundled : Rename(bundled, Resource("DataFile-2018-11"), id);
                packs[id] = text;
                return text;
            }
        }

        string Resource(string name)
        {
            if (!Directory.Exists(ResourcesFolder)) return null;
            string file = Directory.GetFiles(ResourcesFolder, name + "*").OrderBy(p => p.Length)
                .FirstOrDefault(p => Path.GetFileName(p) == name || Path.GetFileNameWithoutExtension(p) == name);
            return file == null ? null : File.ReadAllText(file, Encoding.UTF8);
        }

        // Players are grouped by country (data file section 4: [16] data-id, [5] country), clubs by the association
        // of their league (section 1: league [3], then its club list; section 2: [0] key, [18] name-pack id).
        static string Rename(string pack, string dataFile, int seed)
        {
            Dictionary<string, string> playerGroup = new Dictionary<string, string>(), clubGroup = new Dictionary<string, string>();
            string[] data = (dataFile ?? string.Empty).Split('\x01');
            if (data.Length > 4)
            {
                foreach (string[] p in Records(data[4])) if (p.Length > 16) playerGroup[p[16]] = p[5];
                Dictionary<string, string> association = new Dictionary<string, string>();
                string[] leagues = data[1].Split('\x02');
                for (int i = 0; i + 1 < leagues.Length; i += 5)
                {
                    string[] league = leagues[i].Split('\x03');
                    if (league.Length > 3) foreach (string club in leagues[i + 1].Split('\x03')) association[club] = league[3];
                }
                string a;
                foreach (string[] c in Records(data[2])) if (c.Length > 18 && association.TryGetValue(c[0], out a)) clubGroup[c[18]] = a;
            }
            string[] sections = pack.Split('\x01');
            sections[0] = Shuffle(sections[0], playerGroup, seed, true);
            if (sections.Length > 1) sections[1] = Shuffle(sections[1], clubGroup, seed, false);
            return string.Join("\x01", sections);
        }

        static IEnumerable<string[]> Records(string section) { return section.Split('\x02').Select(r => r.Split('\x03')); }

        // In each group the records are put in an order drawn from the seed, and each name field moves one place
        // along it, so no record keeps its own value. Players draw a new order for every field, which mixes
        // forenames and surnames; a club's fields all move together.
        static string Shuffle(string section, Dictionary<string, string> groupOf, int seed, bool orderPerField)
        {
            string[][] records = Records(section).ToArray();
            if (records.Length < 2) return section;
            int width = records.Max(r => r.Length);
            foreach (IGrouping<string, string[]> group in records.GroupBy(r => groupOf.TryGetValue(r[0], out string g) ? g : string.Empty).OrderBy(g => g.Key, StringComparer.Ordinal))
            {
                string[][] members = group.ToArray();
                Random rng = new Random(seed * 7919 + StableHash(group.Key));
                int[] order = Order(rng, members.Length);
                for (int field = 1; field < width; field++)
                {
                    if (orderPerField) order = Order(rng, members.Length);
                    List<string[]> named = order.Select(k => members[k]).Where(r => r.Length > field && IsName(r[field])).ToList();
                    string[] values = named.Select(r => r[field]).ToArray();
                    for (int k = 0; k < named.Count; k++) named[(k + 1) % named.Count][field] = values[k];
                }
            }
            return string.Join("\x02", records.Select(r => string.Join("\x03", r)));
        }

        static int[] Order(Random rng, int n)
        {
            int[] order = Enumerable.Range(0, n).ToArray();
            for (int i = n - 1; i > 0; i--)
            {
                int j = rng.Next(i + 1);
                int t = order[i]; order[i] = order[j]; order[j] = t;
            }
            return order;
        }

        static int StableHash(string s)
        {
            int h = 17;
            foreach (char c in s) h = unchecked(h * 31 + c);
            return h;
        }

        // A name has letters and is neither a URL nor an image file name.
        static bool IsName(string value)
        {
            return value.Any(char.IsLetter) && value.IndexOf('/') < 0
                && !Regex.IsMatch(value, @"\.(png|jpe?g|gif|webp|bmp)$", RegexOptions.IgnoreCase);
        }
    }
}
