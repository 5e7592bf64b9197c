// Stand-in for the property-management company's server that
// ObteLix.O2O.Common.ServerPost talks to. The real server is another company's system and is not
// rebuilt here. This is a small HttpListener server on 127.0.0.1 that accepts what ServerPost
// sends (POST {base}newseeserver.aspx, a Base64 body of AES-256 ECB / PKCS7 encrypted JSON
// {"Request":{"Head":{...,"NWCode":..},"Data":{..}}}) and answers the three codes the library
// uses, computed from the request and from its own data file houses.json:
//   "54" {precinctName}        -> the projects whose name equals or contains it
//   "18" {houseid}             -> the house tree under that HouseID (a project's root node first)
//   "47" {MobilePhone,HouseID} -> [1] when the phone is an owner phone of that house, else [2];
//                                 [] for an unknown house
// Replies are {"Response":{"Data":{"NWRespCode":"0000","Record":..}}}, or NWRespCode "9999" with
// NWErrMsg for a code it does not serve or a bad request, encrypted the same way.

using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace PropertyServer
{
    /// <summary>
    /// Hosts the stand-in server. Start() binds a free port on 127.0.0.1 and returns the base
    /// address (ending with "/") to store as the company's ServerAddress; Dispose() stops it.
    /// </summary>
    public sealed class PropertyServerHost : IDisposable
    {
        // The same 32-character key as ServerPost.Key: the host's app setting ServerPostKey.
        private static readonly string Key = ConfigurationManager.AppSettings["ServerPostKey"];
        private const string DataFileName = "houses.json";
        private const string PagePath = "/newseeserver.aspx";

        private readonly object sync = new object();
        private HttpListener listener;
        private Thread loop;
        private HouseData data;
        private bool disposed;

        public PropertyServerHost()
        {
        }

        /// <summary>
        /// Loads the data file, starts serving in the background and returns the base address,
        /// e.g. "http://127.0.0.1:12345/".
        /// </summary>
        public string Start()
        {
            lock (sync)
            {
                if (disposed)
                    throw new ObjectDisposedException(nameof(PropertyServerHost));
                if (listener != null)
                    throw new InvalidOperationException("The property server is already started.");

                data = HouseData.Load(DataFilePath());

                // Another process may take the port between probing and binding: try again then.
                for (int attempt = 1; ; attempt++)
                {
                    string address = "http://127.0.0.1:" + FreePort() + "/";
                    HttpListener candidate = new HttpListener();
                    candidate.Prefixes.Add(address);
                    try
                    {
                        candidate.Start();
                    }
                    catch (HttpListenerException) when (attempt < 10)
                    {
                        candidate.Close();
                        continue;
                    }
                    listener = candidate;
                    loop = new Thread(() => Serve(candidate)) { IsBackground = true, Name = "PropertyServer " + address };
                    loop.Start();
                    return address;
                }
            }
        }

        /// <summary>Stops the server. Safe to call more than once, or without Start.</summary>
        public void Dispose()
        {
            HttpListener l;
            Thread t;
            lock (sync)
            {
                if (disposed)
                    return;
                disposed = true;
                l = listener;
                t = loop;
                listener = null;
                loop = null;
            }
            if (l != null)
            {
                try
                {
                    l.Stop();
                    l.Close();
                }
                catch (ObjectDisposedException)
                {
                }
            }
            if (t != null)
                t.Join(TimeSpan.FromSeconds(5));
        }

        private static int FreePort()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            try
            {
                return ((IPEndPoint)probe.LocalEndpoint).Port;
            }
            finally
            {
                probe.Stop();
            }
        }

        private static string DataFilePath()
        {
            string dir = Path.GetDirectoryName(typeof(PropertyServerHost).Assembly.Location);
            if (string.IsNullOrEmpty(dir) || !File.Exists(Path.Combine(dir, DataFileName)))
                dir = AppContext.BaseDirectory;
            return Path.Combine(dir, DataFileName);
        }

        private void Serve(HttpListener l)
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = l.GetContext();
                }
                catch (HttpListenerException)
                {
                    return;
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                catch (InvalidOperationException)
                {
                    return;
                }
                // A thread of its own per request rather than the thread pool, so that callers
                // blocking many pool threads on their requests do not hold the answers back.
                new Thread(() => Handle(context)) { IsBackground = true }.Start();
            }
        }

        private void Handle(HttpListenerContext context)
        {
            HttpListenerResponse response = context.Response;
            try
            {
                // One request per connection: an idle kept-alive connection of HttpListener can be
                // reset when the client reuses it under load, so every reply closes its connection.
                response.KeepAlive = false;
                HttpListenerRequest request = context.Request;
                if (!string.Equals(request.Url.AbsolutePath, PagePath, StringComparison.OrdinalIgnoreCase))
                {
                    response.StatusCode = 404;
                    return;
                }
                if (request.HttpMethod != "POST")
                {
                    response.StatusCode = 405;
                    return;
                }
                string body;
                using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
                {
                    body = reader.ReadToEnd();
                }
                string reply = AesEcb.Encrypt(Answer(body), Key);
                byte[] bytes = Encoding.UTF8.GetBytes(reply);
                response.StatusCode = 200;
                response.ContentType = "text/plain; charset=utf-8";
                response.ContentLength64 = bytes.Length;
                response.OutputStream.Write(bytes, 0, bytes.Length);
            }
            catch (Exception)
            {
                try
                {
                    response.StatusCode = 500;
                }
                catch (Exception)
                {
                    // Headers already sent or the connection is gone.
                }
            }
            finally
            {
                try
                {
                    response.Close();
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>Decrypts the request and returns the reply JSON (not yet encrypted).</summary>
        private string Answer(string body)
        {
            JToken record;
            try
            {
                string json = AesEcb.Decrypt(body.Trim(), Key);
                JObject root = JObject.Parse(json);
                JObject req = root["Request"] as JObject;
                JObject head = req == null ? null : req["Head"] as JObject;
                if (head == null)
                    throw new BadRequestException("请求缺少 Request.Head！");
                string code = (string)head["NWCode"];
                JObject reqData = req["Data"] as JObject;
                switch (code)
                {
                    case "54":
                        record = data.FindProjects(RequiredString(reqData, "precinctName"));
                        break;
                    case "18":
                        record = data.HouseTree(RequiredLong(reqData, "houseid"));
                        break;
                    case "47":
                        record = data.CheckOwner(OptionalString(reqData, "MobilePhone"), RequiredLong(reqData, "HouseID"));
                        break;
                    default:
                        throw new BadRequestException("不支持的请求代码：" + (code ?? "(无)"));
                }
            }
            catch (BadRequestException e)
            {
                return Error(e.Message);
            }
            catch (FormatException)
            {
                return Error("请求不是有效的Base64数据！");
            }
            catch (CryptographicException)
            {
                return Error("请求无法解密！");
            }
            catch (JsonException)
            {
                return Error("请求不是有效的JSON！");
            }
            catch (Exception e) when (e is ArgumentException || e is InvalidCastException || e is OverflowException)
            {
                // A field of the wrong JSON type, e.g. an object where NWCode should be.
                return Error("请求格式无效！");
            }
            JObject reply = new JObject(
                new JProperty("Response", new JObject(
                    new JProperty("Data", new JObject(
                        new JProperty("NWRespCode", "0000"),
                        new JProperty("Record", record))))));
            return reply.ToString(Formatting.None);
        }

        private static string Error(string message)
        {
            JObject reply = new JObject(
                new JProperty("Response", new JObject(
                    new JProperty("Data", new JObject(
                        new JProperty("NWRespCode", "9999"),
                        new JProperty("NWErrMsg", message))))));
            return reply.ToString(Formatting.None);
        }

        private static JToken Field(JObject reqData, string name)
        {
            if (reqData == null)
                throw new BadRequestException("请求缺少 Request.Data！");
            JToken value = reqData.GetValue(name, StringComparison.OrdinalIgnoreCase);
            return value == null || value.Type == JTokenType.Null ? null : value;
        }

        private static string OptionalString(JObject reqData, string name)
        {
            JToken value = Field(reqData, name);
            return value == null ? null : value.ToString();
        }

        private static string RequiredString(JObject reqData, string name)
        {
            string value = OptionalString(reqData, name);
            if (string.IsNullOrWhiteSpace(value))
                throw new BadRequestException("请求缺少 " + name + "！");
            return value.Trim();
        }

        private static long RequiredLong(JObject reqData, string name)
        {
            JToken value = Field(reqData, name);
            long result;
            if (value != null && value.Type == JTokenType.Integer)
                return (long)value;
            if (value != null && value.Type == JTokenType.String && long.TryParse((string)value, out result))
                return result;
            throw new BadRequestException("请求缺少有效的 " + name + "！");
        }

        private sealed class BadRequestException : Exception
        {
            public BadRequestException(string message) : base(message)
            {
            }
        }
    }

    /// <summary>AES (Rijndael, 128-bit block) in ECB mode with PKCS7 padding, Base64 text.</summary>
    internal static class AesEcb
    {
        public static string Encrypt(string plain, string key)
        {
            using (Aes aes = Create(key))
            {
                byte[] cipher = aes.EncryptEcb(Encoding.UTF8.GetBytes(plain), PaddingMode.PKCS7);
                return Convert.ToBase64String(cipher);
            }
        }

        public static string Decrypt(string base64, string key)
        {
            using (Aes aes = Create(key))
            {
                byte[] plain = aes.DecryptEcb(Convert.FromBase64String(base64), PaddingMode.PKCS7);
                return Encoding.UTF8.GetString(plain);
            }
        }

        private static Aes Create(string key)
        {
            Aes aes = Aes.Create();
            aes.Key = Encoding.UTF8.GetBytes(key);
            return aes;
        }
    }

    /// <summary>
    /// The data file, read once at Start. Each node of a project's tree has HouseID, Reskind,
    /// ResName, optional RoomStatus/RoomStatusName, optional Owners (mobile phones) and optional
    /// Children. Read-only after loading, so requests can share it.
    /// </summary>
    internal sealed class HouseData
    {
        private sealed class Node
        {
            public long HouseID;
            public int Reskind;
            public string ResName;
            public string RoomStatus;
            public string RoomStatusName;
            public HashSet<string> Owners;
            public List<Node> Children = new List<Node>();
            // Path from the project root down to this node (this node included).
            public List<Node> Path;
            // One 3-digit position per level, e.g. "001002001".
            public string OrderStr;
        }

        private readonly List<Node> projects = new List<Node>();
        private readonly Dictionary<long, Node> byId = new Dictionary<long, Node>();

        public static HouseData Load(string path)
        {
            JObject root = JObject.Parse(File.ReadAllText(path, Encoding.UTF8));
            JArray list = root["Projects"] as JArray;
            if (list == null)
                throw new InvalidDataException(path + ": no Projects list.");
            HouseData result = new HouseData();
            int position = 0;
            foreach (JToken item in list)
            {
                position++;
                result.projects.Add(result.Read((JObject)item, new List<Node>(), "", position));
            }
            return result;
        }

        private Node Read(JObject src, List<Node> parentPath, string parentOrder, int position)
        {
            Node node = new Node
            {
                HouseID = (long)src["HouseID"],
                Reskind = (int)src["Reskind"],
                ResName = (string)src["ResName"] ?? "",
                RoomStatus = (string)src["RoomStatus"] ?? "",
                RoomStatusName = (string)src["RoomStatusName"] ?? "",
                Owners = new HashSet<string>(),
                OrderStr = parentOrder + position.ToString("000"),
            };
            if (src["Owners"] is JArray owners)
            {
                foreach (JToken phone in owners)
                    node.Owners.Add(((string)phone).Trim());
            }
            node.Path = new List<Node>(parentPath) { node };
            if (byId.ContainsKey(node.HouseID))
                throw new InvalidDataException("Duplicate HouseID " + node.HouseID + " in the data file.");
            byId.Add(node.HouseID, node);
            if (src["Children"] is JArray children)
            {
                int childPosition = 0;
                foreach (JToken child in children)
                {
                    childPosition++;
                    node.Children.Add(Read((JObject)child, node.Path, node.OrderStr, childPosition));
                }
            }
            return node;
        }

        /// <summary>Code 54: projects whose name equals the given name first, then those containing it.</summary>
        public JArray FindProjects(string precinctName)
        {
            JArray result = new JArray();
            foreach (bool exact in new[] { true, false })
            {
                foreach (Node p in projects)
                {
                    bool equal = p.ResName == precinctName;
                    if (exact ? equal : (!equal && p.ResName.Contains(precinctName)))
                        result.Add(new JObject(new JProperty("PrecinctID", p.HouseID), new JProperty("PrecinctName", p.ResName)));
                }
            }
            return result;
        }

        /// <summary>Code 18: a one-element list holding the tree under that HouseID, or an empty list.</summary>
        public JArray HouseTree(long houseId)
        {
            JArray result = new JArray();
            Node node;
            if (byId.TryGetValue(houseId, out node))
                result.Add(Render(node));
            return result;
        }

        /// <summary>Code 47: [1] verified, [2] not verified, [] unknown house.</summary>
        public JArray CheckOwner(string mobilePhone, long houseId)
        {
            JArray result = new JArray();
            Node node;
            if (byId.TryGetValue(houseId, out node))
            {
                bool verified = !string.IsNullOrWhiteSpace(mobilePhone) && node.Owners.Contains(mobilePhone.Trim());
                result.Add(verified ? 1 : 2);
            }
            return result;
        }

        private static JObject Render(Node node)
        {
            StringBuilder ancestorId = new StringBuilder();
            StringBuilder ancestorName = new StringBuilder();
            StringBuilder shortName = new StringBuilder();
            for (int i = 0; i < node.Path.Count; i++)
            {
                Node n = node.Path[i];
                if (i > 0)
                    ancestorId.Append(',');
                ancestorId.Append(n.HouseID);
                ancestorName.Append(n.ResName);
                // The short name leaves out the project: "1号楼-1单元-101".
                if (i > 0)
                {
                    if (shortName.Length > 0)
                        shortName.Append('-');
                    shortName.Append(n.ResName);
                }
            }
            JArray children = new JArray();
            foreach (Node child in node.Children)
                children.Add(Render(child));
            return new JObject(
                new JProperty("HouseID", node.HouseID),
                new JProperty("Reskind", node.Reskind),
                new JProperty("AncestorID", ancestorId.ToString()),
                new JProperty("ResName", node.ResName),
                new JProperty("AncestorName", ancestorName.ToString()),
                new JProperty("RoomStatus", node.RoomStatus),
                new JProperty("RoomStatusName", node.RoomStatusName),
                new JProperty("Level", node.Path.Count),
                new JProperty("OrderStr", node.OrderStr),
                new JProperty("HouseShortName", shortName.Length > 0 ? shortName.ToString() : node.ResName),
                new JProperty("lsChild", children));
        }
    }
}
