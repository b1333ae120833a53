// Stand-in for the game's server: a small HTTP server on 127.0.0.1 that answers every .php
// address ProtocolManager posts to, with the XML the client reads. It keeps each member's data
// (in its store file when given, so the next start reads it back), heart requests and sends between
// members, and ranks from what it holds; the members it starts with come from GameServerData.xml.
// It also stands in for the Facebook picture host: GET /profile/<id>.png is a blank 130x130 PNG.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Xml.Linq;

namespace GameServerStandIn
{
    public sealed class GameServer : IDisposable
    {
        const int PackageCategory = 6;  // Const.ItemCategory.Package: the items are in PackageInfo
        static readonly byte[] s_profile = BlankPng(130);

        readonly HttpListener m_listener = new HttpListener();
        readonly string m_storeFile;
        readonly XElement m_data;   // the versions it answers and the members
        Thread m_thread;

        /// storeFile keeps the users' data across starts; null keeps it in memory only.
        public GameServer(int port, string storeFile)
        {
            m_storeFile = storeFile;
            m_listener.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", port));
            m_data = XElement.Load(SourcePath("stubs", "GameServer", "GameServerData.xml"));
            if (storeFile != null && File.Exists(storeFile))
                m_data.Element("members").ReplaceWith(XElement.Load(storeFile));
        }

        /// Off by default: billing is unpaid, so no receipt is verified. Only a test turns it on.
        public bool acceptReceipts { get; set; }

        /// The version number every request must carry (-8 when it differs).
        public int versionNum
        {
            get { lock (m_data) return A(m_data, "versionNum"); }
            set { lock (m_data) m_data.SetAttributeValue("versionNum", value); }
        }

        /// The oldest binary version of both markets: an older game must update.
        public int binaryMin
        {
            get { lock (m_data) return (int)m_data.Descendants("binarymin").First(); }
            set { lock (m_data) foreach (XElement e in m_data.Descendants("binarymin")) e.Value = value.ToString(CultureInfo.InvariantCulture); }
        }

        /// Queues a reward for a member, given by get_userreward.
        public void QueueReward(int memberNo, int category, int id, int count)
        {
            lock (m_data) Member(memberNo).Add(new XElement("reward", new XAttribute("category", category), new XAttribute("id", id), new XAttribute("count", count)));
        }

        public void Start()
        {
            m_listener.Start();
            m_thread = new Thread(Serve) { IsBackground = true, Name = "GameServer" };
            m_thread.Start();
        }

        public void Stop()
        {
            if (m_listener.IsListening) m_listener.Stop();
        }

        public void Dispose() { Stop(); }

        void Serve()
        {
            while (m_listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = m_listener.GetContext(); }
                // the server stopped, while waiting or just before
                catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException || e is InvalidOperationException) { return; }
                try { Reply(ctx); }
                // the caller went away (its scene started again) or the server stopped
                catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException || e is IOException) { }
            }
        }

        void Reply(HttpListenerContext ctx)
        {
            string page = ctx.Request.Url.AbsolutePath.TrimStart('/');
            byte[] answer;
            if (page.StartsWith("profile/") && page.EndsWith(".png"))
            {
                answer = s_profile;
                ctx.Response.ContentType = "image/png";
            }
            else
            {
                string body;
                using (var reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();
                string xml;
                try { lock (m_data) xml = Answer(page, Form(body)); }
                catch (Exception e)
                {
                    Console.WriteLine("[GameServer] " + page + " : " + e);
                    xml = "<response><code>-1</code></response>";
                }
                answer = Encoding.UTF8.GetBytes(xml);
                ctx.Response.ContentType = "text/xml; charset=utf-8";
            }
            ctx.Response.OutputStream.Write(answer, 0, answer.Length);
            ctx.Response.Close();
        }

        static Dictionary<string, string> Form(string body)
        {
            var form = new Dictionary<string, string>();
            foreach (string pair in body.Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = pair.IndexOf('=');
                if (eq > 0) form[WebUtility.UrlDecode(pair.Substring(0, eq))] = WebUtility.UrlDecode(pair.Substring(eq + 1));
            }
            return form;
        }

        /// `<response><code>N</code>...</response>`; a missing or bad field is -1 (invalid params).
        string Answer(string page, Dictionary<string, string> f)
        {
            var res = new XElement("response");
            int code;
            try { code = Handle(page, f, res); }
            catch (Exception e) when (e is KeyNotFoundException || e is FormatException || e is OverflowException) { code = -1; }
            if (code < 0) res.RemoveNodes();
            res.AddFirst(new XElement("code", code));
            if (code >= 0 && m_storeFile != null) m_data.Element("members").Save(m_storeFile);
            return res.ToString(SaveOptions.DisableFormatting);
        }

        int Handle(string page, Dictionary<string, string> f, XElement res)
        {
            if (page == "get_version.php")
            {
                res.Add(m_data.Element("binary-version"));
                return 0;
            }
            if (page == "login.php") return Login(f, res);
            XElement m = Member(I(f, "memberno"));
            if (m == null || (string)m.Attribute("userkey") != f["userkey"]) return -5;
            if (I(f, "versionNum") != versionNum) return -8;
            var data = new XElement("data");
            res.Add(data);
            string fb = (string)m.Attribute("facebookId");
            switch (page)
            {
                case "get_userdata_all.php":
                    res.Add(new XElement("ts", A(m, "ts")));
                    data.Add(Part("get_userdata", Child(m, "dynamic"), m.Element("challenge")),
                        Part("get_userinven", new XElement("character_list", m.Elements("character")),
                            new XElement("skill_list", m.Elements("skill")), new XElement("countitem_list", m.Elements("countitem"))),
                        Part("get_userbonusstage", new XElement("bonus_list", m.Elements("bonus"))),
                        Part("get_userfriendinvite", Child(m, "friendinvite")));
                    return 0;
                case "save_userdata_all.php":
                    if (I(f, "ts") < A(m, "ts")) return -6;
                    if (I(f, "dynamic") == 1)
                        foreach (var kv in f.Where(kv => kv.Key.StartsWith("d_"))) Child(m, "dynamic").SetAttributeValue(kv.Key.Substring(2), kv.Value);
                    if (I(f, "challenge") == 1)
                        foreach (string a in new[] { "record", "charId", "saveTurn", "skillId_00", "skillId_01", "skillId_02" })
                            Child(m, "challenge").SetAttributeValue(a, I(f, "c_" + a));
                    if (I(f, "character") == 1)
                        foreach (int i in Rows(f, "charactercount")) Put(m, "character", "id", I(f, Row("char_id", i)));
                    if (I(f, "skill") == 1)
                        foreach (int i in Rows(f, "skillcount")) Put(m, "skill", "type", I(f, Row("skill_type", i))).SetAttributeValue("level", I(f, Row("skill_level", i)));
                    if (I(f, "countitem") == 1)
                        foreach (int i in Rows(f, "countitemcount")) Put(m, "countitem", "type", I(f, Row("countitem_type", i))).SetAttributeValue("count", I(f, Row("countitem_count", i)));
                    if (I(f, "bonus") == 1)
                        foreach (int i in Rows(f, "bonuscount")) Put(m, "bonus", "idx", I(f, Row("b_idx", i)));
                    if (I(f, "friendinvite") == 1)
                        for (int i = 0; i < 3; i++) Child(m, "friendinvite").SetAttributeValue("reward0" + i, I(f, "invitereward0" + i));
                    res.Add(new XElement("ts", NewTimestamp(m)));
                    return 0;
                case "get_userstage.php":
                    data.Add(m.Elements("stage").OrderBy(s => A(s, "num")).Skip(I(f, "offset")).Take(I(f, "count")));
                    return 0;
                case "save_userstage.php":
                    if (I(f, "ts") < A(m, "ts")) return -6;
                    foreach (int i in Rows(f, "stagecount"))
                    {
                        int num = I(f, Row("s_num", i));
                        XElement stage = Put(m, "stage", "num", num);
                        stage.SetAttributeValue("point", I(f, Row("s_point", i)));
                        stage.SetAttributeValue("star", I(f, Row("s_star", i)));
                        data.Add(new XElement("stage", new XAttribute("num", num)));
                    }
                    res.Add(new XElement("ts", NewTimestamp(m)));
                    return 0;
                case "get_userreward.php":
                    data.Add(m.Elements("reward"));
                    m.Elements("reward").Remove();
                    return 0;
                case "get_friendstagenum.php":
                    foreach (XElement friend in Friends(m))
                        data.Add(new XElement("stagenum", new XAttribute("nid", A(friend, "nid")),
                            new XAttribute("stagenum", friend.Elements("stage").Select(s => A(s, "num")).DefaultIfEmpty(0).Max())));
                    return 0;
                case "get_friendstagerank.php":
                    foreach (int i in Rows(f, "stagecount"))
                    {
                        int num = I(f, Row("stagenum", i));
                        data.Add(new XElement("stagenum", new XAttribute("stagenum", num)));
                        data.Add(Friends(m)
                            .Select(x => new XElement("stagepoint", new XAttribute("stagenum", num), new XAttribute("nid", A(x, "nid")),
                                new XAttribute("point", A(x.Elements("stage").FirstOrDefault(s => A(s, "num") == num), "point"))))
                            .Where(p => A(p, "point") > 0).OrderByDescending(p => A(p, "point")).Skip(I(f, "offset")).Take(I(f, "count")).ToList());
                    }
                    return 0;
                case "get_friendstagechallenge.php":
                    data.Add(Friends(m).Where(x => A(x.Element("challenge"), "record") > 0).OrderByDescending(x => A(x.Element("challenge"), "record"))
                        .Skip(I(f, "offset")).Take(I(f, "count"))
                        .Select(x => new XElement("challenge", new XAttribute("nid", A(x, "nid")), x.Element("challenge").Attributes())).ToList());
                    return 0;
                case "save_actionlog.php":
                    m.Add(Logs(f, "actionlog", "actioncount", "a_"), Logs(f, "gamelog", "gamecount", "g_"));
                    data.Add(new XElement("actioncount", I(f, "actioncount")), new XElement("gamecount", I(f, "gamecount")));
                    return 0;
                case "save_purchaselog.php":
                    m.Add(Logs(f, "purchaselog", "purchasecount", "p_"));
                    data.Add(new XElement("purchasecount", I(f, "purchasecount")));
                    return 0;
                case "save_userfriend.php":
                    if (I(f, "friend") == 1)
                        foreach (int i in Rows(f, "friendcount"))
                        {
                            string id = f[Row("f_id", i)];
                            if (!m.Elements("friend").Any(x => (string)x.Attribute("id") == id)) m.Add(new XElement("friend", new XAttribute("id", id)));
                            data.Add(new XElement("friend", new XAttribute("f_id", id),
                                new XAttribute("nid", A(Members().FirstOrDefault(x => (string)x.Attribute("facebookId") == id), "nid"))));
                        }
                    return 0;
                case "save_userfriend_heartrequest.php":
                case "save_userfriend_heartsend.php":
                    string kind = page == "save_userfriend_heartsend.php" ? "send" : "request";
                    foreach (int i in Rows(f, "f_count"))
                    {
                        XElement friend = Member(I(f, Row("f_nid", i)));
                        string to = (string)friend?.Attribute("facebookId");
                        if (to == null) continue;
                        if (kind == "send" || !m.Elements("request").Any(r => (string)r.Attribute("to") == to))
                            m.Add(new XElement(kind, new XAttribute("to", to)));
                        // a heart sent answers that friend's request
                        if (kind == "send") friend.Elements("request").Where(r => (string)r.Attribute("to") == fb).Remove();
                    }
                    return 0;
                case "get_userfriend_heart.php":
                    foreach (XElement x in Members())
                    {
                        data.Add(x.Elements("request").Where(r => (string)r.Attribute("to") == fb).Select(r => new XElement("request", new XAttribute("f_id", A(x, "nid")))).ToList());
                        List<XElement> sends = x.Elements("send").Where(r => (string)r.Attribute("to") == fb).ToList();
                        data.Add(sends.Select(r => new XElement("send", new XAttribute("f_id", A(x, "nid")))).ToList());
                        sends.Remove();
                    }
                    return 0;
                case "verify_receipt_google.php":
                case "verify_receipt_apple.php":
                    // no receipt is verified unless a test accepts them: the product then waits to be granted
                    res.Add(new XElement("ret", acceptReceipts ? 0 : 1));
                    if (acceptReceipts) m.Add(new XElement("product", new XAttribute("id", f["pId"]), new XAttribute("market", page == "verify_receipt_google.php" ? 1 : 2)));
                    return 0;
                case "get_userpurchaseitem.php":
                    int market = I(f, "market");
                    XElement product = m.Elements("product").FirstOrDefault(p => (string)p.Attribute("id") == f["pId"] && A(p, "market") == market);
                    if (product == null) return 0;
                    product.Remove();
                    data.Add(product, Items((string)product.Attribute("id"), market));
                    return 0;
            }
            return -1;
        }

        int Login(Dictionary<string, string> f, XElement res)
        {
            string androidId = f["androidId"], fb;
            f.TryGetValue("facebookId", out fb);
            if (I(f, "versionNum") != versionNum) return -8;
            XElement m = Members().FirstOrDefault(x => fb != null && (string)x.Attribute("facebookId") == fb)
                ?? Members().FirstOrDefault(x => (string)x.Attribute("androidId") == androidId);
            int code = 0;
            if (m == null)
            {
                m = new XElement("member", new XAttribute("nid", Members().Select(x => A(x, "nid")).DefaultIfEmpty(0).Max() + 1),
                    new XAttribute("androidId", androidId), new XAttribute("ts", 0));
                m_data.Element("members").Add(m);
                code = 10;
            }
            if (fb != null) m.SetAttributeValue("facebookId", fb);
            foreach (string key in new[] { "device", "lan", "market" }) m.SetAttributeValue(key, f[key]);
            m.SetAttributeValue("userkey", Guid.NewGuid().ToString("N"));
            res.Add(new XElement("userkey", (string)m.Attribute("userkey")), new XElement("memberno", A(m, "nid")));
            return code;
        }

        IEnumerable<XElement> Members() { return m_data.Element("members").Elements("member"); }

        XElement Member(int nid) { return Members().FirstOrDefault(x => A(x, "nid") == nid); }

        /// The members who are the member's Facebook friends.
        IEnumerable<XElement> Friends(XElement m)
        {
            HashSet<string> ids = new HashSet<string>(m.Elements("friend").Select(x => (string)x.Attribute("id")));
            return Members().Where(x => ids.Contains((string)x.Attribute("facebookId") ?? string.Empty));
        }

        /// The items of a product of the game's in-app table (a package's from the package table).
        static IEnumerable<XElement> Items(string productId, int market)
        {
            string[] product = Csv("InAppPurchaseInfo").FirstOrDefault(r => r[market == 2 ? 18 : 17] == productId);
            if (product == null) return Enumerable.Empty<XElement>();
            IEnumerable<string[]> rows = int.Parse(product[2]) == PackageCategory
                ? Csv("PackageInfo").Where(r => r[2] == product[0]).Select(r => new[] { r[3], r[4], r[5] })
                : new[] { new[] { product[2], product[3], product[5] } };
            return rows.Select(r => new XElement("item", new XAttribute("category", r[0]), new XAttribute("id", r[1]), new XAttribute("count", r[2])));
        }

        /// The rows of a table of the game's data, as the game reads them (CSVFile).
        static List<string[]> Csv(string name)
        {
            return File.ReadAllLines(SourcePath("src", "DevResources", "Excels", name + ".csv"))
                .Select(line => line.Replace("\r", string.Empty).Split(','))
                .Where(r => r.Length > 1 && int.TryParse(r[0], out int key) && key > 0).ToList();
        }

        static string SourcePath(params string[] parts)
        {
            string tree = typeof(GameServer).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>().First(a => a.Key == "SourceTree").Value;
            return Path.Combine(new[] { tree }.Concat(parts).ToArray());
        }

        static XElement Part(string name, params object[] content)
        {
            return new XElement(name, new XElement("response", new XElement("code", 0), new XElement("data", content)));
        }

        static XElement Child(XElement m, string name)
        {
            XElement e = m.Element(name);
            if (e == null) m.Add(e = new XElement(name));
            return e;
        }

        /// The member's element of that name and key, added when missing.
        static XElement Put(XElement m, string name, string key, int value)
        {
            XElement e = m.Elements(name).FirstOrDefault(x => A(x, key) == value);
            if (e == null) m.Add(e = new XElement(name, new XAttribute(key, value)));
            return e;
        }

        /// The rows of a log upload: prefix + field + [i] become the row's attributes.
        static IEnumerable<XElement> Logs(Dictionary<string, string> f, string name, string countKey, string prefix)
        {
            return Rows(f, countKey).Select(i => new XElement(name, f.Where(kv => kv.Key.StartsWith(prefix) && kv.Key.EndsWith(Row(string.Empty, i)))
                .Select(kv => new XAttribute(kv.Key.Substring(prefix.Length, kv.Key.Length - prefix.Length - Row(string.Empty, i).Length), kv.Value)))).ToList();
        }

        static int NewTimestamp(XElement m)
        {
            int ts = Math.Max(A(m, "ts") + 1, (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds());
            m.SetAttributeValue("ts", ts);
            return ts;
        }

        static IEnumerable<int> Rows(Dictionary<string, string> f, string countKey) { return Enumerable.Range(0, I(f, countKey)); }
        static string Row(string name, int i) { return string.Format("{0}[{1}]", name, i); }
        static int I(Dictionary<string, string> f, string key) { return int.Parse(f[key], CultureInfo.InvariantCulture); }
        static int A(XElement e, string name) { return e == null ? 0 : (int?)e.Attribute(name) ?? 0; }

        /// A transparent PNG of size x size.
        static byte[] BlankPng(int size)
        {
            var png = new MemoryStream();
            png.Write(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 0x0D, 0x0A, 0x1A, 0x0A });
            Chunk(png, "IHDR", BigEndian(size).Concat(BigEndian(size)).Concat(new byte[] { 8, 6, 0, 0, 0 }).ToArray());
            var pixels = new MemoryStream();
            using (var z = new ZLibStream(pixels, CompressionLevel.Optimal)) z.Write(new byte[size * (size * 4 + 1)]);
            Chunk(png, "IDAT", pixels.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void Chunk(Stream s, string type, byte[] data)
        {
            byte[] body = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            uint crc = 0xFFFFFFFF;
            foreach (byte b in body)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            s.Write(BigEndian(data.Length));
            s.Write(body);
            s.Write(BigEndian((int)~crc));
        }

        static byte[] BigEndian(int v) { return new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }; }
    }
}
