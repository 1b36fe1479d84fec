/*
 * Renders form fields and the toolbar as HTML text into a TextWriter for a Window. Write chooses a
 * hidden input or the field's own Render. Each Render override checks Editable against
 * window.Status to add readonly or disabled. A text box with a WebBrowser also gets a datalist
 * filled from query rows. WebLookup combines a search box, a column select and a retrieve button,
 * and WebPanels stores values under "panel.key" names.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;

using Ixlelin.Framework.Util;

namespace Ixlelin.Framework.UI
{
    /// <summary>
    /// A field of the form. It is editable when the window's view status is one of the items of
    /// STATUS_CODE, read-only otherwise, and a hidden input when STATUS_CODE is HIDDEN.
    /// </summary>
    public class AComponent
    {
        public string Name { get; set; } = "";
        public string Text { get; set; } = "";
        public string Caption { get; set; } = "";
        public string STATUS_CODE { get; set; } = "";
        public string OnBlurEvents { get; set; } = "";
        public int Length { get; set; }
        public int Height { get; set; }
        public int Decimal_Point { get; set; }
        public int COLSPAN { get; set; } = 1;
        public int ROWSPAN { get; set; } = 1;
        public int Index { get; set; }
        public bool Compulsory { get; set; }
        public bool NEW_LINE { get; set; }
        public bool NEW_CELL { get; set; }
        public bool LINE_REVEAL { get; set; }

        internal bool Editable(Window window)
        {
            // Items are compared exactly, without trimming. "ADDNEW,UPDATE" is editable in ADDNEW
            // and UPDATE, but "ADDNEW, UPDATE" does not match UPDATE. An empty STATUS_CODE matches
            // only an empty status.
            return STATUS_CODE.Split(',').Contains(window.Status);
        }

        protected virtual string Value()
        {
            return Text;
        }

        /// <summary>
        /// The opening of an input of type with the common attributes, left open for more.
        /// </summary>
        protected string Input(Window window, string type)
        {
            // Name, Text and OnBlurEvents are escaped with Window.H. The tag is left unclosed so
            // callers can append attributes and ">".
            return "<input type=\"" + type + "\" name=\"" + Window.H(Name) + "\" id=\"" + Window.H(Name) + "\" value=\"" + Window.H(Text) +
                "\" class=\"zzf\"" + (Length > 0 ? " size=\"" + Length + "\"" : "") + (Editable(window) ? "" : " readonly") +
                (OnBlurEvents != "" ? " onblur=\"" + Window.H(OnBlurEvents) + "\"" : "");
        }

        internal void Write(TextWriter output, Window window)
        {
            // Only the exact text HIDDEN hides the field. The hidden value comes from Value(), so
            // WebOption can fall back to its first option.
            if (STATUS_CODE == "HIDDEN")
                output.Write(Window.Hidden(Name, Value()));
            else
                Render(output, window);
        }

        protected virtual void Render(TextWriter output, Window window)
        {
            output.Write(Input(window, "text") + ">");
        }
    }

    public class WebTextBox : AComponent
    {
        public WebBrowser Browser { get; set; }
        public string UGET_CODE { get; set; } = "";

        protected override void Render(TextWriter output, Window window)
        {
            // Without a browser, or while read-only, this is a plain input; choices are offered
            // only while editable.
            if (Browser == null || !Editable(window))
            {
                base.Render(output, window);
                return;
            }
            // The list attribute ties the input to the datalist with id Name + "_list", written
            // right after it.
            output.Write(Input(window, "text") + " list=\"" + Window.H(Name) + "_list\">");
            Browser.Render(output, window, Name + "_list");
        }
    }

    /// <summary>
    /// The choices of a text box: the ACTIVE_FIELD values of the query UGET_CODE, for a signed-in
    /// user.
    /// </summary>
    public class WebBrowser
    {
        public string UGET_CODE { get; set; } = "";
        public string Data_Viewer { get; set; } = "";
        public string ACTIVE_FIELD { get; set; } = "";

        internal void Render(TextWriter output, Window window, string id)
        {
            output.Write("<datalist id=\"" + Window.H(id) + "\">");
            // Rows are read only for a signed-in window; otherwise the datalist stays empty.
            if (window.LOGON_ID != "")
            {
                ZZQLite query;
                var rows = ZZSQLStatement.Rows(window.Trans, UGET_CODE, out query);
                // Precondition: ACTIVE_FIELD must equal one query column as TABLE.COLUMN;
                // otherwise column is -1 and reading rows[-1] throws.
                int column = query.AttributeMappings.FindIndex(m => m.TableName + "." + m.ColumnName == ACTIVE_FIELD);
                for (; !rows.EOF; rows.MoveNext())
                    output.Write("<option value=\"" + Window.H(System.Convert.ToString(rows[column])) + "\">");
            }
            output.Write("</datalist>");
        }
    }

    public class WebMemoBox : AComponent
    {
        protected override void Render(TextWriter output, Window window)
        {
            // Height sets the visible rows and Length the columns; Text is escaped as the element
            // content.
            output.Write("<textarea name=\"" + Window.H(Name) + "\" id=\"" + Window.H(Name) + "\" class=\"zzf\" rows=\"" + Height +
                "\" cols=\"" + Length + "\"" + (Editable(window) ? "" : " readonly") + ">" + Window.H(Text) + "</textarea>");
        }
    }

    public class WebDateBox : AComponent
    {
        public string Title { get; set; } = "";

        protected override void Render(TextWriter output, Window window)
        {
            output.Write(Input(window, "date") + " title=\"" + Window.H(Title) + "\">");
        }
    }

    public class WebFloatBox : AComponent
    {
        protected override void Render(TextWriter output, Window window)
        {
            output.Write(Input(window, "number") + " step=\"any\">");
        }
    }

    public class WebCheckBox : AComponent
    {
        protected override void Render(TextWriter output, Window window)
        {
            // Checked only when Text is exactly "Y". A disabled box is not submitted with the
            // form.
            output.Write("<input type=\"checkbox\" name=\"" + Window.H(Name) + "\" value=\"Y\"" +
                (Text == "Y" ? " checked" : "") + (Editable(window) ? "" : " disabled") + ">");
        }
    }

    public class WebHideBox : AComponent
    {
        protected override void Render(TextWriter output, Window window)
        {
            // Always a hidden input, whatever STATUS_CODE holds.
            output.Write(Window.Hidden(Name, Text));
        }
    }

    public class WebCaption : AComponent
    {
        protected override void Render(TextWriter output, Window window)
        {
            output.Write("<span id=\"" + Window.H(Name) + "\">" + Window.H(Text) + "</span>");
        }
    }

    /// <summary>
    /// A choice of Option (value, caption). Read-only, it offers only the chosen value; hidden, it
    /// holds Text or else the first value.
    /// </summary>
    public class WebOption : AComponent
    {
        public List<KeyValuePair<string, string>> Option { get; set; } = new List<KeyValuePair<string, string>>();
        public string VIEW_STATUS_CODE { get; set; } = "";

        public void Add(string key, string caption)
        {
            Option.Add(new KeyValuePair<string, string>(key, caption));
        }

        protected override string Value()
        {
            // A non-empty Text wins; otherwise the first key is used, and with no options the
            // result is Text, that is "".
            return Text != "" || Option.Count == 0 ? Text : Option[0].Key;
        }

        protected override void Render(TextWriter output, Window window)
        {
            bool editable = Editable(window);
            output.Write("<select name=\"" + Window.H(Name) + "\" id=\"" + Window.H(Name) + "\" class=\"zzf\">");
            // While read-only, only the option equal to Text is listed, so the select can only
            // post that value. If Text matches no option, the select is empty.
            foreach (var option in Option.Where(o => editable || o.Key == Text))
                output.Write("<option value=\"" + Window.H(option.Key) + "\"" + (option.Key == Text ? " selected" : "") + ">" + Window.H(option.Value) + "</option>");
            output.Write("</select>");
        }
    }

    /// <summary>
    /// The quick search: its text box, the column selector XWebOption and the search button.
    /// </summary>
    public class WebLookup : AComponent
    {
        public WebLookup()
        {
            // A fixed name, and STATUS_CODE "VIEW" makes the box editable only in view status
            // VIEW.
            Name = "Txt_Quick_Lookup";
            STATUS_CODE = "VIEW";
        }

        public string UGET_CODE { get; set; } = "";
        public Dot.StreamObject.StreamContext Trans { get; set; }
        public string DbName { get; set; } = "";
        public WebOption XWebOption { get; set; } = new WebOption();

        protected override void Render(TextWriter output, Window window)
        {
            output.Write("<div class=\"ZZLookup\">" + Input(window, "search") + ">");
            XWebOption.Write(output, window);
            // Raises "RETRIEVE;LOOKUP" with status VIEW; BaseAction.Process passes this to
            // OnRetrieve with code "LOOKUP".
            output.Write("<button type=\"button\" onclick=\"ZZEvent('RETRIEVE;LOOKUP','VIEW')\">" +
                Window.H(window.Captions.Caption(window.UID_CODE, "lbl_Quick_Lookup")) + "</button></div>\n");
        }
    }

    /// <summary>
    /// Toolbar buttons (CAPTION, BTN_EVENT, EVENT_STATUS, VIEW_STATUS); a button shows in the view
    /// statuses it names.
    /// </summary>
    public class WebBTNS
    {
        public List<VContexts> Buttons = new List<VContexts>();

        internal void Render(TextWriter output, Window window)
        {
            output.Write("<div class=\"ZZToolbar\">");
            // VIEW_STATUS is a comma list matched exactly. Event and status are quoted by
            // Window.Js, then the whole onclick is escaped by Window.H.
            foreach (VContexts button in Buttons.Where(b => b["VIEW_STATUS"].Split(',').Contains(window.Status)))
                output.Write("<button type=\"button\" onclick=\"" + Window.H("ZZEvent(" + Window.Js(button["BTN_EVENT"]) + "," + Window.Js(button["EVENT_STATUS"]) + ")") +
                    "\">" + Window.H(button["CAPTION"]) + "</button>");
            output.Write("</div>\n");
        }
    }

    /// <summary>
    /// Values by panel and key; a VContexts value is kept in its encoded form.
    /// </summary>
    public class WebPanels : VContexts
    {
        public string this[string panel, string key]
        {
            // The panel and key are joined with a dot: panel "P1" and key "NAME" use entry
            // "P1.NAME".
            get { return this[panel + "." + key]; }
            set { this[panel + "." + key] = value; }
        }

        public VContexts getVContexts(string panel, string key)
        {
            // Reads back what setValue stored with Encode, splitting the stored text with
            // DecodeBase64 set.
            Spliter values = new Spliter(this[panel, key]);
            values.DecodeBase64 = true;
            values.Split();
            return values;
        }

        public void setValue(string panel, string key, VContexts values)
        {
            this[panel, key] = values.Encode();
        }
    }
}
