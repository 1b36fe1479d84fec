/*
 * BLogic carries the data context, the live-block token and the logon id for business code.
 * XEventArgs carries one event's codes and data, with Top defaulting to 10 rows.
 */
using Dot.StreamObject;
using Ixlelin.Framework.Util;

namespace Ixlelin.Framework.Business
{
    public class BLogic
    {
        public StreamContext Trans { get; set; }
        public string ZZLiveBlock { get; set; } = "";
        public string ZZLOGON_ID { get; set; } = "";
    }

    public class XEventArgs
    {
        public string UDEF_CODE { get; set; } = "";
        public string Events { get; set; } = "";
        public string STATUS_CODE { get; set; } = "";
        public string Sender { get; set; } = "";
        public int Top { get; set; } = 10;
        public VContexts Data { get; set; } = new VContexts();
    }
}
