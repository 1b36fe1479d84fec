/*
 * Shows one page of a query's rows as an HTML table with page links. OnInit reads the posted page
 * number. Render writes that number back as a hidden field, checks the user's ACCESS right, and
 * walks the query's rows, writing only that page's rows. It then writes links that repost the form
 * through the page script's ZZPage.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;

using Dot.StreamObject;
using Ixlelin.Framework.Util;

namespace Ixlelin.Framework.UI
{
    /// <summary>
    /// The list of the query USQL_CODE, PageSize rows a page, with page links; with WxfLook_Up a
    /// row click picks that row (RETRIEVE;PICKUP with its PK_DATA). Rows show only to a user who
    /// holds ACCESS on UID_CODE. VIEW_STATUS holds its page, posted back as Name_PAGE.
    /// </summary>
    public class WebCellsPanel
    {
        public string ZZMUKI_EDITION { get; set; } = "";
        public string Name { get; set; } = "";
        public string UID_CODE { get; set; } = "";
        public string USQL_CODE { get; set; } = "";
        public string STATUS_CODE { get; set; } = "";
        public bool IsRender { get; set; }
        public int PageSize { get; set; } = 10;
        public bool WxfLook_Up { get; set; }
        public VContexts VIEW_STATUS { get; set; } = new VContexts();
        public StreamContext Trans { get; set; }
        public string VIEW_STATUS_CODE { get; set; } = "";
        public string VIEW_STAGEU_CODE { get; set; } = "";

        public void OnInit(System.Web.HttpContext context)
        {
            VIEW_STATUS = new VContexts();
            // A missing or non-numeric posted value reads as page 0 in getInteger.
            VIEW_STATUS["PAGE"] = ZZGeneral.XRequest(Name + "_PAGE");
        }

        internal void Render(TextWriter output, Window window)
        {
            int page = VIEW_STATUS.getInteger("PAGE");
            // This is written before the access check, so the page number still posts back when
            // the table is hidden.
            output.Write(Window.Hidden(Name + "_PAGE", page.ToString()) + "\n");
            ZZDocsPermission docs = new ZZDocsPermission();
            docs.Trans = Trans;
            if (!IsRender || !docs.AccessRight(UID_CODE, window.LOGON_ID, "ACCESS")) return;

            ZZQLite query;
            QueryRows rows = ZZSQLStatement.Rows(Trans, USQL_CODE, out query);
            ZZCOLUMN column = new ZZCOLUMN();
            column.Trans = Trans;
            // getDefault loads each column into the one shared column object, so its PK_COLUMN_BIT
            // must be read at once; ToArray runs this for every mapping before any row is read.
            bool[] key = query.AttributeMappings.Select(m => { column.getDefault(m.TableName, m.ColumnName); return column.PK_COLUMN_BIT; }).ToArray();
            output.Write("<table class=\"ZZWxf\" id=\"" + Window.H(Name) + "\"><tr>" +
                string.Concat(query.AttributeMappings.Select(m => "<th>" + Window.H(window.Captions.Caption(UID_CODE, "lbl_" + m.Name)) + "</th>")) + "</tr>\n");
            int count = 0;
            for (; !rows.EOF; rows.MoveNext(), count++)
            {
                // Every row is read so that count ends as the total; with PageSize 10 and page 2,
                // only rows 20 to 29 are written.
                if (count / PageSize != page) continue;
                string pk = "", cells = "";
                for (int i = 0; i < key.Length; i++)
                {
                    string value = Convert.ToString(rows[i], CultureInfo.InvariantCulture);
                    // The Base64 "COLUMN=value" parts joined by '|' are the form that a Spliter
                    // with DecodeBase64 reads back.
                    if (key[i]) pk += (pk == "" ? "" : "|") + ZZGeneral.Base64Encoder(query.AttributeMappings[i].ColumnName + "=" + value);
                    cells += "<td>" + Window.H(value) + "</td>";
                }
                output.Write("<tr" + (WxfLook_Up ? " onclick=\"" + Window.H("ZZEvent('RETRIEVE;PICKUP','VIEW'," + Window.Js(pk) + ")") + "\"" : "") + ">" + cells + "</tr>\n");
            }
            rows.Close();
            output.Write("</table>\n<div class=\"ZZPages\">");
            // 25 rows at PageSize 10 give links 1 to 3; the current page is shown bold, not as a
            // link.
            for (int p = 0; p * PageSize < count; p++)
                output.Write(p == page ? "<b>" + (p + 1) + "</b> " :
                    "<a href=\"#\" onclick=\"" + Window.H("ZZPage(" + Window.Js(Name + "_PAGE") + "," + p + ")") + "\">" + (p + 1) + "</a> ");
            output.Write("</div>\n");
        }
    }
}
