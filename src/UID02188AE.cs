/*
 * Holds one record for a panel: each field is a property over a private backing field, and most
 * carry an AttributeMapping to a column of table ZUPMRTBM. Fields without a mapping hold screen
 * and workflow state, such as DATA_STATUS_CODE, ATVT_CODE, P_DATA, the USECURITY_* codes and the
 * UZ* change fields. The UI action passes an instance to its model, gets a new instance back, and
 * inspects the Exceptions list and DATA_STATUS_CODE on it. Only then does it decide whether to
 * commit and show the result.
 */
using System;
using System.Collections.Generic;

using Dot.StreamObject;
using Ixlelin.Framework.Util;

namespace Ixlelin.UserPanel
{
	public class UID02188AE: EntityObject
	{
        private string _PMR_NO = "";
        /// <summary>
        /// This field has no initializer, so PMR_DATE reads as DateTime.MinValue until it is set.
        /// The string fields start as "" rather than null.
        /// </summary>
        private DateTime _PMR_DATE;
        private string _UID_CODE = "";
        private string _UID_NAME01 = "";
        private string _PMR_TITLE = "";
        private string _PMR_CONT = "";
        private string _PMR_RMKS = "";
        private string _PMR_USER = "";
        private string _USER_NAME01 = "";
        private string _PMR_TAG = "";
        private string _PMR_CFM = "";
        private string _PMR_STATUS = "";
        /// <summary>
        /// This is a public field, not a property, and it starts empty. The UI handlers treat a
        /// returned entity with Count == 0 as success: they commit and show it. Otherwise they only
        /// copy this list to the view.
        /// </summary>
        public List<LogisticException> Exceptions = new List<LogisticException>();
        private string _DATA_ATVT_CODE = "";
        private string _DATA_STATUS_CODE = "";
        private string _ATVT_CODE = "";
        private string _P_DATA = "";
        /// <summary>
        /// The field is created with the entity, so Wxf is non-null unless a caller assigns null.
        /// </summary>
        private Wxf _Wxf = new Wxf();

        [AttributeMapping(TableName = "ZUPMRTBM", ColumnName = "PMR_NO")]
        public string PMR_NO
        {
            get { return _PMR_NO; }
            set { _PMR_NO = value; }
        }
        [AttributeMapping(TableName = "ZUPMRTBM", ColumnName = "PMR_DATE")]
        public DateTime PMR_DATE
        {
            get { return _PMR_DATE; }
            set { _PMR_DATE = value; }
        }
        [AttributeMapping(TableName = "ZUPMRTBM", ColumnName = "UID_CODE")]
        public string UID_CODE
        {
            get { return _UID_CODE; }
            set { _UID_CODE = value; }
        }
        /// <summary>
        /// This property is tagged with table VARIABLE rather than ZUPMRTBM. USER_NAME01 is tagged
        /// the same way.
        /// </summary>
        [AttributeMapping(TableName = "VARIABLE", ColumnName = "UID_NAME01")]
        public string UID_NAME01
        {
            get { return _UID_NAME01; }
            set { _UID_NAME01 = value; }
        }
        [AttributeMapping(TableName = "ZUPMRTBM", ColumnName = "PMR_TITLE")]
        public string PMR_TITLE
        {
            get { return _PMR_TITLE; }
            set { _PMR_TITLE = value; }
        }
        [AttributeMapping(TableName = "ZUPMRTBM", ColumnName = "PMR_CONT")]
        public string PMR_CONT
        {
            get { return _PMR_CONT; }
            set { _PMR_CONT = value; }
        }
        [AttributeMapping(TableName = "ZUPMRTBM", ColumnName = "PMR_RMKS")]
        public string PMR_RMKS
        {
            get { return _PMR_RMKS; }
            set { _PMR_RMKS = value; }
        }
        [AttributeMapping(TableName = "ZUPMRTBM", ColumnName = "PMR_USER")]
        public string PMR_USER
        {
            get { return _PMR_USER; }
            set { _PMR_USER = value; }
        }
        [AttributeMapping(TableName = "VARIABLE", ColumnName = "USER_NAME01")]
        public string USER_NAME01
        {
            get { return _USER_NAME01; }
            set { _USER_NAME01 = value; }
        }
        [AttributeMapping(TableName = "ZUPMRTBM", ColumnName = "PMR_TAG")]
        public string PMR_TAG
        {
            get { return _PMR_TAG; }
            set { _PMR_TAG = value; }
        }
        [AttributeMapping(TableName = "ZUPMRTBM", ColumnName = "PMR_CFM")]
        public string PMR_CFM
        {
            get { return _PMR_CFM; }
            set { _PMR_CFM = value; }
        }
        [AttributeMapping(TableName = "ZUPMRTBM", ColumnName = "PMR_STATUS")]
        public string PMR_STATUS
        {
            get { return _PMR_STATUS; }
            set { _PMR_STATUS = value; }
        }

        /// <summary>
        /// This property has no mapping attribute. UID02188AUI.OnRetrieve only puts a retrieved
        /// entity into the view when this value equals "Verified".
        /// </summary>
        public string DATA_STATUS_CODE
        {
            get { return _DATA_STATUS_CODE; }
            set { _DATA_STATUS_CODE = value; }
        }
        public string DATA_ATVT_CODE
        {
            get { return _DATA_ATVT_CODE; }
            set { _DATA_ATVT_CODE = value; }
        }
        public string ATVT_CODE
        {
            get { return _ATVT_CODE; }
            set { _ATVT_CODE = value; }
        }
        public string P_DATA
        {
            get { return _P_DATA; }
            set { _P_DATA = value; }
        }
        public Wxf Wxf
        {
            get { return _Wxf; }
            set { _Wxf = value; }
        }
        /// <summary>
        /// The key is built on each read from PMR_NO alone. For example, PMR_NO "A1" encodes the
        /// text "PMR_NO=A1". That is the name=value form the PICKUP branch of OnRetrieve splits on
        /// '=' with base64 decoding turned on, before it reads the "PMR_NO" entry.
        /// </summary>
        public string PK_DATA 
        {
            get 
            {
                return (
                    ZZGeneral.Base64Encoder(
                    "PMR_NO=" + this.PMR_NO
                    )
                );
            }
        }
            /// <summary>
            /// The USECURITY_* strings carry no mapping attribute and start as "". Nothing in this
            /// class reads them.
            /// </summary>
            private string _USECURITY_CODE1 = "";
            public string USECURITY_CODE1
            {
                get { return _USECURITY_CODE1; }
                set { _USECURITY_CODE1 = value; }
            }

            private string _USECURITY_CODE2 = "";
            public string USECURITY_CODE2
            {
                get { return _USECURITY_CODE2; }
                set { _USECURITY_CODE2 = value; }
            }

            private string _USECURITY_CODE3 = "";
            public string USECURITY_CODE3
            {
                get { return _USECURITY_CODE3; }
                set { _USECURITY_CODE3 = value; }
            }

            private string _USECURITY_CODE4 = "";
            public string USECURITY_CODE4
            {
                get { return _USECURITY_CODE4; }
                set { _USECURITY_CODE4 = value; }
            }

            private string _USECURITY_CODE5 = "";
            public string USECURITY_CODE5
            {
                get { return _USECURITY_CODE5; }
                set { _USECURITY_CODE5 = value; }
            }

            private string _USECURITY_CODE6 = "";
            public string USECURITY_CODE6
            {
                get { return _USECURITY_CODE6; }
                set { _USECURITY_CODE6 = value; }
            }

            /// <summary>
            /// This is the only integer among the security fields. It defaults to 50, not to zero.
            /// </summary>
            private int _USECURITY_RIGHT = 50;
            public int USECURITY_RIGHT
            {
                get { return _USECURITY_RIGHT; }
                set { _USECURITY_RIGHT = value; }
            }
            /// <summary>
            /// The add and change dates are kept as strings, unlike PMR_DATE. No DateTime parsing
            /// or default applies to them here.
            /// </summary>
            private string _UZADD_DATE = "";
            public string UZADD_DATE
            {
                get { return _UZADD_DATE; }
                set { _UZADD_DATE = value; }
            }

            private string _UZADD_USER = "";
            public string UZADD_USER
            {
                get { return _UZADD_USER; }
                set { _UZADD_USER = value; }
            }

            private string _UZCHG_DATE = "";
            public string UZCHG_DATE
            {
                get { return _UZCHG_DATE; }
                set { _UZCHG_DATE = value; }
            }

            private string _UZCHG_USER = "";
            public string UZCHG_USER
            {
                get { return _UZCHG_USER; }
                set { _UZCHG_USER = value; }
            }

        }
}
