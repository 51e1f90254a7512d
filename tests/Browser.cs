/*
 * Drives the web pages through AspNetHost the way a person at a browser would. Send posts or gets
 * a url, follows redirects, keeps the session cookie, and then ReadFields rebuilds the form's
 * state from the returned HTML. Set, Check and Select change that state in place. Click, Answer,
 * PostBack, PostBackHidden and Submit post a copy of it, with their own event fields added,
 * through Post. Each new page replaces the whole field set, so a value must be set after the page
 * that shows its control and before the post that sends it.
 */
namespace Welririx.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net;
    using System.Text;
    using System.Text.RegularExpressions;

    /// <summary>
    /// Works the pages as a person does: keeps the session cookie, reads the form's fields from the
    /// last page, posts them back with a click.
    /// </summary>
    public class Browser
    {
        /// <summary>
        /// Only the ASP.NET_SessionId pair, sent back as the Cookie header on every request.
        /// </summary>
        private string m_cookie = "";
        private Dictionary<string, string> m_fields = new Dictionary<string, string>();
        /// <summary>
        /// Names of check boxes and radio buttons on the page; an unticked one has no entry in
        /// m_fields, just as a browser sends nothing for it.
        /// </summary>
        private List<string> m_checkboxes = new List<string>();

        public string Url { get; private set; }

        public string Html { get; private set; }

        public int Status { get; private set; }

        /// <summary>
        /// Tags become spaces before entities are decoded, so words in adjacent elements stay
        /// apart.
        /// </summary>
        public string Text { get { return WebUtility.HtmlDecode(Regex.Replace(Html, "<[^>]*>", " ")); } }

        public Browser Get(string url)
        {
            return Send("GET", url, null);
        }

        /// <summary>Opens the url in a new window of the same session (a popup); this window keeps its page.</summary>
        public Browser OpenWindow(string url)
        {
            // The new window starts with this session's cookie, but a cookie it receives later is
            // not passed back to this window.
            return new Browser { m_cookie = m_cookie }.Get(url);
        }

        /// <summary>Posts the form back as it is (what a closing popup makes its opener do).</summary>
        public Browser Submit()
        {
            return Post(new Dictionary<string, string>(m_fields));
        }

        /// <summary>Sets the field whose name contains the text.</summary>
        public Browser Set(string nameContains, string value)
        {
            // First throws InvalidOperationException when no field name contains the text.
            m_fields[FieldName(nameContains)] = value;
            return this;
        }

        /// <summary>Ticks or clears the check box of that name, else the first whose name contains the text.</summary>
        public Browser Check(string nameContains, bool check)
        {
            // An exact check box name wins; otherwise the first check box, then any field, whose
            // name contains the text. Clearing removes the entry so the box is not posted.
            string name = m_checkboxes.Contains(nameContains) ? nameContains : m_checkboxes.Concat(m_fields.Keys).First(n => n.Contains(nameContains));
            if (check) m_fields[name] = "on"; else m_fields.Remove(name);
            return this;
        }

        /// <summary>Clicks the submit button whose name contains the text.</summary>
        public Browser Click(string nameContains)
        {
            Match button = Regex.Matches(Html, "<input[^>]*type=\"submit\"[^>]*>", RegexOptions.IgnoreCase).Cast<Match>()
                .First(m => Attribute(m.Value, "name").Contains(nameContains));
            // The button's name and value go only into this copy, because ReadFields leaves submit
            // buttons out of m_fields.
            Dictionary<string, string> fields = new Dictionary<string, string>(m_fields);
            fields[Attribute(button.Value, "name")] = Attribute(button.Value, "value");
            return Post(fields);
        }

        /// <summary>Answers the message box on the page with the choice ("Yes", "No", "OK").</summary>
        public Browser Answer(string choice)
        {
            Dictionary<string, string> fields = new Dictionary<string, string>(m_fields);
            // The first shellAnswer_ field on the page receives the choice.
            fields[Regex.Match(Html, "name=\"(shellAnswer_[^\"]*)\"").Groups[1].Value] = choice;
            return Post(fields);
        }

        /// <summary>Chooses the option with the text in the drop-down whose name contains the name part.</summary>
        public Browser Select(string nameContains, string optionText)
        {
            Match select = Regex.Matches(Html, "<select[^>]*>(.*?)</select>", RegexOptions.IgnoreCase | RegexOptions.Singleline).Cast<Match>()
                .First(m => Attribute(m.Value, "name").Contains(nameContains));
            // The option is matched by its shown text, but its value attribute is what gets
            // posted.
            Match option = Regex.Matches(select.Groups[1].Value, "<option[^>]*>([^<]*)", RegexOptions.IgnoreCase).Cast<Match>()
                .First(o => WebUtility.HtmlDecode(o.Groups[1].Value) == optionText);
            m_fields[Attribute(select.Value, "name")] = WebUtility.HtmlDecode(Attribute(option.Value, "value"));
            return this;
        }

        /// <summary>Posts the form back as a link of the control whose name contains the text does.</summary>
        public Browser PostBack(string targetContains, string argument)
        {
            // The target appears either HTML-encoded (&#39;) or with plain quotes; only one group
            // captures, so joining both groups gives the target.
            Match link = Regex.Matches(Html, "__doPostBack\\(&#39;([^&]*)&#39;|__doPostBack\\('([^']*)'").Cast<Match>()
                .First(m => (m.Groups[1].Value + m.Groups[2].Value).Contains(targetContains));
            Dictionary<string, string> fields = new Dictionary<string, string>(m_fields);
            fields["__EVENTTARGET"] = link.Groups[1].Value + link.Groups[2].Value;
            fields["__EVENTARGUMENT"] = argument ?? "";
            return Post(fields);
        }

        /// <summary>Posts the form back as the control of that full name does, though the page does not show it (hidden).</summary>
        public Browser PostBackHidden(string target, string argument)
        {
            Dictionary<string, string> fields = new Dictionary<string, string>(m_fields);
            fields["__EVENTTARGET"] = target;
            fields["__EVENTARGUMENT"] = argument ?? "";
            return Post(fields);
        }

        private Browser Post(Dictionary<string, string> fields)
        {
            Match form = Regex.Match(Html, "<form[^>]*>", RegexOptions.IgnoreCase);
            string action = WebUtility.HtmlDecode(Attribute(form.Value, "action"));
            // Relative actions resolve against the current page's folder, e.g. Url
            // /Meter/Edit.aspx?id=3 with action ./Save.aspx gives /Meter/Save.aspx; an absolute
            // action is used as it is, and an empty one reposts to the current Url, query
            // included.
            string baseUrl = Url.Split('?')[0];
            string target = action.Length == 0 ? Url
                : action.StartsWith("/") ? action : baseUrl.Substring(0, baseUrl.LastIndexOf('/') + 1) + action.TrimStart('.', '/');
            string body = string.Join("&", fields.Select(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value ?? "")));
            return Send("POST", target, body);
        }

        private Browser Send(string verb, string url, string body)
        {
            // At most ten round trips; each 3xx answer with a Location is followed as a new
            // request.
            for (int hop = 0; hop < 10; hop++)
            {
                string[] response = AspNetHost.Instance.Process(verb, url, body, m_cookie);
                Status = int.Parse(response[0]);
                // A new session id replaces the stored one; responses without one keep the old
                // cookie.
                Match session = Regex.Match(response[1], "Set-Cookie: (ASP\\.NET_SessionId=[^;\\n]*)", RegexOptions.IgnoreCase);
                if (session.Success) m_cookie = session.Groups[1].Value;
                Match location = Regex.Match(response[1], "^Location: (.*)$", RegexOptions.Multiline | RegexOptions.IgnoreCase);
                if (Status >= 300 && Status < 400 && location.Success)
                {
                    url = WebUtility.UrlDecode(location.Groups[1].Value.Trim());
                    // The host is given a path only, so any scheme and host in the Location are
                    // cut off.
                    url = Regex.Replace(url, "^https?://[^/]*", "");
                    // A redirect is always followed with GET and no body, even after a POST.
                    verb = "GET";
                    body = null;
                    continue;
                }
                // Url, Html and the fields change only on the final non-redirect page; Status
                // shows the last response.
                Url = url;
                Html = response[2];
                ReadFields();
                return this;
            }
            // Ten redirects in a row end the walk with an exception naming the last url.
            throw new InvalidOperationException("Too many redirects from " + url);
        }

        private void ReadFields()
        {
            // Fields from the previous page are dropped, not merged.
            m_fields = new Dictionary<string, string>();
            m_checkboxes = new List<string>();
            foreach (Match input in Regex.Matches(Html, "<input[^>]*>", RegexOptions.IgnoreCase))
            {
                string type = Attribute(input.Value, "type").ToLowerInvariant();
                string name = Attribute(input.Value, "name");
                // Buttons are left out: only the clicked one may be posted, and Click adds it.
                if (name.Length == 0 || type == "submit" || type == "button" || type == "image") continue;
                if (type == "checkbox" || type == "radio")
                {
                    m_checkboxes.Add(name);
                    // A ticked box with no value posts "on". Radio buttons share a name, so the
                    // last checked one in the page sets the value.
                    if (Regex.IsMatch(input.Value, "\\schecked", RegexOptions.IgnoreCase)) m_fields[name] = Attribute(input.Value, "value") == "" ? "on" : Attribute(input.Value, "value");
                    continue;
                }
                m_fields[name] = WebUtility.HtmlDecode(Attribute(input.Value, "value"));
            }
            foreach (Match select in Regex.Matches(Html, "<select[^>]*>(.*?)</select>", RegexOptions.IgnoreCase | RegexOptions.Singleline))
            {
                MatchCollection options = Regex.Matches(select.Groups[1].Value, "<option[^>]*>", RegexOptions.IgnoreCase);
                // A drop-down with no selected option posts its first option, and one with no
                // options posts an empty value.
                Match chosen = options.Cast<Match>().FirstOrDefault(o => Regex.IsMatch(o.Value, "\\sselected", RegexOptions.IgnoreCase))
                    ?? options.Cast<Match>().FirstOrDefault();
                m_fields[Attribute(select.Value, "name")] = chosen == null ? "" : WebUtility.HtmlDecode(Attribute(chosen.Value, "value"));
            }
        }

        /// <summary>The values of the options of the drop-down whose name contains the text.</summary>
        public List<string> Options(string nameContains)
        {
            Match select = Regex.Matches(Html, "<select[^>]*>(.*?)</select>", RegexOptions.IgnoreCase | RegexOptions.Singleline).Cast<Match>()
                .First(m => Attribute(m.Value, "name").Contains(nameContains));
            return Regex.Matches(select.Groups[1].Value, "<option[^>]*>([^<]*)", RegexOptions.IgnoreCase).Cast<Match>()
                .Select(o => WebUtility.HtmlDecode(o.Groups[1].Value)).ToList();
        }

        public string Field(string nameContains)
        {
            // Throws when no current field name contains the text.
            return m_fields[FieldName(nameContains)];
        }

        private string FieldName(string nameContains)
        {
            return m_fields.Keys.First(n => n.Contains(nameContains));
        }

        private static string Attribute(string tag, string name)
        {
            // Only double-quoted values preceded by whitespace are found, and the name is placed
            // in the pattern as regex text; a missing attribute yields "".
            Match match = Regex.Match(tag, "\\s" + name + "=\"([^\"]*)\"", RegexOptions.IgnoreCase);
            return match.Success ? match.Groups[1].Value : "";
        }
    }
}
