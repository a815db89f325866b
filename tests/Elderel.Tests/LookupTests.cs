/*
 * Checks the lookups that the repair forms query through WebSelectPage and WebXmlHttpPage by
 * matching fragments of the XML the site returns. The tests share the Repair fixture through the
 * xUnit collection, so they run one after another, and each constructor signs out first.
 */
using Xunit;

namespace Elderel.Tests
{
    /// <summary>
    /// The drop-down lists and small lookups that the forms ask for while they are filled in.
    /// </summary>
    [Collection("Repair")]
    public class LookupTests
    {
        readonly Repair _site;
        public LookupTests(Repair site) { _site = site; _site.SignOut(); }

        /// <summary>
        /// The condition is URL-escaped because some conditions carry a second value after a
        /// semicolon, as in 0501;1.
        /// </summary>
        string Select(string source, string condition) => _site.Get($"WebSelectPage.aspx?Source={source}&Condition={System.Uri.EscapeDataString(condition)}");

        [Fact]
        public void PlacesAreListedUnderTheirParent()
        {
            // Each level's code extends its parent's code by two digits (41, 4107, 410702,
            // 41070201), and asking for cities under a city code finds none.
            Assert.Contains("<CD_CITY><CODE_VALUE>4107</CODE_VALUE><CODE_NAME>新乡市</CODE_NAME></CD_CITY>", Select("SelectCity", "41"));
            Assert.Contains("<CD_COUNT><CODE_VALUE>410702</CODE_VALUE>", Select("SelectCount", "4107"));
            Assert.Contains("<CD_VILLAGE><CODE_VALUE>41070201</CODE_VALUE>", Select("SelectVillage", "410702"));
            Assert.DoesNotContain("<CD_CITY>", Select("SelectCity", "4107"));
        }

        [Fact]
        public void ShopsOfACentreTheirStatusAndDistance()
        {
            Assert.Contains("<CD_SHOP><CODE_VALUE>0501</CODE_VALUE><CODE_NAME>红旗维修站</CODE_NAME></CD_SHOP>", Select("SelectShopType", "0301"));
            Assert.Contains("<SHOP_STATUS><SHOP_STATUS> 网点状态：空闲</SHOP_STATUS><SHOP_BUSY>01</SHOP_BUSY></SHOP_STATUS>", Select("SelectShopStatus", "0501"));
            Assert.Contains("<MILES>上门里程：12 里程限制：50 网点状态：空闲</MILES><RP_REFERENCE_MILE>12</RP_REFERENCE_MILE>", Select("SelectMiles", "0501;1"));
        }

        [Fact]
        public void FaultCodeGivesGuaranteeAndLevelAndAVipCustomersYears()
        {
            Assert.Contains("<RP_GUARANTEE_TIME>1</RP_GUARANTEE_TIME><RP_REPAIR_LEVEL>02</RP_REPAIR_LEVEL>", Select("SelectFaultCode", "E2"));
            Assert.Contains("<RP_GUARANTEE_TIME>2</RP_GUARANTEE_TIME>", Select("SelectFaultCode", "E1"));
            // Adding a second value after the semicolon raises E1's guarantee time from 2 to 72.
            Assert.Contains("<RP_GUARANTEE_TIME>72</RP_GUARANTEE_TIME>", Select("SelectFaultCode", "E1;6"));
        }

        [Fact]
        public void ServiceHintAndRepairLevelOfAFault()
        {
            // These lookups go through WebXmlHttpPage with a Kind and an ID instead of a source
            // and a condition.
            Assert.Contains("<RP_HEAD_ASSUMP><CODE_DESC>检查排水管</CODE_DESC></RP_HEAD_ASSUMP>", _site.Get("WebXmlHttpPage.aspx?Source=SelectOjbects&Kind=Assump&ID=02"));
            Assert.Contains("<CD_REPAIR_LEVEL><CODE_VALUE>01</CODE_VALUE><CODE_NAME>一级维修</CODE_NAME></CD_REPAIR_LEVEL>", _site.Get("WebXmlHttpPage.aspx?Source=SelectOjbects&Kind=RepairLevel&ID=E1"));
        }
    }
}
