// Stand-in for the mailing-list service: the HTTP server. POST /1.3/ answers the XML-RPC methods
// of API 1.3 the add-on calls; /3.0/ answers the REST calls (GET lists, GET a list's members,
// PATCH a member's merge fields). Every answer is computed from the state in memory. Calls must
// carry an API key; a key the service was not given is refused.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace MailChimpService
{
    /// <summary>
    /// Answers the add-on's mailing-list calls from the in-memory ServiceState. A background thread
    /// takes requests one at a time, and Answer checks the API key. It routes POST /1.3 XML-RPC
    /// calls to Call and /3.0 paths to Rest, and both read and change State under its lock. XML-RPC
    /// errors are thrown as Fault and come back as fault responses with status 200, while REST
    /// errors are written straight out as JSON with 400, 401 or 404. Any other exception becomes a
    /// 500 reply holding its text.
    /// </summary>
    public class Server : IDisposable
    {
        private const string TimeFormat = "yyyy-MM-dd HH:mm:ss";
        private readonly HttpListener _listener = new HttpListener();

        public ServiceState State { get; } = new ServiceState();

        /// <summary>The API key accepted (its data centre suffix included), e.g. "abc123-us5".</summary>
        public string ApiKey { get; set; }

        public string Url { get; }

        public Server(int port, string apiKey)
        {
            ApiKey = apiKey;
            Url = "http://127.0.0.1:" + port;
            _listener.Prefixes.Add(Url + "/");
            _listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            _listener.Close();
        }

        private void Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try { context = _listener.GetContext(); }
                catch (Exception) { return; }
                try { Answer(context); }
                catch (Exception ex) { Reply(context, 500, "text/plain", ex.ToString()); }
            }
        }

        private void Answer(HttpListenerContext context)
        {
            string body;
            using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                body = reader.ReadToEnd();
            string path = context.Request.Url.AbsolutePath.Trim('/');
            if (path == "1.3")
            {
                var call = XDocument.Parse(body).Root;
                var args = call.Element("params").Elements("param").Select(p => XmlRpc.Read(p.Element("value"))).ToArray();
                string answer;
                lock (State)
                {
                    try
                    {
                        if (args.Length == 0 || (string)args[0] != ApiKey)
                            throw new Fault(104, "Invalid MailChimp API Key: " + (args.Length > 0 ? args[0] : ""));
                        answer = XmlRpc.Response(Call(call.Element("methodName").Value, args));
                    }
                    catch (Fault fault)
                    {
                        answer = XmlRpc.FaultResponse(fault);
                    }
                }
                Reply(context, 200, "text/xml", answer);
                return;
            }
            if (path.StartsWith("3.0"))
            {
                // The header must be "Basic " followed by the bare key, so the base64 "user:key"
                // pair of standard HTTP Basic authentication is refused here.
                if (context.Request.Headers["Authorization"] != "Basic " + ApiKey)
                {
                    Reply(context, 401, "application/json", "{\"status\":401,\"title\":\"API Key Invalid\"}");
                    return;
                }
                lock (State)
                {
                    var parts = path.Split('/').Skip(1).ToArray();
                    Rest(context, context.Request.HttpMethod, parts, body);
                }
                return;
            }
            Reply(context, 404, "text/plain", "not found");
        }

        private static void Reply(HttpListenerContext context, int status, string type, string text)
        {
            var bytes = Encoding.UTF8.GetBytes(text);
            context.Response.StatusCode = status;
            context.Response.ContentType = type;
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        // ---- REST 3.0 ----

        private void Rest(HttpListenerContext context, string method, string[] parts, string body)
        {
            // Query parameters such as count and offset are ignored, so every list is returned in
            // one answer, where the real service pages its results.
            if (method == "GET" && parts.Length == 1 && parts[0] == "lists")
            {
                var lists = State.Lists.Select(l => new JObject
                {
                    ["id"] = l.Id, ["name"] = l.Name,
                    ["stats"] = new JObject { ["member_count"] = l.Members.Count(m => m.Status == "subscribed"), ["unsubscribe_count"] = l.Members.Count(m => m.Status == "unsubscribed") }
                });
                Reply(context, 200, "application/json", new JObject { ["total_items"] = State.Lists.Count, ["lists"] = new JArray(lists) }.ToString());
                return;
            }
            var list = parts.Length > 1 && parts[0] == "lists" ? State.Lists.FirstOrDefault(l => l.Id == parts[1]) : null;
            if (list == null)
            {
                Reply(context, 404, "application/json", "{\"status\":404,\"title\":\"Resource Not Found\"}");
                return;
            }
            // As with lists, every member is returned at once, with no paging and no status
            // filter.
            if (method == "GET" && parts.Length == 3 && parts[2] == "members")
            {
                var members = list.Members.Select(m => new JObject
                {
                    ["id"] = m.Id, ["email_address"] = m.Email, ["status"] = m.Status,
                    ["merge_fields"] = JObject.FromObject(list.MergeVars.Keys.Where(t => t != "EMAIL").ToDictionary(t => t, t => m.Merges.TryGetValue(t, out var v) ? v : string.Empty))
                });
                Reply(context, 200, "application/json", new JObject { ["total_items"] = list.Members.Count, ["members"] = new JArray(members) }.ToString());
                return;
            }
            var member = parts.Length == 4 && parts[2] == "members" ? list.Members.FirstOrDefault(m => m.Id == parts[3]) : null;
            if (method == "PATCH" && member != null)
            {
                var fields = (JObject)JObject.Parse(body)["merge_fields"];
                foreach (var field in fields?.Properties() ?? Enumerable.Empty<JProperty>())
                {
                    if (!list.MergeVars.ContainsKey(field.Name))
                    {
                        Reply(context, 400, "application/json", "{\"status\":400,\"title\":\"Invalid Resource\",\"detail\":\"Unknown merge field " + field.Name + "\"}");
                        return;
                    }
                    member.Merges[field.Name] = (string)field.Value;
                }
                Reply(context, 200, "application/json", JsonConvert.SerializeObject(new { id = member.Id, email_address = member.Email, status = member.Status, merge_fields = member.Merges }));
                return;
            }
            Reply(context, 404, "application/json", "{\"status\":404,\"title\":\"Resource Not Found\"}");
        }

        // ---- XML-RPC 1.3 ----

        private object Call(string method, object[] a)
        {
            switch (method)
            {
                case "lists":
                    // Apart from id, web_id, name and creation date, the list fields are fixed
                    // values here, not settings of the list.
                    return new Hashtable { { "total", State.Lists.Count }, { "data", State.Lists.Select(l => new Hashtable
                    {
                        { "id", l.Id }, { "web_id", l.WebId }, { "name", l.Name }, { "date_created", l.Created.ToString(TimeFormat) },
                        { "email_type_option", false }, { "use_awesomebar", true }, { "default_from_name", "" }, { "default_from_email", "" },
                        { "default_subject", "" }, { "default_language", "en" }, { "list_rating", 0.0 }
                    }).ToArray() } };
                case "listMembers":
                {
                    var members = List(a[1]).Members.Where(m => m.Status == (string)a[2]).ToList();
                    // The timestamp is always empty here, where the real service gives the time
                    // the member joined or left.
                    return new Hashtable { { "total", members.Count }, { "data", members.Skip((int)a[4] * (int)a[5]).Take((int)a[5]).Select(m => new Hashtable
                        { { "email", m.Email }, { "timestamp", "" }, { "reason", m.Reason }, { "reason_text", m.ReasonText } }).ToArray() } };
                }
                case "listMemberInfo":
                {
                    var list = List(a[1]);
                    var data = ((object[])a[2]).Cast<string>().Select(e => list.Members.FirstOrDefault(m => m.Email == e) is Member m
                        ? MemberInfo(list, m)
                        : new Hashtable { { "email_address", e }, { "error", "The email address passed does not exist on this list" } }).ToArray();
                    return new Hashtable { { "success", data.Count(d => d.ContainsKey("id")) }, { "errors", data.Count(d => !d.ContainsKey("id")) }, { "data", data } };
                }
                case "listSubscribe":
                {
                    var list = List(a[1]);
                    var member = list.Members.FirstOrDefault(m => m.Email == (string)a[2]);
                    if (member != null && member.Status == "subscribed" && !(bool)a[6])
                        throw new Fault(214, a[2] + " is already subscribed to list " + list.Name);
                    member = member ?? State.AddMember(list, (string)a[2], "subscribed");
                    // A double opt-in only sets the status to pending, and no confirmation mail is
                    // sent here, so the member stays pending until a later call subscribes them
                    // without double opt-in.
                    member.Status = (bool)a[5] ? "pending" : "subscribed";
                    Merge(list, member, (Hashtable)a[3], (bool)a[7]);
                    return true;
                }
                case "listUpdateMember":
                {
                    var list = List(a[1]);
                    var member = list.Members.FirstOrDefault(m => m.Email == (string)a[2]) ?? throw new Fault(215, a[2] + " is not a member of list " + list.Name);
                    Merge(list, member, (Hashtable)a[3], (bool)a[5]);
                    return true;
                }
                case "listUnsubscribe":
                {
                    var list = List(a[1]);
                    var member = list.Members.FirstOrDefault(m => m.Email == (string)a[2] && m.Status == "subscribed")
                                 ?? throw new Fault(215, a[2] + " is not subscribed to list " + list.Name);
                    member.Status = "unsubscribed";
                    member.Reason = "NORMAL";
                    return true;
                }
                case "listInterestGroupings":
                {
                    var list = List(a[1]);
                    if (list.Groupings.Count == 0)
                        throw new Fault(211, "This list does not have interest groups enabled");
                    return list.Groupings.Select(g => new Hashtable
                    {
                        { "id", g.Id }, { "name", g.Name }, { "form_field", g.FormField },
                        { "groups", g.Groups.Select((n, i) => new Hashtable { { "bit", (1 << i).ToString() }, { "name", n }, { "display_order", (i + 1).ToString() },
                            { "subscribers", list.Members.Count(m => m.Groups.TryGetValue(g.Id, out var gs) && gs.Contains(n)) } }).ToArray() }
                    }).ToArray();
                }
                case "listMergeVars":
                    return List(a[1]).MergeVars.Select(v => new Hashtable { { "name", v.Value }, { "tag", v.Key }, { "req", v.Key == "EMAIL" }, { "field_type", v.Key == "EMAIL" ? "email" : "text" } }).ToArray();
                case "campaignsForEmail":
                {
                    var ids = State.Campaigns.Where(c => c.Recipients.Contains((string)a[1])).Select(c => c.Id).ToArray();
                    if (ids.Length == 0 && !State.Lists.Any(l => l.Members.Any(m => m.Email == (string)a[1])))
                        throw new Fault(232, "There is no record of \"" + a[1] + "\" in the database");
                    return ids;
                }
                case "campaigns":
                {
                    var filters = (Hashtable)a[1];
                    IEnumerable<Campaign> found = State.Campaigns;
                    if (filters["campaign_id"] is string ids)
                        found = found.Where(c => ids.Split(',').Contains(c.Id));
                    if (filters["status"] is string status)
                        found = found.Where(c => c.Status == status);
                    if (filters["sendtime_start"] is string start)
                        found = found.Where(c => c.SendTime >= DateTime.ParseExact(start, TimeFormat, CultureInfo.InvariantCulture));
                    if (filters["sendtime_end"] is string end)
                        found = found.Where(c => c.SendTime <= DateTime.ParseExact(end, TimeFormat, CultureInfo.InvariantCulture));
                    var all = found.ToList();
                    return new Hashtable { { "total", all.Count }, { "data", all.Skip((int)a[2] * (int)a[3]).Take((int)a[3]).Select(c => new Hashtable
                        { { "id", c.Id }, { "title", c.Title }, { "list_id", c.ListId }, { "status", c.Status }, { "send_time", c.SendTime.ToString(TimeFormat) } }).ToArray() } };
                }
                case "campaignEmailStatsAIM":
                {
                    var c = Campaign(a[1]);
                    var emails = ((object[])a[2]).Cast<string>().Where(c.Recipients.Contains).ToList();
                    return new Hashtable { { "success", emails.Count }, { "error", ((object[])a[2]).Length - emails.Count },
                        { "data", emails.Select(e => new Hashtable { { "email_address", e }, { "activity", Activity(c, e) } }).ToArray() } };
                }
                case "campaignEmailStatsAIMAll":
                {
                    var c = Campaign(a[1]);
                    var data = new Hashtable();
                    foreach (var e in c.Recipients.Skip((int)a[2] * (int)a[3]).Take((int)a[3]))
                        data[e] = Activity(c, e);
                    return new Hashtable { { "total", c.Recipients.Count }, { "data", data } };
                }
                case "campaignNotOpenedAIM":
                {
                    var c = Campaign(a[1]);
                    var notOpened = c.Recipients.Where(e => !c.Activities.Any(x => x.Email == e && x.Action == "open")).ToArray();
                    return new Hashtable { { "total", notOpened.Length }, { "data", notOpened } };
                }
                case "campaignBounceMessage":
                {
                    var c = Campaign(a[1]);
                    var bounce = c.Activities.FirstOrDefault(x => x.Email == (string)a[2] && (x.Action == "hard" || x.Action == "soft"))
                                 ?? throw new Fault(319, "Bounce message not found");
                    return new Hashtable { { "date", bounce.Time.ToString(TimeFormat) }, { "email", bounce.Email }, { "message", bounce.Message } };
                }
                case "campaignUnsubscribes":
                {
                    var c = Campaign(a[1]);
                    var list = State.Lists.FirstOrDefault(l => l.Id == c.ListId);
                    var unsubs = c.Activities.Where(x => x.Action == "unsub").Select(x => list?.Members.FirstOrDefault(m => m.Email == x.Email)).Where(m => m != null).ToArray();
                    return new Hashtable { { "total", unsubs.Length }, { "data", unsubs.Select(m => new Hashtable
                        { { "email", m.Email }, { "reason", m.Reason }, { "reason_text", m.ReasonText } }).ToArray() } };
                }
                case "campaignMembers":
                {
                    var c = Campaign(a[1]);
                    var members = c.Activities.Where(x => x.Action == (string)a[2]).Select(x => x.Email).Distinct().ToList();
                    return new Hashtable { { "total", members.Count }, { "data", members.Skip((int)a[3] * (int)a[4]).Take((int)a[4]).Select(e => new Hashtable
                        { { "email", e }, { "status", a[2] } }).ToArray() } };
                }
                default:
                    throw new Fault(-32601, "server error. requested method " + method + " does not exist");
            }
        }

        private MailList List(object id)
        {
            return State.Lists.FirstOrDefault(l => l.Id == (string)id) ?? throw new Fault(200, "Invalid MailChimp List ID: " + id);
        }

        private Campaign Campaign(object id)
        {
            return State.Campaigns.FirstOrDefault(c => c.Id == (string)id) ?? throw new Fault(300, "Invalid Campaign ID: " + id);
        }

        private static object[] Activity(Campaign c, string email)
        {
            return c.Activities.Where(x => x.Email == email).Select(x => (object)new Hashtable
                { { "action", x.Action }, { "timestamp", x.Time.ToString(TimeFormat) }, { "url", x.Url }, { "ip", x.Ip } }).ToArray();
        }

        private static Hashtable MemberInfo(MailList list, Member m)
        {
            var merges = new Hashtable();
            foreach (var v in m.Merges)
                merges[v.Key] = v.Value;
            // Group names holding a comma are written with "\,", as the service does.
            merges["GROUPINGS"] = list.Groupings.Select(g => (object)new Hashtable
            {
                { "id", g.Id }, { "name", g.Name },
                { "groups", string.Join(", ", (m.Groups.TryGetValue(g.Id, out var gs) ? gs : new List<string>()).Select(n => n.Replace(",", "\\,"))) }
            }).ToArray();
            // member_rating is fixed at 2 here, while the real service rates each member by their
            // activity.
            return new Hashtable { { "id", m.Id }, { "email", m.Email }, { "status", m.Status }, { "member_rating", 2 }, { "merges", merges } };
        }

        /// <summary>
        /// Takes the merge vars sent: known tags are stored; GROUPINGS (a struct keyed "0", "1", …
        /// or an array) sets the member's groups of each grouping named by id or name.
        /// </summary>
        private static void Merge(MailList list, Member member, Hashtable vars, bool replaceInterests)
        {
            foreach (DictionaryEntry v in vars)
            {
                string tag = v.Key.ToString();
                if (tag == "GROUPINGS")
                {
                    var groupings = v.Value is Hashtable h ? h.Values.Cast<object>() : ((object[])v.Value);
                    foreach (Hashtable g in groupings)
                    {
                        var grouping = list.Groupings.FirstOrDefault(x => g["id"] != null && x.Id.ToString() == g["id"].ToString() || x.Name == (string)g["name"])
                                       ?? throw new Fault(270, "Invalid interest grouping: " + (g["id"] ?? g["name"]));
                        var names = System.Text.RegularExpressions.Regex.Split((string)g["groups"], "(?<=[^\\\\]),").Select(n => n.Replace("\\,", ",").Trim()).Where(n => n.Length > 0).ToList();
                        var unknown = names.FirstOrDefault(n => !grouping.Groups.Contains(n));
                        if (unknown != null)
                            throw new Fault(270, "\"" + unknown + "\" is not a valid Interest Group for the list: " + list.Name);
                        if (replaceInterests || !member.Groups.ContainsKey(grouping.Id))
                            member.Groups[grouping.Id] = names;
                        else
                            member.Groups[grouping.Id] = member.Groups[grouping.Id].Union(names).ToList();
                    }
                }
                else if (list.MergeVars.ContainsKey(tag) && tag != "EMAIL")
                {
                    member.Merges[tag] = Convert.ToString(v.Value, CultureInfo.InvariantCulture);
                }
            }
        }
    }
}
