/*
 * Handles the form's two address sets: the first is bound to t_addr, t_lat and related boxes, the
 * second to the same names ending in 1. button21 and button22 open FrmCust modally with p_gbn "D"
 * and copy the chosen record into the first or second set; they then pass both coordinate pairs to
 * Distance and call farecac1. button18 writes the first set back to the n_customer row whose f_seq
 * equals v_SEQ. label94, label95 and label96 form a three-way selector marked in yellow: 95 swaps
 * the two sets, 96 clears both and 94 clears only the second.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Security.Permissions;
using System.Runtime.Remoting;


namespace CUSTOMER
{
    public partial class FrmMain : Form
    {

        private void button15_Click(object sender, EventArgs e)
        {
            // Shows a fixed message and does nothing else.
            MessageBox.Show("준비중입니다");
        }
        private void button18_Click(object sender, EventArgs e)
        {




            // The checks run in order, so a blank address stops the save before the coordinate
            // check. Only t_lat is tested, so a blank t_lng still reaches the update.
            if (t_addr.Text == "")
            {
                MessageBox.Show("출발지 주소가 없습니다.");
                t_addr.Focus();

            }

            else if (t_lat.Text == "")
        {
                MessageBox.Show("올바른 좌표를 선택하세요");
                return;
            }


            else
            {
                // Builds one UPDATE by concatenation, with each value passed through SqlText
                // first. F_LAT and F_LNG are written as quoted strings, like the other columns.
                // The value returned by ExecuteSQL is not read.
                string sSql = "";
                DBCONN DB = new DBCONN();
                DB.Open();

                sSql = " UPDATE n_customer  set f_cust_addrdongnm = '" + SqlText(t_dong.Text) + "' ";
                sSql = sSql + "   ,f_cust_addr = '" + SqlText(t_addr.Text) + "'";
                sSql = sSql + "   ,f_cust_addr_detail = '" + SqlText(t_addr_d.Text) + "'";
                sSql = sSql + "   ,F_LAT = '" + SqlText(t_lat.Text) + "'";
                sSql = sSql + "   ,F_LNG = '" + SqlText(t_lng.Text) + "'";
                sSql = sSql + "   where f_seq = '" + SqlText(v_SEQ) + "'";
                DB.ExecuteSQL(sSql);


                DB.Close();
            }
        }




        private void button19_Click(object sender, EventArgs e)
        {
            // Hides panel12 and also moves it behind the other controls.
            panel12.Visible = false;
            panel12.SendToBack();
        }

        private void button21_Click(object sender, EventArgs e)
        {
            // Both pickers pass the current v_SEQ and v_CUST_AUTH and read the p_ properties back
            // after ShowDialog returns.
            FrmCust frmCust = new FrmCust();
            frmCust.p_Text = v_SEQ;
            frmCust.p_Auth = v_CUST_AUTH;
            frmCust.p_gbn = "D";
            frmCust.ShowDialog();

            // A null or empty p_Addr leaves every box unchanged, whatever else the dialog set.
            if (!string.IsNullOrEmpty(frmCust.p_Addr))
            {
                try
                {

                    T_COMPNM.Text = frmCust.p_COMPNM;
                    T_DEPTNM.Text = frmCust.p_DEPT;
                    T_CUST_PRS.Text = frmCust.p_PRS;
                    T_CUST_TELNO.Text = frmCust.p_TELNO;
                    T_CUST_HPNO.Text = frmCust.p_HPNO;


                    // Trims the address and adds one trailing space, so "  A  " becomes "A ".
                    t_addr.Text = frmCust.p_Addr.Trim() + " ";
                    t_addr_d.Text = frmCust.p_ADDR_DETAIL;
                    t_dong.Text = frmCust.p_Dongnm;
                    t_dongcd.Text = frmCust.p_Dong;
                    t_postno.Text = frmCust.p_Post;

                    t_lat.Text = frmCust.p_LAT;
                    t_lng.Text = frmCust.p_LNG;

                    var result = Distance(Convert.ToDouble(t_lat.Text), Convert.ToDouble(t_lng.Text), Convert.ToDouble(t_lat1.Text), Convert.ToDouble(t_lng1.Text));                    
                    t_distance.Text = Convert.ToString(result);

                    t_addr_d.Focus();

                    farecac1();

                }
                catch
                {

                }
            }
        }

        private void button22_Click(object sender, EventArgs e)
        {
            FrmCust frmCust = new FrmCust();
            frmCust.p_Text = v_SEQ;
            frmCust.p_Auth = v_CUST_AUTH;
            frmCust.p_gbn = "D";
            frmCust.ShowDialog();
        
            if (!string.IsNullOrEmpty(frmCust.p_Addr))
            {
                try
                {
                    // Contact data and the address detail for the second set are stored in form
                    // fields. t_addr_d1 is not filled from p_ADDR_DETAIL.
                    F_COMPNM1 = frmCust.p_COMPNM;
                    F_DEPTNM1 = frmCust.p_DEPT;
                    s_CUST_PRS1 = frmCust.p_PRS;
                    s_CUST_TELNO1 = frmCust.p_TELNO;
                    s_CUST_HPNO1 = frmCust.p_HPNO;
                    s_CUST_ADDR2_DETAIL = frmCust.p_ADDR_DETAIL;


                    t_addr1.Text = frmCust.p_Addr.Trim() + " ";
                    t_dong1.Text = frmCust.p_Dongnm;
                    t_dongcd1.Text = frmCust.p_Dong;
                    // p_Post goes into F_customerseq1 rather than t_postno1.
                    F_customerseq1 = frmCust.p_Post;
                    T_COMPNM1.Text = frmCust.p_COMPNM;
                    T_DEPTNM1.Text = frmCust.p_DEPT;
                    T_CUST_PRS1.Text = frmCust.p_PRS;
                    T_CUST_TELNO1.Text = frmCust.p_TELNO;
                    T_CUST_HPNO1.Text = frmCust.p_HPNO;

                    t_lat1.Text = frmCust.p_LAT;
                    t_lng1.Text = frmCust.p_LNG;

                    // Uses the same argument order as button21, with the first set first, so the
                    // result does not depend on which button was pressed.
                    var result = Distance(Convert.ToDouble(t_lat.Text), Convert.ToDouble(t_lng.Text), Convert.ToDouble(t_lat1.Text), Convert.ToDouble(t_lng1.Text));
                    t_distance.Text = Convert.ToString(result);

                    t_addr_d1.Focus();
                    farecac1();

                }

                catch
                {
                }
            }
        }

        private void dataGridView1_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {

        }

        private void label95_Click(object sender, EventArgs e)
        {
            label94.BackColor = Color.LightBlue;
            label95.BackColor = Color.Yellow;
            label96.BackColor = Color.LightBlue;

            // Keeps the first set in locals so it survives being overwritten by the second set
            // below.
            string senderCompany = T_COMPNM.Text;
            string senderDept = T_DEPTNM.Text;
            string senderPerson = T_CUST_PRS.Text;
            string senderTelNo = T_CUST_TELNO.Text;
            string senderHpNo = T_CUST_HPNO.Text;
            string senderAddr = t_addr.Text;
            string senderAddrDetail = t_addr_d.Text;
            string senderDong = t_dong.Text;
            string senderDongCode = t_dongcd.Text;
            string senderPostNo = t_postno.Text;
            string senderLat = t_lat.Text;
            string senderLng = t_lng.Text;

            // Only the twelve text boxes are swapped. F_COMPNM1, s_CUST_ADDR2_DETAIL and the other
            // form fields keep their values, and t_distance is not recomputed.
            T_COMPNM.Text = T_COMPNM1.Text;
            T_DEPTNM.Text = T_DEPTNM1.Text;
            T_CUST_PRS.Text = T_CUST_PRS1.Text;
            T_CUST_TELNO.Text = T_CUST_TELNO1.Text;
            T_CUST_HPNO.Text = T_CUST_HPNO1.Text;
            t_addr.Text = t_addr1.Text;
            t_addr_d.Text = t_addr_d1.Text;
            t_dong.Text = t_dong1.Text;
            t_dongcd.Text = t_dongcd1.Text;
            t_postno.Text = t_postno1.Text;
            t_lat.Text = t_lat1.Text;
            t_lng.Text = t_lng1.Text;

            T_COMPNM1.Text = senderCompany;
            T_DEPTNM1.Text = senderDept;
            T_CUST_PRS1.Text = senderPerson;
            T_CUST_TELNO1.Text = senderTelNo;
            T_CUST_HPNO1.Text = senderHpNo;
            t_addr1.Text = senderAddr;
            t_addr_d1.Text = senderAddrDetail;
            t_dong1.Text = senderDong;
            t_dongcd1.Text = senderDongCode;
            t_postno1.Text = senderPostNo;
            t_lat1.Text = senderLat;
            t_lng1.Text = senderLng;

        }

        private void label96_Click(object sender, EventArgs e)
        {
            label94.BackColor = Color.LightBlue;
            label95.BackColor = Color.LightBlue;
            label96.BackColor = Color.Yellow;
            // Clears names, phones and addresses in both sets. t_lat, t_lng, t_lat1, t_lng1 and
            // t_distance are left as they are.
            T_COMPNM.Text = "";
            T_DEPTNM.Text = "";
            T_CUST_PRS.Text = "";
            T_CUST_TELNO.Text = "";
            T_CUST_HPNO.Text = "";
            t_addr.Text = "";
            t_addr_d.Text = "";
            t_dong.Text = "";
            t_dongcd.Text = "";
            t_postno.Text = "";

            T_COMPNM1.Text = "";
            T_DEPTNM1.Text = "";
            T_CUST_PRS1.Text = "";
            T_CUST_TELNO1.Text = "";
            T_CUST_HPNO1.Text = "";
            t_addr1.Text = "";
            t_addr_d1.Text = "";
            t_dong1.Text = "";
            t_dongcd1.Text = "";
            t_postno1.Text = "";
        }

        private void label94_Click(object sender, EventArgs e)
        {
            label94.BackColor = Color.Yellow;
            label95.BackColor = Color.LightBlue;
            label96.BackColor = Color.LightBlue;

            // Clears only the second set's text boxes. Its coordinates and the form fields filled
            // by button22 stay set.
            T_COMPNM1.Text = "";
            T_DEPTNM1.Text = "";
            T_CUST_PRS1.Text = "";
            T_CUST_TELNO1.Text = "";
            T_CUST_HPNO1.Text = "";
            t_addr1.Text = "";
            t_addr_d1.Text = "";
            t_dong1.Text = "";
            t_dongcd1.Text = "";
 
            t_postno1.Text = "";


        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // components may be null, so it is disposed only when present and only on an explicit
            // dispose; base.Dispose still runs in every case.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

    }
}
