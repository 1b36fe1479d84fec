/*
 * Builds, fills and renders one data-entry screen for a single record type. OnInit reads the
 * session status values and opens a StreamContext on the database. It then sets up the panels, a
 * quick-field option list, a lookup, the form controls with their layout, option lists,
 * custom-defined fields, permission-gated audit captions and a paged grid, and registers all of
 * them with one Window. setValue copies control text into the entity, and getValue copies the
 * entity back into the controls and a panel key. Render builds the toolbar, writes the view status
 * and stage back into the status store, and renders the window. OnInit is expected to run first,
 * because Trans, oXForm and the window's contents are created only there.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;
using Dot.StreamObject;
using Ixlelin.Framework;
using Ixlelin.Framework.Util;
using Ixlelin.Framework.Business;
using Ixlelin.Framework.UI;

namespace Ixlelin.UserPanel
{
    /// <summary>
    /// UID02188AV
    /// </summary>
    public class UID02188AV
    {
        /// <summary>
        /// Used only as the tag for the trace call in OnInit.
        /// </summary>
        const string ZFILE_NAME = "UID02188AV";
        /// <summary>
        /// Passed to the grid panel as its ZZMUKI_EDITION in OnInit.
        /// </summary>
        const string IXLELIN_EDITION = "MIN";

        #region HTML Members
        /// <summary>
        /// Created in OnInit, so it stays null until then. Every form control is added to it, and
        /// it is then handed to the window.
        /// </summary>
        XForm oXForm;
        /// <summary>
        /// Created in OnInit from DbName. It is then given to the converter, the permission check,
        /// the panel, lookup, option, dependency and custom-field builders, the window, the grid
        /// and the toolbar builders, so all of them work on the same context.
        /// </summary>
        StreamContext Trans;
        #endregion HTML Members

        #region Members

        #region Panels
        /// <summary>
        /// This starting instance is replaced in OnInit by the panels that dbTab builds for this
        /// screen code. Code that reads ZZPanels before OnInit sees the empty one.
        /// </summary>
        private WebPanels objWebPanels = new WebPanels();
        #endregion Panel

        #region Early
        XEventArgs objXEventArgs = new XEventArgs();
        /// <summary>
        /// Decides in OnInit whether the security and audit captions are added to the form at all.
        /// </summary>
        ZZDocsPermission _DocsPermission = new ZZDocsPermission();
        /// <summary>
        /// Key-value status store bound to the HttpContext in OnInit. Its entries are read into the
        /// string properties there, and Render writes the view status and stage back before passing
        /// the whole store to the window.
        /// </summary>
        XStatus _STATUS_DATA = new XStatus();
        /// <summary>
        /// Quick lookup whose field list is objWebOption. It is registered with the window during
        /// OnInit.
        /// </summary>
        WebLookup objWebLookup = new WebLookup();
        /// <summary>
        /// Field chooser for the quick lookup. Its entry keys take the form "table.column", and its
        /// display text comes from the captions.
        /// </summary>
        WebOption objWebOption = new WebOption();
        /// <summary>
        /// Collects the panels, lookup, form, grid and toolbar, and produces the page output in
        /// Render.
        /// </summary>
        Window oWindow = new Window();
        /// <summary>
        /// Replaced in Render by the buttons the BASIC toolbar builder produces.
        /// </summary>
        WebBTNS objWebBTNS = new WebBTNS();
        /// <summary>
        /// Paged grid panel. It is configured and initialised in OnInit, then given the current
        /// view status and stage in Render.
        /// </summary>
        WebCellsPanel _WebCellsPanel = new WebCellsPanel();
        #endregion Early

        #region Objects
        /// <summary>
        /// Read-only security, audit and stage captions. getValue fills their text from the entity,
        /// but they reach the form only when the SECURITY_CODE access check in OnInit passes.
        /// </summary>
        WebCaption objZUPMRTBM_USECURITY_CODE1 = new WebCaption();
        WebCaption objZUPMRTBM_USECURITY_CODE2 = new WebCaption();
        WebCaption objZUPMRTBM_USECURITY_CODE3 = new WebCaption();
        WebCaption objZUPMRTBM_USECURITY_CODE4 = new WebCaption();
        WebCaption objZUPMRTBM_USECURITY_CODE5 = new WebCaption();
        WebCaption objZUPMRTBM_USECURITY_CODE6 = new WebCaption();
        WebCaption objZUPMRTBM_UZADD_DATE = new WebCaption();
        WebCaption objZUPMRTBM_UZADD_USER = new WebCaption();
        WebCaption objZUPMRTBM_UZCHG_DATE = new WebCaption();
        WebCaption objZUPMRTBM_UZCHG_USER = new WebCaption();
        WebCaption objZUPMRTBM_USECURITY_RIGHT = new WebCaption();
        WebCaption objZUPMRTBM_USTAGE_CODE = new WebCaption();
        /// <summary>
        /// Hidden box that is always added to the form, whatever the permission outcome.
        /// </summary>
        WebHideBox objDATA_VFS_UXDIR_CODE = new WebHideBox();
        /// <summary>
        /// Caption whose text is fixed in OnInit to the screen code.
        /// </summary>
        WebCaption objZUPMRTBM_XUID_CODE = new WebCaption();
        /// <summary>
        /// Holds each custom-defined field control built in OnInit. Each of these controls is also
        /// added to oXForm.
        /// </summary>
        List<AComponent> _ZZCDFElect = new List<AComponent>();
        /// <summary>
        /// Converter used by setValue and getValue. OnInit gives it the live block and Trans.
        /// </summary>
        XConvert _Convert = new XConvert();
        /// <summary>
        /// This instance is replaced in OnInit by a new one, which then loads the caption texts.
        /// </summary>
        ZZCaptions _Captions = new ZZCaptions();
        /// <summary>
        /// Entry controls for the record's fields. Each one gets a "Txt_" name, a caption and its
        /// layout in OnInit, and setValue and getValue move their Text to and from the entity.
        /// </summary>
        WebTextBox objZUPMRTBM_PMR_NO = new WebTextBox();
        WebDateBox objZUPMRTBM_PMR_DATE = new WebDateBox();
        WebTextBox objZUPMRTBM_UID_CODE = new WebTextBox();
        /// <summary>
        /// Browser attached to the UID_CODE text box in OnInit. It uses get code UGET0048A.
        /// </summary>
        WebBrowser objZUPMRTBM_UID_CODEBrw = new WebBrowser();
        WebTextBox objVARIABLE_UID_NAME01 = new WebTextBox();
        WebTextBox objZUPMRTBM_PMR_TITLE = new WebTextBox();
        WebMemoBox objZUPMRTBM_PMR_CONT = new WebMemoBox();
        WebMemoBox objZUPMRTBM_PMR_RMKS = new WebMemoBox();
        WebTextBox objZUPMRTBM_PMR_USER = new WebTextBox();
        /// <summary>
        /// Browser attached to the PMR_USER text box in OnInit. It uses get code UGET0051A.
        /// </summary>
        WebBrowser objZUPMRTBM_PMR_USERBrw = new WebBrowser();
        WebTextBox objVARIABLE_USER_NAME01 = new WebTextBox();
        WebOption objZUPMRTBM_PMR_TAG = new WebOption();
        WebOption objZUPMRTBM_PMR_CFM = new WebOption();
        WebOption objZUPMRTBM_PMR_STATUS = new WebOption();
        #endregion Objects

        #region Public Member
        /// <summary>
        /// Handed to the window in Render, just before it renders.
        /// </summary>
        public List<LogisticException> Exceptions = new List<LogisticException>();
        #endregion Public Member

        private UID02188AE _UID02188AEntity = new UID02188AE();

        #endregion Members

        #region Properties

        #region Entity
        /// <summary>
        /// The record that setValue fills and getValue reads. Assigning a new entity takes effect
        /// at the next call of either method.
        /// </summary>
        public UID02188AE Entity
        {
            get
            {
                return _UID02188AEntity;
            }
            set
            {
                _UID02188AEntity = value;
            }
        }
        #endregion Entity

        #region Panels
        /// <summary>
        /// Exposes the panels. OnInit overwrites them with the dbTab panels, so a value set earlier
        /// does not survive initialisation.
        /// </summary>
        public WebPanels ZZPanels
        {
            set
            {
                objWebPanels = value;
            }
            get
            {
                return objWebPanels;
            }
        }
        #endregion Panels

        #region Database
        /// <summary>
        /// Set in OnInit from ZFeneral.DbName() and passed on to the lookup, captions, form, window
        /// and live-session manager.
        /// </summary>
        String _DbName = "";
        public String DbName
        {
            set { _DbName = value; }
            get { return _DbName; }
        }
        #endregion Database

        private string _ATVT_CODE = "";
        /// <summary>
        /// Screen code used as the key for captions, panels, permissions, options, dependencies and
        /// the window. OnInit sets it again to the same value.
        /// </summary>
        string UID_CODE = "UID02188A";
        /// <summary>
        /// Session block key read from the status store. OnInit uses it to look up the logon id
        /// and, when needed, the language.
        /// </summary>
        string _ZZLiveBlock = "";
        string _ZZLOGON_ID = "";
        string _ZZEventOpts = "";
        string _ZZVIEW_STATUS_CODE = "";
        string _ZZVIEW_STAGEU_CODE = "";
        string _ZZEventStatus = "";
        string _ZZEventStage = "";
        string _ZZEventArgs = "";
        string _LOGON_LANG = "";
        /// <summary>
        /// Starts as "NONE" and is passed to the BASIC toolbar builder in Render.
        /// </summary>
        string _DATA_STATUS = "NONE";
        #region UniServices
        public string ZZLiveBlock
        {
            get { return _ZZLiveBlock; }
            set { _ZZLiveBlock = value; }
        }
        public string ZZLOGON_ID
        {
            get { return _ZZLOGON_ID; }
            set { _ZZLOGON_ID = value; }
        }
        public string ZZEventOpts
        {
            get { return _ZZEventOpts; }
            set { _ZZEventOpts = value; }
        }
        public string ZZVIEW_STATUS_CODE
        {
            get { return _ZZVIEW_STATUS_CODE; }
            set { _ZZVIEW_STATUS_CODE = value; }
        }
        public string ZZVIEW_STAGEU_CODE
        {
            get { return _ZZVIEW_STAGEU_CODE; }
            set { _ZZVIEW_STAGEU_CODE = value; }
        }
        public string ZZEventStatus
        {
            get { return _ZZEventStatus; }
            set { _ZZEventStatus = value; }
        }
        public string ZZEventStage
        {
            get { return _ZZEventStage; }
            set { _ZZEventStage = value; }
        }
        public string ZZEventArgs
        {
            get { return _ZZEventArgs; }
            set { _ZZEventArgs = value; }
        }
        public string LOGON_LANG
        {
            get { return _LOGON_LANG; }
            set { _LOGON_LANG = value; }
        }
        public string ATVT_CODE
        {
            get { return _ATVT_CODE; }
            set { _ATVT_CODE = value; }
        }
        public string DATA_STATUS
        {
            get { return _DATA_STATUS; }
            set { _DATA_STATUS = value; }
        }
        #endregion UniServices
        #endregion Properties

        #region Function
        #region Data Automation
        /// <summary>
        /// Copies the text of every entry control into the entity through the converter. The link
        /// request parameters can override or replace two of the fields. Call it after the controls
        /// hold the posted values, and after OnInit has bound the status store.
        /// </summary>
        public void setValue()
        {
            _UID02188AEntity.PMR_NO = _Convert.ToString(objZUPMRTBM_PMR_NO.Text);
            // Applies only when the status store's IsPostBack entry is empty. In that case a
            // non-empty lnk_ZUPMRTBM_PMR_NO request value replaces the text box value. For
            // example, a first request carrying lnk_ZUPMRTBM_PMR_NO=A1 leaves PMR_NO as A1, even
            // if the box is blank.
            if (_STATUS_DATA["IsPostBack"] == "")
            {
                if (ZZGeneral.XRequest("lnk_ZUPMRTBM_PMR_NO") != "")
                {
                    _UID02188AEntity.PMR_NO = ZZGeneral.XRequest("lnk_ZUPMRTBM_PMR_NO");
                }
            }
            // Converted with ToDateTime, so the entity receives a date value rather than the raw
            // text.
            _UID02188AEntity.PMR_DATE = _Convert.ToDateTime(objZUPMRTBM_PMR_DATE.Text);
            _UID02188AEntity.UID_CODE = _Convert.ToString(objZUPMRTBM_UID_CODE.Text);
            _UID02188AEntity.UID_NAME01 = _Convert.ToString(objVARIABLE_UID_NAME01.Text);
            _UID02188AEntity.PMR_TITLE = _Convert.ToString(objZUPMRTBM_PMR_TITLE.Text);
            _UID02188AEntity.PMR_CONT = _Convert.ToString(objZUPMRTBM_PMR_CONT.Text);
            _UID02188AEntity.PMR_RMKS = _Convert.ToString(objZUPMRTBM_PMR_RMKS.Text);
            _UID02188AEntity.PMR_USER = _Convert.ToString(objZUPMRTBM_PMR_USER.Text);
            _UID02188AEntity.USER_NAME01 = _Convert.ToString(objVARIABLE_USER_NAME01.Text);
            _UID02188AEntity.PMR_TAG = _Convert.ToString(objZUPMRTBM_PMR_TAG.Text);
            _UID02188AEntity.PMR_CFM = _Convert.ToString(objZUPMRTBM_PMR_CFM.Text);
            _UID02188AEntity.PMR_STATUS = _Convert.ToString(objZUPMRTBM_PMR_STATUS.Text);
            // This check has no postback condition, and it writes into the text box, not into the
            // entity. Because it runs after UID_CODE has already been copied, the entity keeps the
            // box's earlier text in this call. The box shows the link value from then on.
            if (ZZGeneral.XRequest("lnk_ZUPMRTBM_UID_CODE") != "")
            {
                objZUPMRTBM_UID_CODE.Text = ZZGeneral.XRequest("lnk_ZUPMRTBM_UID_CODE");
            }
        }

        /// <summary>
        /// Pushes the entity back into the screen. The editable controls go through the converter,
        /// while the audit captions take the entity values directly.
        /// </summary>
        public void getValue()
        {
            // Publishes the record number under this screen's key in the shared panels, as well as
            // showing it in the text box.
            objWebPanels[UID_CODE, "XPMR_NO"] = _Convert.ToString(_UID02188AEntity.PMR_NO);
            objZUPMRTBM_PMR_NO.Text = _Convert.ToString(_UID02188AEntity.PMR_NO);
            objZUPMRTBM_PMR_DATE.Text = _Convert.ToString(_UID02188AEntity.PMR_DATE);
            objZUPMRTBM_UID_CODE.Text = _Convert.ToString(_UID02188AEntity.UID_CODE);
            objVARIABLE_UID_NAME01.Text = _Convert.ToString(_UID02188AEntity.UID_NAME01);
            objZUPMRTBM_PMR_TITLE.Text = _Convert.ToString(_UID02188AEntity.PMR_TITLE);
            objZUPMRTBM_PMR_CONT.Text = _Convert.ToString(_UID02188AEntity.PMR_CONT);
            objZUPMRTBM_PMR_RMKS.Text = _Convert.ToString(_UID02188AEntity.PMR_RMKS);
            objZUPMRTBM_PMR_USER.Text = _Convert.ToString(_UID02188AEntity.PMR_USER);
            objVARIABLE_USER_NAME01.Text = _Convert.ToString(_UID02188AEntity.USER_NAME01);
            objZUPMRTBM_PMR_TAG.Text = _Convert.ToString(_UID02188AEntity.PMR_TAG);
            objZUPMRTBM_PMR_CFM.Text = _Convert.ToString(_UID02188AEntity.PMR_CFM);
            objZUPMRTBM_PMR_STATUS.Text = _Convert.ToString(_UID02188AEntity.PMR_STATUS);

            // These captions are filled on every call, even when the permission check in OnInit
            // left them off the form.
            objZUPMRTBM_USECURITY_CODE1.Text = _UID02188AEntity.USECURITY_CODE1;
            objZUPMRTBM_USECURITY_CODE2.Text = _UID02188AEntity.USECURITY_CODE2;
            objZUPMRTBM_USECURITY_CODE3.Text = _UID02188AEntity.USECURITY_CODE3;
            objZUPMRTBM_USECURITY_CODE4.Text = _UID02188AEntity.USECURITY_CODE4;
            objZUPMRTBM_USECURITY_CODE5.Text = _UID02188AEntity.USECURITY_CODE5;
            objZUPMRTBM_USECURITY_CODE6.Text = _UID02188AEntity.USECURITY_CODE6;
            // The only caption here that converts its value with ToString.
            objZUPMRTBM_USECURITY_RIGHT.Text = _UID02188AEntity.USECURITY_RIGHT.ToString();
            objZUPMRTBM_UZADD_DATE.Text = _UID02188AEntity.UZADD_DATE;
            objZUPMRTBM_UZADD_USER.Text = _UID02188AEntity.UZADD_USER;
            objZUPMRTBM_UZCHG_DATE.Text = _UID02188AEntity.UZCHG_DATE;
            objZUPMRTBM_UZCHG_USER.Text = _UID02188AEntity.UZCHG_USER;

        }
        #endregion Data Automation

        #region Custom Events

        #region OpenForm
        /// <summary>
        /// Runs once per request before the other methods. The order matters: status store first,
        /// then Trans, then the captions, form controls, dependencies and grid, and finally the
        /// window's own OnInit.
        /// </summary>
        public void OnInit(System.Web.HttpContext objHttpContext)
        {
            UID_CODE = "UID02188A";
            DbName = ZZGeneral.DbName();
            // Must run before any status read below, since every following property is read from
            // this store.
            _STATUS_DATA.OnInit(objHttpContext);

            // Records this screen's code and SQL code in the status store before the window
            // receives the store in Render.
            _STATUS_DATA["ZZXUID_CODE"] = UID_CODE;
            _STATUS_DATA["ZZUSQL_CODE"] = "QID02188A";

            ZZEventOpts = _STATUS_DATA["ZZEventOpts"];
            ZZLiveBlock = _STATUS_DATA["ZZLiveBlock"];
            LOGON_LANG = _STATUS_DATA["LOGON_LANG"];

            ZZEventStatus = _STATUS_DATA["ZZEventStatus"];
            ZZEventStage = _STATUS_DATA["ZZEventStage"];
            ZZEventArgs = _STATUS_DATA["ZZEventArgs"];
            ZZVIEW_STATUS_CODE = _STATUS_DATA["ZZVIEW_STATUS_CODE"];
            ZZVIEW_STAGEU_CODE = _STATUS_DATA["ZZVIEW_STAGEU_CODE"];

            // Every later collaborator receives this context, so it has to exist before any of
            // them is configured.
            Trans = new StreamContext(DbName);

            ZZTrace.Debug(ZFILE_NAME, "...123456...---");
            XLiveManagement xLive = XLiveManagement.getInstance();
            xLive.DbName = DbName;
            // The logon id always comes from the live session. The language falls back to the
            // session only when the status store held none.
            ZZLOGON_ID = xLive.ZZLOGON_ID(ZZLiveBlock);
            if (LOGON_LANG == "")
            {
                LOGON_LANG = xLive.LOGON_LANG(ZZLiveBlock);
            }
            _Convert.ZZLiveBlock = ZZLiveBlock;
            _Convert.Trans = Trans;

            // A fresh caption set bound to DbName. It is loaded with LoadCaption before the first
            // Caption lookup below.
            _Captions = new ZZCaptions();
            _Captions.DbName = DbName;

            _DocsPermission.Trans = Trans;

            // Builds the panel set for this screen code through Trans. The window receives that
            // same panel object.
            dbTab dbUXPFM = new dbTab();
            dbUXPFM.UID_CODE = UID_CODE;
            dbUXPFM.Trans = Trans;
            dbUXPFM.Create();
            objWebPanels = dbUXPFM.Panels;
            oWindow.AddPanels(objWebPanels);
            oWindow.Trans = Trans;
            oWindow.ZZLiveBlock = ZZLiveBlock;
            oWindow.LOGON_LANG = LOGON_LANG;
            ZZSetting zSetting = new ZZSetting();
            zSetting.Trans = Trans;
            _Captions.LoadCaption();
            objWebOption.Name = "Txt_Quick_Field";
            objWebOption.STATUS_CODE = "VIEW";
            objWebOption.VIEW_STATUS_CODE = "VIEW";
            // Reads the ZZLOOKUP_ANY_COLUMN setting, with "YES" as the default. When it is true,
            // an any-column entry is added first and the option list is switched from VIEW to
            // HIDDEN. When it is false, the list stays visible with only the field entries.
            Boolean LookUpAnyColumn = zSetting.getBoolean("ZZLOOKUP_ANY_COLUMN", "YES");
            if (LookUpAnyColumn == true)
            {
                objWebOption.Add("ZZLOOKUP_ANY_COLUMN", _Captions.Caption(UID_CODE, "lbl_ZZLOOKUP_ANY_COLUMN"));
                objWebOption.STATUS_CODE = "HIDDEN";
                objWebOption.VIEW_STATUS_CODE = "HIDDEN";
            }
            objWebOption.Add("ZUPMRTBM.PMR_NO", _Captions.Caption(UID_CODE, "lbl_PMR_NO"));
            objWebOption.Add("ZUPMRTBM.UID_CODE", _Captions.Caption(UID_CODE, "lbl_UID_CODE"));
            objWebOption.Add("ZUPMRTBM.PMR_TITLE", _Captions.Caption(UID_CODE, "lbl_PMR_TITLE"));
            objWebOption.Add("ZUPMRTBM.PMR_CONT", _Captions.Caption(UID_CODE, "lbl_PMR_CONT"));
            objWebOption.Add("ZUPMRTBM.PMR_RMKS", _Captions.Caption(UID_CODE, "lbl_PMR_RMKS"));
            objWebOption.Add("ZUPMRTBM.PMR_USER", _Captions.Caption(UID_CODE, "lbl_PMR_USER"));
            objWebOption.Add("ZUPMRTBM.PMR_TAG", _Captions.Caption(UID_CODE, "lbl_PMR_TAG"));
            objWebOption.Add("ZUPMRTBM.PMR_CFM", _Captions.Caption(UID_CODE, "lbl_PMR_CFM"));
            objWebOption.Add("ZUPMRTBM.PMR_STATUS", _Captions.Caption(UID_CODE, "lbl_PMR_STATUS"));
            // Lookup with get code QDD02188A, using the field list just built. It is registered
            // with the window.
            objWebLookup.UGET_CODE = "QDD02188A";
            objWebLookup.Trans = Trans;
            objWebLookup.DbName = DbName;
            objWebLookup.XWebOption = objWebOption;
            oWindow.AddLookUp(objWebLookup);
            // One XOption instance is reused for the three option controls by changing OPT_CODE
            // and calling Process before each read of Option. XDepend and ZZCDF share the same
            // screen code and context.
            XOption xOption = new XOption();
            xOption.UID_CODE = UID_CODE;
            xOption.Trans = Trans;
            XDepend xDepend = new XDepend();
            xDepend.UID_CODE = UID_CODE;
            xDepend.Trans = Trans;
            ZZCDF xCDF = new ZZCDF();
            xCDF.UID_CODE = UID_CODE;
            xCDF.Trans = Trans;

            oXForm = new XForm();
            oXForm.UID_CODE = UID_CODE;
            oXForm.DbName = DbName;
            // The Index values follow the on-screen order. Controls flagged NEW_LINE are exactly
            // those whose Index moves to the next hundred, for example from 100102 to 100201.
            objZUPMRTBM_PMR_NO.Name = "Txt_ZUPMRTBM_PMR_NO";
            objZUPMRTBM_PMR_NO.OnBlurEvents = "";
            objZUPMRTBM_PMR_NO.Length = 12;
            objZUPMRTBM_PMR_NO.Height = 0;
            objZUPMRTBM_PMR_NO.Decimal_Point = 0;
            // The record number, UID name and user name all have an empty STATUS_CODE and are not
            // compulsory. The other entry fields list ADDNEW, UPDATE or both.
            objZUPMRTBM_PMR_NO.STATUS_CODE = "";
            objZUPMRTBM_PMR_NO.Compulsory = false;
            objZUPMRTBM_PMR_NO.Caption = _Captions.Caption(UID_CODE, "lbl_PMR_NO");
            objZUPMRTBM_PMR_NO.COLSPAN = 1;
            objZUPMRTBM_PMR_NO.ROWSPAN = 1;
            objZUPMRTBM_PMR_NO.Index = 100101;
            objZUPMRTBM_PMR_NO.NEW_LINE = true;
            objZUPMRTBM_PMR_NO.NEW_CELL = true;
            objZUPMRTBM_PMR_NO.LINE_REVEAL = false;
            oXForm.AddObject(objZUPMRTBM_PMR_NO);
            objZUPMRTBM_PMR_DATE.Name = "Txt_ZUPMRTBM_PMR_DATE";
            objZUPMRTBM_PMR_DATE.OnBlurEvents = "";
            objZUPMRTBM_PMR_DATE.Length = 0;
            objZUPMRTBM_PMR_DATE.Height = 0;
            objZUPMRTBM_PMR_DATE.Decimal_Point = 0;
            objZUPMRTBM_PMR_DATE.STATUS_CODE = "ADDNEW,UPDATE";
            objZUPMRTBM_PMR_DATE.Compulsory = true;
            objZUPMRTBM_PMR_DATE.Caption = _Captions.Caption(UID_CODE, "lbl_PMR_DATE");
            objZUPMRTBM_PMR_DATE.COLSPAN = 1;
            objZUPMRTBM_PMR_DATE.ROWSPAN = 1;
            objZUPMRTBM_PMR_DATE.Index = 100102;
            objZUPMRTBM_PMR_DATE.NEW_LINE = false;
            objZUPMRTBM_PMR_DATE.NEW_CELL = true;
            objZUPMRTBM_PMR_DATE.LINE_REVEAL = false;
            // Unlike the other captions, this tooltip title is looked up without the screen code.
            objZUPMRTBM_PMR_DATE.Title = _Captions.Caption("lbl_Date_Column_Title");
            oXForm.AddObject(objZUPMRTBM_PMR_DATE);
            objZUPMRTBM_UID_CODE.Name = "Txt_ZUPMRTBM_UID_CODE";
            objZUPMRTBM_UID_CODE.OnBlurEvents = "";
            objZUPMRTBM_UID_CODE.Length = 10;
            objZUPMRTBM_UID_CODE.Height = 0;
            objZUPMRTBM_UID_CODE.Decimal_Point = 0;
            // Listed only for ADDNEW, as is PMR_USER. Both are compulsory and both have a browser.
            objZUPMRTBM_UID_CODE.STATUS_CODE = "ADDNEW";
            objZUPMRTBM_UID_CODE.Compulsory = true;
            objZUPMRTBM_UID_CODE.Caption = _Captions.Caption(UID_CODE, "lbl_UID_CODE");
            objZUPMRTBM_UID_CODE.COLSPAN = 1;
            objZUPMRTBM_UID_CODE.ROWSPAN = 1;
            objZUPMRTBM_UID_CODE.Index = 100201;
            objZUPMRTBM_UID_CODE.NEW_LINE = true;
            objZUPMRTBM_UID_CODE.NEW_CELL = true;
            objZUPMRTBM_UID_CODE.LINE_REVEAL = false;
            oXForm.AddObject(objZUPMRTBM_UID_CODE);
            // The browser looks up values from UGET0048A, with ZUPRGHDM.UID_CODE as its active
            // field.
            objZUPMRTBM_UID_CODE.Browser = objZUPMRTBM_UID_CODEBrw;
            objZUPMRTBM_UID_CODEBrw.UGET_CODE = "UGET0048A";
            objZUPMRTBM_UID_CODEBrw.Data_Viewer = "";
            objZUPMRTBM_UID_CODEBrw.ACTIVE_FIELD = "ZUPRGHDM.UID_CODE";

            // Replaces the empty blur handler set above. Leaving the box calls the client-side
            // RefreshData with the get code, VIEW and this control's name.
            objZUPMRTBM_UID_CODE.OnBlurEvents = "RefreshData('UGET0048A','VIEW','Txt_ZUPMRTBM_UID_CODE');";
            objZUPMRTBM_UID_CODE.UGET_CODE = "UGET0048A";
            objVARIABLE_UID_NAME01.Name = "Txt_VARIABLE_UID_NAME01";
            objVARIABLE_UID_NAME01.OnBlurEvents = "";
            objVARIABLE_UID_NAME01.Length = 40;
            objVARIABLE_UID_NAME01.Height = 0;
            objVARIABLE_UID_NAME01.Decimal_Point = 0;
            objVARIABLE_UID_NAME01.STATUS_CODE = "";
            objVARIABLE_UID_NAME01.Compulsory = false;
            objVARIABLE_UID_NAME01.Caption = _Captions.Caption(UID_CODE, "lbl_UID_NAME01");
            // Spans four cells next to the code box. The title spans six, and the two memo boxes
            // span eight.
            objVARIABLE_UID_NAME01.COLSPAN = 4;
            objVARIABLE_UID_NAME01.ROWSPAN = 1;
            objVARIABLE_UID_NAME01.Index = 100202;
            objVARIABLE_UID_NAME01.NEW_LINE = false;
            objVARIABLE_UID_NAME01.NEW_CELL = true;
            objVARIABLE_UID_NAME01.LINE_REVEAL = false;
            oXForm.AddObject(objVARIABLE_UID_NAME01);
            objZUPMRTBM_PMR_TITLE.Name = "Txt_ZUPMRTBM_PMR_TITLE";
            objZUPMRTBM_PMR_TITLE.OnBlurEvents = "";
            objZUPMRTBM_PMR_TITLE.Length = 40;
            objZUPMRTBM_PMR_TITLE.Height = 0;
            objZUPMRTBM_PMR_TITLE.Decimal_Point = 0;
            objZUPMRTBM_PMR_TITLE.STATUS_CODE = "ADDNEW,UPDATE";
            objZUPMRTBM_PMR_TITLE.Compulsory = true;
            objZUPMRTBM_PMR_TITLE.Caption = _Captions.Caption(UID_CODE, "lbl_PMR_TITLE");
            objZUPMRTBM_PMR_TITLE.COLSPAN = 6;
            objZUPMRTBM_PMR_TITLE.ROWSPAN = 1;
            objZUPMRTBM_PMR_TITLE.Index = 100401;
            objZUPMRTBM_PMR_TITLE.NEW_LINE = true;
            objZUPMRTBM_PMR_TITLE.NEW_CELL = true;
            objZUPMRTBM_PMR_TITLE.LINE_REVEAL = false;
            oXForm.AddObject(objZUPMRTBM_PMR_TITLE);
            objZUPMRTBM_PMR_CONT.Name = "Txt_ZUPMRTBM_PMR_CONT";
            objZUPMRTBM_PMR_CONT.OnBlurEvents = "";
            objZUPMRTBM_PMR_CONT.Length = 80;
            // The content memo is 12 rows tall, while the remarks memo is 8.
            objZUPMRTBM_PMR_CONT.Height = 12;
            objZUPMRTBM_PMR_CONT.Decimal_Point = 0;
            objZUPMRTBM_PMR_CONT.STATUS_CODE = "ADDNEW,UPDATE";
            objZUPMRTBM_PMR_CONT.Compulsory = true;
            objZUPMRTBM_PMR_CONT.Caption = _Captions.Caption(UID_CODE, "lbl_PMR_CONT");
            objZUPMRTBM_PMR_CONT.COLSPAN = 8;
            objZUPMRTBM_PMR_CONT.ROWSPAN = 1;
            objZUPMRTBM_PMR_CONT.Index = 100501;
            objZUPMRTBM_PMR_CONT.NEW_LINE = true;
            objZUPMRTBM_PMR_CONT.NEW_CELL = true;
            objZUPMRTBM_PMR_CONT.LINE_REVEAL = false;
            oXForm.AddObject(objZUPMRTBM_PMR_CONT);
            objZUPMRTBM_PMR_RMKS.Name = "Txt_ZUPMRTBM_PMR_RMKS";
            objZUPMRTBM_PMR_RMKS.OnBlurEvents = "";
            objZUPMRTBM_PMR_RMKS.Length = 80;
            objZUPMRTBM_PMR_RMKS.Height = 8;
            objZUPMRTBM_PMR_RMKS.Decimal_Point = 0;
            objZUPMRTBM_PMR_RMKS.STATUS_CODE = "ADDNEW,UPDATE";
            objZUPMRTBM_PMR_RMKS.Compulsory = false;
            objZUPMRTBM_PMR_RMKS.Caption = _Captions.Caption(UID_CODE, "lbl_PMR_RMKS");
            objZUPMRTBM_PMR_RMKS.COLSPAN = 8;
            objZUPMRTBM_PMR_RMKS.ROWSPAN = 1;
            objZUPMRTBM_PMR_RMKS.Index = 100601;
            objZUPMRTBM_PMR_RMKS.NEW_LINE = true;
            objZUPMRTBM_PMR_RMKS.NEW_CELL = true;
            objZUPMRTBM_PMR_RMKS.LINE_REVEAL = false;
            oXForm.AddObject(objZUPMRTBM_PMR_RMKS);
            objZUPMRTBM_PMR_USER.Name = "Txt_ZUPMRTBM_PMR_USER";
            objZUPMRTBM_PMR_USER.OnBlurEvents = "";
            objZUPMRTBM_PMR_USER.Length = 12;
            objZUPMRTBM_PMR_USER.Height = 0;
            objZUPMRTBM_PMR_USER.Decimal_Point = 0;
            objZUPMRTBM_PMR_USER.STATUS_CODE = "ADDNEW";
            objZUPMRTBM_PMR_USER.Compulsory = true;
            objZUPMRTBM_PMR_USER.Caption = _Captions.Caption(UID_CODE, "lbl_PMR_USER");
            objZUPMRTBM_PMR_USER.COLSPAN = 1;
            objZUPMRTBM_PMR_USER.ROWSPAN = 1;
            objZUPMRTBM_PMR_USER.Index = 100701;
            objZUPMRTBM_PMR_USER.NEW_LINE = true;
            objZUPMRTBM_PMR_USER.NEW_CELL = true;
            objZUPMRTBM_PMR_USER.LINE_REVEAL = false;
            oXForm.AddObject(objZUPMRTBM_PMR_USER);
            objZUPMRTBM_PMR_USER.Browser = objZUPMRTBM_PMR_USERBrw;
            objZUPMRTBM_PMR_USERBrw.UGET_CODE = "UGET0051A";
            objZUPMRTBM_PMR_USERBrw.Data_Viewer = "";
            objZUPMRTBM_PMR_USERBrw.ACTIVE_FIELD = "ZNUSERTM.LOGON_ID";

            // Same blur pattern as the UID box, but for UGET0051A.
            objZUPMRTBM_PMR_USER.OnBlurEvents = "RefreshData('UGET0051A','VIEW','Txt_ZUPMRTBM_PMR_USER');";
            objZUPMRTBM_PMR_USER.UGET_CODE = "UGET0051A";
            objVARIABLE_USER_NAME01.Name = "Txt_VARIABLE_USER_NAME01";
            objVARIABLE_USER_NAME01.OnBlurEvents = "";
            objVARIABLE_USER_NAME01.Length = 20;
            objVARIABLE_USER_NAME01.Height = 0;
            objVARIABLE_USER_NAME01.Decimal_Point = 0;
            objVARIABLE_USER_NAME01.STATUS_CODE = "";
            objVARIABLE_USER_NAME01.Compulsory = false;
            objVARIABLE_USER_NAME01.Caption = _Captions.Caption(UID_CODE, "lbl_USER_NAME01");
            objVARIABLE_USER_NAME01.COLSPAN = 1;
            objVARIABLE_USER_NAME01.ROWSPAN = 1;
            objVARIABLE_USER_NAME01.Index = 100702;
            objVARIABLE_USER_NAME01.NEW_LINE = false;
            objVARIABLE_USER_NAME01.NEW_CELL = true;
            objVARIABLE_USER_NAME01.LINE_REVEAL = false;
            oXForm.AddObject(objVARIABLE_USER_NAME01);
            objZUPMRTBM_PMR_TAG.Name = "Txt_ZUPMRTBM_PMR_TAG";
            objZUPMRTBM_PMR_TAG.OnBlurEvents = "";
            objZUPMRTBM_PMR_TAG.Length = 8;
            objZUPMRTBM_PMR_TAG.Height = 0;
            objZUPMRTBM_PMR_TAG.Decimal_Point = 0;
            objZUPMRTBM_PMR_TAG.STATUS_CODE = "ADDNEW,UPDATE";
            objZUPMRTBM_PMR_TAG.Compulsory = false;
            objZUPMRTBM_PMR_TAG.Caption = _Captions.Caption(UID_CODE, "lbl_PMR_TAG");
            objZUPMRTBM_PMR_TAG.COLSPAN = 1;
            objZUPMRTBM_PMR_TAG.ROWSPAN = 1;
            objZUPMRTBM_PMR_TAG.Index = 100703;
            objZUPMRTBM_PMR_TAG.NEW_LINE = false;
            objZUPMRTBM_PMR_TAG.NEW_CELL = true;
            objZUPMRTBM_PMR_TAG.LINE_REVEAL = false;
            oXForm.AddObject(objZUPMRTBM_PMR_TAG);
            // The option list is fetched only after the control is added to the form, then
            // assigned to it.
            xOption.OPT_CODE = "OPT_PMR_TAG";
            xOption.Process();
            objZUPMRTBM_PMR_TAG.Option = xOption.Option;
            objZUPMRTBM_PMR_CFM.Name = "Txt_ZUPMRTBM_PMR_CFM";
            objZUPMRTBM_PMR_CFM.OnBlurEvents = "";
            objZUPMRTBM_PMR_CFM.Length = 8;
            objZUPMRTBM_PMR_CFM.Height = 0;
            objZUPMRTBM_PMR_CFM.Decimal_Point = 0;
            objZUPMRTBM_PMR_CFM.STATUS_CODE = "ADDNEW,UPDATE";
            objZUPMRTBM_PMR_CFM.Compulsory = false;
            objZUPMRTBM_PMR_CFM.Caption = _Captions.Caption(UID_CODE, "lbl_PMR_CFM");
            objZUPMRTBM_PMR_CFM.COLSPAN = 1;
            objZUPMRTBM_PMR_CFM.ROWSPAN = 1;
            objZUPMRTBM_PMR_CFM.Index = 100801;
            objZUPMRTBM_PMR_CFM.NEW_LINE = true;
            objZUPMRTBM_PMR_CFM.NEW_CELL = true;
            objZUPMRTBM_PMR_CFM.LINE_REVEAL = false;
            oXForm.AddObject(objZUPMRTBM_PMR_CFM);
            xOption.OPT_CODE = "OPT_PMR_CFM";
            xOption.Process();
            objZUPMRTBM_PMR_CFM.Option = xOption.Option;
            objZUPMRTBM_PMR_STATUS.Name = "Txt_ZUPMRTBM_PMR_STATUS";
            objZUPMRTBM_PMR_STATUS.OnBlurEvents = "";
            objZUPMRTBM_PMR_STATUS.Length = 8;
            objZUPMRTBM_PMR_STATUS.Height = 0;
            objZUPMRTBM_PMR_STATUS.Decimal_Point = 0;
            objZUPMRTBM_PMR_STATUS.STATUS_CODE = "ADDNEW,UPDATE";
            objZUPMRTBM_PMR_STATUS.Compulsory = false;
            objZUPMRTBM_PMR_STATUS.Caption = _Captions.Caption(UID_CODE, "lbl_PMR_STATUS");
            objZUPMRTBM_PMR_STATUS.COLSPAN = 1;
            objZUPMRTBM_PMR_STATUS.ROWSPAN = 1;
            objZUPMRTBM_PMR_STATUS.Index = 100802;
            objZUPMRTBM_PMR_STATUS.NEW_LINE = false;
            objZUPMRTBM_PMR_STATUS.NEW_CELL = true;
            objZUPMRTBM_PMR_STATUS.LINE_REVEAL = false;
            oXForm.AddObject(objZUPMRTBM_PMR_STATUS);
            xOption.OPT_CODE = "OPT_PMR_STATUS";
            xOption.Process();
            objZUPMRTBM_PMR_STATUS.Option = xOption.Option;
            // Builds one control per custom-defined field row. The control type comes from
            // CDF_TP_CODE: D gives a date box, L a check box, N a float box, and any other code a
            // text box. For example, a row with code X1 and type N becomes a WebFloatBox named
            // Txt_CDF_X1.
            xCDF.Process();
            foreach (VContexts objMembers in xCDF.ZZCDFS)
            {
                AComponent cCDFObject;
                if (objMembers.getValue("CDF_TP_CODE") == "D")
                {
                    cCDFObject = new WebDateBox();
                }
                else if (objMembers.getValue("CDF_TP_CODE") == "L")
                {
                    cCDFObject = new WebCheckBox();
                }
                else if (objMembers.getValue("CDF_TP_CODE") == "N")
                {
                    cCDFObject = new WebFloatBox();
                }
                else
                {
                    cCDFObject = new WebTextBox();
                }
                cCDFObject.Name = "Txt_CDF_" + objMembers.getValue("CDF_CODE");
                cCDFObject.Length = objMembers.getInteger("CDF_LENGTH");
                cCDFObject.Height = 1;
                cCDFObject.Decimal_Point = objMembers.getInteger("DECIMAL_POINT");
                cCDFObject.STATUS_CODE = objMembers.getValue("STATUS_CODE");
                // A field is compulsory exactly when its column is not nullable.
                cCDFObject.Compulsory = !objMembers.getBoolean("COLUMN_NULLABLE");
                // A non-empty LABEL_ID is looked up in the captions. Otherwise CDF_NAME01 is used
                // as the literal caption.
                if (objMembers.getValue("LABEL_ID") != "")
                {
                    cCDFObject.Caption = _Captions.Caption(UID_CODE, objMembers.getValue("LABEL_ID"));
                }
                else
                {
                    cCDFObject.Caption = objMembers.getValue("CDF_NAME01");
                }
                cCDFObject.COLSPAN = 1;
                cCDFObject.ROWSPAN = 1;
                // Position comes from the row's ORDINAL. With NEW_LINE fixed to true, each custom
                // field starts its own line.
                cCDFObject.Index = objMembers.getInteger("ORDINAL");
                cCDFObject.NEW_LINE = true;
                cCDFObject.NEW_CELL = true;
                cCDFObject.LINE_REVEAL = false;
                _ZZCDFElect.Add(cCDFObject);
                oXForm.AddObject(cCDFObject);
            }

            // When this access check fails, none of the security, stage or audit captions are
            // added to the form.
            if (_DocsPermission.AccessRight(UID_CODE, ZZLOGON_ID, "SECURITY_CODE"))
            {
                objZUPMRTBM_USECURITY_CODE1.NEW_LINE = true;
                objZUPMRTBM_USECURITY_CODE1.Name = "Txt_ZUPMRTBM_USECURITY_CODE1";
                objZUPMRTBM_USECURITY_CODE1.Caption = _Captions.Caption(UID_CODE, "lbl_USECURITY_CODE1");
                // These captions go through AuthObject, unlike the entry controls, which use
                // AddObject.
                oXForm.AuthObject(objZUPMRTBM_USECURITY_CODE1);
                objZUPMRTBM_USECURITY_CODE2.Name = "Txt_ZUPMRTBM_USECURITY_CODE2";
                objZUPMRTBM_USECURITY_CODE2.Caption = _Captions.Caption(UID_CODE, "lbl_USECURITY_CODE2");
                oXForm.AuthObject(objZUPMRTBM_USECURITY_CODE2);
                objZUPMRTBM_USECURITY_CODE3.NEW_LINE = true;
                objZUPMRTBM_USECURITY_CODE3.Name = "Txt_ZUPMRTBM_USECURITY_CODE3";
                objZUPMRTBM_USECURITY_CODE3.Caption = _Captions.Caption(UID_CODE, "lbl_USECURITY_CODE3");
                oXForm.AuthObject(objZUPMRTBM_USECURITY_CODE3);
                objZUPMRTBM_USECURITY_CODE4.Name = "Txt_ZUPMRTBM_USECURITY_CODE4";
                objZUPMRTBM_USECURITY_CODE4.Caption = _Captions.Caption(UID_CODE, "lbl_USECURITY_CODE4");
                oXForm.AuthObject(objZUPMRTBM_USECURITY_CODE4);
                objZUPMRTBM_USECURITY_CODE5.NEW_LINE = true;
                objZUPMRTBM_USECURITY_CODE5.Name = "Txt_ZUPMRTBM_USECURITY_CODE5";
                objZUPMRTBM_USECURITY_CODE5.Caption = _Captions.Caption(UID_CODE, "lbl_USECURITY_CODE5");
                oXForm.AuthObject(objZUPMRTBM_USECURITY_CODE5);
                objZUPMRTBM_USECURITY_CODE6.Name = "Txt_ZUPMRTBM_USECURITY_CODE6";
                objZUPMRTBM_USECURITY_CODE6.Caption = _Captions.Caption(UID_CODE, "lbl_USECURITY_CODE6");
                oXForm.AuthObject(objZUPMRTBM_USECURITY_CODE6);
                objZUPMRTBM_USECURITY_RIGHT.NEW_LINE = true;
                objZUPMRTBM_USECURITY_RIGHT.Name = "Txt_ZUPMRTBM_USECURITY_RIGHT";
                objZUPMRTBM_USECURITY_RIGHT.Caption = _Captions.Caption(UID_CODE, "lbl_USECURITY_RIGHT");
                oXForm.AuthObject(objZUPMRTBM_USECURITY_RIGHT);
                // NEW_LINE is false, so the stage caption sits on the same line as the security
                // right. Its text is set in Render rather than in getValue.
                objZUPMRTBM_USTAGE_CODE.NEW_LINE = false;
                objZUPMRTBM_USTAGE_CODE.Name = "Txt_ZUPMRTBM_USTAGE_CODE";
                objZUPMRTBM_USTAGE_CODE.Caption = _Captions.Caption(UID_CODE, "lbl_USTAGE_CODE");
                oXForm.AuthObject(objZUPMRTBM_USTAGE_CODE);
                objZUPMRTBM_UZADD_DATE.NEW_LINE = true;
                objZUPMRTBM_UZADD_DATE.Name = "Txt_ZUPMRTBM_UZADD_DATE";
                objZUPMRTBM_UZADD_DATE.Caption = _Captions.Caption(UID_CODE, "lbl_UZADD_DATE");
                oXForm.AuthObject(objZUPMRTBM_UZADD_DATE);
                objZUPMRTBM_UZADD_USER.Name = "Txt_ZUPMRTBM_UZADD_USER";
                objZUPMRTBM_UZADD_USER.Caption = _Captions.Caption(UID_CODE, "lbl_UZADD_USER");
                oXForm.AuthObject(objZUPMRTBM_UZADD_USER);
                objZUPMRTBM_UZCHG_DATE.NEW_LINE = true;
                objZUPMRTBM_UZCHG_DATE.Name = "Txt_ZUPMRTBM_UZCHG_DATE";
                objZUPMRTBM_UZCHG_DATE.Caption = _Captions.Caption(UID_CODE, "lbl_UZCHG_DATE");
                oXForm.AuthObject(objZUPMRTBM_UZCHG_DATE);
                objZUPMRTBM_UZCHG_USER.Name = "Txt_ZUPMRTBM_UZCHG_USER";
                objZUPMRTBM_UZCHG_USER.Caption = _Captions.Caption(UID_CODE, "lbl_UZCHG_USER");
                oXForm.AuthObject(objZUPMRTBM_UZCHG_USER);
            }

            // Hidden box added with Index 102002 and status HIDDEN, regardless of the permission
            // check.
            objDATA_VFS_UXDIR_CODE.Name = "Txt_DATA_VFS_UXDIR_CODE";
            objDATA_VFS_UXDIR_CODE.Caption = _Captions.Caption(UID_CODE, "lbl_UXDIR_CODE");
            objDATA_VFS_UXDIR_CODE.NEW_CELL = true;
            objDATA_VFS_UXDIR_CODE.NEW_LINE = true;
            objDATA_VFS_UXDIR_CODE.Index = 102002;
            objDATA_VFS_UXDIR_CODE.STATUS_CODE = "HIDDEN";
            oXForm.AddObject(objDATA_VFS_UXDIR_CODE);
            objZUPMRTBM_XUID_CODE.NEW_LINE = true;
            objZUPMRTBM_XUID_CODE.Name = "Txt_ZUPMRTBM_XUID_CODE";
            objZUPMRTBM_XUID_CODE.Caption = _Captions.Caption(UID_CODE, "lbl_XUID_CODE");
            // Always added through AuthObject, outside the permission check, and always shows the
            // screen code.
            objZUPMRTBM_XUID_CODE.Text = "UID02188A";
            oXForm.AuthObject(objZUPMRTBM_XUID_CODE);
            // Dependencies are processed after every control, including the custom fields, has
            // been added to the form.
            xDepend.Process();
            oXForm.AddXDepend(xDepend.Depends);
            oWindow.AddWebForm(oXForm);

            // Grid setup: it opens in VIEW status with 15 rows per page, and WxfLook_Up is set
            // after the grid's own OnInit has run.
            _WebCellsPanel.ZZMUKI_EDITION = IXLELIN_EDITION;
            _WebCellsPanel.Name = "Wxf";
            _WebCellsPanel.UID_CODE = UID_CODE;
            _WebCellsPanel.USQL_CODE = "QID02188A";
            _WebCellsPanel.STATUS_CODE = "VIEW";
            _WebCellsPanel.IsRender = true;
            _WebCellsPanel.PageSize = 15;
            _WebCellsPanel.OnInit(objHttpContext);
            _WebCellsPanel.WxfLook_Up = true;
            // USQL_CODE was set just above to a non-empty value, so the grid is added to the
            // window here.
            if (_WebCellsPanel.USQL_CODE != "")
            {
                oWindow.AddWxfPanel(_WebCellsPanel);
            }
            oWindow.DbName = DbName;
            // Runs last, after the panels, lookup, form and grid are all registered with the
            // window.
            oWindow.OnInit(objHttpContext);
        }
        #endregion

        /// <summary>
        /// Must follow OnInit, because it uses Trans, the panels and the grid set up there. It
        /// finishes by handing the window the status store and exceptions and rendering it.
        /// </summary>
        public void Render(HtmlTextWriter objTextWriter)
        {
            // Copies the grid's current view status and the view stage into this screen's panel
            // entries.
            objWebPanels.setValue(UID_CODE, "view_status", _WebCellsPanel.VIEW_STATUS);
            objWebPanels[UID_CODE, "stage"] = ZZVIEW_STAGEU_CODE;
            // BASIC toolbar built with the current DATA_STATUS. Its buttons replace objWebBTNS and
            // are the ones added to the window.
            dbToolbar xToolbar = new dbToolbar();
            xToolbar.BTNS_CODE = "BASIC;";
            xToolbar.UID_CODE = UID_CODE;
            xToolbar.Trans = Trans;
            xToolbar.DATA_STATUS = DATA_STATUS;
            xToolbar.Process();
            objWebBTNS = xToolbar.XWebBTNS;
            ZZBTNS xBTNS = new ZZBTNS();
            // Semicolon-separated button codes processed with class FUNS. The print set below also
            // receives the current view stage.
            xBTNS.BTNS_CODE = "UID02188A_FUNS;Basic_VFS";
            xBTNS.UID_CODE = UID_CODE;
            xBTNS.BTN_CLASS_CODE = "FUNS";
            xBTNS.Trans = Trans;
            xBTNS.Process();
            ZZBTNS xBTNX = new ZZBTNS();
            xBTNX.BTNS_CODE = "ADVANCE;UID02188A";
            xBTNX.UID_CODE = UID_CODE;
            xBTNX.BTN_CLASS_CODE = "PRINT";
            xBTNX.VIEW_STAGEU_CODE = ZZVIEW_STAGEU_CODE;
            xBTNX.Trans = Trans;
            xBTNX.Process();
            oWindow.AddToolBar(objWebBTNS);
            // The stage caption shows the current view stage, set at render time.
            objZUPMRTBM_USTAGE_CODE.Text = ZZVIEW_STAGEU_CODE;
            // Writes the view status and stage back into the status store, which the window
            // receives below as WindowsStatus.
            _STATUS_DATA["ZZVIEW_STATUS_CODE"] = ZZVIEW_STATUS_CODE;
            _STATUS_DATA["ZZVIEW_STAGEU_CODE"] = ZZVIEW_STAGEU_CODE;
            oWindow.VIEW_STATUS_CODE = ZZVIEW_STATUS_CODE;
            oWindow.VIEW_STAGEU_CODE = ZZVIEW_STAGEU_CODE;
            _WebCellsPanel.Trans = Trans;
            // The grid gets the same view status and stage as the window before rendering.
            _WebCellsPanel.VIEW_STATUS_CODE = ZZVIEW_STATUS_CODE;
            _WebCellsPanel.VIEW_STAGEU_CODE = ZZVIEW_STAGEU_CODE;
            oWindow.WindowsStatus = _STATUS_DATA;
            oWindow.UID_CODE = UID_CODE;
            oWindow.Template = "";
            oWindow.Trans = Trans;
            // Exceptions collected on this view are handed to the window right before it renders.
            oWindow.Exceptions = Exceptions;
            oWindow.Render(objTextWriter);
        }
        #endregion Custom Events
        #endregion Function
    }
}
