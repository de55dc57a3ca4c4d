// Stand-in for the PLM server that the model (QuavaNex.VisualStudio.WLMModel) talks to: a small working
// replacement answering the REST endpoints under /enovia/ that the model calls, on 127.0.0.1 at the port
// it is given, with a plain sign-in stand-in (CAS-like form login) on another name of this machine,
// localhost, which accepts the users of its data file and refuses others; like a CAS form, it reads the
// user, password and login ticket from the body of the form's POST only. The server's own form login
// (/enovia/servlet/login) opens a session too. It loads its data file
// (plm-data.xml, beside it) and keeps every change in memory; each reply is computed from that state.
// HTTP is served over a plain socket, one request a connection, since the client sends bodiless POSTs
// without Content-Length, which HttpListener refuses under Mono.
// Start: mono PlmServer.exe [port, 8123] [data file]
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml;

namespace PlmServer
{
    public sealed class PlmServer : IDisposable
    {
        private const string SignInHost = "localhost";
        private const string Rest = "/enovia/rest/";
        private static readonly string[] Internal = { "rel", "action", "change", "content" };

        private readonly TcpListener _listener;
        private readonly XmlDocument _data = new XmlDocument();
        private readonly Dictionary<string, byte[]> _files = new Dictionary<string, byte[]>();
        private readonly Dictionary<string, string> _sessions = new Dictionary<string, string>();
        /// <summary>
        /// Grants, service tickets and login tickets have no time limit here, unlike CAS, which
        /// expires them: tickets end only when used, and grants only through EndSessions(true).
        /// </summary>
        private readonly Dictionary<string, string> _grants = new Dictionary<string, string>();
        private readonly Dictionary<string, string> _tickets = new Dictionary<string, string>();
        private readonly HashSet<string> _loginTickets = new HashSet<string>();
        private int _lastId = 5000;

        /// <summary>
        /// Port 0 takes a free port.
        /// </summary>
        public PlmServer(int port, string dataFile = null)
        {
            _listener = new TcpListener(IPAddress.Loopback, port);
            _data.Load(dataFile ?? Path.Combine(Path.GetDirectoryName(typeof(PlmServer).Assembly.Location), "plm-data.xml"));
            foreach (XmlElement content in _data.GetElementsByTagName("content"))
                _files[((XmlElement)content.ParentNode).GetAttribute("id")] = Encoding.UTF8.GetBytes(content.InnerText);
        }

        public int Port
        {
            get { return ((IPEndPoint)_listener.LocalEndpoint).Port; }
        }

        public string Address
        {
            get { return "http://127.0.0.1:" + Port; }
        }

        public static void Main(string[] args)
        {
            var server = new PlmServer(args.Length > 0 ? int.Parse(args[0]) : 8123, args.Length > 1 ? args[1] : null);
            server.Start();
            Console.WriteLine("PLM server replacement on " + server.Address + ", sign-in on http://" + SignInHost + ":" + server.Port + "/cas/login");
            Thread.Sleep(Timeout.Infinite);
        }

        public void Start()
        {
            _listener.Start();
            new Thread(Listen) { IsBackground = true }.Start();
        }

        /// <summary>
        /// Ends every session, as a server restart does; with signIn, the sign-in grants too.
        /// </summary>
        public void EndSessions(bool signIn)
        {
            lock (_data)
            {
                _sessions.Clear();
                if (signIn) _grants.Clear();
            }
        }

        public void Dispose()
        {
            _listener.Stop();
        }

        private sealed class Request
        {
            public string Method, Host, Path;
            public readonly NameValueCollection Query = new NameValueCollection();
            public readonly NameValueCollection Form = new NameValueCollection();
            public readonly Dictionary<string, string> Headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            public byte[] Body = new byte[0];

            public string Header(string name)
            {
                string value;
                return Headers.TryGetValue(name, out value) ? value : null;
            }

            public string Cookie(string name)
            {
                return (Header("Cookie") ?? "").Split(';').Select(c => c.Trim().Split(new[] { '=' }, 2))
                    .Where(c => c.Length == 2 && c[0] == name).Select(c => c[1]).FirstOrDefault();
            }
        }

        private sealed class Response
        {
            public int Status = 200;
            public string Type = "text/plain";
            public byte[] Body = new byte[0];
            public readonly List<string> Headers = new List<string>();

            public Response With(string header, string value)
            {
                Headers.Add(header + ": " + value);
                return this;
            }
        }

        private void Listen()
        {
            while (true)
            {
                TcpClient client;
                try { client = _listener.AcceptTcpClient(); }
                catch (Exception) { return; }
                using (client)
                using (var stream = client.GetStream())
                {
                    try
                    {
                        var request = Read(stream);
                        Response response;
                        lock (_data)
                        {
                            try { response = Serve(request); }
                            catch (Exception e) { response = Text(500, e.Message); }
                        }
                        // The reason phrase is the HttpStatusCode member name, e.g. NotFound for
                        // 404, not the standard text Not Found.
                        var head = "HTTP/1.1 " + response.Status + " " + (HttpStatusCode)response.Status + "\r\nContent-Type: " + response.Type
                            + "\r\nContent-Length: " + response.Body.Length + "\r\nConnection: close\r\n" + string.Concat(response.Headers.Select(h => h + "\r\n")) + "\r\n";
                        var bytes = Encoding.UTF8.GetBytes(head).Concat(response.Body).ToArray();
                        stream.Write(bytes, 0, bytes.Length);
                    }
                    catch (Exception) { }
                }
            }
        }

        private static Request Read(Stream stream)
        {
            var head = new List<byte>();
            while (head.Count < 4 || head[head.Count - 1] != '\n' || head[head.Count - 3] != '\n')
            {
                var b = stream.ReadByte();
                if (b < 0) throw new IOException("Connection closed");
                head.Add((byte)b);
            }
            var lines = Encoding.UTF8.GetString(head.ToArray()).Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
            var start = lines[0].Split(' ');
            var target = start[1].Split(new[] { '?' }, 2);
            var request = new Request { Method = start[0], Path = target[0] };
            foreach (var header in lines.Skip(1).Select(l => l.Split(new[] { ':' }, 2)))
                request.Headers[header[0].Trim()] = header[1].Trim();
            request.Host = (request.Header("Host") ?? "").Split(':')[0];
            if (target.Length > 1)
                Parse(target[1], request.Query);
            if ("100-continue".Equals(request.Header("Expect"), StringComparison.OrdinalIgnoreCase))
                stream.Write(Encoding.ASCII.GetBytes("HTTP/1.1 100 Continue\r\n\r\n"), 0, 25);
            // Only bodies sized by Content-Length are read; unlike a standard HTTP server, a
            // chunked request body is not decoded and is taken as empty.
            request.Body = new byte[int.Parse(request.Header("Content-Length") ?? "0")];
            for (var read = 0; read < request.Body.Length;)
            {
                var n = stream.Read(request.Body, read, request.Body.Length - read);
                if (n <= 0) throw new IOException("Connection closed");
                read += n;
            }
            if ((request.Header("Content-Type") ?? "").StartsWith("application/x-www-form-urlencoded"))
                Parse(Encoding.UTF8.GetString(request.Body), request.Form);
            return request;
        }

        private static void Parse(string text, NameValueCollection values)
        {
            foreach (var pair in text.Split('&').Select(p => p.Split(new[] { '=' }, 2)))
                values.Add(Decode(pair[0]), pair.Length > 1 ? Decode(pair[1]) : "");
        }

        private static string Decode(string text)
        {
            return Uri.UnescapeDataString(text.Replace('+', ' '));
        }

        private IEnumerable<XmlElement> Elements(XmlNode node, string name = null)
        {
            return node.ChildNodes.OfType<XmlElement>().Where(e => name == null || e.Name == name);
        }

        private IEnumerable<XmlElement> Objects
        {
            get { return Elements(_data.DocumentElement).Where(c => c.Name != "user").SelectMany(c => Elements(c)); }
        }

        private XmlElement Find(string id)
        {
            return Objects.FirstOrDefault(o => o.GetAttribute("id") == id);
        }

        private XmlElement User(string name, string password = null)
        {
            return Elements(_data.DocumentElement, "user").FirstOrDefault(u => u.GetAttribute("name") == name
                && (password == null || u.GetAttribute("password") == password));
        }

        private static string NewKey(string prefix)
        {
            return prefix + Guid.NewGuid().ToString("N");
        }

        private static string UriOf(XmlElement o)
        {
            return Rest + o.ParentNode.Name + "/" + o.GetAttribute("id");
        }

        private Response Serve(Request request)
        {
            if (request.Host == SignInHost)
                return SignIn(request);
            string user = null;
            var ticket = request.Query["ticket"];
            // The ticket is checked against this process's own table, unlike CAS, where the
            // service validates it by a back-channel request to the CAS server.
            if (ticket != null && _tickets.TryGetValue(ticket, out user))
            {
                // A service ticket of the sign-in host opens a session.
                _tickets.Remove(ticket);
                var session = NewKey("S");
                _sessions[session] = user;
                return Text(200, "Signed in as " + user).With("Set-Cookie", "JSESSIONID=" + session + "; Path=/");
            }
            if (request.Path == "/enovia/servlet/login" && request.Method == "POST")
            {
                // The server's own form login (login_name, login_password), without the sign-in host.
                if (User(request.Form["login_name"], request.Form["login_password"]) == null)
                    return Text(401, "Wrong identifiers");
                var session = NewKey("S");
                _sessions[session] = request.Form["login_name"];
                return Text(200, "Signed in as " + request.Form["login_name"]).With("Set-Cookie", "JSESSIONID=" + session + "; Path=/");
            }
            if (request.Cookie("JSESSIONID") != null)
                _sessions.TryGetValue(request.Cookie("JSESSIONID"), out user);
            var auth = request.Header("Authorization");
            if (user == null && auth != null && auth.StartsWith("Basic "))
            {
                var pair = Encoding.UTF8.GetString(Convert.FromBase64String(auth.Substring(6))).Split(new[] { ':' }, 2);
                if (pair.Length == 2 && User(pair[0], pair[1]) != null) user = pair[0];
            }
            if (user == null && request.Path.StartsWith(Rest))
                return Text(401, "No session").With("WWW-Authenticate", "Basic realm=\"enovia\"");
            if (user == null)
                return Redirect("http://" + SignInHost + ":" + Port + "/cas/login?service=" + Uri.EscapeDataString(Address + request.Path));
            if (!request.Path.StartsWith(Rest))
                return Text(200, "Navigator of " + user);
            return ServeRest(request, user, request.Path.Substring(Rest.Length).Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries).Select(Uri.UnescapeDataString).ToArray());
        }

        /// <summary>
        /// The sign-in host: a login ticket for the form, the form's check of user and password, which
        /// grants a CASTGC cookie, and service tickets for the holders of a grant.
        /// </summary>
        private Response SignIn(Request request)
        {
            var service = request.Query["service"];
            if (request.Path != "/cas/login" || service == null)
                return Text(404, "Unknown page");
            string user = null;
            string grant = null;
            if (request.Method == "POST")
            {
                if (_loginTickets.Remove(request.Form["lt"] ?? "") && User(request.Form["username"], request.Form["password"]) != null)
                {
                    user = request.Form["username"];
                    grant = NewKey("TGT-");
                    _grants[grant] = user;
                }
            }
            else if (request.Query["type"] != "1" && request.Cookie("CASTGC") != null)
                _grants.TryGetValue(request.Cookie("CASTGC"), out user);
            if (user == null)
            {
                // The login form, here reduced to its login ticket.
                var lt = NewKey("LT-");
                _loginTickets.Add(lt);
                return Text(200, lt).With("Set-Cookie", "JSESSIONID=" + NewKey("C") + "; Path=/cas");
            }
            var ticket = NewKey("ST-");
            _tickets[ticket] = user;
            var response = Redirect(service + (service.Contains("?") ? "&" : "?") + "ticket=" + ticket);
            return grant == null ? response : response.With("Set-Cookie", "CASTGC=" + grant + "; Path=/cas");
        }

        private Response ServeRest(Request request, string user, string[] seg)
        {
            if (seg.Length == 1 && seg[0] == "dsxabout")
            {
                var about = new XmlDocument().CreateElement("about");
                about.SetAttribute("server", "PLM server replacement");
                about.SetAttribute("version", _data.DocumentElement.GetAttribute("version"));
                about.SetAttribute("user", user);
                return Xml(about);
            }
            if (seg.Length == 1 && request.Method == "GET")
                return TaskList(request, seg[0]);
            if (seg.Length > 0 && seg.Length <= 2 && request.Method == "POST")
                return Post(request, seg[0], user);
            var obj = seg.Length >= 2 ? Find(seg[1]) : null;
            if (obj == null)
                return Text(404, "No such object");
            if (seg.Length == 2)
            {
                // The object, with its relations as child elements and its actions in the Link header.
                var links = Elements(obj, "action").Select(a => "<" + Address + UriOf(obj) + "/" + a.GetAttribute("name") + ">;rel=" + a.GetAttribute("name")).ToList();
                var response = Xml(Render(new XmlDocument(), obj));
                return links.Count == 0 ? response : response.With("Link", string.Join(",", links));
            }
            if (seg[0] == "adeleinfo" && seg[2] == "minusprogram")
                return Text(200, MinusProgram(obj));
            if (seg[0] == "documents")
                return Document(request, obj, seg, user);
            return Action(request, obj, seg[2]);
        }

        /// <summary>
        /// Copy of an object for a reply: its attributes, uri and attribute elements, and its related
        /// objects to the third level (attributes and uri only).
        /// </summary>
        private XmlElement Render(XmlDocument doc, XmlElement o, int depth = 3)
        {
            var e = (XmlElement)doc.ImportNode(o, false);
            e.SetAttribute("uri", UriOf(o));
            foreach (var child in depth == 0 ? Enumerable.Empty<XmlElement>() : Elements(o))
            {
                var related = child.Name == "rel" ? Find(child.GetAttribute("id")) : null;
                if (related != null)
                    e.AppendChild(Render(doc, related, depth - 1));
                else if (depth == 3 && !Internal.Contains(child.Name))
                    e.AppendChild(doc.ImportNode(child, true));
            }
            return e;
        }

        /// <summary>
        /// Tasks of the owner, or of every user sharing the owner's PnO level, in the given states.
        /// </summary>
        private Response TaskList(Request request, string collection)
        {
            var owner = User(request.Query["owner"]);
            var level = (request.Query["ownerpno"] ?? "User").Split('.').Last();
            var owners = Elements(_data.DocumentElement, "user").Where(u => u == owner ||
                level != "User" && owner != null && owner.GetAttribute(level) != "" && u.GetAttribute(level) == owner.GetAttribute(level))
                .Select(u => u.GetAttribute("name")).ToList();
            var states = Regex.Matches(request.Query["states"] ?? "", "\"([^\"]*)\"").Cast<Match>().Select(m => m.Groups[1].Value).ToList();
            var doc = new XmlDocument();
            var list = doc.CreateElement(collection);
            var items = _data.DocumentElement[collection];
            if (items != null)
                foreach (var task in Elements(items).Where(t => owners.Contains(t.GetAttribute("owner")) && states.Contains(t.GetAttribute("state"))))
                    list.AppendChild(Render(doc, task));
            return Xml(list);
        }

        /// <summary>
        /// Attribute updates of the posted objects that have an id, and creation of those without.
        /// </summary>
        private Response Post(Request request, string collection, string user)
        {
            var posted = new XmlDocument();
            posted.LoadXml(Encoding.UTF8.GetString(request.Body));
            var root = posted.DocumentElement;
            var doc = new XmlDocument();
            var reply = doc.CreateElement(root.Name);
            foreach (var item in root.HasAttribute("id") ? new List<XmlElement> { root } : Elements(root).ToList())
            {
                var obj = item.HasAttribute("id") ? Find(item.GetAttribute("id")) : Create(collection, item.Name, user);
                if (obj == null)
                    return Text(404, "No such object");
                foreach (XmlAttribute attr in item.Attributes)
                    if (attr.Name != "id") Set(obj, attr.Name, attr.Value);
                foreach (var e in Elements(item))
                {
                    if (e.Name != "referenced")
                        Set(obj, e.Name, e.HasAttribute("value") ? e.GetAttribute("value") : e.InnerText);
                    else if (Find(e.GetAttribute("id")) != null)
                        Relate(Find(e.GetAttribute("id")), obj);
                }
                reply.AppendChild(Render(doc, obj));
            }
            return Xml(reply);
        }

        private XmlElement Create(string collection, string name, string user)
        {
            var items = _data.DocumentElement[collection] ?? (XmlElement)_data.DocumentElement.AppendChild(_data.CreateElement(collection));
            var obj = (XmlElement)items.AppendChild(_data.CreateElement(name));
            obj.SetAttribute("id", "21504.40330.10." + ++_lastId);
            obj.SetAttribute("owner", user);
            obj.SetAttribute("originated", DateTime.Now.ToString("s"));
            return obj;
        }

        private void Relate(XmlElement from, XmlElement to)
        {
            ((XmlElement)from.AppendChild(_data.CreateElement("rel"))).SetAttribute("id", to.GetAttribute("id"));
        }

        /// <summary>
        /// Sets an attribute where the object keeps it: an attribute element or an XML attribute.
        /// The lifecycle state is posted as "current".
        /// </summary>
        private static void Set(XmlElement obj, string name, string value)
        {
            if (name == "current") name = "state";
            var e = Internal.Contains(name) ? null : obj[name];
            if (e == null)
                obj.SetAttribute(name, value);
            else if (!e.HasAttribute("value"))
                e.InnerText = value;
            else
            {
                e.SetAttribute("value", value);
                if (e.HasAttribute("intlValue")) e.SetAttribute("intlValue", value);
            }
        }

        /// <summary>
        /// A delivery's file changes in the text format of the SCM: one line a record, '|' after each
        /// column.
        /// </summary>
        private string MinusProgram(XmlElement delivery)
        {
            var title = delivery.GetAttribute("title").Split('.');
            var text = new StringBuilder("WS_CONTEXT|" + title[2] + "|" + delivery.GetAttribute("treeId") + "|" + delivery.GetAttribute("siteId") + "|" + title[1] + "|" + delivery.GetAttribute("revision") + "|\n");
            var group = 0;
            foreach (var change in Elements(delivery, "change"))
            {
                text.Append("_SOFT_OBJ|" + change.GetAttribute("path") + "|" + change.GetAttribute("state") + "|" + change.GetAttribute("soft") + "|" + change.GetAttribute("elem") + "|\n");
                foreach (var op in change.GetAttribute("groups").Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(g => g.Split('=')))
                    text.Append("__SO_CHG_GRP_CR|" + ++group + "|" + op[0] + "|\n___SO_CHG|" + op[1] + "|\n");
            }
            return text.ToString();
        }

        /// <summary>
        /// A document's files, one version object each: download, upload (a new version replacing the
        /// one of that name), lock and unlock.
        /// </summary>
        private Response Document(Request request, XmlElement doc, string[] seg, string user)
        {
            var version = Elements(doc, "rel").Select(r => Find(r.GetAttribute("id")))
                .FirstOrDefault(v => v != null && v.GetAttribute("title") == seg[2]);
            if (seg.Length == 4 && seg[3] == "lock" && version != null)
            {
                version.SetAttribute("locked", request.Query["unlock"] == "true" ? "FALSE" : "TRUE");
                return Xml(Render(new XmlDocument(), version));
            }
            if (seg.Length == 3 && request.Method == "GET" && version != null)
                return new Response { Type = "application/octet-stream", Body = _files[version.GetAttribute("id")] };
            if (seg.Length != 3 || request.Method != "POST")
                return Text(404, "No such file");
            // Multipart form: the part's headers end at the first blank line, its content at the next
            // boundary.
            var body = request.Body;
            var boundary = Encoding.ASCII.GetBytes("\r\n--" + request.Header("Content-Type").Split(new[] { "boundary=" }, StringSplitOptions.None)[1]);
            var start = IndexOf(body, Encoding.ASCII.GetBytes("\r\n\r\n"), 0) + 4;
            var file = Regex.Match(Encoding.UTF8.GetString(body, 0, start), "filename=\"([^\"]*)\"").Groups[1].Value;
            var created = Create("documents", "document", user);
            created.SetAttribute("type", doc.GetAttribute("type"));
            created.SetAttribute("policy", "Version");
            created.SetAttribute("isVersionObject", "True");
            created.SetAttribute("title", file != "" ? file : seg[2]);
            created.SetAttribute("locked", version != null ? version.GetAttribute("locked") : "FALSE");
            _files[created.GetAttribute("id")] = body.Skip(start).Take(IndexOf(body, boundary, start) - start).ToArray();
            if (version != null) doc.RemoveChild(Elements(doc, "rel").First(r => r.GetAttribute("id") == version.GetAttribute("id")));
            Relate(doc, created);
            return Xml(Render(new XmlDocument(), doc));
        }

        private static int IndexOf(byte[] data, byte[] part, int from)
        {
            for (var i = from; i <= data.Length - part.Length; i++)
            {
                var k = 0;
                while (k < part.Length && data[i + k] == part[k]) k++;
                if (k == part.Length) return i;
            }
            return data.Length;
        }

        /// <summary>
        /// A native action of an object: OPTIONS describes it, POST runs it, setting the attributes
        /// it names and those of its parameters given in the query.
        /// </summary>
        private Response Action(Request request, XmlElement obj, string name)
        {
            var action = Elements(obj, "action").FirstOrDefault(a => a.GetAttribute("name") == name);
            if (action == null)
                return Text(404, "No such action");
            if (request.Method == "OPTIONS")
            {
                var doc = new XmlDocument();
                var description = doc.CreateElement("method");
                description.SetAttribute("name", "POST");
                description.AppendChild(doc.CreateElement("doc")).InnerText = action.GetAttribute("doc");
                var parameters = description.AppendChild(doc.CreateElement("request"));
                foreach (var param in Elements(action, "param"))
                    parameters.AppendChild(doc.ImportNode(param, true));
                return Xml(description);
            }
            foreach (var set in action.GetAttribute("set").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select(s => s.Split('=')))
                Set(obj, set[0], set[1]);
            foreach (var param in Elements(action, "param").Select(p => p.GetAttribute("name")).Where(p => request.Query[p] != null))
                Set(obj, param, request.Query[param]);
            return Xml(Render(new XmlDocument(), obj));
        }

        private static Response Redirect(string location)
        {
            return Text(302, "").With("Location", location);
        }

        private static Response Xml(XmlElement reply)
        {
            return new Response { Type = "application/xml", Body = Encoding.UTF8.GetBytes(reply.OuterXml) };
        }

        private static Response Text(int status, string text)
        {
            return new Response { Status = status, Body = Encoding.UTF8.GetBytes(text) };
        }
    }
}
