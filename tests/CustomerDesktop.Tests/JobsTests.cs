using System.Data;
using System.Linq;
using System.Windows.Forms;
using CUSTOMER;
using Microsoft.Win32;
using Xunit;

namespace CustomerDesktop.Tests
{
    public class JobsTests : IClassFixture<Quickn>
    {
        [Fact]
        public void StartChecksTheVersionFillsCombosAndLogsInWithTheSavedAccount()
        {
            Desk.SavedLogin("demo@example.com", "1234");
            using (var desk = new Desk())
            {
                Assert.Empty(desk.Messages);
                Assert.Equal(2, desk.Get<ComboBox>("cbobank").Items.Count);
                Assert.Equal(4, desk.Get<ComboBox>("F_ETC1").Items.Count);
                Assert.StartsWith("00001:본점", desk.Form.Text);
                Assert.True(desk.Get<TabPage>("tabPage1").Enabled);
                Assert.True(desk.Get<TabPage>("tabPage6").Enabled);
            }
        }

        [Fact]
        public void LoginRefusesAWrongPassword()
        {
            Desk.SavedLogin("", "");
            using (var desk = new Desk())
            {
                Assert.Contains(desk.Messages, m => m.Contains("인증된 고객이 아닙니다"));
                desk["f_user_id"] = "demo";
                desk["f_user_pwd"] = "wrong";
                desk.Click("cmdLogin");
                Assert.Contains(desk.Messages, m => m.Contains("잘못되었습니다"));
                Assert.False(desk.Get<TabPage>("tabPage1").Enabled);

                desk["f_user_pwd"] = "1234";
                desk.Click("cmdLogin");
                Assert.True(desk.Get<TabPage>("tabPage1").Enabled);
                Assert.Equal("demo", Registry.CurrentUser.OpenSubKey("MetroCust").GetValue("EMAIL"));
            }
        }
    
        static object Scalar(string sql)
        {
            using (var connection = new System.Data.SqlClient.SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["QUICKN"].ConnectionString))
            {
                connection.Open();
                return new System.Data.SqlClient.SqlCommand(sql, connection).ExecuteScalar();
            }
        }

        [Fact]
        public void OrderIsEnteredWithPostalSearchAndTariffThenListed()
        {
            Desk.SavedLogin("demo@example.com", "1234");
            using (var desk = new Desk())
            {
                desk.OnDialog = dialog => (dialog as FrmPost)?.Pick();
                desk["t_dong"] = "명동";
                desk.Enter("t_dong");
                Assert.Equal("서울 중구 명동1가 ", desk["t_addr"]);
                desk["t_dong1"] = "역삼";
                desk.Enter("t_dong1");
                Assert.Equal("06236", desk["t_postno1"]);
                desk["t_lat"] = "37.5636"; desk["t_lng"] = "126.9826";
                desk["t_lat1"] = "37.5000"; desk["t_lng1"] = "127.0365";
                desk.Get<ComboBox>("F_ETC1").SelectedIndex = 1;
                Assert.Equal("15,000", desk["T_FARE"]);

                desk.Get<ComboBox>("F_ETC3").SelectedIndex = 2;
                desk.Click("cmdOrder");
                Assert.Contains(desk.Messages, m => m.Contains("개발중입니다"));
                Assert.Equal(0, System.Convert.ToInt32(Scalar("select count(*) from N_ORDER")));

                desk.Get<ComboBox>("F_ETC3").SelectedIndex = 0;
                desk.Click("cmdOrder");
                Assert.Equal(1, desk.Get<TabControl>("tabControl1").SelectedIndex);
                Assert.Equal("명동1가", Scalar("select F_CUST_ADDRDONGNM1 from N_ORDER"));

                desk.Click("cmdInq");
                Assert.Equal("명동1가", desk.Get<DataGridView>("dataGridView1").Rows[0].Cells["F_CUST_ADDRDONGNM1"].Value);
            }
        }
    }
}
