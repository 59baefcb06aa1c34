/*
 * Drives the challan payment page over HTTP the way a browser would. One HttpClient with a cookie
 * container keeps the session. Every HTML reply is parsed by ReadForm into the values a browser
 * would post back, and Post sends that stored form again with the test's changes and the clicked
 * control. Replies that are not HTML, such as report files, leave the stored form untouched, so
 * postbacks keep working after a download. The query helpers read the last reply's markup by the
 * controls' client ids.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Web;

namespace ChallanPayment.Tests
{
    /// <summary>
    /// The challan payment page on the running test site: GETs it, then posts back the form it last
    /// received with the changes a test asks for, as a browser would, keeping the session cookie.
    /// </summary>
    public class SitePage
    {
        /// <summary>
        /// Server control names on the form carry this prefix; their client ids use the same path
        /// with underscores, which the query helpers match.
        /// </summary>
        public const string Prefix = "ctl00$ContentPlaceHolder1$";
        /// <summary>
        /// The site address comes from SITE_URL when it is set.
        /// </summary>
        public static readonly string BaseUrl = Environment.GetEnvironmentVariable("SITE_URL") ?? "http://127.0.0.1:8080";
        private readonly HttpClient client;
        /// <summary>
        /// The form values from the last HTML page, keyed by full control name; Send replaces them
        /// only after a successful HTML reply.
        /// </summary>
        private Dictionary<string, string> fields = new Dictionary<string, string>();

        public string Html { get; private set; }
        public HttpResponseMessage Response { get; private set; }
        public byte[] Body { get; private set; }

        public SitePage()
        {
            // Redirects are not followed, so a redirect reaches Assert200 and fails the test; each
            // request may take up to three minutes.
            client = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer(), AllowAutoRedirect = false }) { Timeout = TimeSpan.FromMinutes(3) };
        }

        /// <summary>Opens the page, then posts the bank's hidden field (e.g. "hdnIsCB") set to 1 with a month change.</summary>
        public static SitePage Open(string bankField = null, string month = "4")
        {
            SitePage page = new SitePage();
            page.Get("/Challan/ChallansPaymentIntegration.aspx");
            // With no bank field and the default month, the GET result is used as it is; otherwise
            // one month autopostback carries both the month and the bank's hidden field set to 1.
            if (bankField != null || month != "4")
            {
                var changes = new Dictionary<string, string> { { "ddlMonth", month } };
                if (bankField != null)
                {
                    changes[bankField] = "1";
                }
                page.Post("ddlMonth", changes, eventTarget: true);
            }
            return page;
        }

        public string Get(string path)
        {
            Send(client.GetAsync(BaseUrl + path).Result);
            return Html;
        }

        /// <summary>Posts the form back through the named control (a button, or an event target).</summary>
        public string Post(string control, IDictionary<string, string> changes = null, bool eventTarget = false)
        {
            // Works on a copy of the last form, so the stored fields change only when the reply is
            // read.
            var form = new Dictionary<string, string>(fields);
            if (changes != null)
            {
                foreach (var change in changes)
                {
                    // A null value removes the field, the way an unchecked checkbox is left out of
                    // a browser's post.
                    if (change.Value == null)
                    {
                        form.Remove(Prefix + change.Key);
                    }
                    else
                    {
                        form[Prefix + change.Key] = change.Value;
                    }
                }
            }
            if (eventTarget)
            {
                // Autopostback controls are posted by naming them in __EVENTTARGET, as the page's
                // postback script does.
                form["__EVENTTARGET"] = Prefix + control;
            }
            else
            {
                // A button click is posted as the button's name with any value; ReadForm leaves
                // submit inputs out, so only this button is sent.
                form[Prefix + control] = "x";
            }
            Send(client.PostAsync(BaseUrl + "/Challan/ChallansPaymentIntegration.aspx", new FormUrlEncodedContent(form)).Result);
            return Html;
        }

        public byte[] Download(string url)
        {
            // Relative links resolve against the page's own address, after backslashes are turned
            // into slashes.
            Uri target = new Uri(new Uri(BaseUrl + "/Challan/ChallansPaymentIntegration.aspx"), url.Replace('\\', '/'));
            // Downloads do not change Response, Body, Html or the stored form.
            HttpResponseMessage response = client.GetAsync(target).Result;
            Assert200(response, target.ToString());
            return response.Content.ReadAsByteArrayAsync().Result;
        }

        /// <summary>The non-empty lines of a downloaded text file.</summary>
        public static string[] Lines(byte[] file)
        {
            // Handles both line endings and drops empty lines, so blank lines never count toward
            // the indexes the tests use.
            return System.Text.Encoding.UTF8.GetString(file).Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries);
        }

        private void Send(HttpResponseMessage response)
        {
            // Response, Body and Html are set before the status check, so the error message can
            // carry the body.
            Response = response;
            Body = response.Content.ReadAsByteArrayAsync().Result;
            Html = System.Text.Encoding.UTF8.GetString(Body);
            Assert200(response, Html);
            // Only HTML replies refresh the stored form; a downloaded file keeps the form of the
            // last page.
            if ((response.Content.Headers.ContentType?.MediaType ?? "") == "text/html")
            {
                // An ASP.NET error page is turned into an exception that carries the whole page.
                if (Html.Contains("Server Error in"))
                {
                    throw new Exception("The page failed:\n" + Html);
                }
                fields = ReadForm(Html);
            }
        }

        private static void Assert200(HttpResponseMessage response, string text)
        {
            if (response.StatusCode != HttpStatusCode.OK)
            {
                throw new Exception("HTTP " + (int)response.StatusCode + ": " + text);
            }
        }

        private static Dictionary<string, string> ReadForm(string html)
        {
            var result = new Dictionary<string, string>();
            foreach (Match input in Regex.Matches(html, "<input[^>]*>"))
            {
                string tag = input.Value;
                string name = Attribute(tag, "name");
                string type = Attribute(tag, "type") ?? "text";
                // Nameless inputs, submit buttons and disabled inputs are skipped, as a browser
                // would not post them.
                if (name == null || type == "submit" || tag.Contains("disabled=\"disabled\""))
                {
                    continue;
                }
                // A checkbox is posted as on only when it is checked, and not at all otherwise.
                if (type == "checkbox")
                {
                    if (tag.Contains("checked=\"checked\""))
                    {
                        result[name] = "on";
                    }
                    continue;
                }
                result[name] = HttpUtility.HtmlDecode(Attribute(tag, "value") ?? "");
            }
            foreach (Match select in Regex.Matches(html, "<select[^>]*name=\"([^\"]+)\"[^>]*>(.*?)</select>", RegexOptions.Singleline))
            {
                // The selected option wins, else the first one; the pattern expects selected to
                // come before value in the option tag.
                Match selected = Regex.Match(select.Groups[2].Value, "<option[^>]*selected=\"selected\"[^>]*value=\"([^\"]*)\"");
                Match first = Regex.Match(select.Groups[2].Value, "<option[^>]*value=\"([^\"]*)\"");
                result[select.Groups[1].Value] = selected.Success ? selected.Groups[1].Value : first.Groups[1].Value;
            }
            foreach (Match area in Regex.Matches(html, "<textarea[^>]*name=\"([^\"]+)\"[^>]*>(.*?)</textarea>", RegexOptions.Singleline))
            {
                // The first newline after the opening textarea tag is not part of its value, so it
                // is trimmed.
                result[area.Groups[1].Value] = HttpUtility.HtmlDecode(area.Groups[2].Value.TrimStart('\r', '\n'));
            }
            return result;
        }

        private static string Attribute(string tag, string name)
        {
            // The leading whitespace stops the search from matching the end of a longer attribute
            // name.
            Match match = Regex.Match(tag, "\\s" + name + "=\"([^\"]*)\"");
            return match.Success ? match.Groups[1].Value : null;
        }

        public string Field(string id)
        {
            string value;
            // Returns null when the last page had no such field to post.
            return fields.TryGetValue(Prefix + id, out value) ? value : null;
        }

        /// <summary>The alerts the response shows.</summary>
        public List<string> Alerts()
        {
            // Captures single-quoted alert text, allowing backslash escapes inside it, and returns
            // it still escaped.
            return Regex.Matches(Html, "alert\\('((?:[^'\\\\]|\\\\.)*)'\\)").Cast<Match>().Select(m => m.Groups[1].Value).ToList();
        }

        /// <summary>The NavigateUrl of a hyperlink, or null when it is not rendered.</summary>
        public string Link(string id)
        {
            // Finds the anchor by its client id.
            Match match = Regex.Match(Html, "<a[^>]*id=\"ctl00_ContentPlaceHolder1_" + id + "\"[^>]*>");
            if (!match.Success)
            {
                return null;
            }
            string href = Attribute(match.Value, "href");
            // An anchor without an href gives null as well.
            return href == null ? null : HttpUtility.HtmlDecode(href);
        }

        /// <summary>The files under the site's UserFiles that the site process holds open.</summary>
        public static string[] OpenFiles()
        {
            // Reads the site's process id from mono.pid in RUN_DIR, then has find print, one per
            // line, the targets of that process's open file descriptors that contain UserFiles.
            string pid = System.IO.File.ReadAllText(System.IO.Path.Combine(Environment.GetEnvironmentVariable("RUN_DIR"), "mono.pid")).Trim();
            var find = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("find", "/proc/" + pid + "/fd -lname *UserFiles* -printf %l\\n")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            });
            string output = find.StandardOutput.ReadToEnd();
            find.WaitForExit();
            return Lines(System.Text.Encoding.UTF8.GetBytes(output));
        }

        public bool Shows(string id)
        {
            // A control the server does not render has no element with its client id, so the
            // result is false.
            return Regex.IsMatch(Html, "id=\"ctl00_ContentPlaceHolder1_" + id + "\"");
        }

        public bool Enabled(string id)
        {
            Match match = Regex.Match(Html, "<[^>]*id=\"ctl00_ContentPlaceHolder1_" + id + "\"[^>]*>");
            // False when the element is missing or is marked disabled.
            return match.Success && !match.Value.Contains("disabled=\"disabled\"");
        }

        public string Text(string id)
        {
            // Only span, anchor and input elements are matched.
            Match match = Regex.Match(Html, "<(span|a|input)[^>]*id=\"ctl00_ContentPlaceHolder1_" + id + "\"[^>]*>");
            if (!match.Success)
            {
                return null;
            }
            if (match.Groups[1].Value == "input")
            {
                // For an input, the text is its value attribute.
                return HttpUtility.HtmlDecode(Attribute(match.Value, "value") ?? "");
            }
            int start = match.Index + match.Length;
            // Otherwise the inner text runs up to the first closing tag with the same element
            // name.
            return HttpUtility.HtmlDecode(Html.Substring(start, Html.IndexOf("</" + match.Groups[1].Value + ">", start) - start));
        }
    }
}
