using System.Collections.Generic;
using System.Linq;

using Dot.StreamObject;
using Ixlelin.Framework.Util;

namespace Ixlelin.Framework
{
    /// <summary>
    /// Captions by form and label: the form's own, else the common one (form ''), else the label.
    /// </summary>
    public class ZZCaptions
    {
        private Dictionary<string, string> _Captions = new Dictionary<string, string>();

        public string DbName { get; set; } = "";

        /// <summary>
        /// SQL giving the caption of the label expression for the form expression.
        /// </summary>
        internal static string Sql(string uid, string label)
        {
            return "COALESCE((SELECT CAPTION FROM ZZCAPTION c WHERE c.LABEL_ID = " + label + " AND c.UID_CODE IN (" + uid +
                ", '') ORDER BY c.UID_CODE DESC LIMIT 1), " + label + ")";
        }

        public void LoadCaption()
        {
            foreach (var row in new StreamContext(DbName).Query("SELECT UID_CODE, LABEL_ID, CAPTION FROM ZZCAPTION"))
                _Captions[row["UID_CODE"] + "|" + row["LABEL_ID"]] = row["CAPTION"];
        }

        public string Caption(string uid, string label)
        {
            string caption;
            if (_Captions.TryGetValue(uid + "|" + label, out caption) || _Captions.TryGetValue("|" + label, out caption))
                return caption;
            return label;
        }

        public string Caption(string label)
        {
            return Caption("", label);
        }
    }

    /// <summary>
    /// The signed-in sessions by live block; "" for an unknown block, which holds no rights.
    /// </summary>
    public class XLiveManagement
    {
        private static XLiveManagement _Instance = new XLiveManagement();

        public static XLiveManagement getInstance()
        {
            return _Instance;
        }

        public string DbName { get; set; } = "";

        private string Live(string block, string column)
        {
            foreach (var row in new StreamContext(DbName).Query("SELECT LOGON_ID, LOGON_LANG FROM ZZLIVEBLK WHERE LIVE_BLOCK = @p0", block ?? ""))
                return row[column];
            return "";
        }

        public string ZZLOGON_ID(string block)
        {
            return Live(block, "LOGON_ID");
        }

        public string LOGON_LANG(string block)
        {
            return Live(block, "LOGON_LANG");
        }
    }

    /// <summary>
    /// One option list of the form: value and caption, in order. Each Process makes a new list.
    /// </summary>
    public class XOption
    {
        public string UID_CODE { get; set; } = "";
        public StreamContext Trans { get; set; }
        public string OPT_CODE { get; set; } = "";
        public List<KeyValuePair<string, string>> Option { get; set; } = new List<KeyValuePair<string, string>>();

        public void Process()
        {
            Option = Trans.Query("SELECT o.OPT_VALUE, " + ZZCaptions.Sql("o.UID_CODE", "o.LABEL_ID") +
                " AS CAPTION FROM ZZOPTION o WHERE o.UID_CODE = @p0 AND o.OPT_CODE = @p1 ORDER BY o.OPT_ORDER", UID_CODE, OPT_CODE)
                .Select(r => new KeyValuePair<string, string>(r["OPT_VALUE"], r["CAPTION"])).ToList();
        }
    }

    /// <summary>
    /// The form's field dependencies: which field a column of a query answer fills.
    /// </summary>
    public class XDepend
    {
        public string UID_CODE { get; set; } = "";
        public StreamContext Trans { get; set; }
        public List<Dictionary<string, string>> Depends { get; set; } = new List<Dictionary<string, string>>();

        public void Process()
        {
            Depends = Trans.Query("SELECT UGET_CODE, COLUMN_NAME, FIELD_NAME FROM ZZDEPEND WHERE UID_CODE = @p0", UID_CODE);
        }
    }

    /// <summary>
    /// The custom fields of the form, one VContexts each, by ORDINAL.
    /// </summary>
    public class ZZCDF
    {
        public string UID_CODE { get; set; } = "";
        public StreamContext Trans { get; set; }
        public List<VContexts> ZZCDFS { get; set; } = new List<VContexts>();

        public void Process()
        {
            ZZCDFS = Trans.Query("SELECT CDF_CODE, CDF_TP_CODE, CDF_LENGTH, DECIMAL_POINT, STATUS_CODE, COLUMN_NULLABLE, LABEL_ID, CDF_NAME01, ORDINAL FROM ZZCDFDEF WHERE UID_CODE = @p0 ORDER BY ORDINAL", UID_CODE)
                .Select(r => new VContexts(r)).ToList();
        }
    }

    /// <summary>
    /// The buttons of the sets in BTNS_CODE (separated by ';'), in order.
    /// </summary>
    public class dbToolbar
    {
        public string BTNS_CODE { get; set; } = "";
        public string UID_CODE { get; set; } = "";
        public StreamContext Trans { get; set; }
        public string DATA_STATUS { get; set; } = "";
        public Ixlelin.Framework.UI.WebBTNS XWebBTNS { get; set; } = new Ixlelin.Framework.UI.WebBTNS();

        protected void Load(string classCode)
        {
            XWebBTNS = new Ixlelin.Framework.UI.WebBTNS();
            foreach (string set in BTNS_CODE.Split(';').Where(s => s != ""))
                XWebBTNS.Buttons.AddRange(Trans.Query("SELECT " + ZZCaptions.Sql("@p0", "t.LABEL_ID") +
                    " AS CAPTION, t.BTN_EVENT, t.EVENT_STATUS, t.VIEW_STATUS FROM ZZTOOLBAR t WHERE t.BTNS_CODE = @p1 AND (@p2 = '' OR t.BTN_CLASS_CODE = @p2) ORDER BY t.BTN_ORDER",
                    UID_CODE, set, classCode).Select(r => new VContexts(r)));
        }

        public virtual void Process()
        {
            Load("");
        }
    }

    /// <summary>
    /// As dbToolbar, only the buttons of BTN_CLASS_CODE.
    /// </summary>
    public class ZZBTNS : dbToolbar
    {
        public string BTN_CLASS_CODE { get; set; } = "";
        public string VIEW_STAGEU_CODE { get; set; } = "";

        public override void Process()
        {
            Load(BTN_CLASS_CODE);
        }
    }

    /// <summary>
    /// The window's panels, with the values posted back with the page in ZZPanels.
    /// </summary>
    public class dbTab
    {
        public string UID_CODE { get; set; } = "";
        public StreamContext Trans { get; set; }
        public Ixlelin.Framework.UI.WebPanels Panels { get; set; } = new Ixlelin.Framework.UI.WebPanels();

        public void Create()
        {
            Spliter posted = new Spliter(ZZGeneral.XRequest("ZZPanels"));
            posted.DecodeBase64 = true;
            posted.Split();
            Panels = new Ixlelin.Framework.UI.WebPanels();
            foreach (var kv in posted) Panels[kv.Key] = kv.Value;
        }
    }

    /// <summary>
    /// The status data: the request's values whose names start with ZZ, LOGON_LANG and IsPostBack.
    /// </summary>
    public class XStatus : VContexts
    {
        public void OnInit(System.Web.HttpContext context)
        {
            foreach (string key in context.Request.QueryString.AllKeys.Concat(context.Request.Form.AllKeys))
                if (key != null && key.StartsWith("ZZ")) this[key] = ZZGeneral.XRequest(key);
            this["LOGON_LANG"] = ZZGeneral.XRequest("LOGON_LANG");
            this["IsPostBack"] = ZZGeneral.XRequest("IsPostBack");
        }
    }
}
