/*
 * Handles page events for the UID02188A panel. It passes the view's entity to the model UID02188AM
 * and copies the result back into the view UID02188AV. OnInit must run first: it loads the view
 * from the HTTP context and copies the database name, event arguments, view status and logon id
 * into the base action and the model. Process opens a writeable StreamContext, shares it with the
 * model and runs base.Process inside try/catch/finally, so the handlers that call
 * base.Trans.Commit depend on it. After a handler runs, Render reads the values back out and
 * writes the view.
 */
using System;
using System.Web;
using System.Web.UI;

using Dot.StreamObject;
using Ixlelin.Entity;
using Ixlelin.Framework;
using Ixlelin.Framework.Util;
using Ixlelin.Framework.Business;
using Ixlelin.Framework.UI;

namespace Ixlelin.UserPanel
{
	public class UID02188AUI : BaseAction
	{
        /// <summary>
        /// This name is passed as the source to every ZZTrace call in the class.
        /// </summary>
        private const string ZFILE_NAME = "UID02188AC";
        private const string IXLELIN_EDITION = "MIN";
        #region ---- deklarasi ----

		/// <summary>
		/// OnRetrieve and OnUserDef share these event arguments on this instance. Values set by one
		/// call, such as the LOOKUP Data entry, are still there for later calls.
		/// </summary>
		private XEventArgs _XEventArgs = new XEventArgs(); 
		private UID02188AM  _UID02188AM = new UID02188AM();
        private WebLookup objWebLookup = new WebLookup();
		private WebOption objWebOption = new WebOption();
        private WebCellsPanel oWebWxfPanel = new WebCellsPanel();
		private ZZCaptions _Captions = new ZZCaptions(); 
		private UID02188AV _UID02188AV = new UID02188AV();

		#endregion ---- deklarasi ----

		#region ---- event handler ----

        /// <summary>
        /// Builds the retrieval request from cDefined_Code and sends it to Retrieves. The returned
        /// entity reaches the view only if it is marked "Verified", but its exceptions reach the
        /// view in every case.
        /// </summary>
        public override void OnRetrieve(string cDefined_Code)
		{
			_XEventArgs.UDEF_CODE = cDefined_Code; 
			UID02188AE  _UID02188AE = _UID02188AV.Entity;
            Spliter objSpliter;
            // Do lookup Before call servo
            if (cDefined_Code == "LOOKUP")
            {
                // Both quick-search inputs are read from the request and saved in the panel store
                // under "lookup" and "column".
                this.objWebLookup.Text = ZZGeneral.XRequest("Txt_Quick_Lookup");
                this.objWebOption.Text = ZZGeneral.XRequest("Txt_Quick_Field");
                // A non-empty field name selects the column to search. An empty field name makes
                // the search text serve as both column and value.
                if (this.objWebOption.Text != "") // lookup per column
                {
                    if (this.objWebOption.Text != "ZZLOOKUP_ANY_COLUMN"
                        ) // anycolum is special case 
                    {
                        _UID02188AV.ZZPanels["UID02188A", "lookup"] = this.objWebLookup.Text;
                        _UID02188AV.ZZPanels["UID02188A", "column"] = this.objWebOption.Text;
                    }
                    else
                    {
                        _UID02188AV.ZZPanels["UID02188A", "lookup"] = this.objWebLookup.Text;
                        _UID02188AV.ZZPanels["UID02188A", "column"] = "ZZLOOKUP_ANY_COLUMN";
                    }
                }
                else   // searching spesific text
                {
                    _UID02188AV.ZZPanels["UID02188A", "lookup"] = this.objWebLookup.Text;
                    _UID02188AV.ZZPanels["UID02188A", "column"] = this.objWebLookup.Text;
                }
                // For example, Txt_Quick_Field "PMR_TITLE" with text "abc" sets Data["PMR_TITLE"]
                // = "abc". An empty field with text "abc" sets Data["abc"] = "abc".
                _XEventArgs.Data[_UID02188AV.ZZPanels["UID02188A", "column"]] = _UID02188AV.ZZPanels["UID02188A", "lookup"];
            }
            else
            if (cDefined_Code == "PICKUP")
            {
                // ZZEventOpts is split into name=value pairs on '|' and '=' with base64 decoding
                // turned on. Only the PMR_NO pair is copied onto the entity.
                objSpliter = new Spliter(_UID02188AV.ZZEventOpts);
                objSpliter.Separator = '|';
                objSpliter.Separatorb = '=';
                objSpliter.DecodeBase64 = true;
                objSpliter.Split();
                _UID02188AE.PMR_NO = objSpliter["PMR_NO"];
            }
            else 
            if (cDefined_Code == "ACTIVETAB") // get the pages values
            {
                // Restores the saved lookup, column, stage and view status from the panel store,
                // so the tab shows the same search state.
                this.objWebLookup.Text = _UID02188AV.ZZPanels["UID02188A", "lookup"];
                this.objWebOption.Text = _UID02188AV.ZZPanels["UID02188A", "column"];
                _UID02188AV.ZZEventStage = _UID02188AV.ZZPanels["UID02188A", "stage"];
                oWebWxfPanel.VIEW_STATUS = _UID02188AV.ZZPanels.getVContexts("UID02188A", "view_status");
                _UID02188AE.UID_CODE = _UID02188AV.ZZPanels["UID02604A", "XUID_CODE"];
            }
            // This runs for every cDefined_Code, including the NEXT call from OnDelete. It
            // overwrites the UID_CODE assignment in the ACTIVETAB branch with the same value.
            _UID02188AE.UID_CODE = _UID02188AV.ZZPanels["UID02604A", "XUID_CODE"];

            ZZTrace.Debug(
                ZFILE_NAME,
                "...123456...DATA_STATUS_CODE1 "
            );
            UID02188AE  _RUID02188 = _UID02188AM.Retrieves(_XEventArgs, _UID02188AE);
            ZZTrace.Debug(
                ZFILE_NAME,
                "...123456...DATA_STATUS_CODE2 " + _RUID02188.DATA_STATUS_CODE
            );

            foreach (LogisticException ex in _RUID02188.Exceptions)
            {
                ZZTrace.Debug(
                ZFILE_NAME,
                "...123456...Exceptions " + ex.Name + " - " + ex.Logistic + " - " + ex.Refx
                );
            }

            ZZTrace.Debug(
                ZFILE_NAME,
                "...123456...Count " + _RUID02188.Exceptions.Count
            );

            ZZTrace.Debug(ZFILE_NAME,_RUID02188.PMR_NO);

            // Both branches apply the same rule: a result not marked "Verified" leaves the view's
            // entity, status and stage unchanged.
            if (cDefined_Code == "LOOKUP")
            {
                if (_RUID02188.DATA_STATUS_CODE == "Verified")
                {
                    _UID02188AV.Entity = _RUID02188;
                    _UID02188AV.ZZVIEW_STATUS_CODE = _UID02188AV.ZZEventStatus;
                    _UID02188AV.ZZVIEW_STAGEU_CODE = _UID02188AV.ZZEventStage;
                }
            }
            else
            {
                if (_RUID02188.DATA_STATUS_CODE == "Verified")
                {
                    _UID02188AV.Entity = _RUID02188;
                    _UID02188AV.ZZVIEW_STATUS_CODE = _UID02188AV.ZZEventStatus;
                    _UID02188AV.ZZVIEW_STAGEU_CODE = _UID02188AV.ZZEventStage;
                }
            }
            _UID02188AV.Exceptions = _RUID02188.Exceptions;
		}

		public override void OnDefault()
		{
            // OnDefault, OnUpdate and OnAddNew follow the same order. They call the model, then
            // commit and copy the entity, status and stage to the view only if no exceptions came
            // back. They always hand the exception list to the view.
            UID02188AE  _RUID02188 = _UID02188AM.Default(_UID02188AV.Entity);
			
			if (_RUID02188.Exceptions.Count == 0)
			{
                // On failure this commit is skipped, and the open transaction is closed in the
                // finally block of Process.
                base.Trans.Commit();
                _UID02188AV.Entity = _RUID02188;
                _UID02188AV.ZZVIEW_STATUS_CODE = _UID02188AV.ZZEventStatus;
                _UID02188AV.ZZVIEW_STAGEU_CODE = _UID02188AV.ZZEventStage;
			}
            _UID02188AV.Exceptions = _RUID02188.Exceptions;
        }

		public override void OnUpdate() 
		{
            // The loop and counts below only write debug traces. They do not change which path is
            // taken.
            UID02188AE  _RUID02188 = _UID02188AM.Update(_UID02188AV.Entity);

            ZZTrace.Debug(
                ZFILE_NAME,
                "...123456...DATA_STATUS_CODE2 " + _RUID02188.DATA_STATUS_CODE
            );

            foreach (LogisticException ex in _RUID02188.Exceptions)
            {
                ZZTrace.Debug(
                ZFILE_NAME,
                "...123456...Exceptions " + ex.Name + " - " + ex.Logistic + " - " + ex.Refx
                );
            }

            ZZTrace.Debug(
                ZFILE_NAME,
                "...123456...Count " + _RUID02188.Exceptions.Count
            );

            if (_RUID02188.Exceptions.Count == 0)
			{
                base.Trans.Commit();
                _UID02188AV.Entity = _RUID02188;
                _UID02188AV.ZZVIEW_STATUS_CODE = _UID02188AV.ZZEventStatus;
                _UID02188AV.ZZVIEW_STAGEU_CODE = _UID02188AV.ZZEventStage;
			}
            _UID02188AV.Exceptions = _RUID02188.Exceptions;
        }

        public override void OnAddNew()
        {
            // Adds a new record with the same commit-on-no-exceptions rule as OnUpdate.
            UID02188AE _RUID02188 = _UID02188AM.AddNew(_UID02188AV.Entity);
            ZZTrace.Debug(
                ZFILE_NAME,
                "...123456...DATA_STATUS_CODE2 " + _RUID02188.DATA_STATUS_CODE
            );

            foreach (LogisticException ex in _RUID02188.Exceptions)
            {
                ZZTrace.Debug(
                ZFILE_NAME,
                "...123456...Exceptions " + ex.Name + " - " + ex.Logistic + " - " + ex.Refx
                );
            }

            ZZTrace.Debug(
                ZFILE_NAME,
                "...123456...Count " + _RUID02188.Exceptions.Count
            );

            if (_RUID02188.Exceptions.Count == 0)
            {
                base.Trans.Commit();
                _UID02188AV.Entity = _RUID02188;
                _UID02188AV.ZZVIEW_STATUS_CODE = _UID02188AV.ZZEventStatus;
                _UID02188AV.ZZVIEW_STAGEU_CODE = _UID02188AV.ZZEventStage;
            }

            _UID02188AV.Exceptions = _RUID02188.Exceptions;

        }
        public override void OnDelete()
		{
            UID02188AE  _RUID02188 = _UID02188AM.Delete(_UID02188AV.Entity);
			if (_RUID02188.Exceptions.Count == 0 ) 
			{	
                base.Trans.Commit();
				// After the delete is committed, the handler reloads with code "NEXT". That code
				// matches none of the branches in OnRetrieve, so only UID_CODE is set before
				// Retrieves runs on the view's current entity.
				OnRetrieve("NEXT");
                _UID02188AV.ZZVIEW_STATUS_CODE = _UID02188AV.ZZEventStatus;
                _UID02188AV.ZZVIEW_STAGEU_CODE = _UID02188AV.ZZEventStage;
			}
            // This replaces any exception list that OnRetrieve("NEXT") stored, so the view shows
            // the delete's own list.
            _UID02188AV.Exceptions = _RUID02188.Exceptions;
        }
		public override void OnUserDef(string cAction_Code, string cDefined_Code)
		{
			// Fills the shared event arguments with the action, the defined code, the current view
			// status and the sender before calling UserDefine. This handler never commits.
			_XEventArgs.UDEF_CODE = cDefined_Code;
            _XEventArgs.Events = cAction_Code;
            _XEventArgs.STATUS_CODE = _UID02188AV.ZZVIEW_STATUS_CODE; 
			_XEventArgs.Sender = "UID02188A";
            UID02188AE  _UID02188AE = _UID02188AV.Entity;

            UID02188AE  _UID02188AT = _UID02188AM.UserDefine(_XEventArgs, _UID02188AE);

            // A failing user action leaves the view's entity unchanged but still shows the
            // returned exceptions.
            if (_UID02188AT.Exceptions.Count == 0)
			{
                _UID02188AV.Entity = _UID02188AT;

                _UID02188AV.ZZVIEW_STATUS_CODE = _UID02188AV.ZZEventStatus;
                _UID02188AV.ZZVIEW_STAGEU_CODE = _UID02188AV.ZZEventStage;
                ZZTrace.Debug (ZFILE_NAME, cAction_Code+","+cDefined_Code);
			}
			_UID02188AV.Exceptions = _UID02188AT.Exceptions; 
        }

        #endregion ---- event handler ----

        #region ---- Protected Handler ----
        public override void Process() 
		{
            try 
			{
                // The transaction is opened here and handed to the model before Initialize. The
                // handlers commit on base.Trans, so they depend on this step having run.
                base.Trans = new StreamContext(this.DbName);
				base.Trans.Writeable = true;
                _UID02188AM.Trans = base.Trans;
                _UID02188AM.ZZLiveBlock = _UID02188AV.ZZLiveBlock;
                _UID02188AM.Initialize();
				base.Process();
				ZZTrace.Debug(ZFILE_NAME,"Process");
			}
			catch (LogisticException ex)
			{
                // A LogisticException is shown as it is; any other one is shown as SystemError below.
                _UID02188AV.Exceptions.Add(ex);
                ZZTrace.Error (ZFILE_NAME,ex);
				try 
				{
					// The rollback is wrapped in its own try, so a failing rollback is only
					// logged. In the general catch below it is ignored, and the finally block
					// still runs.
					base.Trans.RollBack();
				} 
				catch (Exception ex2)
				{
					ZZTrace.Error (ZFILE_NAME,ex2);
				}
			}
			catch (Exception ex)
			{
                // Any other exception is wrapped as "SystemError" with its message for the view.
                _UID02188AV.Exceptions.Add(new LogisticException("UID02188A", "SystemError", ex.Message));
                ZZTrace.Error (ZFILE_NAME,ex);
				try 
				{
					base.Trans.RollBack();
				} 
				catch (Exception)
				{
				}
			}
			finally
			{
				// The transaction is closed on every path: after a commit, after a rollback, or
				// when a handler returned without committing.
				base.Trans.Close();
                ZZTrace.Debug(ZFILE_NAME,"Finally");
			}

		}
	
		/// <summary>
		/// Copies the view's settings into the base action and the model before setValue runs, so
		/// they are in place before Process.
		/// </summary>
		public override void OnInit(HttpContext objHttpContext)
		{
            _UID02188AV.OnInit(objHttpContext);
            base.DbName = _UID02188AV.DbName;
			base.ZZEventArgs = _UID02188AV.ZZEventArgs; 
			base.ZZVIEW_STATUS_CODE = _UID02188AV.ZZVIEW_STATUS_CODE; 
			
			_UID02188AM.ZZLOGON_ID = _UID02188AV.ZZLOGON_ID; 
			
			_UID02188AV.setValue();
        }

		/// <summary>
		/// getValue runs before the view renders, so the output reflects the entity and status the
		/// handlers set.
		/// </summary>
		public override void Render(HtmlTextWriter objTextWriter)
		{
			_UID02188AV.getValue();
            _UID02188AV.Render(objTextWriter);  
		}
		#endregion ---- Protected Handler ----
	}
}
