/*
 * End-to-end checks of the customer site's pages, all sharing one `Site` through xUnit's class
 * fixture. Database rows written by one test, such as the schedules created here, stay visible to
 * later tests in the class. Page tests use `Browser` so each post builds on the previous response;
 * the plain endpoints are read with one-off GETs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using Xunit;

namespace CustomerWeb.Tests
{
    public class SiteTests : IClassFixture<Site>
    {
        readonly Site _site;

        public SiteTests(Site site) { _site = site; }

        /// <summary>
        /// Joins `path` to the site root, e.g. "ajaxjson.aspx?mode=other" becomes `Url` + that
        /// query.
        /// </summary>
        string Get(string path) => Browser.Get(_site.Url + path);

        [Fact]
        public void ScheduleIsCreatedForACustomerPickedByKanaRowAndDeleted()
        {
            // The starting list shows all three seeded customers; filtering by a kana row then
            // leaves one.
            var page = new Browser(_site.Url + "Default.aspx");
            Assert.Equal(new[] { "青木 花子", "加藤 太郎", "佐藤 次郎" }, page.Options("lstCustomer").Select(o => o.Item1));
            page.Post(new Dictionary<string, string> { ["__EVENTTARGET"] = "cmbCustHead", ["cmbCustHead"] = "か" });
            Assert.Equal(new[] { "加藤 太郎" }, page.Options("lstCustomer").Select(o => o.Item1));

            // Pressing create with no customer picked must return the page's error text, not a
            // schedule.
            page.Post(new Dictionary<string, string> { ["cmbCustHead"] = "か", ["btnCreateSingle"] = "予定作成" });
            Assert.Contains("顧客未選択です", page.Page);

            // Selecting value "2" as an auto-postback loads that customer's details; its schedule
            // list then holds only the placeholder entry.
            page.Post(new Dictionary<string, string> { ["__EVENTTARGET"] = "lstCustomer", ["cmbCustHead"] = "か", ["lstCustomer"] = "2" });
            Assert.Contains("コロ", page.Page);
            Assert.Equal(new[] { "予定無し" }, page.Options("lstCustSchedule").Select(o => o.Item1));

            // The dates are relative to today so the schedule is always in the future. Tomorrow to
            // three days on gives three days, matching the three confirm lines and the three
            // created entries.
            string first = DateTime.Today.AddDays(1).ToString("yyyy/MM/dd"), last = DateTime.Today.AddDays(3).ToString("yyyy/MM/dd");
            var order = new Dictionary<string, string>
            {
                ["cmbCustHead"] = "か", ["lstCustomer"] = "2", ["txtSingleDate"] = first, ["txtFinishDate"] = last,
                ["chkmorning"] = "on", ["chkeve"] = "on", ["middle"] = "rdoMorning", ["chkFinDay"] = "on", ["txtSingleNote"] = "シャンプー"
            };
            // The `order` dictionary is copied so the invalid month 13 applies to this post only.
            page.Post(new Dictionary<string, string>(order) { ["txtSingleDate"] = "2026/13/45", ["btnConfirm"] = "確認" });
            Assert.Contains("日付が不正です", page.Page);
            page.Post(new Dictionary<string, string>(order) { ["btnConfirm"] = "確認" });
            // One line per day, as date, comma and three digits. The first, middle and last days
            // differ, as the selected checkboxes, middle radio and final-day box give them.
            Assert.Equal(new[] { first + ",101", DateTime.Today.AddDays(2).ToString("yyyy/MM/dd") + ",100", last + ",010" }, page.Options("lstScheduleConfirm").Select(o => o.Item1));
            page.Post(new Dictionary<string, string>(order) { ["btnCreateSingle"] = "予定作成" });

            var days = page.Options("lstCustSchedule");
            Assert.Equal(3, days.Count);
            Assert.EndsWith("朝夕シャンプー", days[0].Item1);
            Assert.EndsWith("昼", days[2].Item1);
            // Deletes the middle day by its option value (`Item2`), not its text; the two
            // remaining entries keep their order.
            page.Post(new Dictionary<string, string> { ["cmbCustHead"] = "か", ["lstCustomer"] = "2", ["lstCustSchedule"] = days[1].Item2, ["btnDelSchedule"] = "予定削除" });
            Assert.Equal(new[] { days[0].Item1, days[2].Item1 }, page.Options("lstCustSchedule").Select(o => o.Item1));
        }

        [Fact]
        public void CalendarCountsTheMonthsJobs()
        {
            // `id=1` opens the calendar for the first seeded customer. The fixed May range relies
            // on jobs present in the schema's data.
            var page = new Browser(_site.Url + "jobcalender.aspx?id=1");
            Assert.Contains("青木 花子", page.Page);
            page.Post(new Dictionary<string, string> { ["txtStart"] = "2026/05/01", ["txtFinish"] = "2026/05/31", ["btnShow"] = "表示" });

            Assert.Contains("回数＝4回", page.Page);
            // The two priced parts add up to the total: 2000 + 3000 = 5000 yen.
            Assert.Contains("日数＝1回(2000円)", page.Page);
            Assert.Contains("端数＝2回(3000円)", page.Page);
            Assert.Contains("計5000円", page.Page);
            Assert.Contains("散歩", page.Page);
        }

        [Fact]
        public void AjaxJsonAnswersEachMode()
        {
            // A customer with dogs gets double-quoted JSON. One without gets a single-quoted
            // placeholder with a trailing space, and an empty schedule is reported as id -1.
            Assert.Equal("[{\"dogname\":\"ポチ\"},{\"dogname\":\"ハナ\"}]", Get("ajaxjson.aspx?mode=doglist&customerid=1"));
            Assert.Equal("[{'dogname':'登録なし'}] ", Get("ajaxjson.aspx?mode=doglist&customerid=3"));
            Assert.Equal("[{'id':'-1'}] ", Get("ajaxjson.aspx?mode=schedule&customerid=3"));
            // `getcount=1` limits the answer to one post, so the second post's title must be
            // absent.
            Assert.Contains("\"post_title\":\"休業のお知らせ\"", Get("ajaxjson.aspx?mode=ikoiinfo&getcount=1&gettype=0"));
            Assert.DoesNotContain("新しいおやつ", Get("ajaxjson.aspx?mode=ikoiinfo&getcount=1&gettype=0"));
            Assert.Contains("散歩の日記", Get("ajaxjson.aspx?mode=ikoiinfo&getcount=5&gettype=1"));
            // These product searches are answered through the process on the proxy port, which the
            // host reaches via its `http_proxy`.
            Assert.Contains("\"Title\":\"国産ドッグフード 3kg\"", Get("ajaxjson.aspx?mode=amazon&id=" + Uri.EscapeDataString("ドッグ")));
            Assert.Contains("B000000002", Get("ajaxjson.aspx?mode=rakuten&id=" + Uri.EscapeDataString("おやつ")));
            // No mode gives an empty body; an unknown mode gives a short text ending in `<br/>`.
            Assert.Equal("", Get("ajaxjson.aspx"));
            Assert.Equal("モード未指定<br/>", Get("ajaxjson.aspx?mode=other"));
        }

        [Fact]
        public void SuggestAndWebServiceAnswer()
        {
            // Suggestions come one per line, each followed by a newline; no match gives an empty
            // body.
            Assert.Equal("ドッグフード\nドッグラン\nドッグカフェ\n", Get("suggest.aspx?q=" + Uri.EscapeDataString("ドッグ")));
            Assert.Equal("", Get("suggest.aspx?q=" + Uri.EscapeDataString("ねこ")));
            Assert.Contains("suggest.aspx", Get("suggesttest.aspx"));
            // The ASMX method is called with a JSON POST, and its return value comes back wrapped
            // in a "d" property.
            var answer = new HttpClient().PostAsync(_site.Url + "WebService1.asmx/HelloWorld", new StringContent("{}", System.Text.Encoding.UTF8, "application/json")).Result;
            Assert.Equal("{\"d\":\"Hello World\"}", answer.Content.ReadAsStringAsync().Result);
        }
    }
}
