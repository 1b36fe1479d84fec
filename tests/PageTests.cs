/*
 * Runs the page the way a web host would. Page builds a URL-encoded query, sets a new HttpContext
 * with a StringWriter-backed response as HttpContext.Current, calls UID02188AUI.ProcessRequest,
 * and returns the written HTML. Event turns a shown page back into a post-back: it scrapes the
 * page's fields with Fields, lets given pairs replace them, drops the old ZZEvent values, and adds
 * the new event. This lets tests chain pages like a browser session. Value reads one field back,
 * and New opens the page, takes the defaults and saves a request.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;

using Dot.StreamObject;
using Ixlelin.UserPanel;
using Xunit;

namespace UID02188A.Tests
{
    /// <summary>
    /// The page as the host runs it: UID02188AUI.ProcessRequest on a request made here.
    /// </summary>
    public class PageTests
    {
        /// <summary>
        /// Rebuilt for every test, like the other classes. The static helpers reach this same
        /// default path, not the field.
        /// </summary>
        private string _Db = TestDb.Fresh();

        /// <summary>
        /// One request with the given name=value pairs (a post-back when an event is given).
        /// </summary>
        public static string Page(params string[] pairs)
        {
            StringWriter writer = new StringWriter();
            // Each pair is split at its first '=', so a value may itself contain '='. Both halves
            // are URL-encoded, so "T=a&b" travels as "T=a%26b" and does not start a new pair.
            string query = string.Join("&", pairs.Select(p => HttpUtility.UrlEncode(p.Substring(0, p.IndexOf('='))) + "=" + HttpUtility.UrlEncode(p.Substring(p.IndexOf('=') + 1))));
            // The URL only names the handler; every value travels in the query string.
            HttpContext context = new HttpContext(new HttpRequest("", "http://127.0.0.1/UID02188A.ashx", query), new HttpResponse(writer));
            HttpContext.Current = context;
            try { new UID02188AUI().ProcessRequest(context); }
            finally { HttpContext.Current = null; }
            return writer.ToString();
        }

        /// <summary>
        /// Posts the event as the toolbar does, with the status data and fields of the shown page.
        /// </summary>
        public static string Event(string shown, string args, string status, params string[] fields)
        {
            // A shown field is dropped when an override starts with the same "name=". For example,
            // "Txt_ZUPMRTBM_PMR_TITLE=after" replaces the shown title, while "Txt_A=" would not
            // match "Txt_AB=". Every ZZEvent field is dropped so the old event does not repeat.
            var posted = Fields(shown).Select(f => f.Key + "=" + f.Value)
                .Where(p => !fields.Any(f => f.StartsWith(p.Substring(0, p.IndexOf('=') + 1))) && !p.StartsWith("ZZEvent"));
            // Overrides and the new event come after the kept fields.
            return Page(posted.Concat(fields).Concat(new[] { "ZZEventArgs=" + args, "ZZEventStatus=" + status }).ToArray());
        }

        /// <summary>
        /// The name and value of each input, text area and choice (its selected value) of the page.
        /// </summary>
        private static IEnumerable<KeyValuePair<string, string>> Fields(string html)
        {
            // The patterns expect name, then an optional id, then value, in that order. A select
            // yields the value of its selected option, or "" when none is selected. Inputs of
            // other types, such as number, are not scraped.
            return new[] {
                "<input type=\"(?:hidden|text|date|search)\" name=\"([^\"]+)\"(?: id=\"[^\"]+\")? value=\"([^\"]*)\"",
                "<textarea name=\"([^\"]+)\"[^>]*>([^<]*)</textarea>",
                "<select name=\"([^\"]+)\".*?(?:<option value=\"([^\"]*)\" selected>.*?)?</select>" }
                .SelectMany(pattern => Regex.Matches(html, pattern).Cast<Match>())
                .Select(m => new KeyValuePair<string, string>(m.Groups[1].Value, HttpUtility.HtmlDecode(m.Groups[2].Value)));
        }

        public static string Value(string html, string name)
        {
            // A missing name gives the default pair, whose null Value becomes "".
            return Fields(html).FirstOrDefault(f => f.Key == name).Value ?? "";
        }

        private static string Open(string block = "DEMO-ADMIN")
        {
            // The default block has the form "DEMO-" plus the logon, the same form TestDb.Bo uses.
            return Page("ZZLiveBlock=" + block);
        }

        private static string New(string title, string content = "content", string uid = "UID02188A")
        {
            // The shown record's fields are blanked before DEFAULT, because Default keeps any
            // field that already has a value. Without this, the opened record's number, user and
            // status would carry into the new request.
            string form = Event(Open(), "DEFAULT", "ADDNEW", "Txt_ZUPMRTBM_PMR_NO=", "Txt_ZUPMRTBM_PMR_DATE=", "Txt_ZUPMRTBM_PMR_USER=", "Txt_VARIABLE_USER_NAME01=", "Txt_ZUPMRTBM_PMR_STATUS=", "Txt_ZUPMRTBM_UID_CODE=");
            return Event(form, "SAVE", "VIEW", "Txt_ZUPMRTBM_PMR_TITLE=" + title, "Txt_ZUPMRTBM_PMR_CONT=" + content, "Txt_ZUPMRTBM_UID_CODE=" + uid);
        }

        [Fact]
        public void Open_shows_the_form_with_captions_options_search_and_toolbar()
        {
            // Adds one user-defined field definition for this program. The page must then show it
            // as a compulsory number input named Txt_CDF_AREA.
            new StreamContext(_Db).Execute("INSERT INTO ZZCDFDEF VALUES ('UID02188A', 'AREA', 'N', 6, 2, 'ADDNEW,UPDATE', 'N', '', 'Area size', 100301)");
            string html = Open();

            Assert.Contains("<th>Title <span class=\"ZZCompulsory\">*</span></th>", html);
            Assert.Contains("<option value=\"\" selected>(none)</option>", html);
            Assert.Contains("name=\"Txt_Quick_Field\" value=\"ZZLOOKUP_ANY_COLUMN\"", html);
            Assert.Contains(">New</button>", html);
            // The opened page is in view mode, so it offers New but no Save.
            Assert.DoesNotContain(">Save</button>", html);
            Assert.Contains("<th>Security code 1</th>", html);
            Assert.Matches("<th>Area size <span class=\"ZZCompulsory\">\\*</span></th><td colspan=\"1\"><input type=\"number\" name=\"Txt_CDF_AREA\"", html);
            // The security code row is shown to ADMIN but not to GUEST.
            Assert.DoesNotContain("Security code 1", Open("DEMO-GUEST"));
        }

        [Fact]
        public void New_takes_the_defaults_and_Save_stores_the_record()
        {
            string form = Event(Open(), "DEFAULT", "ADDNEW");
            Assert.Equal(DateTime.Today.ToString("yyyy-MM-dd"), Value(form, "Txt_ZUPMRTBM_PMR_DATE"));
            Assert.Equal("ADMIN", Value(form, "Txt_ZUPMRTBM_PMR_USER"));
            Assert.Equal("Administrator", Value(form, "Txt_VARIABLE_USER_NAME01"));
            Assert.Equal("OPEN", Value(form, "Txt_ZUPMRTBM_PMR_STATUS"));
            Assert.Equal("ADDNEW", Value(form, "ZZVIEW_STATUS_CODE"));
            Assert.Contains("id=\"Txt_ZUPMRTBM_PMR_TITLE\" value=\"\" class=\"zzf\" size=\"40\">", form);

            // The title holds quotes and an ampersand. The page must write them HTML-encoded, and
            // Value decodes them back.
            string saved = Event(form, "SAVE", "VIEW", "Txt_ZUPMRTBM_PMR_TITLE=Fix \"A\" & B", "Txt_ZUPMRTBM_PMR_CONT=Text", "Txt_ZUPMRTBM_UID_CODE=UID02188A");
            Assert.Equal("PMR000000001", Value(saved, "Txt_ZUPMRTBM_PMR_NO"));
            Assert.Contains("value=\"Fix &quot;A&quot; &amp; B\"", saved);
            Assert.Equal("Program modification request", Value(saved, "Txt_VARIABLE_UID_NAME01"));
            Assert.Equal("VIEW", Value(saved, "ZZVIEW_STATUS_CODE"));
        }

        [Fact]
        public void Save_with_missing_or_unknown_values_shows_the_messages_and_keeps_the_input()
        {
            string form = Event(Open(), "DEFAULT", "ADDNEW");
            // The title and content are left out and the program code is unknown, so three
            // messages are expected.
            string refused = Event(form, "SAVE", "VIEW", "Txt_ZUPMRTBM_PMR_RMKS=typed", "Txt_ZUPMRTBM_UID_CODE=NOPROG");

            Assert.Contains("<li>Title must be filled in </li>", refused);
            Assert.Contains("<li>Content must be filled in </li>", refused);
            Assert.Contains("<li>Program was not found NOPROG</li>", refused);
            Assert.Equal("typed", Value(refused, "Txt_ZUPMRTBM_PMR_RMKS"));
            // The typed remark survives the refusal, and the form stays in ADDNEW.
            Assert.Equal("ADDNEW", Value(refused, "ZZVIEW_STATUS_CODE"));

            // The trigger makes every insert fail with a message the page is expected to show.
            new StreamContext(_Db).Execute("CREATE TRIGGER T BEFORE INSERT ON ZUPMRTBM BEGIN SELECT RAISE(ABORT, 'disk full'); END");
            refused = Event(refused, "SAVE", "VIEW", "Txt_ZUPMRTBM_PMR_TITLE=t", "Txt_ZUPMRTBM_PMR_CONT=c", "Txt_ZUPMRTBM_UID_CODE=UID02188A");
            Assert.Matches("<li>Program modification request failed: [^<]*disk full</li>", refused);
            Assert.Equal("ADDNEW", Value(refused, "ZZVIEW_STATUS_CODE"));
            // The failed save left the key series at 0.
            Assert.Equal("0", new StreamContext(_Db).Query("SELECT LAST_NO FROM ZZKEYLIB")[0]["LAST_NO"]);
        }

        [Fact]
        public void Edit_then_Save_stores_the_change_and_Cancel_leaves_without_saving()
        {
            string shown = New("before");
            // RETRIEVE with status UPDATE reloads the record in edit mode.
            string edit = Event(shown, "RETRIEVE", "UPDATE");
            Assert.Equal("UPDATE", Value(edit, "ZZVIEW_STATUS_CODE"));
            Assert.Equal("after", Value(Event(edit, "SAVE", "VIEW", "Txt_ZUPMRTBM_PMR_TITLE=after"), "Txt_ZUPMRTBM_PMR_TITLE"));

            // CANCEL drops the typed title and shows the stored one in view mode.
            string cancelled = Event(Event(Open(), "RETRIEVE", "UPDATE"), "RETRIEVE;CANCEL", "VIEW", "Txt_ZUPMRTBM_PMR_TITLE=dropped");
            Assert.Equal("after", Value(cancelled, "Txt_ZUPMRTBM_PMR_TITLE"));
            Assert.Equal("VIEW", Value(cancelled, "ZZVIEW_STATUS_CODE"));
        }

        [Fact]
        public void The_moves_go_between_records_and_tell_the_ends()
        {
            New("one");
            New("two");
            string first = Event(Open(), "RETRIEVE;FIRST", "VIEW");
            Assert.Equal("one", Value(first, "Txt_ZUPMRTBM_PMR_TITLE"));
            string next = Event(first, "RETRIEVE;NEXT", "VIEW");
            Assert.Equal("two", Value(next, "Txt_ZUPMRTBM_PMR_TITLE"));
            // The message joins the caption, the text and the DataEOF code.
            Assert.Contains("<li>Request no. is the last record DataEOF</li>", Event(next, "RETRIEVE;NEXT", "VIEW"));
            Assert.Equal("one", Value(Event(next, "RETRIEVE;PREV", "VIEW"), "Txt_ZUPMRTBM_PMR_TITLE"));
            Assert.Contains("is the first record", Event(first, "RETRIEVE;PREV", "VIEW"));
            Assert.Equal("two", Value(Event(first, "RETRIEVE;LAST", "VIEW"), "Txt_ZUPMRTBM_PMR_TITLE"));
        }

        [Fact]
        public void Delete_removes_the_record_and_shows_the_next()
        {
            New("one");
            New("two");
            // After DELETE, one row remains and the page shows "two".
            string shown = Event(Open(), "DELETE", "VIEW");
            Assert.Equal("two", Value(shown, "Txt_ZUPMRTBM_PMR_TITLE"));
            Assert.Single(new StreamContext(_Db).Query("SELECT PMR_NO FROM ZUPMRTBM"));
        }

        [Fact]
        public void Quick_search_finds_by_any_column_or_by_the_chosen_column()
        {
            New("alpha");
            New("beta", "mentions alpha");
            // In any-column mode the value is matched against every searchable column.
            Assert.Equal("PMR000000002", Value(Event(Open(), "RETRIEVE;LOOKUP", "VIEW", "Txt_Quick_Lookup=beta"), "Txt_ZUPMRTBM_PMR_NO"));

            // With the setting at NO, Txt_Quick_Field becomes a select, and the search uses the
            // chosen column only.
            new StreamContext(_Db).Execute("UPDATE ZZSETTING SET SETTING_VALUE = 'NO' WHERE SETTING_CODE = 'ZZLOOKUP_ANY_COLUMN'");
            string shown = Event(Open(), "RETRIEVE;LAST", "VIEW");
            Assert.Contains("<select name=\"Txt_Quick_Field\"", shown);
            // "alpha" appears in the content of request 2 only, so searching PMR_CONT finds 2
            // while searching PMR_TITLE finds 1.
            Assert.Equal("PMR000000002", Value(Event(shown, "RETRIEVE;LOOKUP", "VIEW", "Txt_Quick_Lookup=alpha", "Txt_Quick_Field=ZUPMRTBM.PMR_CONT"), "Txt_ZUPMRTBM_PMR_NO"));
            Assert.Equal("PMR000000001", Value(Event(shown, "RETRIEVE;LOOKUP", "VIEW", "Txt_Quick_Lookup=alpha", "Txt_Quick_Field=ZUPMRTBM.PMR_TITLE"), "Txt_ZUPMRTBM_PMR_NO"));
        }

        [Fact]
        public void A_link_opens_that_request()
        {
            New("one");
            New("two");
            // An lnk_ parameter on a plain request opens the record with that number.
            Assert.Equal("two", Value(Page("ZZLiveBlock=DEMO-ADMIN", "lnk_ZUPMRTBM_PMR_NO=PMR000000002"), "Txt_ZUPMRTBM_PMR_TITLE"));
        }

        [Fact]
        public void A_guest_browses_only_and_an_unknown_visitor_sees_nothing()
        {
            New("Secret");
            string guest = Open("DEMO-GUEST");
            Assert.Equal("Secret", Value(guest, "Txt_ZUPMRTBM_PMR_TITLE"));
            // GUEST may view, but Save after New, Save and Delete are each refused.
            Assert.Contains("may not be added by you", Event(Event(guest, "DEFAULT", "ADDNEW"), "SAVE", "VIEW", "Txt_ZUPMRTBM_PMR_TITLE=x", "Txt_ZUPMRTBM_PMR_CONT=y", "Txt_ZUPMRTBM_UID_CODE=UID02188A"));
            Assert.Contains("may not be changed by you", Event(guest, "SAVE", "VIEW"));
            Assert.Contains("may not be deleted by you", Event(guest, "DELETE", "VIEW"));

            string stranger = Open("NOBODY");
            Assert.Contains("<li>Program modification request may not be opened by you </li>", stranger);
            // An unknown logon gets the open-right message and none of the record's data.
            Assert.DoesNotContain("Secret", stranger);
        }

        [Fact]
        public void A_user_defined_event_shows_the_record_unchanged()
        {
            string shown = New("one");
            // USERDEF shows the posted values as typed instead of reloading the record.
            Assert.Equal("as typed", Value(Event(shown, "USERDEF;PRINT;X", "VIEW", "Txt_ZUPMRTBM_PMR_TITLE=as typed"), "Txt_ZUPMRTBM_PMR_TITLE"));
        }
    }
}
