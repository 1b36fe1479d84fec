/*
 * Builds and writes one posted-back HTML page. Components are added to a Window first. OnInit then
 * reads the user from ZZLiveBlock, loads the captions, and copies posted values into form fields
 * and lookups. Render writes the status hidden fields, the script, the messages and every toolbar,
 * lookup, form and list panel inside a single form. OnInit must run before Render, since list
 * panels check rights against LOGON_ID and captions are looked up in the table LoadCaption fills.
 * XForm lays out a form's fields as a table.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using System.Text;
using System.Web.UI;

using Dot.StreamObject;
using Ixlelin.Framework.Util;

namespace Ixlelin.Framework.UI
{
    /// <summary>
    /// The fields of a form in Index order (then the AuthObject captions), and its field
    /// dependencies.
    /// </summary>
    public class XForm
    {
        public string UID_CODE { get; set; } = "";
        public string DbName { get; set; } = "";
        internal List<AComponent> Objects = new List<AComponent>();
        internal List<AComponent> AuthObjects = new List<AComponent>();
        internal List<Dictionary<string, string>> Depends = new List<Dictionary<string, string>>();

        public void AddObject(AComponent component)
        {
            Objects.Add(component);
        }

        public void AuthObject(AComponent component)
        {
            AuthObjects.Add(component);
        }

        public void AddXDepend(List<Dictionary<string, string>> depends)
        {
            Depends.AddRange(depends);
        }

        /// <summary>
        /// A table: NEW_LINE starts a row, each field a caption cell and a cell COLSPAN wide.
        /// </summary>
        internal void Render(TextWriter output, Window window)
        {
            // Hidden fields gather here and are written after the table, so they post their values
            // without taking a cell.
            List<AComponent> hidden = new List<AComponent>();
            bool open = false;
            output.Write("<table class=\"ZZForm\">");
            foreach (AComponent c in Objects.OrderBy(o => o.Index).Concat(AuthObjects))
            {
                if (c.STATUS_CODE == "HIDDEN") { hidden.Add(c); continue; }
                // The first visible field opens a row, and NEW_LINE closes the open row first:
                // fields A, B with NEW_LINE, and C give rows "A" and "B C". When every field is
                // hidden, no row is written.
                if (!open || c.NEW_LINE) output.Write((open ? "</tr>\n" : "") + "<tr>");
                open = true;
                output.Write("<th>" + Window.H(c.Caption) + (c.Compulsory ? " <span class=\"ZZCompulsory\">*</span>" : "") +
                    "</th><td colspan=\"" + c.COLSPAN + "\">");
                c.Write(output, window);
                output.Write("</td>");
            }
            output.Write((open ? "</tr>" : "") + "</table>\n");
            foreach (AComponent c in hidden) c.Write(output, window);
        }
    }

    /// <summary>
    /// The page: one HTML form that posts back to itself with the status data, the messages, the
    /// toolbars, the quick search, the forms and the list panels.
    /// </summary>
    public class Window
    {
        /// <summary>
        /// ZZEvent stores the event, status and options in the hidden ZZEvent fields and submits;
        /// DEFAULT first empties every input of class zzf. RefreshData asks the same page for query
        /// u with field n's value. It then fills each field that ZZDepends maps for u from the
        /// matching column of the JSON answer, using '' when that column is absent.
        /// </summary>
        private const string Script =
            "function ZZEvent(a, s, o) { var f = document.getElementById('ZZForm');\n" +
            "  if (a == 'DEFAULT') { var e = f.querySelectorAll('.zzf'); for (var i = 0; i < e.length; i++) e[i].value = ''; }\n" +
            "  f.ZZEventArgs.value = a; f.ZZEventStatus.value = s; f.ZZEventOpts.value = o || ''; f.submit(); }\n" +
            "function ZZPage(n, p) { document.getElementById('ZZForm')[n].value = p; ZZEvent('RETRIEVE', 'VIEW'); }\n" +
            "function RefreshData(u, m, n) { var f = document.getElementById('ZZForm'), x = new XMLHttpRequest();\n" +
            "  x.open('GET', f.getAttribute('action') + '?ZZUGET=' + encodeURIComponent(u) + '&ZZVALUE=' + encodeURIComponent(f[n].value) +\n" +
            "    '&ZZLiveBlock=' + encodeURIComponent(f.ZZLiveBlock.value));\n" +
            "  x.onload = function () { var d = JSON.parse(x.responseText || '{}'), c = ZZDepends[u] || {};\n" +
            "    for (var k in c) if (f[c[k]]) f[c[k]].value = d[k] || ''; };\n" +
            "  x.send(); }\n";

        private string _Action = "";
        private WebPanels _Panels = new WebPanels();
        private List<WebLookup> _Lookups = new List<WebLookup>();
        private List<XForm> _Forms = new List<XForm>();
        private List<WebCellsPanel> _WxfPanels = new List<WebCellsPanel>();
        private List<WebBTNS> _ToolBars = new List<WebBTNS>();
        internal ZZCaptions Captions = new ZZCaptions();

        public StreamContext Trans { get; set; }
        public string ZZLiveBlock { get; set; } = "";
        public string LOGON_LANG { get; set; } = "";
        public string DbName { get; set; } = "";
        public string VIEW_STATUS_CODE { get; set; } = "";
        public string VIEW_STAGEU_CODE { get; set; } = "";
        public XStatus WindowsStatus { get; set; } = new XStatus();
        public string UID_CODE { get; set; } = "";
        public string Template { get; set; } = "";
        public List<LogisticException> Exceptions { get; set; } = new List<LogisticException>();

        internal static string H(string text)
        {
            // Null encodes as "", so callers may pass unset values.
            return HttpUtility.HtmlEncode(text ?? "");
        }

        internal static string Hidden(string name, string value)
        {
            return "<input type=\"hidden\" name=\"" + H(name) + "\" value=\"" + H(value) + "\">";
        }

        /// <summary>
        /// A JavaScript (and JSON) string literal of text.
        /// </summary>
        internal static string Js(string text)
        {
            StringBuilder literal = new StringBuilder("\"");
            foreach (char c in text ?? "")
                literal.Append(c < ' ' || "\"\\'<>&".IndexOf(c) >= 0 ? "\\u" + ((int)c).ToString("x4") : c.ToString());
            return literal.Append('"').ToString();
        }

        internal static string Js(IDictionary<string, string> values)
        {
            return "{" + string.Join(",", values.Select(kv => Js(kv.Key) + ":" + Js(kv.Value))) + "}";
        }

        /// <summary>
        /// The view status; empty means VIEW.
        /// </summary>
        internal string Status
        {
            get { return VIEW_STATUS_CODE == "" ? "VIEW" : VIEW_STATUS_CODE; }
        }

        /// <summary>
        /// The signed-in user of ZZLiveBlock, found once in OnInit.
        /// </summary>
        internal string LOGON_ID { get; private set; } = "";

        public void AddPanels(WebPanels panels) { _Panels = panels; }
        public void AddLookUp(WebLookup lookup) { _Lookups.Add(lookup); }
        public void AddWebForm(XForm form) { _Forms.Add(form); }
        public void AddWxfPanel(WebCellsPanel panel) { _WxfPanels.Add(panel); }
        public void AddToolBar(WebBTNS toolbar) { _ToolBars.Add(toolbar); }

        /// <summary>
        /// Loads the captions and takes the posted values of the fields and the quick search.
        /// </summary>
        public void OnInit(HttpContext context)
        {
            // FilePath leaves out the query string, so the form posts back to the bare page path.
            _Action = context.Request.FilePath;
            // ZZLiveBlock must be set beforehand; an unknown block gives "" as the user.
            LOGON_ID = XLiveManagement.getInstance().ZZLOGON_ID(ZZLiveBlock);
            Captions.DbName = DbName;
            Captions.LoadCaption();
            // Only fields added through AddObject are filled; AuthObjects keep their Text.
            foreach (AComponent c in _Forms.SelectMany(f => f.Objects))
                c.Text = ZZGeneral.XRequest(c.Name);
            foreach (WebLookup lookup in _Lookups)
            {
                lookup.Text = ZZGeneral.XRequest(lookup.Name);
                lookup.XWebOption.Text = ZZGeneral.XRequest(lookup.XWebOption.Name);
            }
        }

        public void Render(HtmlTextWriter output)
        {
            // Marks the next request as a postback, which XStatus reads back.
            WindowsStatus["IsPostBack"] = "1";
            // The event fields are cleared so a later plain submit carries no stale event, while
            // their hidden inputs still exist for ZZEvent to fill.
            foreach (string oneShot in new[] { "ZZEventArgs", "ZZEventOpts", "ZZEventStatus", "ZZEventStage" })
                WindowsStatus[oneShot] = "";
            WindowsStatus["LOGON_LANG"] = LOGON_LANG;
            // Panel values go out Base64-encoded and come back through dbTab.Create on the next
            // post.
            WindowsStatus["ZZPanels"] = _Panels.Encode();
            var depends = new Dictionary<string, Dictionary<string, string>>();
            foreach (var d in _Forms.SelectMany(f => f.Depends))
            {
                // Groups dependency rows by query, mapping each UGET_CODE to a map of column to
                // field, which the script reads as ZZDepends; a repeated column keeps its last
                // field.
                if (!depends.ContainsKey(d["UGET_CODE"])) depends[d["UGET_CODE"]] = new Dictionary<string, string>();
                depends[d["UGET_CODE"]][d["COLUMN_NAME"]] = d["FIELD_NAME"];
            }
            output.Write("<!DOCTYPE html>\n<html><head><meta charset=\"utf-8\"><title>" + H(Captions.Caption(UID_CODE, "lbl_" + UID_CODE)) +
                "</title>\n<script>\nvar ZZDepends = {" + string.Join(",", depends.Select(d => Js(d.Key) + ":" + Js(d.Value))) + "};\n" + Script +
                "</script></head>\n<body>\n<form id=\"ZZForm\" method=\"post\" action=\"" + H(_Action) + "\">\n");
            // Every status value becomes a hidden input, including the ZZEvent fields the script
            // writes into.
            foreach (var status in WindowsStatus)
                output.Write(Hidden(status.Key, status.Value) + "\n");
            output.Write("<ul class=\"ZZMessages\">");
            // Each message joins the caption of "lbl_" plus the exception name, the caption of its
            // Logistic code, and its Refx, encoded as one string.
            foreach (LogisticException ex in Exceptions)
                output.Write("<li>" + H(Captions.Caption(UID_CODE, "lbl_" + ex.Name) + " " + Captions.Caption(UID_CODE, ex.Logistic) + " " + ex.Refx) + "</li>");
            output.Write("</ul>\n");
            // All components write inside the form so their inputs post back with it.
            foreach (WebBTNS toolbar in _ToolBars) toolbar.Render(output, this);
            foreach (WebLookup lookup in _Lookups) lookup.Write(output, this);
            foreach (XForm form in _Forms) form.Render(output, this);
            foreach (WebCellsPanel panel in _WxfPanels) panel.Render(output, this);
            output.Write("</form>\n</body></html>\n");
        }
    }
}
