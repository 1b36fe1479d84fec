using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;

using Dot.StreamObject;
using Ixlelin.Framework.Util;

namespace Ixlelin.Framework.Business
{
    /// <summary>
    /// The page action the web host calls: OnInit, Process (which dispatches ZZEventArgs to the
    /// handlers), then Render into the response. A ZZUGET request is answered with the first row
    /// of that query whose first column equals ZZVALUE, for a signed-in user.
    /// </summary>
    public class BaseAction : IHttpHandler
    {
        public StreamContext Trans { get; set; }
        public string DbName { get; set; } = "";
        public string ZZEventArgs { get; set; } = "";
        public string ZZVIEW_STATUS_CODE { get; set; } = "";

        public bool IsReusable
        {
            get { return false; }
        }

        public void ProcessRequest(HttpContext context)
        {
            if (ZZGeneral.XRequest("ZZUGET") != "")
            {
                context.Response.ContentType = "application/json";
                context.Response.Write(Ixlelin.Framework.UI.Window.Js(Answer()));
                return;
            }
            OnInit(context);
            Process();
            context.Response.ContentType = "text/html";
            HtmlTextWriter writer = new HtmlTextWriter(context.Response.Output);
            Render(writer);
            writer.Flush();
        }

        private Dictionary<string, string> Answer()
        {
            Dictionary<string, string> row = new Dictionary<string, string>();
            XLiveManagement live = XLiveManagement.getInstance();
            live.DbName = ZZGeneral.DbName();
            if (live.ZZLOGON_ID(ZZGeneral.XRequest("ZZLiveBlock")) == "") return row;
            string value = ZZGeneral.XRequest("ZZVALUE");
            ZZQLite query;
            QueryRows rows = ZZSQLStatement.Rows(new StreamContext(live.DbName), ZZGeneral.XRequest("ZZUGET"), out query);
            for (; !rows.EOF; rows.MoveNext())
            {
                if (Convert.ToString(rows[0]) != value) continue;
                for (int i = 0; i < query.AttributeMappings.Count; i++)
                    row[query.AttributeMappings[i].Name] = Convert.ToString(rows[i]);
                break;
            }
            return row;
        }

        public virtual void OnInit(HttpContext context) { }
        public virtual void Render(HtmlTextWriter writer) { }
        public virtual void OnRetrieve(string code) { }
        public virtual void OnDefault() { }
        public virtual void OnAddNew() { }
        public virtual void OnUpdate() { }
        public virtual void OnDelete() { }
        public virtual void OnUserDef(string action, string code) { }

        /// <summary>
        /// RETRIEVE;code, DEFAULT, ADDNEW, UPDATE, DELETE, SAVE (ADDNEW in that view status, else
        /// UPDATE), USERDEF;action;code; an empty event (a first open, a link) retrieves.
        /// </summary>
        public virtual void Process()
        {
            string[] part = (ZZEventArgs + ";;").Split(';');
            switch (part[0])
            {
                case "":
                case "RETRIEVE": OnRetrieve(part[1]); break;
                case "DEFAULT": OnDefault(); break;
                case "ADDNEW": OnAddNew(); break;
                case "UPDATE": OnUpdate(); break;
                case "DELETE": OnDelete(); break;
                case "SAVE":
                    if (ZZVIEW_STATUS_CODE == "ADDNEW") OnAddNew();
                    else OnUpdate();
                    break;
                case "USERDEF": OnUserDef(part[1], part[2]); break;
            }
        }
    }
}
