/*
 * Fills a drill-down of orders with f_status '16' whose F_ORDER_DTE falls between the dates in
 * T_REGDTED and T_REGDTED1. Clicking a customer in dataGridView8 fills two grids. dataGridView10
 * gets per-customer amount and count splits by f_etc4. dataGridView9 gets per-customer order
 * counts and totals. Both cover that customer plus every customer listed under it as F_ADMIN_SEQ
 * in N_CUSTOMER_DEPT. Clicking a row in either grid passes that row's customer seq to
 * Dept_bottomdataview1, which lists its orders in dataGridView11. Each loader clears its grid and
 * totals, opens its own DBCONN, builds SQL by string concatenation, adds rows, and sums columns
 * into textboxes. Choosing a month in s_month5 rewrites both date pickers to that calendar month
 * through chg_dte and GetLastDayOfMonth.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Data;
using CUSTOMER;
using System.Security.Permissions;

namespace CUSTOMER {
    public partial class FrmMain : Form {
        /// <summary>
        /// Runs when a customer row in dataGridView8 is clicked and rebuilds dataGridView10 and
        /// dataGridView9 for that customer. dataGridView11 is only emptied here, not refilled, so
        /// it stays empty until a row in dataGridView10 or dataGridView9 is clicked. Its totals
        /// tbamt1 to tbamt3 are not touched here; only Dept_bottomdataview1 resets them.
        /// </summary>
        private void dataGridView8_CellClick(object sender, DataGridViewCellEventArgs e) {
            dataGridView11.Rows.Clear();
            dataGridView10.Rows.Clear();
            // These "0" values remain only when the query returns no rows, because the code that
            // overwrites them sits inside the row-count check below.
            tamt1.Text = "0"; tamt2.Text = "0";	tamt3.Text = "0"; tamt4.Text = "0";
            tamt5.Text = "0"; tamt6.Text = "0"; tamt7.Text = "0"; tamt8.Text = "0"; tamt9.Text = "0";
            tcnt1.Text = "0"; tcnt2.Text = "0"; tcnt3.Text = "0"; tcnt4.Text = "0";

            DBCONN dbconn = new DBCONN();
            dbconn.Open();
            // CurrentRow must be set when this runs. Doubling single quotes keeps the seq inside
            // the quoted SQL literals it is pasted into three times below.
            string sql = ""; string custseq = dataGridView8.CurrentRow.Cells["f_custseq1"].Value.ToString().Replace("'", "''");
            // The outer select wraps both branches of the UNION ALL so the combined rows can be
            // sorted by company name in one ORDER BY.
            sql = " select a.d_cust_cd ";
            sql += "  ,a.d_cust_compnm ";
            sql += "  ,a.d_cust_dept ";
            sql += "  ,a.d_cust_prs ";
            sql += "  ,a.d_amt1 ";
            sql += "  ,a.d_cnt1 ";
            sql += "  ,a.d_amt2 ";
            sql += "  ,a.d_cnt2 ";
            sql += "  ,a.d_amt3 ";
            sql += "  ,a.d_cnt3 ";
            sql += "  ,a.d_amt4 ";
            sql += "  ,a.d_cnt4 ";
            sql += "  ,a.dc_amt ";
            sql += "  ,a.dc_totamt ";
            sql += "  ,a.dc_vat ";
            sql += "  ,a.req_amt ";
            sql += "  ,a.dc_camt ";
            sql += "  ,a.d_cust_seq ";
            sql += "  from ( ";
            // First branch: the clicked customer's own orders, grouped into a single summary row.
            sql += " select b.f_cust_cd as d_cust_cd ";
            sql += "  ,b.f_cust_compnm as d_cust_compnm ";
            sql += "  ,b.f_cust_dept as d_cust_dept ";
            sql += "  ,b.f_cust_prs as d_cust_prs ";
            sql += "  ,b.f_seq as d_cust_seq  ";
            // Each CASE sums only the orders with that f_etc4 value. For example, orders with
            // f_etc4 '1', '1', '3' and F_ORDER_TOTFEE 1000, 2000, 500 give d_amt1 3000, d_cnt1 2,
            // d_amt3 500, d_cnt3 1, d_amt4 3500 and d_cnt4 3. Orders with any other f_etc4 value
            // still pass the WHERE clause but add nothing to these columns.
            sql += "  ,sum(case when a.f_etc4 = '1' then a.F_ORDER_TOTFEE else 0 end) as d_amt1 ";
            sql += "  ,sum(case when a.f_etc4 = '1' then 1 else 0 end) as d_cnt1 ";
            sql += "  ,sum(case when a.f_etc4 = '2' then a.F_ORDER_TOTFEE else 0 end) as d_amt2 ";
            sql += "  ,sum(case when a.f_etc4 = '2' then 1 else 0 end) as d_cnt2 ";
            sql += "  ,sum(case when a.f_etc4 = '3' then a.F_ORDER_TOTFEE else 0 end) as d_amt3 ";
            sql += "  ,sum(case when a.f_etc4 = '3' then 1 else 0 end) as d_cnt3 ";
            sql += "  ,sum(case when a.f_etc4 in ('1','2','3') then a.F_ORDER_TOTFEE else 0 end) as d_amt4 ";
            sql += "  ,sum(case when a.f_etc4 in ('1','2','3') then 1 else 0 end) as d_cnt4 ";
            // dc_amt, dc_vat and req_amt are constant 0 in both branches, and dc_totamt repeats
            // the d_amt4 expression, so in every row it equals d_amt4.
            sql += "  ,0 as dc_amt ";
            sql += "  ,sum(case when a.f_etc4 in ('1','2','3') then a.F_ORDER_TOTFEE else 0 end)  as dc_totamt ";
            sql += "  ,0 as dc_vat ";
            sql += "  ,0 as req_amt ";
            // dc_camt is the negated sum of F_ORDER_ADDFEE over every matched order, whatever its
            // f_etc4 value. For example, additional fees of 500 and 300 give -800. SUM skips NULL
            // fees, and if every fee in a group is NULL the column comes back as 0.
            sql += "  ,isnull(sum(a.F_ORDER_ADDFEE*-1),0) as dc_camt ";
            sql += "  from n_order a with(nolock) ";
            sql += "    join n_customer b with(nolock) on a.f_customer_seq  = b.f_seq ";
            // F_ORDER_DTE is compared as text against yyyyMMdd strings. BETWEEN includes both
            // ends, so orders on the start and end days are counted.
            sql += "  where a.f_status = '16' and a.f_customer_seq = '" + custseq + "' ";
            sql += "    and a.F_ORDER_DTE between '" + T_REGDTED.Value.ToString("yyyyMMdd") + "' and '" + T_REGDTED1.Value.ToString("yyyyMMdd") + "'";
            sql += "  group by b.f_cust_cd,b.f_cust_compnm,b.f_cust_dept,b.f_cust_prs,b.f_seq ";
            // UNION ALL keeps duplicates, so a customer that matches both branches appears as two
            // separate rows.
            sql += " union all ";
            // Second branch: one summary row for each customer whose seq is stored as F_SAWON_SEQ
            // against this customer's F_ADMIN_SEQ.
            sql += " select b.f_cust_cd as d_cust_cd ";
            sql += "  ,b.f_cust_compnm as d_cust_compnm ";
            sql += "  ,b.f_cust_dept as d_cust_dept ";
            sql += "  ,b.f_cust_prs as d_cust_prs ";
            sql += "  ,b.f_seq as d_cust_seq  ";
            sql += "  ,sum(case when a.f_etc4 = '1' then a.F_ORDER_TOTFEE else 0 end) as d_amt1 ";
            sql += "  ,sum(case when a.f_etc4 = '1' then 1 else 0 end) as d_cnt1 ";
            sql += "  ,sum(case when a.f_etc4 = '2' then a.F_ORDER_TOTFEE else 0 end) as d_amt2 ";
            sql += "  ,sum(case when a.f_etc4 = '2' then 1 else 0 end) as d_cnt2 ";
            sql += "  ,sum(case when a.f_etc4 = '3' then a.F_ORDER_TOTFEE else 0 end) as d_amt3 ";
            sql += "  ,sum(case when a.f_etc4 = '3' then 1 else 0 end) as d_cnt3 ";
            sql += "  ,sum(case when a.f_etc4 in ('1','2','3') then a.F_ORDER_TOTFEE else 0 end) as d_amt4 ";
            sql += "  ,sum(case when a.f_etc4 in ('1','2','3') then 1 else 0 end) as d_cnt4 ";
            sql += "  ,0 as dc_amt ";
            sql += "  ,sum(case when a.f_etc4 in ('1','2','3') then a.F_ORDER_TOTFEE else 0 end)  as dc_totamt ";
            sql += "  ,0 as dc_vat ";
            sql += "  ,0 as req_amt ";
            sql += "  ,isnull(sum(a.F_ORDER_ADDFEE*-1),0) as dc_camt ";
            sql += "  from n_order a with(nolock) ";
            // The join to N_CUSTOMER_DEPT limits orders to those linked customers, and n_customer
            // is then joined on the linked seq so the row shows the linked customer's own name and
            // code.
            sql += "    join N_CUSTOMER_DEPT c with(nolock) on a.F_CUSTOMER_SEQ = c.F_SAWON_SEQ and c.F_ADMIN_SEQ = '" + custseq + "' ";
            sql += "    join n_customer b with(nolock) on b.F_SEQ = c.F_SAWON_SEQ ";
            // The IN subquery restates the same F_ADMIN_SEQ restriction already made by the join
            // to c.
            sql += "  where a.f_status = '16' and a.f_customer_seq in (select F_SAWON_SEQ from N_CUSTOMER_DEPT with(nolock) where F_ADMIN_SEQ=  '" + custseq + "') ";
            sql += "    and a.F_ORDER_DTE between '" + T_REGDTED.Value.ToString("yyyyMMdd") + "' and '" + T_REGDTED1.Value.ToString("yyyyMMdd") + "'";
            sql += "  group by b.f_cust_cd,b.f_cust_compnm,b.f_cust_dept,b.f_cust_prs,b.f_seq  ";
            sql += "  ) a ";
            sql += " order by a.d_cust_compnm";

            // Only the first table of the DataSet is read. Each DataRow here is one customer
            // summary.
            DataSet ds = dbconn.GetDataSet(sql);
            int idx = 0;
            // lcnt1 to lcnt9 accumulate the amount columns, and lcnt10 to lcnt13 accumulate the
            // four count columns, across all rows.
            double lcnt1 = 0, lcnt2 = 0, lcnt3 = 0, lcnt4 = 0, lcnt5 = 0, lcnt6 = 0, lcnt7 = 0, lcnt8 = 0, lcnt9 = 0, lcnt10 = 0, lcnt11 = 0, lcnt12 = 0, lcnt13 = 0;

            // With zero rows nothing is added, the totals keep the "0" set above, and focus does
            // not move.
            if (ds.Tables[0].Rows.Count > 0) {
                for (int i = 0; i < ds.Tables[0].Rows.Count; i++) {
                    // Rows.Add returns the index of the new row, which the following lines use to
                    // fill its cells.
                    idx = dataGridView10.Rows.Add();
                    dataGridView10.Rows[idx].Cells["d_cust_cd"].Value = ds.Tables[0].Rows[i]["d_cust_cd"].ToString();
                    dataGridView10.Rows[idx].Cells["d_cust_compnm"].Value = ds.Tables[0].Rows[i]["d_cust_compnm"].ToString();
                    // The grid column is named d_CUST_DEPTr1 while the result column is
                    // d_cust_dept, so renaming either side needs the other updated.
                    dataGridView10.Rows[idx].Cells["d_CUST_DEPTr1"].Value = ds.Tables[0].Rows[i]["d_cust_dept"].ToString();
                    dataGridView10.Rows[idx].Cells["d_cust_prs"].Value = ds.Tables[0].Rows[i]["d_cust_prs"].ToString();
                    // Each value is turned into text and parsed by Convert.ToInt32, which throws
                    // if the text is not an integer in Int32 range; a DBNull becomes "" and does
                    // not parse. The "#,###" format shows 1234567 as "1,234,567" and shows 0 as an
                    // empty cell.
                    dataGridView10.Rows[idx].Cells["d_amt1"].Value = string.Format("{0:#,###}", Convert.ToInt32(ds.Tables[0].Rows[i]["d_amt1"].ToString()));
                    dataGridView10.Rows[idx].Cells["d_cnt1"].Value = string.Format("{0:#,###}", Convert.ToInt32(ds.Tables[0].Rows[i]["d_cnt1"].ToString()));
                    dataGridView10.Rows[idx].Cells["d_amt2"].Value = string.Format("{0:#,###}", Convert.ToInt32(ds.Tables[0].Rows[i]["d_amt2"].ToString()));
                    dataGridView10.Rows[idx].Cells["d_cnt2"].Value = string.Format("{0:#,###}", Convert.ToInt32(ds.Tables[0].Rows[i]["d_cnt2"].ToString()));
                    dataGridView10.Rows[idx].Cells["d_amt3"].Value = string.Format("{0:#,###}", Convert.ToInt32(ds.Tables[0].Rows[i]["d_amt3"].ToString()));
                    dataGridView10.Rows[idx].Cells["d_cnt3"].Value = string.Format("{0:#,###}", Convert.ToInt32(ds.Tables[0].Rows[i]["d_cnt3"].ToString()));
                    dataGridView10.Rows[idx].Cells["d_amt4"].Value = string.Format("{0:#,###}", Convert.ToInt32(ds.Tables[0].Rows[i]["d_amt4"].ToString()));
                    dataGridView10.Rows[idx].Cells["d_cnt4"].Value = string.Format("{0:#,###}", Convert.ToInt32(ds.Tables[0].Rows[i]["d_cnt4"].ToString()));
                    dataGridView10.Rows[idx].Cells["dc_amt"].Value = string.Format("{0:#,###}", Convert.ToInt32(ds.Tables[0].Rows[i]["dc_amt"].ToString()));
                    dataGridView10.Rows[idx].Cells["dc_totamt"].Value = string.Format("{0:#,###}", Convert.ToInt32(ds.Tables[0].Rows[i]["dc_totamt"].ToString()));
                    dataGridView10.Rows[idx].Cells["dc_vat"].Value = string.Format("{0:#,###}", Convert.ToInt32(ds.Tables[0].Rows[i]["dc_vat"].ToString()));
                    dataGridView10.Rows[idx].Cells["req_amt"].Value = string.Format("{0:#,###}", Convert.ToInt32(ds.Tables[0].Rows[i]["req_amt"].ToString()));
                    dataGridView10.Rows[idx].Cells["dc_camt"].Value = string.Format("{0:#,###}", Convert.ToInt32(ds.Tables[0].Rows[i]["dc_camt"].ToString()));
                    // The seq is stored unformatted because dataGridView10_CellClick reads it back
                    // as the key for the detail query.
                    dataGridView10.Rows[idx].Cells["d_cust_seq"].Value = ds.Tables[0].Rows[i]["d_cust_seq"].ToString();

                    // The totals parse the same cell text a second time. They are summed as
                    // doubles, so they do not wrap the way an int sum could.
                    lcnt1 = lcnt1 + Convert.ToInt32(ds.Tables[0].Rows[i]["d_amt1"].ToString());
                    lcnt2 = lcnt2 + Convert.ToInt32(ds.Tables[0].Rows[i]["d_amt2"].ToString());
                    lcnt3 = lcnt3 + Convert.ToInt32(ds.Tables[0].Rows[i]["d_amt3"].ToString());
                    lcnt4 = lcnt4 + Convert.ToInt32(ds.Tables[0].Rows[i]["d_amt4"].ToString());
                    lcnt5 = lcnt5 + Convert.ToInt32(ds.Tables[0].Rows[i]["dc_amt"].ToString());
                    lcnt6 = lcnt6 + Convert.ToInt32(ds.Tables[0].Rows[i]["dc_totamt"].ToString());
                    lcnt7 = lcnt7 + Convert.ToInt32(ds.Tables[0].Rows[i]["dc_vat"].ToString());
                    lcnt8 = lcnt8 + Convert.ToInt32(ds.Tables[0].Rows[i]["req_amt"].ToString());
                    lcnt9 = lcnt9 + Convert.ToInt32(ds.Tables[0].Rows[i]["dc_camt"].ToString());
                    lcnt10 = lcnt10 + Convert.ToInt32(ds.Tables[0].Rows[i]["d_cnt1"].ToString());
                    lcnt11 = lcnt11 + Convert.ToInt32(ds.Tables[0].Rows[i]["d_cnt2"].ToString());
                    lcnt12 = lcnt12 + Convert.ToInt32(ds.Tables[0].Rows[i]["d_cnt3"].ToString());
                    lcnt13 = lcnt13 + Convert.ToInt32(ds.Tables[0].Rows[i]["d_cnt4"].ToString());
                }
                    // A total of 0 formats to an empty string, so the "0" set at the top is
                    // replaced by a blank box when every row has 0 in that column.
                    tamt1.Text = string.Format("{0:#,###}", lcnt1);
                    tamt2.Text = string.Format("{0:#,###}", lcnt2);
                    tamt3.Text = string.Format("{0:#,###}", lcnt3);
                    tamt4.Text = string.Format("{0:#,###}", lcnt4);
                    tamt5.Text = string.Format("{0:#,###}", lcnt5);
                    tamt6.Text = string.Format("{0:#,###}", lcnt6);
                    tamt7.Text = string.Format("{0:#,###}", lcnt7);
                    tamt8.Text = string.Format("{0:#,###}", lcnt8);
                    tamt9.Text = string.Format("{0:#,###}", lcnt9);
                    tcnt1.Text = string.Format("{0:#,###}", lcnt10);
                    tcnt2.Text = string.Format("{0:#,###}", lcnt11);
                    tcnt3.Text = string.Format("{0:#,###}", lcnt12);
                    tcnt4.Text = string.Format("{0:#,###}", lcnt13);
                    dataGridView10.Focus();
            }

            // The connection is closed before Dept_leftdataview2 runs, because that method opens
            // its own DBCONN.
            dbconn.Close();            
            
            // Dept_leftdataview2 reads the same dataGridView8 current row, so it loads the
            // customer that was just summarised.
            Dept_leftdataview2();
        }

        /// <summary>
        /// Loads the order detail in dataGridView11 for the customer on the clicked summary row.
        /// </summary>
        private void dataGridView10_CellClick(object sender, DataGridViewCellEventArgs e) {
            // No quote escaping happens here; Dept_bottomdataview1 escapes its argument itself.
            string custseq = dataGridView10.CurrentRow.Cells["d_cust_seq"].Value.ToString();

            Dept_bottomdataview1(custseq);

        }

        /// <summary>
        /// Fills dataGridView9 with one row per customer, giving its contact fields, order count
        /// and order total. It covers the dataGridView8 customer and its linked customers over the
        /// same date range and status as the summary grid.
        /// </summary>
        private void Dept_leftdataview2() {
            dataGridView9.Rows.Clear();
            txtdcnt2.Text = "0"; txtdsamt2.Text = "0"; 
            DBCONN dbconn = new DBCONN();
            dbconn.Open();
            // Uses the same source cell and quote doubling as dataGridView8_CellClick.
            string sql = "";  string custseq = dataGridView8.CurrentRow.Cells["f_custseq1"].Value.ToString().Replace("'", "''");
            sql += " Select ";
            sql += "  a.f_custseq2,a.f_cust_prsnm2,a.f_cust1_compnm2   ";
            sql += "  ,a.F_CUST_DEPT2 ,a.f_hpphone2 ";
            sql += "  ,a.f_pay2,a.cnt2,a.f_s_amt2 ";
            sql += "  from ( ";
            sql += " Select ";
            sql += "  a.f_seq as f_custseq2,a.f_cust_prs as f_cust_prsnm2,a.f_cust_compnm as f_cust1_compnm2   ";
            // FN_HANDPH can be applied outside an aggregate because F_CUST_HPNO is one of the
            // GROUP BY columns.
            sql += "  ,a.F_CUST_DEPT as F_CUST_DEPT2 ,[dbo].[FN_HANDPH](a.F_CUST_HPNO) as f_hpphone2 ";
            // F_PAY_GBN is not grouped, so the FN_CODENM result is wrapped in MAX to be legal in
            // the grouped select. COUNT(*) counts every order in range with no f_etc4 filter, so
            // cnt2 can be larger than d_cnt4 in the summary grid.
            sql += "  ,max([dbo].[FN_CODENM]('008',a.F_PAY_GBN)) as f_pay2,COUNT(*) as cnt2,sum(b.F_ORDER_TOTFEE) as f_s_amt2 ";
            sql += " from N_CUSTOMER a with(nolock) ";
            sql += "    join N_ORDER b with(nolock) on a.F_SEQ = b.F_CUSTOMER_SEQ   ";
            sql += " where B.F_ORDER_DTE between '" + T_REGDTED.Value.ToString("yyyyMMdd") + "' and '" + T_REGDTED1.Value.ToString("yyyyMMdd") + "'";
            // First branch: only the selected customer's own orders.
            sql += "    and b.f_status = '16' and a.F_SEQ = '" + custseq + "'";
            sql += " group by a.f_seq,a.f_cust_prs,a.f_cust_compnm,a.F_CUST_DEPT,a.F_CUST_HPNO ";
            sql += " union all ";
            sql += " Select ";
            sql += "  a.f_seq as f_custseq2,a.f_cust_prs as f_cust_prsnm2,a.f_cust_compnm as f_cust1_compnm2   ";
            sql += "  ,a.F_CUST_DEPT as F_CUST_DEPT2 ,[dbo].[FN_HANDPH](a.F_CUST_HPNO) as f_hpphone2 ";
            sql += "  ,max([dbo].[FN_CODENM]('008',a.F_PAY_GBN)) as f_pay2,COUNT(*) as cnt2,sum(b.F_ORDER_TOTFEE) as f_s_amt2 ";
            sql += " from N_CUSTOMER a with(nolock) ";
            sql += "    join N_ORDER b with(nolock) on a.F_SEQ = b.F_CUSTOMER_SEQ ";
            // Second branch: customers linked to the selected one as F_ADMIN_SEQ. Here the join
            // alone restricts the rows, with no IN subquery.
            sql += "    join N_CUSTOMER_DEPT c with(nolock) on c.F_SAWON_SEQ = a.F_SEQ and c.F_ADMIN_SEQ = '" + custseq + "' ";
            sql += " where B.F_ORDER_DTE between '" + T_REGDTED.Value.ToString("yyyyMMdd") + "' and '" + T_REGDTED1.Value.ToString("yyyyMMdd") + "'";
            sql += "    and b.f_status = '16' ";
            sql += " group by a.f_seq,a.f_cust_prs,a.f_cust_compnm,a.F_CUST_DEPT,a.F_CUST_HPNO ";
            sql += "  ) a ";
            // Rows are sorted by customer seq, highest first, not by name as in dataGridView10.
            sql += " order by a.f_custseq2 desc";

            DataSet ds = dbconn.GetDataSet(sql);
            int idx = 0;
            // lcnt6 totals the order counts and lcnt7 totals the amounts, feeding txtdcnt2 and
            // txtdsamt2.
            double lcnt6 = 0, lcnt7 = 0;

            if (ds.Tables[0].Rows.Count > 0) {
                for (int i = 0; i < ds.Tables[0].Rows.Count; i++) {
                    idx = dataGridView9.Rows.Add();
                    dataGridView9.Rows[idx].Cells["f_custseq2"].Value = ds.Tables[0].Rows[i]["f_custseq2"].ToString();
                    dataGridView9.Rows[idx].Cells["f_cust_prsnm2"].Value = ds.Tables[0].Rows[i]["f_cust_prsnm2"].ToString();
                    dataGridView9.Rows[idx].Cells["f_cust1_compnm2"].Value = ds.Tables[0].Rows[i]["f_cust1_compnm2"].ToString();
                    // cnt2 is copied as raw text, while f_s_amt2 below gets the "#,###" format and
                    // the Int32 parse.
                    dataGridView9.Rows[idx].Cells["cnt2"].Value = ds.Tables[0].Rows[i]["cnt2"].ToString();
                    dataGridView9.Rows[idx].Cells["F_CUST_DEPTl2"].Value = ds.Tables[0].Rows[i]["F_CUST_DEPT2"].ToString();
                    dataGridView9.Rows[idx].Cells["f_pay2"].Value = ds.Tables[0].Rows[i]["f_pay2"].ToString();
                    dataGridView9.Rows[idx].Cells["f_hpphone2"].Value = ds.Tables[0].Rows[i]["f_hpphone2"].ToString();
                    dataGridView9.Rows[idx].Cells["f_s_amt2"].Value = string.Format("{0:#,###}", Convert.ToInt32(ds.Tables[0].Rows[i]["f_s_amt2"].ToString()));
                    lcnt7 = lcnt7 + Convert.ToInt32(ds.Tables[0].Rows[i]["f_s_amt2"].ToString());
                    lcnt6 = lcnt6 + Convert.ToInt32(ds.Tables[0].Rows[i]["cnt2"].ToString());
                }
                    // As in the summary grid, a zero total is written as an empty string.
                    txtdcnt2.Text = string.Format("{0:#,###}", lcnt6);
                    txtdsamt2.Text = string.Format("{0:#,###}", lcnt7);
                    dataGridView9.Focus();
            }
            
            dbconn.Close(); 
        }

        /// <summary>
        /// Fills dataGridView11 with one row per order of a single customer, identified by
        /// f_custseq, and totals three fee columns. Both dataGridView10_CellClick and
        /// dataGridView9_CellClick call it, so it always shows the most recently clicked customer.
        /// </summary>
        private void Dept_bottomdataview1(string f_custseq) {
            // The grid and its three totals are reset first, so an empty result leaves an empty
            // grid and "0" totals.
            dataGridView11.Rows.Clear();
            tbamt1.Text = "0"; tbamt2.Text = "0"; tbamt3.Text = "0"; 
            DBCONN dbconn = new DBCONN();
            dbconn.Open();

            string sql = "";
            sql = " select [dbo].[FN_CONDTE](a.f_order_dte) as d_ORDER_DTE ";
            // F_ORDER_TIME is read as HHmm text and split with a colon. For example, "0930"
            // becomes "09:30", and any characters after the fourth are dropped.
            sql += "  ,SUBSTRING(a.F_ORDER_TIME,1,2)+':'+SUBSTRING(a.F_ORDER_TIME,3,2)  as d_ORDER_TIME ";
            sql += "  ,b.f_cust_cd as d_cust_cd1    ";
            sql += "  ,a.f_day_seq as d_DAY_SEQ    ";
            sql += "  ,b.f_cust_compnm as d_CUST_COMPNM1    ";
            sql += "  ,b.f_cust_dept as d_CUST_DEPT1    ";
            sql += "  ,b.f_cust_prs as d_CUST_PRS1 ";
            sql += "  ,[dbo].[FN_HANDPH](a.F_CUST_HPNO) as d_CUST_HPNO1 ";
            sql += "  ,a.f_cust_telno as d_CUST_TELNO1 ";
            sql += "  ,[dbo].[FN_CODENM]('008',a.F_ETC4) as d_ETC4NM ";
            sql += "  ,[dbo].[FN_CODENM]('024',a.F_ETC2) as d_ETC2NM ";
            sql += "  ,a.F_CUST_ADDRDONGNM1 as d_CUST_ADDRDONGNM1 ";
            sql += "  ,a.F_CUST_ADDRDONGNM2 as d_CUST_ADDRDONGNM2 ";
            sql += "  ,a.F_ORDER_TOTFEE as d_ORDER_TOTFEE ";
            sql += "  ,a.F_ORDER_TFEE as d_ORDER_TFEE ";
            // F_ORDER_ADDFEE is defaulted to 0 here so its Int32 parse succeeds. It is shown
            // positive, whereas the summary grid's dc_camt holds the negated sum.
            sql += "  ,isnull(a.F_ORDER_ADDFEE,0) as d_ORDER_ADDFEE ";
            sql += "  ,[dbo].[FN_KISANM](a.F_KISA_PSEQ)  AS d_kisanm ";
            sql += "  ,a.f_order_bigo as d_order_bigo ";
            sql += "  from n_order a with(nolock) ";
            sql += "    join n_customer b with(nolock) on a.f_customer_seq  = b.f_seq ";
            // A null seq becomes an empty string and quotes are doubled before being pasted into
            // the literal.
            sql += "  where a.f_status = '16' and a.f_customer_seq = '" + (f_custseq ?? "").Replace("'", "''") + "' ";
            sql += "    and a.F_ORDER_DTE between '" + T_REGDTED.Value.ToString("yyyyMMdd") + "' and '" + T_REGDTED1.Value.ToString("yyyyMMdd") + "'";
            // Rows are sorted by order date only, so orders on the same date have no set order
            // among themselves.
            sql += " order by a.f_order_dte";

            DataSet ds = dbconn.GetDataSet(sql);
            int idx = 0;
            // lcnt1, lcnt2 and lcnt3 total F_ORDER_TOTFEE, F_ORDER_TFEE and F_ORDER_ADDFEE
            // respectively.
            double lcnt1 = 0, lcnt2 = 0, lcnt3 = 0;

            if (ds.Tables[0].Rows.Count > 0) {
                for (int i = 0; i < ds.Tables[0].Rows.Count; i++) {
                    idx = dataGridView11.Rows.Add();
                    dataGridView11.Rows[idx].Cells["d_ORDER_DTE"].Value = ds.Tables[0].Rows[i]["d_ORDER_DTE"].ToString();
                    dataGridView11.Rows[idx].Cells["d_ORDER_TIME"].Value = ds.Tables[0].Rows[i]["d_ORDER_TIME"].ToString();
                    dataGridView11.Rows[idx].Cells["d_cust_cd1"].Value = ds.Tables[0].Rows[i]["d_cust_cd1"].ToString();
                    dataGridView11.Rows[idx].Cells["d_CUST_COMPNM1"].Value = ds.Tables[0].Rows[i]["d_CUST_COMPNM1"].ToString();
                    dataGridView11.Rows[idx].Cells["d_DAY_SEQ"].Value = ds.Tables[0].Rows[i]["d_DAY_SEQ"].ToString();
                    dataGridView11.Rows[idx].Cells["d_CUST_DEPT1"].Value = ds.Tables[0].Rows[i]["d_CUST_DEPT1"].ToString();
                    dataGridView11.Rows[idx].Cells["d_CUST_PRS1"].Value = ds.Tables[0].Rows[i]["d_CUST_PRS1"].ToString();
                    dataGridView11.Rows[idx].Cells["d_CUST_HPNO1"].Value = ds.Tables[0].Rows[i]["d_CUST_HPNO1"].ToString();
                    dataGridView11.Rows[idx].Cells["d_CUST_TELNO1"].Value = ds.Tables[0].Rows[i]["d_CUST_TELNO1"].ToString();
                    dataGridView11.Rows[idx].Cells["d_ETC4NM"].Value = ds.Tables[0].Rows[i]["d_ETC4NM"].ToString();
                    dataGridView11.Rows[idx].Cells["d_ETC2NM"].Value = ds.Tables[0].Rows[i]["d_ETC2NM"].ToString();
                    dataGridView11.Rows[idx].Cells["d_CUST_ADDRDONGNM1"].Value = ds.Tables[0].Rows[i]["d_CUST_ADDRDONGNM1"].ToString();
                    dataGridView11.Rows[idx].Cells["d_CUST_ADDRDONGNM2"].Value = ds.Tables[0].Rows[i]["d_CUST_ADDRDONGNM2"].ToString();
                    // Unlike the additional fee, these two fee columns have no ISNULL, so each
                    // must hold an integer for Convert.ToInt32 to succeed.
                    dataGridView11.Rows[idx].Cells["d_ORDER_TOTFEE"].Value = string.Format("{0:#,###}", Convert.ToInt32(ds.Tables[0].Rows[i]["d_ORDER_TOTFEE"].ToString()));
                    dataGridView11.Rows[idx].Cells["d_ORDER_TFEE"].Value = string.Format("{0:#,###}", Convert.ToInt32(ds.Tables[0].Rows[i]["d_ORDER_TFEE"].ToString()));
                    dataGridView11.Rows[idx].Cells["d_ORDER_ADDFEE"].Value = string.Format("{0:#,###}", Convert.ToInt32(ds.Tables[0].Rows[i]["d_ORDER_ADDFEE"].ToString()));
                    dataGridView11.Rows[idx].Cells["d_kisanm"].Value = ds.Tables[0].Rows[i]["d_kisanm"].ToString();
                    dataGridView11.Rows[idx].Cells["d_order_bigo"].Value = ds.Tables[0].Rows[i]["d_order_bigo"].ToString();

                    lcnt1 = lcnt1 + Convert.ToInt32(ds.Tables[0].Rows[i]["d_ORDER_TOTFEE"].ToString());
                    lcnt2 = lcnt2 + Convert.ToInt32(ds.Tables[0].Rows[i]["d_ORDER_TFEE"].ToString());
                    lcnt3 = lcnt3 + Convert.ToInt32(ds.Tables[0].Rows[i]["d_ORDER_ADDFEE"].ToString());
                }
                    // Zero totals format to empty strings here too.
                    tbamt1.Text = string.Format("{0:#,###}", lcnt1);
                    tbamt2.Text = string.Format("{0:#,###}", lcnt2);
                    tbamt3.Text = string.Format("{0:#,###}", lcnt3);
                    dataGridView11.Focus();
            }
            
            dbconn.Close();            
        }

        /// <summary>
        /// Shows in dataGridView11 the orders of the customer on the clicked row of dataGridView9.
        /// </summary>
        private void dataGridView9_CellClick(object sender, DataGridViewCellEventArgs e) {
            string custseq = dataGridView9.CurrentRow.Cells["f_custseq2"].Value.ToString();

            Dept_bottomdataview1(custseq);
        }

        /// <summary>
        /// Opens the context menu attached to imgCalendar5, placed 10 pixels right and 20 down from
        /// the image's top-left corner.
        /// </summary>
        private void imgCalendar5_Click(object sender, EventArgs e) {
            imgCalendar5.ContextMenu.Show(imgCalendar5, new Point(10, 20));
        }

        /// <summary>
        /// Returns the number of days in the given month, or -1 when the year is below 1 or the
        /// month is outside 1 to 12.
        /// </summary>
        public static int GetLastDayOfMonth(int nYear, int nMonth) {
            int LastDayOfMonth = -1;
            try {
                // The single & still yields true only when both month bounds hold; it simply
                // evaluates both sides.
                if (nYear >= 1 && (1 <= nMonth) & (nMonth <= 12)) {
                    DateTime dtmDate = new DateTime(nYear, nMonth, 1);
                    // Moving to the first of the next month and stepping back one day lands on the
                    // last day. For month 2 this gives 29 in a leap year and 28 otherwise; month
                    // 12 rolls into January of the next year and yields 31.
                    dtmDate = dtmDate.AddMonths(1);
                    dtmDate = dtmDate.AddDays(-1);
                    LastDayOfMonth = dtmDate.Day;
                }
            } catch (Exception e) {
                // The exception text is built and discarded, so any failure, such as December of
                // year 9999 where AddMonths passes DateTime.MaxValue, returns -1.
                e.ToString();
            } return LastDayOfMonth;
        }

        /// <summary>
        /// Reacts to a new month choice in s_month5 by resetting the date range.
        /// </summary>
        private void s_month5_SelectedIndexChanged(object sender, EventArgs e) {
            // While count is below 1 the change is ignored and the pickers keep their dates.
            if (count < 1) { }
            else chg_dte("6");
        }

        /// <summary>
        /// Sets T_REGDTED to the first day and T_REGDTED1 to the last day of the month named in
        /// s_month5. Only gbn "6" reads the combo; any other value leaves month empty, no case
        /// matches, and both pickers stay unchanged.
        /// </summary>
        private void chg_dte(string gbn) {
            // The year is taken from the first four characters of the start picker's text, so that
            // text must begin with a four-digit year.
            int year = Convert.ToInt32(T_REGDTED.Text.Substring(0, 4));
            string sdate = "";
            string edate = "";
            string lastday = "";
            string month = "";
            if (gbn == "6") {
                month = s_month5.Text;
            }

            // Month text that matches none of the twelve labels changes nothing.
            switch (month) {
                case "1월":
                    // Each case sets SelectedIndex to the month number minus one. Setting it to a
                    // different index raises SelectedIndexChanged, which calls back into chg_dte.
                    s_month5.SelectedIndex = 0;
                    // lastday is computed from the start picker's year, while edate below takes
                    // its year from T_REGDTED1.
                    lastday = GetLastDayOfMonth(year, 1).ToString();
                    // Both strings are built from the pickers' current Value before either Text is
                    // assigned. For the third month this gives start "yyyy-03-01" and end
                    // "yyyy-03-31", each with its own picker's year.
                    sdate = T_REGDTED.Value.ToString("yyyyMMdd").Substring(0, 4) + "-01-01";
                    edate = T_REGDTED1.Value.ToString("yyyyMMdd").Substring(0, 4) + "-01-" + lastday;
                    // Assigning Text makes each picker parse the string into its Value, which the
                    // queries above then read through Value.ToString("yyyyMMdd").
                    T_REGDTED.Text = sdate;
                    T_REGDTED1.Text = edate;
                    break;
                case "2월":
                    s_month5.SelectedIndex = 1;
                    lastday = GetLastDayOfMonth(year, 2).ToString();
                    sdate = T_REGDTED.Value.ToString("yyyyMMdd").Substring(0, 4) + "-02-01";
                    edate = T_REGDTED1.Value.ToString("yyyyMMdd").Substring(0, 4) + "-02-" + lastday;
                    T_REGDTED.Text = sdate;
                    T_REGDTED1.Text = edate;
                    break;
                case "3월":
                    s_month5.SelectedIndex = 2;
                    lastday = GetLastDayOfMonth(year, 3).ToString();
                    sdate = T_REGDTED.Value.ToString("yyyyMMdd").Substring(0, 4) + "-03-01";
                    edate = T_REGDTED1.Value.ToString("yyyyMMdd").Substring(0, 4) + "-03-" + lastday;
                    T_REGDTED.Text = sdate;
                    T_REGDTED1.Text = edate;
                    break;
                case "4월":
                    s_month5.SelectedIndex = 3;
                    lastday = GetLastDayOfMonth(year, 4).ToString();
                    sdate = T_REGDTED.Value.ToString("yyyyMMdd").Substring(0, 4) + "-04-01";
                    edate = T_REGDTED1.Value.ToString("yyyyMMdd").Substring(0, 4) + "-04-" + lastday;
                    T_REGDTED.Text = sdate;
                    T_REGDTED1.Text = edate;
                    break;
                case "5월":
                    s_month5.SelectedIndex = 4;
                    lastday = GetLastDayOfMonth(year, 5).ToString();
                    sdate = T_REGDTED.Value.ToString("yyyyMMdd").Substring(0, 4) + "-05-01";
                    edate = T_REGDTED1.Value.ToString("yyyyMMdd").Substring(0, 4) + "-05-" + lastday;
                    T_REGDTED.Text = sdate;
                    T_REGDTED1.Text = edate;
                    break;
                case "6월":
                    s_month5.SelectedIndex = 5;
                    lastday = GetLastDayOfMonth(year, 6).ToString();
                    sdate = T_REGDTED.Value.ToString("yyyyMMdd").Substring(0, 4) + "-06-01";
                    edate = T_REGDTED1.Value.ToString("yyyyMMdd").Substring(0, 4) + "-06-" + lastday;
                    T_REGDTED.Text = sdate;
                    T_REGDTED1.Text = edate;
                    break;
                case "7월":
                    s_month5.SelectedIndex = 6;
                    lastday = GetLastDayOfMonth(year, 7).ToString();
                    sdate = T_REGDTED.Value.ToString("yyyyMMdd").Substring(0, 4) + "-07-01";
                    edate = T_REGDTED1.Value.ToString("yyyyMMdd").Substring(0, 4) + "-07-" + lastday;
                    T_REGDTED.Text = sdate;
                    T_REGDTED1.Text = edate;
                    break;
                case "8월":
                    s_month5.SelectedIndex = 7;
                    lastday = GetLastDayOfMonth(year, 8).ToString();
                    sdate = T_REGDTED.Value.ToString("yyyyMMdd").Substring(0, 4) + "-08-01";
                    edate = T_REGDTED1.Value.ToString("yyyyMMdd").Substring(0, 4) + "-08-" + lastday;
                    T_REGDTED.Text = sdate;
                    T_REGDTED1.Text = edate;
                    break;
                case "9월":
                    s_month5.SelectedIndex = 8;
                    lastday = GetLastDayOfMonth(year, 9).ToString();
                    sdate = T_REGDTED.Value.ToString("yyyyMMdd").Substring(0, 4) + "-09-01";
                    edate = T_REGDTED1.Value.ToString("yyyyMMdd").Substring(0, 4) + "-09-" + lastday;
                    T_REGDTED.Text = sdate;
                    T_REGDTED1.Text = edate;
                    break;
                case "10월":
                    s_month5.SelectedIndex = 9;
                    lastday = GetLastDayOfMonth(year, 10).ToString();
                    sdate = T_REGDTED.Value.ToString("yyyyMMdd").Substring(0, 4) + "-10-01";
                    edate = T_REGDTED1.Value.ToString("yyyyMMdd").Substring(0, 4) + "-10-" + lastday;
                    T_REGDTED.Text = sdate;
                    T_REGDTED1.Text = edate;
                    break;
                case "11월":
                    s_month5.SelectedIndex = 10;
                    lastday = GetLastDayOfMonth(year, 11).ToString();
                    sdate = T_REGDTED.Value.ToString("yyyyMMdd").Substring(0, 4) + "-11-01";
                    edate = T_REGDTED1.Value.ToString("yyyyMMdd").Substring(0, 4) + "-11-" + lastday;
                    T_REGDTED.Text = sdate;
                    T_REGDTED1.Text = edate;
                    break;
                case "12월":
                    s_month5.SelectedIndex = 11;
                    // December's last day is always 31, because GetLastDayOfMonth steps into the
                    // next January and back.
                    lastday = GetLastDayOfMonth(year, 12).ToString();
                    sdate = T_REGDTED.Value.ToString("yyyyMMdd").Substring(0, 4) + "-12-01";
                    edate = T_REGDTED1.Value.ToString("yyyyMMdd").Substring(0, 4) + "-12-" + lastday;
                    T_REGDTED.Text = sdate;
                    T_REGDTED1.Text = edate;
                    break;
            }
        }
    }
}
