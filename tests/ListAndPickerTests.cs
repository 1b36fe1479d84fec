/*
 * Runs the list panel and the field pickers through PageTests.Page and PageTests.Event and checks
 * the returned HTML or JSON. Requests inserts numbered rows straight into ZUPMRTBM, bypassing
 * AddNew and the key series. Rows counts list lines by their click handler. The tests cover list
 * paging, picking a row by its encoded key, the code query behind the name refresh, and the
 * datalists and dependency map of the code fields.
 */
using System.Linq;
using System.Text.RegularExpressions;

using Dot.StreamObject;
using Xunit;

namespace UID02188A.Tests
{
    /// <summary>
    /// The list panel with its pages and pick-up, and the field pickers with the name refresh,
    /// through UID02188AUI.ProcessRequest.
    /// </summary>
    public class ListAndPickerTests
    {
        private string _Db = TestDb.Fresh();

        private void Requests(int count)
        {
            StreamContext db = new StreamContext(_Db);
            // i = 16 gives PMR000000016 and "Request 16"; all rows share one program, content and
            // user.
            for (int i = 1; i <= count; i++)
                db.Execute("INSERT INTO ZUPMRTBM (PMR_NO, UID_CODE, PMR_TITLE, PMR_CONT, PMR_USER, ZSECURITY_RIGHT) VALUES (@p0, 'UID02188A', @p1, 'c', 'ADMIN', 0)",
                    "PMR" + i.ToString("000000000"), "Request " + i);
        }

        private static int Rows(string html)
        {
            // Only data rows have onclick on their tr, so header rows are not counted.
            return Regex.Matches(html, "<tr onclick=").Count;
        }

        [Fact]
        public void The_list_shows_15_requests_a_page_and_keeps_its_page()
        {
            Requests(16);
            string first = PageTests.Page("ZZLiveBlock=DEMO-ADMIN");
            Assert.Contains("<th>Request no.</th><th>Date</th><th>Program</th><th>Title</th>", first);
            Assert.Equal(15, Rows(first));
            // The second page link passes index 1, so pages are counted from zero.
            Assert.Contains("<b>1</b> <a href=\"#\" onclick=\"ZZPage(&quot;Wxf_PAGE&quot;,1)\">2</a>", first);

            // Posting Wxf_PAGE=1 shows the second page, which holds only the sixteenth request.
            string second = PageTests.Event(first, "RETRIEVE", "VIEW", "Wxf_PAGE=1");
            Assert.Equal(1, Rows(second));
            Assert.Contains("<td>Request 16</td>", second);
            string next = PageTests.Event(second, "RETRIEVE;NEXT", "VIEW");
            Assert.Equal("Request 2", PageTests.Value(next, "Txt_ZUPMRTBM_PMR_TITLE"));
            // Event reposts the hidden Wxf_PAGE field, so the list stays on its page while the
            // form moves.
            Assert.Equal("1", PageTests.Value(next, "Wxf_PAGE"));

            Assert.Equal(0, Rows(PageTests.Page("ZZLiveBlock=NOBODY")));
        }

        [Fact]
        public void Clicking_a_row_shows_that_request()
        {
            Requests(3);
            string shown = PageTests.Page("ZZLiveBlock=DEMO-ADMIN");
            // Each row's pick-up key is read from its onclick handler, and the third row is
            // chosen.
            string key = Regex.Matches(shown, "RETRIEVE;PICKUP&#39;,&#39;VIEW&#39;,&quot;([^&]+)&quot;").Cast<Match>().ElementAt(2).Groups[1].Value;

            string picked = PageTests.Event(shown, "RETRIEVE;PICKUP", "VIEW", "ZZEventOpts=" + key);
            Assert.Equal("PMR000000003", PageTests.Value(picked, "Txt_ZUPMRTBM_PMR_NO"));
        }

        [Fact]
        public void A_code_query_answers_the_first_row_whose_key_equals_the_value()
        {
            Assert.Equal("{\"UID_CODE\":\"UID02604A\",\"ABBR_NAME\":\"Program unit\"}",
                PageTests.Page("ZZUGET=UGET0048A", "ZZVALUE=UID02604A", "ZZLiveBlock=DEMO-ADMIN"));
            // A partial code answers an empty object, so the key must match the value exactly.
            Assert.Equal("{}", PageTests.Page("ZZUGET=UGET0048A", "ZZVALUE=UID0260", "ZZLiveBlock=DEMO-ADMIN"));
            // An unknown logon gets an empty object even for an existing code.
            Assert.Equal("{}", PageTests.Page("ZZUGET=UGET0051A", "ZZVALUE=ADMIN", "ZZLiveBlock=NOBODY"));
        }

        [Fact]
        public void The_code_boxes_offer_their_choices_and_name_the_fields_they_fill()
        {
            string form = PageTests.Event(PageTests.Page("ZZLiveBlock=DEMO-ADMIN"), "DEFAULT", "ADDNEW");

            Assert.Contains("list=\"Txt_ZUPMRTBM_UID_CODE_list\"><datalist id=\"Txt_ZUPMRTBM_UID_CODE_list\"><option value=\"UID01001A\"><option value=\"UID02188A\"><option value=\"UID02604A\"></datalist>", form);
            Assert.Contains("<datalist id=\"Txt_ZUPMRTBM_PMR_USER_list\"><option value=\"ADMIN\"><option value=\"DEV01\"><option value=\"GUEST\"></datalist>", form);
            Assert.Contains("onblur=\"RefreshData(&#39;UGET0048A&#39;", form);
            // ZZDepends maps each query's result column to the field it fills.
            Assert.Contains("var ZZDepends = {\"UGET0048A\":{\"ABBR_NAME\":\"Txt_VARIABLE_UID_NAME01\"},\"UGET0051A\":{\"USER_NAME01\":\"Txt_VARIABLE_USER_NAME01\"}};", form);
        }
    }
}
