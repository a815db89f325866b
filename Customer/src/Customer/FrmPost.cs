/*
 * Looks up postal addresses by district name and hands the chosen one back to the caller. The
 * caller sets p_Text, and Load copies it into the search box and runs the first search. The button
 * or Enter searches again. A double-click or Enter on the grid copies the current row's fields
 * into the p_ properties and closes the form.
 */
using System;
using System.Data;
using System.Windows.Forms;

namespace CUSTOMER
{
    /// <summary>
    /// Postal address search: the addresses whose district name starts with the text typed in the
    /// order form; a double-click or Enter picks one and closes.
    /// </summary>
    public class FrmPost : Form
    {
        public string p_Text { get; set; }
        public string p_Post { get; set; }
        public string p_Addr { get; set; }
        public string p_Dong { get; set; }
        public string p_Dongnm { get; set; }
        public string p_dongnm1 { get; set; }

        readonly TextBox s_text = new TextBox { Left = 8, Top = 8, Width = 300 };
        readonly Button cmdInq = new Button { Left = 316, Top = 6, Width = 80, Text = "조회" };
        readonly DataGridView dataGridView1 = new DataGridView { Left = 8, Top = 38, Width = 560, Height = 300, ReadOnly = true, AllowUserToAddRows = false, SelectionMode = DataGridViewSelectionMode.FullRowSelect };

        public FrmPost()
        {
            Text = "우편번호 검색";
            ClientSize = new System.Drawing.Size(576, 346);
            Controls.AddRange(new Control[] { s_text, cmdInq, dataGridView1 });
            Load += (s, e) => { s_text.Text = p_Text; Search(); };
            cmdInq.Click += (s, e) => Search();
            s_text.KeyDown += (s, e) => { if (e.KeyCode == Keys.Enter) Search(); };
            dataGridView1.CellDoubleClick += (s, e) => Pick();
            dataGridView1.KeyDown += (s, e) => { if (e.KeyCode == Keys.Enter) Pick(); };
        }

        void Search()
        {
            DBCONN db = new DBCONN();
            db.Open();
            string sSql = " select f_postno, f_dongcd, f_dongnm, f_addr, f_dongnm1 from N_POST with(nolock) ";
            // The typed text is a prefix: abc matches every district name beginning with abc, and
            // an empty box matches all rows. Results are sorted by full address.
            sSql += " where f_dongnm like '" + (s_text.Text ?? "").Replace("'", "''") + "%' order by f_addr ";
            // The grid is bound to the returned table, which is what lets Pick recover each row as
            // a DataRowView.
            dataGridView1.DataSource = db.GetDataSet(sSql).Tables[0];
            db.Close();
        }

        /// <summary>
        /// The chosen row goes back through the p_ properties.
        /// </summary>
        public void Pick()
        {
            // With no current row, as after a search that found nothing, the p_ properties stay
            // unchanged and the form stays open.
            if (dataGridView1.CurrentRow == null)
                return;
            var row = ((DataRowView)dataGridView1.CurrentRow.DataBoundItem).Row;
            p_Post = row["f_postno"].ToString();
            p_Dong = row["f_dongcd"].ToString();
            p_Dongnm = row["f_dongnm"].ToString();
            p_Addr = row["f_addr"].ToString();
            p_dongnm1 = row["f_dongnm1"].ToString();
            Close();
        }
    }
}
