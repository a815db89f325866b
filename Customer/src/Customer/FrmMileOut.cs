/*
 * Records a cash withdrawal for a member. The caller sets the balance text, member sequence and
 * bank account properties, Load shows them, and the button passes the typed amount to Withdraw.
 * Withdraw checks the amount against the balance and, in one SQL batch, lowers the member's stored
 * amount and inserts a withdrawal row. It then reads the new balance into p_custamt and closes.
 */
using System;
using System.Windows.Forms;

namespace CUSTOMER
{
    /// <summary>
    /// Withdrawal of the member's cash balance to their bank account: the amount is taken off the
    /// balance and a withdrawal request is recorded; p_custamt is the new balance.
    /// </summary>
    public class FrmMileOut : Form
    {
        public string p_Text { get; set; }
        public string p_seq { get; set; }
        public string p_DEPNO { get; set; }
        public string p_DEPNO_NAME { get; set; }
        public string p_cbobank { get; set; }
        public string p_custamt { get; set; }

        readonly Label balance = new Label { Left = 8, Top = 8, Width = 380 };
        readonly Label account = new Label { Left = 8, Top = 32, Width = 380 };
        readonly TextBox t_outamt = new TextBox { Left = 8, Top = 58, Width = 150 };
        readonly Button cmdOut = new Button { Left = 166, Top = 56, Width = 80, Text = "출금신청" };

        public FrmMileOut()
        {
            Text = "출금신청";
            ClientSize = new System.Drawing.Size(400, 90);
            Controls.AddRange(new Control[] { balance, account, t_outamt, cmdOut });
            Load += (s, e) =>
            {
                balance.Text = "잔액: " + p_Text;
                account.Text = p_cbobank + " " + p_DEPNO + " " + p_DEPNO_NAME;
            };
            cmdOut.Click += (s, e) => Withdraw(t_outamt.Text);
        }

        public void Withdraw(string amountText)
        {
            // Commas are stripped, so an entry such as 12,000 parses to 12000. Zero, negative or
            // non-numeric input stops here with a message.
            if (!int.TryParse(amountText.Replace(",", ""), out int amount) || amount <= 0)
            {
                MessageBox.Show("출금액을 입력하세요");
                return;
            }
            // p_Text must hold a plain integer balance: Convert.ToInt32 throws on formatted text
            // such as 12,000, and a null p_Text converts to 0, so any positive amount is refused.
            if (amount > Convert.ToInt32(p_Text))
            {
                MessageBox.Show("잔액이 부족합니다");
                return;
            }
            string seq = p_seq.Replace("'", "''");
            DBCONN db = new DBCONN();
            db.Open();
            // The update and the insert share one batch string, so both go out in a single
            // ExecuteSQL call. Null account fields are stored as empty strings.
            db.ExecuteSQL("update n_customer set f_cust_amt = isnull(f_cust_amt,0) - " + amount + " where f_seq = '" + seq + "' " +
                          " insert into N_MILEOUT (f_cust_seq, f_amt, f_bankcd, f_depno, f_depno_name, f_regdte) values ('" + seq + "', " + amount + ", '" +
                          (p_cbobank ?? "").Replace("'", "''") + "', '" + (p_DEPNO ?? "").Replace("'", "''") + "', '" + (p_DEPNO_NAME ?? "").Replace("'", "''") + "', getdate())");
            // The balance is read back from the table rather than computed here, so p_custamt
            // holds the stored value after the update.
            p_custamt = db.GetDataSet("select isnull(f_cust_amt,0) as f_cust_amt from n_customer with(nolock) where f_seq = '" + seq + "'").Tables[0].Rows[0][0].ToString();
            db.Close();
            Close();
        }
    }
}
