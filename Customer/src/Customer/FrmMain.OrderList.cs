/*
 * Builds the order list for a date range from N_ORDER joined to N_KISA, copies the mileage grid
 * into an Excel file, and moves an order double-clicked in the list back into the entry form for
 * editing. The list query and the double-click each open and close their own DBCONN. The
 * double-click reads the row's F_SEQ cell and stores it in T_DAY_SEQ, which the cancel handler
 * later reads. It also switches the order button into edit mode until cmdNew_Click puts it back.
 */
using System;
using System.Data;
using System.Windows.Forms;

namespace CUSTOMER
{
    public partial class FrmMain
    {
        /// <summary>
        /// The order list for the date range: the same orders as the Excel export (own orders, and
        /// the department staff's for an admin account; cancelled ones left out), one grid row an
        /// order, with their count and total.
        /// </summary>
        private void dataview1()
        {
            // Cleared first so that running the query again replaces the rows instead of appending
            // to them.
            dataGridView1.Rows.Clear();

            DBCONN db = new DBCONN();
            db.Open();

            // Times are stored as HHMM text, so the SUBSTRING pair turns "0930" into "09:30". A
            // null end time becomes a single space through isnull.
            string sSql = " select [dbo].[FN_CONDTE](a.F_ORDER_DTE) as F_ORDER_DTE ";
            sSql += " ,SUBSTRING(a.F_ORDER_TIME,1,2)+':'+SUBSTRING(a.F_ORDER_TIME,3,2) as F_ORDER_TIME ";
            sSql += " ,isnull(SUBSTRING(a.F_END_TIME,1,2)+':'+SUBSTRING(a.F_END_TIME,3,2),' ') as F_END_TIME ";
            sSql += " ,[dbo].[FN_CODENM]('022',a.F_STATUS) as f_status ";
            sSql += " ,[dbo].[FN_CODENM]('023',a.F_ETC1) as F_ETCNM1, [dbo].[FN_CODENM]('024',a.F_ETC2) as F_ETCNM2 ";
            sSql += " ,[dbo].[FN_CODENM]('025',a.F_ETC3) as F_ETCNM3, [dbo].[FN_CODENM]('008',a.F_ETC4) as F_ETCNM4 ";
            sSql += " ,a.F_CUST_ADDRDONGNM1, a.F_CUST_COMPNM1, a.F_CUST_ADDRDONGNM2, a.F_CUST_COMPNM2 ";
            // MONEY with style 1 renders 12000 as "12,000.00", and the replace strips ".00" to
            // leave "12,000". The raw number comes back separately as totfee for summing.
            sSql += " ,replace(convert( VARCHAR, convert( MONEY, isnull(a.F_ORDER_TOTFEE,0) ), 1 ), '.00', '') as F_ORDER_TOTFEE ";
            sSql += " ,isnull(b.f_kisa_nm,' ') as kisanm, isnull(b.f_kisa_hpno,' ') as f_kisa_hpno ";
            sSql += " ,a.F_ORDER_BIGO, a.F_CUST_MILEAGE, a.F_CUST_ADDR1, a.F_CUST_ADDR2, a.F_CUST_PRS, a.F_CUST_PRS1 ";
            sSql += " ,a.F_CUST_DEPT1, a.F_CUST_TELNO1, a.F_CUST_ADDRDONG1, a.F_CUST_POSTNO1, a.F_CUST_YAKDO1 ";
            sSql += " ,a.F_CUST_PRS2, a.F_CUST_DEPT2, a.F_CUST_TELNO2, a.F_CUST_ADDRDONG2, a.F_CUST_POSTNO2, a.F_CUST_YAKDO2 ";
            sSql += " ,a.F_SEQ, a.F_CUST_ADDRDONGNM_O, a.F_CUST_ADDRDONGNM_O1, a.F_CUST_ADDRDONGNM_O2, a.F_CUST_ADDR1_DETAIL ";
            sSql += " ,a.F_ORDER_FEETYPE, isnull(a.F_SIGN,'') as F_SIGN, a.F_LAT, a.F_LNG, a.g_LAT, a.g_LNG, a.F_DISTANCE ";
            sSql += " ,isnull(a.F_ORDER_TOTFEE,0) as totfee ";
            sSql += " from N_ORDER a with(nolock) ";
            sSql += " left join N_KISA b with(nolock) on a.F_KISA_SEQ = b.F_SEQ ";
            // Dates are compared as yyyyMMdd strings, so both ends of the range are inclusive.
            sSql += " where a.F_ORDER_DTE between '" + T_REGDTE.Value.ToString("yyyyMMdd") + "' and '" + T_REGDTE1.Value.ToString("yyyyMMdd") + "' ";
            // Auth "01" also sees orders from every customer listed as F_SAWON_SEQ under this
            // account in N_CUSTOMER_DEPT. The name filter applies only in this branch.
            if (v_CUST_AUTH == "01")
            {
                sSql += " and ( a.F_CUSTOMER_SEQ = '" + v_SEQ + "' or ";
                sSql += "  a.F_CUSTOMER_SEQ in (select d.F_SAWON_SEQ from N_CUSTOMER_DEPT d with(nolock) where d.f_admin_seq = '" + v_SEQ + "') )";
                if (s_text.Text != "")
                {
                    sSql += " and a.F_CUST_PRS  like '" + SqlText(s_text.Text) + "%' ";
                }
            }
            else
            {
                sSql += " and a.F_CUSTOMER_SEQ = '" + v_SEQ + "' ";
            }
            // '18' is the status cmdCancel_Click writes, so cancelled orders drop out of the list.
            sSql += " and a.F_STATUS <> '18' ";
            sSql += " order by a.f_seq desc ";

            // The connection can close right away because the returned DataTable already holds the
            // rows.
            DataTable orders = db.GetDataSet(sSql).Tables[0];
            db.Close();

            double total = 0;
            foreach (DataRow order in orders.Rows)
            {
                int row = dataGridView1.Rows.Add();
                // Cells are filled by matching names, so a grid column with no result column of
                // the same name stays empty. Renaming either side blanks that column without any
                // error.
                foreach (DataGridViewColumn column in dataGridView1.Columns)
                {
                    if (orders.Columns.Contains(column.Name))
                        dataGridView1.Rows[row].Cells[column.Index].Value = order[column.Name].ToString();
                }
                // Every row gets the same fixed label here, whether or not the order has a
                // signature.
                dataGridView1.Rows[row].Cells["F_SIGN1"].Value = "서명";
                // Sums the unformatted totfee rather than the display string: 12000 and 8500 give
                // 20,500.
                total += Convert.ToDouble(order["totfee"]);
            }
            txtcnt.Text = orders.Rows.Count.ToString();
            // The "#,##0" pattern shows "0" for an empty list, where "#,###" would show nothing.
            txttotamt.Text = string.Format("{0:#,##0}", total);
        }

        /// <summary>
        /// The mileage list as shown, into an Excel file the user picks.
        /// </summary>
        private void ExportExcel1(bool openAfter)
        {
            // Columns are named by header text, and DataTable rejects duplicate names, so two grid
            // columns with the same header make this throw.
            DataTable table = new DataTable();
            foreach (DataGridViewColumn column in dataGridView4.Columns)
                table.Columns.Add(column.HeaderText);
            foreach (DataGridViewRow row in dataGridView4.Rows)
            {
                DataRow line = table.NewRow();
                // Copies by position, so column i of the table always matches grid column i.
                for (int i = 0; i < dataGridView4.Columns.Count; i++)
                    line[i] = row.Cells[i].Value;
                table.Rows.Add(line);
            }

            saveFileDialog1.FileName = "마일리지내역";
            saveFileDialog1.DefaultExt = "xls";
            saveFileDialog1.Filter = "Excel files (*.xls)|*.xls";
            // Cancelling the dialog returns before anything is written.
            if (saveFileDialog1.ShowDialog() != DialogResult.OK)
                return;

            ExcelExport(table, saveFileDialog1.FileName, openAfter);
        }

        /// <summary>
        /// An order picked in the list comes back into the entry form to be edited or cancelled.
        /// </summary>
        private void dataGridView1_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // A click on the header row arrives with RowIndex -1.
            if (e.RowIndex < 0)
                return;
            string seq = dataGridView1.Rows[e.RowIndex].Cells["F_SEQ"].Value.ToString();

            DBCONN db = new DBCONN();
            db.Open();
            // Re-reads the stored row because the grid holds display values such as code names and
            // formatted fees, while the combos and fields need the raw codes and numbers.
            DataTable orders = db.GetDataSet(" select * from N_ORDER with(nolock) where f_seq = '" + SqlText(seq) + "' ").Tables[0];
            db.Close();
            // If the order no longer exists, the form is left unchanged.
            if (orders.Rows.Count == 0)
                return;
            DataRow order = orders.Rows[0];
            string Value(string column) => order[column].ToString();

            // The tab switch must come before T_DAY_SEQ and the buttons are set, because
            // tabControl1_SelectedIndexChanged clears T_DAY_SEQ and resets the buttons. Setting
            // them first would wipe them out.
            tabControl1.SelectedIndex = 0;
            t_dong.Text = Value("F_CUST_ADDRDONGNM1"); t_dongcd.Text = Value("F_CUST_ADDRDONG1");
            t_postno.Text = Value("F_CUST_POSTNO1"); t_addr.Text = Value("F_CUST_ADDR1");
            T_COMPNM.Text = Value("F_CUST_COMPNM1"); T_CUST_PRS.Text = Value("F_CUST_PRS1");
            T_CUST_HPNO.Text = Value("F_CUST_HPNO1"); T_CUST_TELNO.Text = Value("F_CUST_TELNO1"); T_DEPTNM.Text = Value("F_CUST_DEPT1");
            t_dong1.Text = Value("F_CUST_ADDRDONGNM2"); t_dongcd1.Text = Value("F_CUST_ADDRDONG2");
            t_postno1.Text = Value("F_CUST_POSTNO2"); t_addr1.Text = Value("F_CUST_ADDR2");
            T_COMPNM1.Text = Value("F_CUST_COMPNM2"); T_CUST_PRS1.Text = Value("F_CUST_PRS2");
            T_CUST_HPNO1.Text = Value("F_CUST_HPNO2"); T_CUST_TELNO1.Text = Value("F_CUST_TELNO2"); T_DEPTNM1.Text = Value("F_CUST_DEPT2");
            T_CUST_ADDRDONGNM_O1.Text = Value("F_CUST_ADDRDONGNM_O1"); T_CUST_ADDRDONGNM_O2.Text = Value("F_CUST_ADDRDONGNM_O2");
            t_lat.Text = Value("F_LAT"); t_lng.Text = Value("F_LNG");
            t_lat1.Text = Value("g_lat"); t_lng1.Text = Value("g_lng");
            t_distance.Text = Value("F_DISTANCE");
            t_bigo.Text = Value("F_ORDER_BIGO");
            // The order keeps the trip type in F_ETC1, the vehicle in F_ETC2, the item in F_ETC3
            // and the payment in F_ETC4, as cmdOrder writes them from the combos.
            F_ETC2.SelectedValue = Value("F_ETC1"); F_ETC1.SelectedValue = Value("F_ETC2");
            F_ETC4.SelectedValue = Value("F_ETC3"); F_ETC3.SelectedValue = Value("F_ETC4");
            // Shown with separators, so a fee of 15000 appears as "15,000".
            T_FARE.Text = string.Format("{0:#,##0}", Convert.ToInt32(order["F_ORDER_TOTFEE"]));
            T_MILE.Text = string.Format("{0:#,##0}", Convert.ToInt32(order["F_CUST_MILEAGE"]));

            // A non-empty T_DAY_SEQ is what cmdCancel_Click treats as a selected order.
            T_DAY_SEQ.Text = seq;
            cmdOrder.Text = "수정";
            cmdNew.Visible = true;
            cmdCancel.Visible = true;
        }

        /// <summary>
        /// Leaves the loaded order: the form takes a new one again.
        /// </summary>
        private void cmdNew_Click(object sender, EventArgs e)
        {
            // Only the mode is reset. The fields keep the loaded order's values, so they can serve
            // as the start of a new order.
            T_DAY_SEQ.Text = "";
            cmdOrder.Text = "접수";
            cmdNew.Visible = false;
            cmdCancel.Visible = false;
        }
    }
}
