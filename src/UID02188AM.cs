/*
 * Business rules for records read and written through ZUPMRTBMEntity and keyed by PMR_NO:
 * validation, default filling, a grid search, keyed navigation, and add, update and delete.
 * Initialize hands the base class's ZZLiveBlock, Trans and ZZLOGON_ID to the helper fields, so it
 * has to run before any other method uses them. Each write first checks a document right, then
 * runs Verify and returns early if Exceptions is not empty, then saves, then looks up display
 * names from ZUPRGHDM and ZNUSERTM. Errors are added to the entity's Exceptions list instead of
 * being thrown. The shared _DataPermission has its TABLE_NAME changed before each condition is
 * built.
 */
using System;
using Dot.StreamObject;

namespace Ixlelin.UserPanel
{
    public class UID02188AM : Ixlelin.Framework.Business.BLogic
    {
        /// <summary>
        /// Used as the tag for every ZZTrace.Debug call in this class.
        /// </summary>
        private const string ZFILE_NAME = "UID02188AM";
        private const string IXLELIN_EDITION = "MIN";    

        /// <summary>
        /// Holds the root condition of the most recent Retrieves, Update or Delete call. Each of
        /// those methods replaces it before use, so no filter carries over from an earlier call.
        /// </summary>
        private Condition objCondition;

        /// <summary>
        /// Field initializers run before this body, so objDefault already exists when its UID_CODE
        /// is set here.
        /// </summary>
        public UID02188AM()
        {
            objDefault.UID_CODE = "UID02188A";
        }

        /// <summary>
        /// Copies the base class's context into each helper; the helpers get their Trans and logon
        /// only here. It also runs DataAccessRight once for ZUPMRTBM, which fills _DataPermission's
        /// access data before any lookup uses it.
        /// </summary>
        public void Initialize()
        {
            objDefault.ZZLiveBlock = ZZLiveBlock;
            objDefault.Trans = Trans;
            objDefault.ZZLOGON_ID = ZZLOGON_ID;

            // Convert
            _Convert.ZZLiveBlock = ZZLiveBlock;
            _Convert.Trans = Trans;

            _DataPermission.ZZLiveBlock = ZZLiveBlock;
            _DataPermission.Trans = Trans;
            // TABLE_NAME has to be set before DataAccessRight. Later lookups overwrite it with
            // other tables, so every later use sets it again first.
            _DataPermission.TABLE_NAME = "ZUPMRTBM";
            _DataPermission.ZZLOGON_ID = ZZLOGON_ID;
            // Access Right...
            _DataPermission.DataAccessRight();

            _DocsPermission.ZZLiveBlock = ZZLiveBlock;
            _DocsPermission.Trans = Trans;

            // Get ...
            _Setting.ZZLOGON_ID = ZZLOGON_ID;
            _Setting.Trans = Trans;
        }

        /// <summary>
        /// Gives each field its default value by name in Default; the constructor stamps its
        /// UID_CODE.
        /// </summary>
        private Ixlelin.Framework.ZZDefault objDefault = new Ixlelin.Framework.ZZDefault();
        /// <summary>
        /// Shared by every lookup and write in this class. TABLE_NAME is mutable state on it, so
        /// each call site sets the table just before AccessCondition, UpdateCondition,
        /// DeleteCondition or DataAccessRight.
        /// </summary>
        private Ixlelin.Framework.ZZDataPermission _DataPermission = new Ixlelin.Framework.ZZDataPermission();
        /// <summary>
        /// Answers the per-operation rights (ACCESS, ADDNEW, UPDATE, DELETE) checked at the top of
        /// the public methods.
        /// </summary>
        private Ixlelin.Framework.ZZDocsPermission _DocsPermission = new Ixlelin.Framework.ZZDocsPermission();
        /// <summary>
        /// Used only to read the ZZOrderByAsc flag that sets the navigation direction in Retrieves.
        /// </summary>
        private Ixlelin.Framework.ZZSetting _Setting = new Ixlelin.Framework.ZZSetting();
        /// <summary>
        /// Turns stored DateTime audit values into the strings put on the entity.
        /// </summary>
        private Ixlelin.Framework.Util.XConvert _Convert = new Ixlelin.Framework.Util.XConvert();

        /// <summary>
        /// Checks the entity in place and returns the same instance. Missing required fields add
        /// DataMiss. UID_CODE is then checked against ZUPRGHDM and PMR_USER against ZNUSERTM. A
        /// failed lookup adds DataNotFd, and a successful one replaces the entered value with the
        /// stored one. Callers test Exceptions.Count afterwards; nothing is thrown for bad data.
        /// </summary>
        public UID02188AE Verify(UID02188AE _Entity)
        {
            #region ... Initial .. BLOCK ....
            // PMR_NO has to be non-null here, because calling Trim on null throws
            // NullReferenceException.
            _Entity.PMR_NO = _Entity.PMR_NO.Trim();
            #endregion


            #region ... Primary Key check ...
            // Every required field is checked, so errors pile up. For example, an empty title and
            // an empty content give two DataMiss entries, one for PMR_TITLE and one for PMR_CONT.
            if (Util.IsNullOrEmpty(_Entity.PMR_DATE))
            {
                _Entity.Exceptions.Add(new LogisticException("PMR_DATE", "DataMiss", ""));
            }

            if (Util.IsNullOrEmpty(_Entity.UID_CODE))
            {
                _Entity.Exceptions.Add(new LogisticException("UID_CODE", "DataMiss", ""));
            }

            if (Util.IsNullOrEmpty(_Entity.PMR_TITLE))
            {
                _Entity.Exceptions.Add(new LogisticException("PMR_TITLE", "DataMiss", ""));
            }

            if (Util.IsNullOrEmpty(_Entity.PMR_CONT))
            {
                _Entity.Exceptions.Add(new LogisticException("PMR_CONT", "DataMiss", ""));
            }
            
            if (Util.IsNullOrEmpty(_Entity.PMR_USER))
            {
                _Entity.Exceptions.Add(new LogisticException("PMR_USER", "DataMiss", ""));
            }
            #endregion


            // _Entity.UID_CODE
            if (!Util.IsNullOrEmpty(_Entity.UID_CODE))
            {
                // This runs only when UID_CODE is not empty. A missing code therefore gets only
                // the DataMiss above and not a second DataNotFd.
                var _Retrieve = new CriteriaRetrieve(typeof(Ixlelin.Entity.ZUPRGHDMEntity));
                // Only the first match is read, so one row is enough.
                _Retrieve.Top = 1;

                var _Condition = _Retrieve.NewCondition();
                _Condition.Equals("UID_CODE", _Entity.UID_CODE);
                
                // Switches the shared permission helper to ZUPRGHDM so the access condition added
                // next fits the table being queried.
                _DataPermission.TABLE_NAME = "ZUPRGHDM";
                _DataPermission.AccessCondition(_Condition);

                var _Container = Trans.RetrieveEntitys(_Retrieve);
                
                // With no visible row, the entered code goes into the exception's detail so the
                // caller can show what was not found.
                if (_Container.Count == 0)
                {
                    _Entity.Exceptions.Add(new LogisticException("UID_CODE", "DataNotFd", _Entity.UID_CODE));
                }
                else
                {
                    Ixlelin.Entity.ZUPRGHDMEntity obj = (Ixlelin.Entity.ZUPRGHDMEntity)_Container[0];
                    // A row that comes back but is not Verified counts the same as no row.
                    if (obj.Verified)
                    {
                        // The stored value replaces what the user typed, so the later save uses
                        // the exact stored form.
                        _Entity.UID_CODE = obj.UID_CODE;
                    }
                    else
                    {
                        _Entity.Exceptions.Add(new LogisticException("UID_CODE", "DataNotFd", _Entity.UID_CODE));
                    }
                }
            }

            // _Entity.PMR_USER
            if (!Util.IsNullOrEmpty(_Entity.PMR_USER))
            {
                // Same check as UID_CODE above, but PMR_USER is matched against LOGON_ID in
                // ZNUSERTM.
                var _Retrieve = new CriteriaRetrieve(typeof(Ixlelin.Entity.ZNUSERTMEntity));
                _Retrieve.Top = 1;

                var _Condition = _Retrieve.NewCondition();
                _Condition.Equals("LOGON_ID", _Entity.PMR_USER);

                _DataPermission.TABLE_NAME = "ZNUSERTM";
                _DataPermission.AccessCondition(_Condition);

                var _Container = Trans.RetrieveEntitys(_Retrieve);
                
                if (_Container.Count == 0)
                {
                    _Entity.Exceptions.Add(new LogisticException("PMR_USER", "DataNotFd", _Entity.PMR_USER));
                }
                else
                {
                    Ixlelin.Entity.ZNUSERTMEntity obj = (Ixlelin.Entity.ZNUSERTMEntity)_Container[0];
                    if (obj.Verified)
                    {
                        // Copies the stored LOGON_ID back so PMR_USER matches the user table
                        // exactly.
                        _Entity.PMR_USER = obj.LOGON_ID;
                    }
                    else
                    {
                        _Entity.Exceptions.Add(new LogisticException("PMR_USER", "DataNotFd", _Entity.PMR_USER));
                    }
                }
            }

            return _Entity;
        }

        /// <summary>
        /// Runs the single-entity Verify on each item in input order. The returned list holds the
        /// same instances, and an empty input gives an empty list.
        /// </summary>
        public System.Collections.Generic.List<UID02188AE> Verify(System.Collections.Generic.List<UID02188AE> _Entitys)
        {
            System.Collections.Generic.List<UID02188AE> _rEntitys = new System.Collections.Generic.List<UID02188AE>();
            foreach (UID02188AE _Entity in _Entitys)
            {
                _rEntitys.Add(Verify(_Entity));
            }
            return _rEntitys;
        }

        /// <summary>
        /// Passes each field's current value through objDefault.getDefault under the field's name,
        /// then fills USER_NAME01 from ZNUSERTM when PMR_USER is set. Unlike Verify, this never
        /// adds an exception: an unknown or unverified user leaves the entity as it is.
        /// </summary>
        public UID02188AE Default(UID02188AE _Entity)
        {
            _Entity.PMR_NO = objDefault.getDefault("PMR_NO", _Entity.PMR_NO);
            _Entity.PMR_DATE = objDefault.getDefault("PMR_DATE", _Entity.PMR_DATE);
            _Entity.UID_NAME01 = objDefault.getDefault("UID_NAME01", _Entity.UID_NAME01);
            _Entity.PMR_TITLE = objDefault.getDefault("PMR_TITLE", _Entity.PMR_TITLE);
            _Entity.PMR_CONT = objDefault.getDefault("PMR_CONT", _Entity.PMR_CONT);
            _Entity.PMR_RMKS = objDefault.getDefault("PMR_RMKS", _Entity.PMR_RMKS);
            _Entity.PMR_USER = objDefault.getDefault("PMR_USER", _Entity.PMR_USER);
            _Entity.USER_NAME01 = objDefault.getDefault("USER_NAME01", _Entity.USER_NAME01);
            _Entity.PMR_TAG = objDefault.getDefault("PMR_TAG", _Entity.PMR_TAG);
            _Entity.PMR_CFM = objDefault.getDefault("PMR_CFM", _Entity.PMR_CFM);
            _Entity.PMR_STATUS = objDefault.getDefault("PMR_STATUS", _Entity.PMR_STATUS);

            // Traces the user value after defaults are applied, so the log shows what the lookup
            // below searches for.
            ZZTrace.Debug(ZFILE_NAME, "_Entity.PMR_USER=" + _Entity.PMR_USER);
            if (!Util.IsNullOrEmpty(_Entity.PMR_USER))
            {
                var _Retrieve = new CriteriaRetrieve(typeof(Ixlelin.Entity.ZNUSERTMEntity));
                _Retrieve.Top = 1;

                var _Condition = _Retrieve.NewCondition();
                _Condition.Equals("LOGON_ID", _Entity.PMR_USER);

                _DataPermission.TABLE_NAME = "ZNUSERTM";
                _DataPermission.AccessCondition(_Condition);

                var _Container = Trans.RetrieveEntitys(_Retrieve);
                ZZTrace.Debug(ZFILE_NAME, "ZNUSERTM" + _Container.Count);

                // Both the empty result and the unverified row fall through with no change, so a
                // failed name lookup is silent here.
                if (_Container.Count > 0)
                {
                    Ixlelin.Entity.ZNUSERTMEntity obj = (Ixlelin.Entity.ZNUSERTMEntity)_Container[0];
                    if (obj.Verified)
                    {
                        _Entity.PMR_USER = obj.LOGON_ID;
                        _Entity.USER_NAME01 = obj.USER_NAME01;
                    }
                    else
                    {
                    }
                }
                else
                {
                }
            }
            
            return _Entity;
        }

        /// <summary>
        /// Runs Default on each entity in order and returns them in a new list holding the same
        /// instances.
        /// </summary>
        public System.Collections.Generic.List<UID02188AE> Default(System.Collections.Generic.List<UID02188AE> _Entitys)
        {
            System.Collections.Generic.List<UID02188AE> _rEntitys = new System.Collections.Generic.List<UID02188AE>();
            foreach (UID02188AE _Entity in _Entitys)
            {
                _rEntitys.Add(Default(_Entity));
            }
            return _rEntitys;
        }

        /// <summary>
        /// Needs the ACCESS right. It runs the QID02188A statement with up to three column/value
        /// filters from objEventArgs.Data, then copies each row into a Wxf grid. Each grid row also
        /// gets a PK_DATA string built from its primary-key columns. The entity only gets Wxf set;
        /// its own fields are not changed.
        /// </summary>
        public UID02188AE Search(Ixlelin.Framework.Business.XEventArgs objEventArgs, UID02188AE _Entity)
        {
            // Authority...
            if (!_DocsPermission.AccessRight("UID02188A", ZZLOGON_ID, "ACCESS"))
            {
                _Entity.Exceptions.Add(new LogisticException("UID02188A", "NotAccessRight", ""));
                return _Entity;
            }

            Ixlelin.Framework.ZZSQLStatement objSQLStatement = new Ixlelin.Framework.ZZSQLStatement();
            objSQLStatement.Trans = Trans;
            objSQLStatement.UID_CODE = "UID02188A";
            objSQLStatement.ZZLiveBlock = ZZLiveBlock;
            // Asks for one row more than Top; for example, Top 50 gives 51. The same Restrict
            // value caps objRows below.
            objSQLStatement.Restrict = objEventArgs.Top + 1;

            objSQLStatement.Process("QID02188A");
            Ixlelin.Framework.ZZQLite objSQL = objSQLStatement.oZZQLite;

            // Three fixed pairs, ColumnName1/Value1 through ColumnName3/Value3, are read from Data
            // and each is passed to AddXWhereClause.
            objSQL.AddXWhereClause("", objEventArgs.Data["ColumnName1"], objEventArgs.Data["Value1"]);
            objSQL.AddXWhereClause("", objEventArgs.Data["ColumnName2"], objEventArgs.Data["Value2"]);
            objSQL.AddXWhereClause("", objEventArgs.Data["ColumnName3"], objEventArgs.Data["Value3"]);

            // Make has to come after all AddXWhereClause calls, because SQLStatement is read from
            // objSQL only after this.
            objSQL.Make();

            int intColumn = 0;

            QueryRows objRows = new QueryRows(Trans);
            objRows.CommandText = objSQL.SQLStatement;
            objRows.Top = objSQLStatement.Restrict;
            objRows.Open();

            // 칼럼 정보 만들기 과정...
            Wxf oWxf = new Wxf();
            // The column layout is declared from AttributeMappings before any row is added, so
            // XDeclareFinal has to run before the loop.
            oWxf.XDeclareStart();

            foreach (AttributeMapping objMap in objSQL.AttributeMappings)
            {
                oWxf.XDeclare(objMap);
            }
            oWxf.XDeclareFinal();


            // Primary key... Start
            Ixlelin.Framework.ZZCOLUMN objColumn = new Ixlelin.Framework.ZZCOLUMN();
            objColumn.Trans = Trans;


            string PK_DATA = "";
            // Each row follows the same order: AddNew, set every column and PK_DATA, Update, then
            // MoveNext. Update is what commits the row just filled.
            while (!objRows.EOF)
            {
                // Cleared for each row so key text from the previous row does not leak in.
                PK_DATA = "";

                oWxf.AddNew();
                // intColumn is the column position inside the current row. It goes back to zero
                // for each row.
                intColumn = 0;
                foreach (AttributeMapping objMap in objSQL.AttributeMappings)
                {
                    // Values are read by position, so this relies on AttributeMappings being in
                    // the same order as the query's result columns.
                    object obj = objRows[intColumn];
                    oWxf[objMap.Name] = obj;

                    // Get Primary key...
                    objColumn.getDefault(objMap.TableName, objMap.ColumnName);
                    if (objColumn.PK_COLUMN_BIT)
                    {
                        // Check ...
                        if (PK_DATA != "") PK_DATA += "|";

                        // Each key column adds the Base64 text of "COLUMN=value", joined by "|".
                        // With key columns A and B this gives encode("A=" + a) + "|" + encode("B="
                        // + b). A row with no key columns keeps an empty PK_DATA.
                        PK_DATA += Ixlelin.Framework.Util.ZZGeneral.Base64Encoder(objMap.ColumnName + "=" + obj);
                    }

                    intColumn++;
                }

                oWxf.PK_DATA = PK_DATA;
                oWxf.Update();

                objRows.MoveNext();
            }
            // The reader is closed only after the last row, so every row is in the grid before the
            // entity gets it.
            objRows.Close();
            // Primary key... End

            _Entity.Wxf = oWxf;
            // Exceptions are not touched on a successful search; only Wxf is set.
            return _Entity;
        }

        /// <summary>
        /// Needs the ACCESS right, then loads one ZUPMRTBM record chosen by UDEF_CODE. The choice
        /// is by ordering or comparing on PMR_NO, in the direction set by ZZOrderByAsc. The first
        /// row found is copied into the entity with its audit, security and display-name fields. An
        /// empty result is reported by code: DataEOF for NEXT, DataBOF for PREV and DataBlank for
        /// FIRST or LAST.
        /// </summary>
        public UID02188AE Retrieves(Ixlelin.Framework.Business.XEventArgs objEventArgs, UID02188AE _Entity)
        {
            // Authority...
            if (!_DocsPermission.AccessRight("UID02188A", ZZLOGON_ID, "ACCESS"))
            {
                _Entity.Exceptions.Add(new LogisticException("UID02188A", "NotAccessRight", ""));
                return _Entity;
            }

            System.Collections.Generic.List<UID02188AE> _rEntitys = new System.Collections.Generic.List<UID02188AE>();
            
            CriteriaRetrieve _Retrieve = new CriteriaRetrieve(typeof(Ixlelin.Entity.ZUPMRTBMEntity));
            _Retrieve.Top = objEventArgs.Top;
            
            objCondition = _Retrieve.NewCondition();

            // Reads ZZOrderByAsc, which defaults to YES, so navigation runs ascending on PMR_NO
            // unless the setting turns it off. Every case below flips or keeps this single flag.
            bool IsAscending = _Setting.getBoolean("ZZOrderByAsc", "YES");
            switch (objEventArgs.UDEF_CODE)
            {
                // Takes the first row in the normal order, which is the lowest PMR_NO when
                // ascending.
                case "FIRST":
                    _Retrieve.OrderBy("PMR_NO", IsAscending);
                    break;

                // Reverses the order so the first row returned is the last record in normal order.
                case "LAST":
                    _Retrieve.OrderBy("PMR_NO", !IsAscending);
                    break;

                // Moves one step past the current key. If P_DATA is exactly the empty string,
                // PMR_NO is the anchor; otherwise P_DATA is. For example, ascending from PMR_NO
                // "P0005" asks for PMR_NO > "P0005" sorted ascending, so the first row is the next
                // key.
                case "NEXT":
                    if (_Entity.P_DATA == "")
                    {
                        if (IsAscending)
                        {
                            objCondition.GreaterThan("PMR_NO", _Entity.PMR_NO);
                        }
                        else
                        {
                            objCondition.LessThan("PMR_NO", _Entity.PMR_NO);
                        }
                    }
                    else
                    {
                        if (IsAscending)
                        {
                            objCondition.GreaterThan("PMR_NO", _Entity.P_DATA);
                        }
                        else
                        {
                            objCondition.LessThan("PMR_NO", _Entity.P_DATA);
                        }
                    }
                    _Retrieve.OrderBy("PMR_NO", IsAscending);
                    break;

                // Uses a strict comparison in the other direction and a reversed order, so the
                // first row is the nearest earlier key. For example, ascending from "P0005" asks
                // for PMR_NO < "P0005" sorted descending.
                case "PREV":
                    if (IsAscending)
                    {
                        objCondition.LessThan("PMR_NO", _Entity.PMR_NO);
                    }
                    else
                    {
                        objCondition.GreaterThan("PMR_NO", _Entity.PMR_NO);
                    }
                    _Retrieve.OrderBy("PMR_NO", !IsAscending);
                    break;

                // No key filter, so the first record in normal order comes back, limited only by
                // permission and UID_CODE.
                case "CANCEL":
                    _Retrieve.OrderBy("PMR_NO", IsAscending);
                    break;

                // Each Data entry becomes an Expression on its key. With more than one entry, each
                // entry goes into its own child condition made from objCondition; with a single
                // entry it is applied to objCondition directly.
                case "LOOKUP":
                    foreach (var de in objEventArgs.Data)
                    {
                        if (objEventArgs.Data.Count > 1)
                        {
                            Condition objCondition1 = objCondition.NewCondition();
                            objCondition1.Expression(de.Key, objEventArgs.Data[de.Key]);
                        }
                        else
                        {
                            objCondition.Expression(de.Key, objEventArgs.Data[de.Key]);
                        }
                    }
                    _Retrieve.OrderBy("PMR_NO", IsAscending);
                    break;

                // With an empty PMR_NO there is no key filter, and the first record in normal
                // order is returned.
                case "ACTIVETAB":
                    if (_Entity.PMR_NO != "")
                        objCondition.Equals("PMR_NO", _Entity.PMR_NO);
                    _Retrieve.OrderBy("PMR_NO", IsAscending);
                    break;

                // Any other code, including an empty one, acts like ACTIVETAB: an exact key match
                // when PMR_NO is set, else the first record in order.
                default:
                    if (_Entity.PMR_NO != "")
                        objCondition.Equals("PMR_NO", _Entity.PMR_NO);
                    _Retrieve.OrderBy("PMR_NO", IsAscending);
                    break;
            }

            // The permission condition is added to the same objCondition after the case filters,
            // so it narrows every case.
            _DataPermission.TABLE_NAME = "ZUPMRTBM";
            _DataPermission.AccessCondition(objCondition);

            // When the entity carries a UID_CODE, it also narrows every case, navigation included.
            if (!Util.IsNullOrEmpty(_Entity.UID_CODE))
            {
                objCondition.Equals("UID_CODE", _Entity.UID_CODE);
            }

            var _Container = Trans.RetrieveEntitys<Ixlelin.Entity.ZUPMRTBMEntity>(_Retrieve);
            
            ZZTrace.Debug(ZFILE_NAME, "...123456...["+_Container.Count);
            // For an empty result, NEXT, PREV, FIRST and LAST add an exception and return. LOOKUP,
            // ACTIVETAB and other codes return without an exception, and only CANCEL sets
            // DATA_STATUS_CODE to Verified.
            if (_Container.Count == 0 && objEventArgs.UDEF_CODE == "NEXT")
            {
                _Entity.Exceptions.Add(new LogisticException("PMR_NO", "DataEOF", "DataEOF"));
                return _Entity;
            }
            else if (_Container.Count == 0 && objEventArgs.UDEF_CODE == "PREV")
            {
                _Entity.Exceptions.Add(new LogisticException("PMR_NO", "DataBOF", "DataBOF"));
                return _Entity;
            }
            else if (_Container.Count == 0 && (objEventArgs.UDEF_CODE == "FIRST" || objEventArgs.UDEF_CODE == "LAST"))
            {
                _Entity.Exceptions.Add(new LogisticException("PMR_NO", "DataBlank", "DataBlank"));
                return _Entity;
            }
            else if (_Container.Count == 0 && objEventArgs.UDEF_CODE == "LOOKUP")
            {
            }
            else if (_Container.Count == 0 && objEventArgs.UDEF_CODE == "ACTIVETAB")
            {
            }
            else if (_Container.Count == 0)
            {
                if (objEventArgs.UDEF_CODE == "CANCEL")
                {
                    _Entity.DATA_STATUS_CODE = "Verified";
                }
            }
            else
            {
                // Only the first row is used. Because of the ordering and comparisons above, that
                // row is the one the navigation code asked for.
                Ixlelin.Entity.ZUPMRTBMEntity obj = _Container[0];
                // Switches on ZZTrace's debug log flag whenever a row is found; nothing in this
                // class switches it off.
                ZZTrace.IXLELIN_DEBUG_LOG = true;

                _Entity.PMR_NO = obj.PMR_NO;
                _Entity.PMR_DATE = obj.PMR_DATE;
                _Entity.UID_CODE = obj.UID_CODE;
                _Entity.PMR_TITLE = obj.PMR_TITLE;
                _Entity.PMR_CONT = obj.PMR_CONT;
                _Entity.PMR_RMKS = obj.PMR_RMKS;
                _Entity.PMR_USER = obj.PMR_USER;
                _Entity.PMR_TAG = obj.PMR_TAG;
                _Entity.PMR_CFM = obj.PMR_CFM;
                _Entity.PMR_STATUS = obj.PMR_STATUS;

                // Security, Last Update Info...
                _Entity.UZADD_DATE = _Convert.ToDateTimeString(obj.ZADD_DATE);
                // Audit users are copied as they are, while dates go through _Convert to become
                // strings.
                _Entity.UZADD_USER = obj.ZADD_USER;

                _Entity.UZCHG_DATE = _Convert.ToDateTimeString(obj.ZCHG_DATE);
                _Entity.UZCHG_USER = obj.ZCHG_USER;

                _Entity.USECURITY_CODE1 = obj.ZSECURITY_CODE1;
                _Entity.USECURITY_CODE2 = obj.ZSECURITY_CODE2;
                _Entity.USECURITY_CODE3 = obj.ZSECURITY_CODE3;
                _Entity.USECURITY_CODE4 = obj.ZSECURITY_CODE4;
                _Entity.USECURITY_CODE5 = obj.ZSECURITY_CODE5;
                _Entity.USECURITY_CODE6 = obj.ZSECURITY_CODE6;

                ZZTrace.Debug(ZFILE_NAME, "_Entity.UID_CODE=" + _Entity.UID_CODE);
                // Fills UID_NAME01 from the matching ZUPRGHDM row's ABBR_NAME; an unmatched or
                // unverified code leaves the name unset without an error.
                if (!Util.IsNullOrEmpty(_Entity.UID_CODE))
                {
                    var _Retrieve1 = new CriteriaRetrieve(typeof(Ixlelin.Entity.ZUPRGHDMEntity));
                    _Retrieve1.Top = 1;

                    var _Condition = _Retrieve1.NewCondition();
                    _Condition.Equals("UID_CODE", _Entity.UID_CODE);

                    // TABLE_NAME was ZUPMRTBM for the main query and is switched here, so the
                    // access condition fits ZUPRGHDM.
                    _DataPermission.TABLE_NAME = "ZUPRGHDM";
                    _DataPermission.AccessCondition(_Condition);

                    var _Container1 = Trans.RetrieveEntitys(_Retrieve1);
                    ZZTrace.Debug(ZFILE_NAME, "ZUPRGHDM" + _Container1.Count);

                    if (_Container1.Count > 0)
                    {
                        Ixlelin.Entity.ZUPRGHDMEntity obj1 = (Ixlelin.Entity.ZUPRGHDMEntity)_Container1[0];
                        if (obj1.Verified)
                        {
                            _Entity.UID_CODE = obj1.UID_CODE;
                            _Entity.UID_NAME01 = obj1.ABBR_NAME;
                        }
                        else
                        {
                        }
                    }
                    else
                    {
                    }
                }

                ZZTrace.Debug(ZFILE_NAME, "_Entity.PMR_USER=" + _Entity.PMR_USER);
                // Fills USER_NAME01 from ZNUSERTM the same way, with no error when the user is
                // missing.
                if (!Util.IsNullOrEmpty(_Entity.PMR_USER))
                {
                    var _Retrieve1 = new CriteriaRetrieve(typeof(Ixlelin.Entity.ZNUSERTMEntity));
                    _Retrieve1.Top = 1;

                    var _Condition = _Retrieve1.NewCondition();
                    _Condition.Equals("LOGON_ID", _Entity.PMR_USER);

                    _DataPermission.TABLE_NAME = "ZNUSERTM";
                    _DataPermission.AccessCondition(_Condition);

                    var _Container1 = Trans.RetrieveEntitys(_Retrieve1);
                    ZZTrace.Debug(ZFILE_NAME, "ZNUSERTM" + _Container1.Count);

                    if (_Container1.Count > 0)
                    {
                        Ixlelin.Entity.ZNUSERTMEntity obj1 = (Ixlelin.Entity.ZNUSERTMEntity)_Container1[0];
                        if (obj1.Verified)
                        {
                            _Entity.PMR_USER = obj1.LOGON_ID;
                            _Entity.USER_NAME01 = obj1.USER_NAME01;
                        }
                        else
                        {
                        }
                    }
                    else
                    {
                    }
                }
                
                // Marks the entity as holding a stored record. Apart from CANCEL with no rows,
                // only this path sets the status.
                _Entity.DATA_STATUS_CODE = "Verified";
            }

            return _Entity;
        }

        /// <summary>
        /// Needs the ADDNEW right, then Verify. It takes a new PMR_NO from ZZHDKeyLib, refuses an
        /// existing key, stamps creation audit and security codes, and saves. After saving it fills
        /// display names, which changes only the returned entity and not the saved row.
        /// </summary>
        public UID02188AE AddNew(UID02188AE _Entity)
        {
            // Authority...
            if (!_DocsPermission.AccessRight("UID02188A", ZZLOGON_ID, "ADDNEW"))
            {
                _Entity.Exceptions.Add(new LogisticException("UID02188A", "NotAddnewRight", ""));
                return _Entity;
            }

            // Verify...
            _Entity.ATVT_CODE = "ADDNEW";
            // Verify's result has to be checked before any key is issued or any row is saved, so a
            // bad entity leaves nothing stored.
            _Entity = Verify(_Entity);
            if (_Entity.Exceptions.Count > 0)
                return _Entity;

            //---------------------------------------------------------------------
            // Check exist object...
            Ixlelin.Entity.ZUPMRTBMEntity _EntityDB = new Ixlelin.Entity.ZUPMRTBMEntity();
            
            // Header Key
            Ixlelin.Framework.ZZHDKeyLib objKeyLib = new Ixlelin.Framework.ZZHDKeyLib();
            objKeyLib.Trans = Trans;
            objKeyLib.PREFIX_CODE = "UID02188A";
            objKeyLib.Process();
            // Any PMR_NO the caller supplied is replaced by the generated number from the prefix
            // UID02188A.
            _Entity.PMR_NO = objKeyLib.DT_NO;

            _EntityDB.PMR_NO = _Entity.PMR_NO;
            // Loads by the key on _EntityDB. Verified coming back true means a row with the new
            // number already exists, and that is reported as DataExist.
            Trans.RetrieveEntity(_EntityDB);
            if (_EntityDB.Verified)
            {
                _Entity.Exceptions.Add(new LogisticException("PMR_NO", "DataExist", _Entity.PMR_NO));
                return _Entity;
            }

            // Only creation audit is set. ZCHG_DATE and ZCHG_USER are not assigned, so the values
            // copied to the entity below are whatever the new entity starts with.
            _EntityDB.ZADD_DATE = DateTime.Now;
            _EntityDB.ZADD_USER = ZZLOGON_ID;

            // Verify may have left TABLE_NAME on ZUPRGHDM or ZNUSERTM, so it is set back to
            // ZUPMRTBM before DataAccessRight reloads ACCESS_AUTH.
            _DataPermission.TABLE_NAME = "ZUPMRTBM";
            _DataPermission.DataAccessRight();

            // The new row gets the current user's security codes and right from ACCESS_AUTH, and
            // Retrieves later copies them back to the entity.
            _EntityDB.ZSECURITY_CODE1 = _DataPermission.ACCESS_AUTH.getValue("SECURITY_CODE1");
            _EntityDB.ZSECURITY_CODE2 = _DataPermission.ACCESS_AUTH.getValue("SECURITY_CODE2");
            _EntityDB.ZSECURITY_CODE3 = _DataPermission.ACCESS_AUTH.getValue("SECURITY_CODE3");
            _EntityDB.ZSECURITY_CODE4 = _DataPermission.ACCESS_AUTH.getValue("SECURITY_CODE4");
            _EntityDB.ZSECURITY_CODE5 = _DataPermission.ACCESS_AUTH.getValue("SECURITY_CODE5");
            _EntityDB.ZSECURITY_CODE6 = _DataPermission.ACCESS_AUTH.getValue("SECURITY_CODE6");
            _EntityDB.ZSECURITY_RIGHT = _DataPermission.ACCESS_AUTH.getInteger("SECURITY_RIGHT");

            _Entity.UZADD_DATE = _Convert.ToDateTimeString(_EntityDB.ZADD_DATE);
            _Entity.UZADD_USER = _EntityDB.ZADD_USER;

            _Entity.UZCHG_DATE = _Convert.ToDateTimeString(_EntityDB.ZCHG_DATE);
            _Entity.UZCHG_USER = _EntityDB.ZCHG_USER;

            _Entity.USECURITY_CODE1 = _EntityDB.ZSECURITY_CODE1;
            _Entity.USECURITY_CODE2 = _EntityDB.ZSECURITY_CODE2;
            _Entity.USECURITY_CODE3 = _EntityDB.ZSECURITY_CODE3;
            _Entity.USECURITY_CODE4 = _EntityDB.ZSECURITY_CODE4;
            _Entity.USECURITY_CODE5 = _EntityDB.ZSECURITY_CODE5;
            _Entity.USECURITY_CODE6 = _EntityDB.ZSECURITY_CODE6;

            // Field values come from the entity after Verify, so stored UID_CODE and PMR_USER are
            // in the checked stored form.
            _EntityDB.PMR_NO = _Entity.PMR_NO;
            _EntityDB.PMR_DATE = _Entity.PMR_DATE;
            _EntityDB.UID_CODE = _Entity.UID_CODE;
            _EntityDB.PMR_TITLE = _Entity.PMR_TITLE;
            _EntityDB.PMR_CONT = _Entity.PMR_CONT;
            _EntityDB.PMR_RMKS = _Entity.PMR_RMKS;
            _EntityDB.PMR_USER = _Entity.PMR_USER;
            _EntityDB.PMR_TAG = _Entity.PMR_TAG;
            _EntityDB.PMR_CFM = _Entity.PMR_CFM;
            _EntityDB.PMR_STATUS = _Entity.PMR_STATUS;

            // save..
            Trans.SaveChanges(_EntityDB);

            // The lookups below run after SaveChanges, so UID_NAME01 and USER_NAME01 only fill the
            // returned entity.
            ZZTrace.Debug(ZFILE_NAME, "_Entity.UID_CODE=" + _Entity.UID_CODE);
            if (!Util.IsNullOrEmpty(_Entity.UID_CODE))
            {
                var _Retrieve = new CriteriaRetrieve(typeof(Ixlelin.Entity.ZUPRGHDMEntity));
                _Retrieve.Top = 1;

                var _Condition = _Retrieve.NewCondition();
                _Condition.Equals("UID_CODE", _Entity.UID_CODE);

                _DataPermission.TABLE_NAME = "ZUPRGHDM";
                _DataPermission.AccessCondition(_Condition);

                var _Container = Trans.RetrieveEntitys(_Retrieve);
                ZZTrace.Debug(ZFILE_NAME, "ZUPRGHDM" + _Container.Count);

                if (_Container.Count > 0)
                {
                    Ixlelin.Entity.ZUPRGHDMEntity obj = (Ixlelin.Entity.ZUPRGHDMEntity)_Container[0];
                    if (obj.Verified)
                    {
                        _Entity.UID_CODE = obj.UID_CODE;
                        _Entity.UID_NAME01 = obj.ABBR_NAME;
                    }
                    else
                    {
                    }
                }
                else
                {
                }
            }

            ZZTrace.Debug(ZFILE_NAME, "_Entity.PMR_USER=" + _Entity.PMR_USER);
            if (!Util.IsNullOrEmpty(_Entity.PMR_USER))
            {
                var _Retrieve1 = new CriteriaRetrieve(typeof(Ixlelin.Entity.ZNUSERTMEntity));
                _Retrieve1.Top = 1;

                var _Condition = _Retrieve1.NewCondition();
                _Condition.Equals("LOGON_ID", _Entity.PMR_USER);

                _DataPermission.TABLE_NAME = "ZNUSERTM";
                _DataPermission.AccessCondition(_Condition);

                var _Container1 = Trans.RetrieveEntitys(_Retrieve1);
                ZZTrace.Debug(ZFILE_NAME, "ZNUSERTM" + _Container1.Count);

                if (_Container1.Count > 0)
                {
                    Ixlelin.Entity.ZNUSERTMEntity obj1 = (Ixlelin.Entity.ZNUSERTMEntity)_Container1[0];
                    if (obj1.Verified)
                    {
                        _Entity.PMR_USER = obj1.LOGON_ID;
                        _Entity.USER_NAME01 = obj1.USER_NAME01;
                    }
                    else
                    {
                    }
                }
                else
                {
                }
            }
            
            return _Entity;
        }

        /// <summary>
        /// Needs the UPDATE right. It finds the stored row by PMR_NO under the update permission
        /// condition and overwrites the editable fields and change audit, keeping the stored
        /// creation audit and security codes. Then it saves and fills display names and audit
        /// strings into the returned entity.
        /// </summary>
        public UID02188AE Update(UID02188AE _Entity)
        {
            // Authority...
            if (!_DocsPermission.AccessRight("UID02188A", ZZLOGON_ID, "UPDATE"))
            {
                _Entity.Exceptions.Add(new LogisticException("UID02188A", "NotUpdateRight", ""));
                return _Entity;
            }

            // Verify...
            _Entity.ATVT_CODE = "UPDATE";

            // Check Primary
            if (_Entity.PMR_NO == "")
            {
                // A missing key is recorded but Verify still runs, so the caller sees this error
                // together with any field errors before the early return.
                _Entity.Exceptions.Add(new LogisticException("PMR_NO", "DataMiss", ""));
            }

            _Entity = Verify(_Entity);
            if (_Entity.Exceptions.Count > 0)
                return _Entity;


            //---------------------------------------------------------------------
            // Check exist object...
            CriteriaRetrieve _Retrieve = new CriteriaRetrieve(typeof(Ixlelin.Entity.ZUPMRTBMEntity));

            // The key match and the update permission condition share objCondition, so a row the
            // user may not update is not found.
            objCondition = _Retrieve.NewCondition();
            objCondition.Equals("PMR_NO", _Entity.PMR_NO);
            _DataPermission.TABLE_NAME = "ZUPMRTBM";
            _DataPermission.UpdateCondition(objCondition);

            // A null result or an unverified row both lead to DataNotFd.
            EntityObject oEntity = Trans.RetrieveEntity(_Retrieve);
            if (oEntity != null)
            {
                Ixlelin.Entity.ZUPMRTBMEntity _EntityDB = (Ixlelin.Entity.ZUPMRTBMEntity)oEntity;
                if (_EntityDB.Verified)
                {
                    // Only change audit is refreshed; ZADD and ZSECURITY values keep what was
                    // stored.
                    _EntityDB.ZCHG_DATE = DateTime.Now;
                    _EntityDB.ZCHG_USER = ZZLOGON_ID;

                    _EntityDB.PMR_NO = _Entity.PMR_NO;
                    _EntityDB.PMR_DATE = _Entity.PMR_DATE;
                    _EntityDB.UID_CODE = _Entity.UID_CODE;
                    _EntityDB.PMR_TITLE = _Entity.PMR_TITLE;
                    _EntityDB.PMR_CONT = _Entity.PMR_CONT;
                    _EntityDB.PMR_RMKS = _Entity.PMR_RMKS;
                    _EntityDB.PMR_USER = _Entity.PMR_USER;
                    _EntityDB.PMR_TAG = _Entity.PMR_TAG;
                    _EntityDB.PMR_CFM = _Entity.PMR_CFM;
                    _EntityDB.PMR_STATUS = _Entity.PMR_STATUS;
                    
                    // Saved before the name lookups, so the stored row holds the verified codes
                    // and not the display names.
                    Trans.SaveChanges(_EntityDB);

                    ZZTrace.Debug(ZFILE_NAME, "_Entity.UID_CODE=" + _Entity.UID_CODE);
                    if (!Util.IsNullOrEmpty(_Entity.UID_CODE))
                    {
                        var _Retrieve1 = new CriteriaRetrieve(typeof(Ixlelin.Entity.ZUPRGHDMEntity));
                        _Retrieve1.Top = 1;

                        var _Condition = _Retrieve1.NewCondition();
                        _Condition.Equals("UID_CODE", _Entity.UID_CODE);

                        // Switches the table only for this lookup; the save above has already used
                        // the ZUPMRTBM condition.
                        _DataPermission.TABLE_NAME = "ZUPRGHDM";
                        _DataPermission.AccessCondition(_Condition);

                        var _Container = Trans.RetrieveEntitys(_Retrieve1);
                        ZZTrace.Debug(ZFILE_NAME, "ZUPRGHDM" + _Container.Count);

                        if (_Container.Count > 0)
                        {
                            Ixlelin.Entity.ZUPRGHDMEntity obj = (Ixlelin.Entity.ZUPRGHDMEntity)_Container[0];
                            if (obj.Verified)
                            {
                                _Entity.UID_CODE = obj.UID_CODE;
                                _Entity.UID_NAME01 = obj.ABBR_NAME;
                            }
                            else
                            {
                            }
                        }
                        else
                        {
                        }
                    }

                    ZZTrace.Debug(ZFILE_NAME, "_Entity.PMR_USER=" + _Entity.PMR_USER);
                    if (!Util.IsNullOrEmpty(_Entity.PMR_USER))
                    {
                        var _Retrieve1 = new CriteriaRetrieve(typeof(Ixlelin.Entity.ZNUSERTMEntity));
                        _Retrieve1.Top = 1;

                        var _Condition = _Retrieve1.NewCondition();
                        _Condition.Equals("LOGON_ID", _Entity.PMR_USER);

                        _DataPermission.TABLE_NAME = "ZNUSERTM";
                        _DataPermission.AccessCondition(_Condition);

                        var _Container = Trans.RetrieveEntitys(_Retrieve1);
                        ZZTrace.Debug(ZFILE_NAME, "ZNUSERTM" + _Container.Count);

                        if (_Container.Count > 0)
                        {
                            Ixlelin.Entity.ZNUSERTMEntity obj = (Ixlelin.Entity.ZNUSERTMEntity)_Container[0];
                            if (obj.Verified)
                            {
                                _Entity.PMR_USER = obj.LOGON_ID;
                                _Entity.USER_NAME01 = obj.USER_NAME01;
                            }
                            else
                            {
                            }
                        }
                        else
                        {
                        }
                    }

                    // Audit strings are taken from _EntityDB after the save, so they show the new
                    // change date and user.
                    _Entity.UZADD_DATE = _Convert.ToDateTimeString(_EntityDB.ZADD_DATE);
                    _Entity.UZADD_USER = _EntityDB.ZADD_USER;

                    _Entity.UZCHG_DATE = _Convert.ToDateTimeString(_EntityDB.ZCHG_DATE);
                    _Entity.UZCHG_USER = _EntityDB.ZCHG_USER;

                    _Entity.USECURITY_CODE1 = _EntityDB.ZSECURITY_CODE1;
                    _Entity.USECURITY_CODE2 = _EntityDB.ZSECURITY_CODE2;
                    _Entity.USECURITY_CODE3 = _EntityDB.ZSECURITY_CODE3;
                    _Entity.USECURITY_CODE4 = _EntityDB.ZSECURITY_CODE4;
                    _Entity.USECURITY_CODE5 = _EntityDB.ZSECURITY_CODE5;
                    _Entity.USECURITY_CODE6 = _EntityDB.ZSECURITY_CODE6;
                }
                else
                {
                    // Reached when the row was returned but is not Verified.
                    _Entity.Exceptions.Add(new LogisticException("PMR_NO", "DataNotFd", ""));
                }
            }
            else
            {
                _Entity.Exceptions.Add(new LogisticException("PMR_NO", "DataNotFd", ""));
            }
            return _Entity;
        }

        /// <summary>
        /// Needs the DELETE right and a non-empty PMR_NO, which returns at once if missing. Verify
        /// is not called. The row is found by key under the delete permission condition, and only a
        /// found, Verified row is removed.
        /// </summary>
        public UID02188AE Delete(UID02188AE _Entity)
        {
            // Authority...
            if (!_DocsPermission.AccessRight("UID02188A", ZZLOGON_ID, "DELETE"))
            {
                _Entity.Exceptions.Add(new LogisticException("UID02188A", "NotDeleteRight", ""));
                return _Entity;
            }

            // Verify...
            _Entity.ATVT_CODE = "DELETE";

            // Verify...
            if (_Entity.PMR_NO == "")
            {
                _Entity.Exceptions.Add(new LogisticException("PMR_NO", "DataMiss", ""));
                return _Entity;
            }

            // Check exist object...
            CriteriaRetrieve _Retrieve = new CriteriaRetrieve(typeof(Ixlelin.Entity.ZUPMRTBMEntity));

            objCondition = _Retrieve.NewCondition();
            objCondition.Equals("PMR_NO", _Entity.PMR_NO);
            _DataPermission.TABLE_NAME = "ZUPMRTBM";
            // The delete permission condition narrows the lookup, so a row outside the user's
            // rights counts as not found.
            _DataPermission.DeleteCondition(objCondition);

            EntityObject oEntity = Trans.RetrieveEntity(_Retrieve);
            if (oEntity != null)
            {
                if (oEntity.Verified)
                {
                    Trans.DeleteEntity(oEntity);
                }
                else
                {
                    _Entity.Exceptions.Add(new LogisticException("PMR_NO", "DataNotFd", ""));
                    return _Entity;
                }
            }
            else
            {
                // A null result adds DataNotFd; the method then returns the entity with that
                // error.
                _Entity.Exceptions.Add(new LogisticException("PMR_NO", "DataNotFd", ""));
            }
            return _Entity;
        }

        /// <summary>
        /// Returns the entity unchanged; cMethod is not read.
        /// </summary>
        public UID02188AE UserDefine(Ixlelin.Framework.Business.XEventArgs cMethod, UID02188AE _Entity)
        {
            return _Entity;
        }

    }
}
