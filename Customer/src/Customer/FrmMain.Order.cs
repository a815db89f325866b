/*
 * Validates and saves a delivery order from the form, and fills in pickup and destination address
 * fields through a postal lookup dialog. The order button runs a series of checks on the form and
 * the database, works out the fee split, and then builds one SQL batch. That batch either inserts
 * a new n_order row or updates an existing one, and may also adjust the customer's cash balance in
 * n_customer. Afterwards it reloads the balance into T_AMT, stores the destination fields in the
 * current user's registry, and refreshes the inquiry tab. The two key handlers fill the address,
 * dong code and postal fields from FrmPost, then call farecac1.
 */
using System;
using System.Data;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Security.Permissions;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using Microsoft.Win32;

namespace CUSTOMER
{
  public partial class FrmMain : System.Windows.Forms.Form
  {
    /// <summary>
    /// Doubles every single quote so the value stays inside the quoted SQL literals this class
    /// builds, and turns null into an empty string. For example, O'Neil becomes O''Neil.
    /// </summary>
    private static string SqlText(string value)
    {
      return value == null ? "" : value.Replace("'", "''");
    }
    /// <summary>
    /// Saves an order. The checks run in order: form fields, order type, the user's confirmation,
    /// today's day-off table, and the status of an existing order. A cash check follows for order
    /// type "6". An empty T_DAY_SEQ means a new order, which is inserted; a filled one means the
    /// order with that f_seq is updated.
    /// </summary>
    private void cmdOrder_Click(object sender, System.EventArgs e)
    {
      // Only the first empty required field is reported and focused. The checks run in this order:
      // phone, pickup dong, pickup address, destination dong, destination address.
      if (this.T_CUST_HPNO.Text == "")
      {
        MessageBox.Show("휴대폰을 입력하세요");
        this.T_CUST_HPNO.Focus();
      }
      else if (this.t_dong.Text == "")
      {
        MessageBox.Show("픽업지를 선택하세요");
        this.t_dong.Focus();
      }
      else if (this.t_addr.Text == "")
      {
        MessageBox.Show("픽업지주소를 입력하세요");
        this.t_addr.Focus();
      }
      else if (this.t_dong1.Text == "")
      {
        MessageBox.Show("도착지를 선택하세요");
        this.t_dong1.Focus();
      }
      else if (this.t_addr1.Text == "")
      {
        MessageBox.Show("도착지주소를 입력하세요");
        this.t_addr1.Focus();
      }
      else
      {
        string s_flat = t_lat.Text;
        string s_flng = t_lng.Text;
        string s_glat = t_lat1.Text;
        string s_glng = t_lng1.Text;
        string s_fdistance = t_distance.Text;
        // The selected index as text, which is "-1" when nothing is selected. It is stored as
        // F_ORDER_FEETYPE.
        string v_gbncd = T_ORDERGBN.SelectedIndex.ToString();
        string f_amt = "0";
        string f_ktamt = "0";
        string f_kisa = "0";
        string f_kisarate = "0";
        string f_amt1 = "0";
        string f_amt2 = "0";
        string f_bunsu = "";
        // A non-empty value here switches the method from insert to update and names the n_order
        // row to change.
        string f_seq = T_DAY_SEQ.Text;
        string f_dong = t_dong.Text;
        string f_dongcd = t_dongcd.Text;
        // Dashes are removed from postal codes. Only the update path writes f_zi and f_zi1; the
        // insert writes empty postal columns.
        string f_zi = t_postno.Text.Replace("-","");
        string f_addr = t_addr.Text;
        string f_dong1 = t_dong1.Text;
        string f_dongcd1 = t_dongcd1.Text;
        string f_zi1 = t_postno1.Text.Replace("-", "");
        string f_addr1 = t_addr1.Text;
        string f_bigo = t_bigo.Text;
        string f_bungi1 = "";
        string f_bungi2 = "";
        string f_o1 = T_CUST_ADDRDONGNM_O1.Text;
        string f_o2 = T_CUST_ADDRDONGNM_O2.Text;
        string f_detaila = t_addr_d.Text;
        // The four combo values are written to F_ETC1..F_ETC4 in the order etc2, etc1, etc4, etc3,
        // and the insert and the update use the same order. Because f_etc3 lands in F_ETC4, the
        // update path reads F_ETC4 to learn the previous order type.
        string f_etc1 = F_ETC1.SelectedValue.ToString();
        string f_etc2 = F_ETC2.SelectedValue.ToString();
        string f_etc3 = F_ETC3.SelectedValue.ToString();
        string f_etc4 = F_ETC4.SelectedValue.ToString();
        string W_QUERY = "";
        string v_ttime = "";
        string v_day = "";
        string v_COMPNM = T_COMPNM.Text;
        string v_DEPTNM = T_DEPTNM.Text;
        string v_CUST_TELNO = T_CUST_TELNO.Text;
        string v_PRS = T_CUST_PRS.Text;
        string v_HPNO = T_CUST_HPNO.Text.Replace("-","");
        string f_fee = T_FARE.Text.Replace(",", "");
        string f_miejung = T_MILE.Text.Replace(",", "");
        // An order type of "3" stops here with a message, before the user is asked to confirm and
        // before any database access.
        if (f_etc3.Equals("3"))
        {
          MessageBox.Show("개발중입니다.");
          return;
        }
        // The prompt and caption reuse the button's current text. Answering anything other than
        // Yes leaves without touching the database.
        if (MessageBox.Show(cmdOrder.Text+"하시겠습니까?", cmdOrder.Text,MessageBoxButtons.YesNo) == DialogResult.Yes)
        {
        }
        else
          return;
        DBCONN DB = new DBCONN();
        DB.Open();
        // Style 112 gives today's server date as yyyymmdd. Any matching N_DAYOFF row blocks the
        // order for the whole day.
        W_QUERY = " SELECT f_ymd from N_DAYOFF with(nolock) ";
        W_QUERY +="  where f_ymd = convert(varchar,getdate(),112) ";
        DataSet DS = DB.GetDataSet(W_QUERY);
        if (DS.Tables[0].Rows.Count > 0)
        {
          v_day = "Y";
        }
        if (v_day == "Y")
        {
          MessageBox.Show("일요일 국경일은 휴무입니다.\n좋은 하루되세요.");
          return ;
        }
        else
        {
          // Style 114 gives hh:mi:ss:mmm. Removing the colons and keeping the first four
          // characters gives hhmm, so 14:05:33:120 becomes "1405". Only the last row's value is
          // kept.
          W_QUERY = " select substring(replace(convert(varchar,getdate(),114),':',''),1,4) as hhmm ";
          DataSet DS2 = DB.GetDataSet(W_QUERY);
          if (DS2.Tables[0].Rows.Count > 0)
          {
            for (int dt = 0;dt<DS2.Tables[0].Rows.Count;dt++)
            {
              v_ttime = DS2.Tables[0].Rows[dt]["hhmm"].ToString();
            }
          }
          // Editing is refused once the existing order's status is anything other than '00' or
          // '01'.
          if (f_seq != "")
          {
            W_QUERY = " SELECT f_seq from N_ORDER with(nolock) ";
            W_QUERY +="   where f_seq = '"+ SqlText(f_seq) +"' "; 
            W_QUERY+=" and f_status not in ('01','00') ";
            DataSet DS6 = DB.GetDataSet(W_QUERY);
            if (DS6.Tables[0].Rows.Count > 0)
            {
              MessageBox.Show("이미 배송이 시작되었습니다.\n" +
                          "수정이 불가능합니다.");
              return ;
            }
          }
          // Picks the rate by the text shown in F_ETC1, not by its selected value. Two cases take
          // their rate from the fields v_DEPART_FEE and v_FOOD_FEE. Text that matches no case
          // leaves the rate at "0", so the result is zero.
          switch (F_ETC1.Text)
          {
            case "퀵낭":
              f_kisarate = "0.2";
              break;
            case "지하철":
              f_kisarate = "0.23";
              break;
            case "오토바이":
              f_kisarate = "0.23";
              break;
            case "다마스":
              f_kisarate = "0.23";
              break;
            case "라보":
              f_kisarate = "0.23";
              break;
            case "3밴":
              f_kisarate = "0.23";
              break;
            case "6밴":
              f_kisarate = "0.23";
              break;
            case "1톤":
              f_kisarate = "0.15";
              break;
            case "1.4톤":
              f_kisarate = "0.15";
              break;
            case "2.5톤":
              f_kisarate = "0.1";
              break;
            case "3.5톤":
              f_kisarate = "0.1";
              break;
            case "5톤":
              f_kisarate = "0.1";
              break;
            case "8톤":
              f_kisarate = "0.1";
              break;
            case "11톤":
              f_kisarate = "0.1";
              break;
            case "백화점":
              f_kisarate = v_DEPART_FEE;
              break;
            case "심부름":
              f_kisarate = "0";
              break;
            case "대리":
              f_kisarate = "0";
              break;
            case "배달대행":
              f_kisarate = v_FOOD_FEE;
              break;
          }
          // An empty fare or mileage becomes "0" so the arithmetic below can parse it.
          if (f_fee == "")
          {
            f_fee = "0";
          }
          if (f_miejung == "")
          {
            f_miejung = "0";
          }
          f_amt = f_fee;
          f_ktamt = Convert.ToString(Convert.ToDouble(f_amt) - Convert.ToDouble(f_miejung));
          f_kisa = Convert.ToString(Convert.ToDouble(f_ktamt) * Convert.ToDouble(f_kisarate));
          f_amt2 = f_amt;
          string f_amt3 = "0";
          // For order type "6", the customer's stored cash (the last row read for v_SEQ, or 0)
          // must be at least the order total f_amt2, or the order stops. For example, a balance of
          // 5000 against a total of 7000 shows the message and returns.
          if (f_etc3.Equals("6"))
          {
            W_QUERY = " SELECT isnull(f_cust_amt,0) f_cust_amt from n_customer with(nolock) ";
            W_QUERY +="   where f_seq = '"+ SqlText(v_SEQ) +"' "; 
            DataSet DS3 = DB.GetDataSet(W_QUERY);
            if (DS3.Tables[0].Rows.Count > 0)
            {
              for (int dt = 0;dt<DS3.Tables[0].Rows.Count;dt++)
              {
                f_amt3 = DS3.Tables[0].Rows[dt]["f_cust_amt"].ToString();
              }
            }
            if (Convert.ToDouble(f_amt3) < Convert.ToDouble(f_amt2))
            {
              MessageBox.Show("캐쉬 금액이 부족합니다.");
              return ;
            }
          }
          string v_rsvchk = "";
          string v_rsvdte = "";
          string v_rsvtime = "";
          string v_rsvminute = "";
          v_rsvchk = "N";
          // With a reservation, the date is taken as yyyyMMdd and the time loses its colons. The
          // time must then be exactly four characters, so "12:10" passes as "1210".
          if (T_ORDER_RSVCHK.Checked == true)
          {
            v_rsvchk = "Y";
            v_rsvdte = T_ORDER_RSVDTE.Value.ToString("yyyyMMdd");
            v_rsvtime = T_ORDER_RSVTIME.Text.Replace(":", "");
            v_rsvminute = T_ORDER_RSVMINUTE.Text;
            if (v_rsvtime.Length == 4)
            {
            }
            else
            {
              MessageBox.Show("예약시간을 입력하세요 예)1210"); 
              T_ORDER_RSVTIME.Text = "";
              T_ORDER_RSVTIME.Focus();
              return ;
            }
            // An empty minute field defaults to "02". The minute text must then parse as a number,
            // or the time field is cleared and focused and the method returns.
            if (v_rsvminute == "")
            {
              v_rsvminute = "02";
            }
            double i;
            bool result = double.TryParse(v_rsvminute, out i);
            if (result == true)
            {
            }
            else
            {
              MessageBox.Show("예약시간을 숫자로 입력하세요 예)1210");
              T_ORDER_RSVTIME.Text = "";
              T_ORDER_RSVTIME.Focus();
              return ;
            }
            result = double.TryParse(v_rsvminute, out i);
            if (result == true)
            {
            }
            else
            {
               v_rsvminute = "02";
            }
          }
          if (f_seq == "")
          {
            // The pr_bun procedure, given the branch code, supplies the new order's f_seq. If it
            // returns several rows, the last one is used.
            W_QUERY = " exec [dbo].[pr_bun]  '"+ SqlText(v_BRAN_CD) +"' ";
            DataSet DS1 = DB.GetDataSet(W_QUERY);
            if (DS1.Tables[0].Rows.Count > 0)
            {
              for (int dt = 0;dt<DS1.Tables[0].Rows.Count;dt++)
              {
                f_seq = DS1.Tables[0].Rows[dt]["f_seq"].ToString();
              }
            }
            // The column list and the VALUES list below are built in parallel, so adding or moving
            // a column means editing both at the same position.
            W_QUERY =" INSERT INTO n_order  ";
            W_QUERY+="   ( F_BRAN_CD  ";
            W_QUERY+="   ,F_BRAN_CD1  ";
            W_QUERY+="   ,F_ORDER_DTE  ";
            W_QUERY+="   ,F_ORDER_TIME  ";
            W_QUERY+="   ,F_DAY_SEQ  ";
            W_QUERY+="   ,F_STATUS  ";
            W_QUERY+="   ,F_CUSTOMER_SEQ  ";
            W_QUERY+="   ,F_CUST_COMPNM  ";
            W_QUERY+="   ,F_CUST_PRS  ";
            W_QUERY+="   ,F_CUST_HPNO  ";
            W_QUERY+="   ,F_CUST_DEPT  ";
            W_QUERY+="   ,F_CUST_TELNO  ";
            W_QUERY+="   ,F_CUST_ADDRDONG  ";
            W_QUERY+="   ,F_CUST_ADDRDONGNM  ";
            W_QUERY+="   ,F_CUST_POSTNO  ";
            W_QUERY+="   ,F_CUST_ADDR  ";
            W_QUERY+="   ,F_CUST_YAKDO  ";
            W_QUERY+="   ,F_CUSTOMER_SEQ1  ";
            W_QUERY+="   ,F_CUST_COMPNM1  ";
            W_QUERY+="   ,F_CUST_PRS1  ";
            W_QUERY+="   ,F_CUST_HPNO1  ";
            W_QUERY+="   ,F_CUST_DEPT1  ";
            W_QUERY+="   ,F_CUST_TELNO1  ";
            W_QUERY+="   ,F_CUST_ADDRDONG1  ";
            W_QUERY+="   ,F_CUST_ADDRDONGNM1  ";
            W_QUERY+="   ,F_CUST_POSTNO1  ";
            W_QUERY+="   ,F_CUST_ADDR1  ";
            W_QUERY+="   ,F_CUST_YAKDO1  ";
            W_QUERY+="   ,F_CUSTOMER_SEQ2  ";
            W_QUERY+="   ,F_CUST_COMPNM2  ";
            W_QUERY+="   ,F_CUST_PRS2  ";
            W_QUERY+="   ,F_CUST_HPNO2  ";
            W_QUERY+="   ,F_CUST_DEPT2  ";
            W_QUERY+="   ,F_CUST_TELNO2  ";
            W_QUERY+="   ,F_CUST_ADDRDONG2  ";
            W_QUERY+="   ,F_CUST_ADDRDONGNM2  ";
            W_QUERY+="   ,F_CUST_POSTNO2  ";
            W_QUERY+="   ,F_CUST_ADDR2  ";
            W_QUERY+="   ,F_CUST_YAKDO2  ";
            W_QUERY+="   ,F_ORDER_TONGB  ";
            W_QUERY+="   ,F_ORDER_DELV  ";
            W_QUERY+="   ,F_ORDER_FEETYPE  ";
            W_QUERY+="   ,F_ORDER_FEE  ";
            W_QUERY+="   ,F_KISA_FEE  ";
            W_QUERY+="   ,F_ORDER_RATE  ";
            W_QUERY+="   ,F_ORDER_ADDFEE  ";
            W_QUERY+="   ,F_ORDER_TFEE  ";
            W_QUERY+="   ,F_ORDER_DISFEE  ";
            W_QUERY+="   ,F_ORDER_CARDFEE  ";
            W_QUERY+="   ,F_ORDER_TOTFEE  ";
            W_QUERY+="   ,F_ORDER_BIGO  ";
            W_QUERY+="   ,F_KISA_SEQ  ";
            W_QUERY+="   ,F_KISA_NM  ";
            W_QUERY+="   ,F_KISA_GROUPCD  ";
            W_QUERY+="   ,F_ORDER_BARCODE  ";
            W_QUERY+="   ,F_ORDER_RSVCHK   ";
            W_QUERY+="   ,F_ORDER_RSVDTE   ";
            W_QUERY+="   ,F_ORDER_RSVTIME   ";
            W_QUERY+="   ,F_ORDER_RSVMINUTE   ";
            W_QUERY+="   ,F_ETC1   ";
            W_QUERY+="   ,F_ETC2   ";
            W_QUERY+="   ,F_ETC3  ";
            W_QUERY+="   ,F_ETC4   ";
            W_QUERY+="   ,F_RECV_SEQ  ";
            W_QUERY+="   ,F_ORDER_GBN  ";
            W_QUERY+="   ,F_MYSQL_DELV  ";
            W_QUERY+="   ,F_ORDER_BUNGI1  ";
            W_QUERY+="   ,F_CUST_ADDRDONGNM_O ";
            W_QUERY+="   ,F_CUST_ADDRDONGNM_O1 ";
            W_QUERY+="   ,F_CUST_ADDRDONGNM_O2 ";
            W_QUERY+="   ,F_CUST_ADDR1_DETAIL ";
            W_QUERY+="   ,F_CUST_ADDR2_DETAIL ";
            W_QUERY+="   ,F_BRAN_S_CD ";
            W_QUERY+="   ,F_BRAN_E_CD ";
            W_QUERY+="   ,F_CUST_MILEAGE ";
            W_QUERY+="   ,F_CUST_B_GBN ";
            W_QUERY+="   ,F_CUST_E_GBN ";
            W_QUERY+="   ,F_BRAN_CALLCD ";
            W_QUERY+="   ,F_LAT ";
            W_QUERY+="   ,F_LNG ";
            W_QUERY+="   ,g_lat ";
            W_QUERY+="   ,g_lng ";
            W_QUERY+="   ,F_DISTANCE ";
            W_QUERY+="  )  ";
            W_QUERY+="  VALUES  ";
            // The branch code fills both branch columns. The order date and time are taken from
            // the server clock with the same hhmm expression used above.
            W_QUERY+=" ( '"+ SqlText(v_BRAN_CD) +"'  ";
            W_QUERY+="    ,'"+ SqlText(v_BRAN_CD) +"' ";
            W_QUERY+="    ,CONVERT(varchar,getdate(),112)  ";
            W_QUERY+="    ,substring(replace(convert(varchar,getdate(),114),':',''),1,4)  ";
            W_QUERY+="    ,'"+ SqlText(f_seq) +"' ";
            // The status column is set by the reservation flag or by v_INTERNETSTOP_TIME1; any
            // other value takes an order as received ("00").
            if (T_ORDER_RSVCHK.Checked == true)
            {
              W_QUERY+="    ,'17'  ";
            }
            else
            {
              if (v_INTERNETSTOP_TIME1 == "1")
              {
                W_QUERY+="    ,'00'  ";
              }
              if (v_INTERNETSTOP_TIME1 == "2")
              {
                W_QUERY+="    ,'01'  ";
              }
              if (v_INTERNETSTOP_TIME1 == "3")
              {
                W_QUERY+="    ,'02'  ";
              }
              if (v_INTERNETSTOP_TIME1 != "1" && v_INTERNETSTOP_TIME1 != "2" && v_INTERNETSTOP_TIME1 != "3")
              {
                W_QUERY+="    ,'00'  ";
              }
            }
            W_QUERY+="    ,'"+ SqlText(v_SEQ) +"' ";
            W_QUERY+="    ,'"+ SqlText(v_CUST_COMPNM) +"'  ";
            W_QUERY+="    ,'"+ SqlText(v_CUST_PRS) +"' ";
            W_QUERY+="    ,'"+ SqlText(v_CUST_HPNO) +"'";
            W_QUERY+="    ,'' ";
            W_QUERY+="    ,''  ";
            W_QUERY+="    ,'"+ SqlText(v_CUST_ADDRDONG) +"'  ";
            W_QUERY+="    ,'"+ SqlText(v_CUST_ADDRDONGNM) +"'";
            W_QUERY+="    ,'"+ SqlText(v_CUST_POSTNO) +"'";
            W_QUERY+="    ,'"+ SqlText(v_CUST_ADDR) +"'";
            W_QUERY+="    ,''  ";
            W_QUERY+="    ,'"+ SqlText(v_SEQ) +"' ";
            W_QUERY+="    ,'"+ SqlText(v_COMPNM) +"'  ";
            W_QUERY+="    ,'"+ SqlText(v_PRS) +"' ";
            W_QUERY+="    ,'"+ SqlText(v_HPNO) +"'";
            W_QUERY+="    ,'"+ SqlText(v_DEPTNM) +"'";
            W_QUERY+="    ,'"+ SqlText(v_CUST_TELNO) +"'";
            W_QUERY+="    ,'"+ SqlText(f_dongcd) +"'  ";
            W_QUERY+="    ,'"+ SqlText(f_dong) +"'";
            W_QUERY+="    ,''";
            W_QUERY+="    ,'"+ SqlText(f_addr) +"'";
            W_QUERY+="    ,'' ";
            W_QUERY+="    ,'"+ SqlText(F_customerseq1) +"'";
            W_QUERY+="    ,'"+ SqlText(F_COMPNM1) +"'  ";
            W_QUERY+="    ,'"+ SqlText(s_CUST_PRS1) +"'  ";
            W_QUERY+="    ,'"+ SqlText(s_CUST_HPNO1) +"'  ";
            W_QUERY+="    ,'"+ SqlText(F_DEPTNM1) +"'  ";
            W_QUERY+="    ,'"+ SqlText(s_CUST_TELNO1) +"'  ";
            W_QUERY+="    ,'"+ SqlText(f_dongcd1) +"'  ";
            W_QUERY+="    ,'"+ SqlText(f_dong1) +"'";
            W_QUERY+="    ,''";
            W_QUERY+="    ,'"+ SqlText(f_addr1) +"'";
            W_QUERY+="    ,''  ";
            // The two fixed values '01' and '00' fill F_ORDER_TONGB and F_ORDER_DELV. The four '0'
            // values fill the add, toll, discount and card fee columns.
            W_QUERY+="    ,'01'  ";
            W_QUERY+="    ,'00'  ";
            W_QUERY+="    ,'"+ SqlText(v_gbncd) +"'";
            // F_ORDER_FEE takes the fare, F_KISA_FEE takes the fare minus mileage, F_ORDER_RATE
            // takes the rate result, and F_ORDER_TOTFEE takes the fare again.
            W_QUERY+="    ,'"+ SqlText(f_amt) +"'";
            W_QUERY+="    ,'"+ SqlText(f_ktamt) +"'";
            W_QUERY+="    ,'"+ SqlText(f_kisa) +"'";
            W_QUERY+="    ,'0'  ";
            W_QUERY+="    ,'0'  ";
            W_QUERY+="    ,'0'  ";
            W_QUERY+="    ,'0'  ";
            W_QUERY+="    ,'"+ SqlText(f_amt2) +"'";
            W_QUERY+="    ,'"+ SqlText(f_bigo) +"'";
            W_QUERY+="    ,''  ";
            W_QUERY+="    ,''  ";
            W_QUERY+="    ,''  ";
            W_QUERY+="    ,''  ";
            // Without a reservation, the four reservation columns get 'N' and empty strings, so
            // any leftover date or time on the form is ignored.
            if (T_ORDER_RSVCHK.Checked == true)
            {
              W_QUERY+="    ,'"+ SqlText(v_rsvchk) +"'   ";
              W_QUERY+="    ,'"+ SqlText(v_rsvdte) +"'     ";
              W_QUERY+="    ,'"+ SqlText(v_rsvtime) +"'    ";
              W_QUERY+="    ,'"+ SqlText(v_rsvminute) +"'    ";
            }
            else
            {
              W_QUERY+="    ,'N'   ";
              W_QUERY+="    ,''    ";
              W_QUERY+="    ,''   ";
              W_QUERY+="    ,''  ";
            }
            W_QUERY+="    ,'"+ SqlText(f_etc2) +"'";
            W_QUERY+="    ,'"+ SqlText(f_etc1) +"'";
            W_QUERY+="    ,'"+ SqlText(f_etc4) +"'";
            W_QUERY+="    ,'"+ SqlText(f_etc3) +"'";
            // The constants '1', '6' and '1' fill F_RECV_SEQ, F_ORDER_GBN and F_MYSQL_DELV.
            W_QUERY+="    ,'1'  ";
            W_QUERY+="    ,'6'  ";
            W_QUERY+="   ,'1'  ";
            W_QUERY+="   ,'"+ SqlText(f_bungi1) +"'";
            W_QUERY+="   ,'"+ SqlText(f_bungi2) +"'";
            W_QUERY+="   ,'"+ SqlText(f_o1) +"'";
            W_QUERY+="   ,'"+ SqlText(f_o2) +"'";
            W_QUERY+="   ,'"+ SqlText(f_detaila) +"'";
            W_QUERY+="   ,'"+ SqlText(s_CUST_ADDR2_DETAIL) +"'";
            // The server functions derive the start and end branch codes from the pickup and
            // destination dong codes, and the call-center code from the branch code.
            W_QUERY+="   ,[dbo].[FN_ADDRBRANCD]('"+ SqlText(f_dongcd) +"') ";
            W_QUERY+="   ,[dbo].[FN_ADDRBRANCD]('"+ SqlText(f_dongcd1) +"') ";
            W_QUERY+="   ,'"+ SqlText(f_miejung) +"'";
            W_QUERY+="   ,'"+ SqlText(v_CUST_B_GBN) +"'";
            W_QUERY+="   ,'"+ SqlText(v_CUST_E_GBN) +"'";
            W_QUERY+="   ,[dbo].[FN_CALLCENTERCD]('"+ SqlText(v_BRAN_CD) +"') ";
            W_QUERY+="   ,'"+ SqlText(s_flat) +"'";
            W_QUERY+="   ,'"+ SqlText(s_flng) +"'";
            W_QUERY+="   ,'"+ SqlText(s_glat) +"'";
            W_QUERY+="   ,'"+ SqlText(s_glng) +"'";
            W_QUERY+="   ,'"+ SqlText(s_fdistance) +"'";
            W_QUERY+="   )  ";
            // The balance deduction is appended to the same batch as the INSERT, so both run in
            // the single ExecuteSQL call below.
            if (f_etc3 == "6")
            {
              W_QUERY+=" UPDATE n_customer  set f_cust_amt = isnull(f_cust_amt,0) -  '"+ SqlText(f_amt2) +"' ";
              W_QUERY+="   where f_seq = '"+ SqlText(v_SEQ) +"'  ";
            }
          }
          else
          {
            string f_etc10 = "";
            // Reads the stored total and F_ETC4, the previous order type, of the order being
            // edited. If nothing is found, f_amt1 stays "0" and f_etc10 stays empty.
            W_QUERY = " SELECT isnull(F_ORDER_TOTFEE,0) as f_amt,F_ETC4 from n_order with(nolock) ";
            W_QUERY +="   where f_seq = '"+ SqlText(f_seq) +"'  "; 
            DataSet DS4 = DB.GetDataSet(W_QUERY);
            if (DS4.Tables[0].Rows.Count > 0)
            {
              for (int dt = 0;dt<DS4.Tables[0].Rows.Count;dt++)
              {
                f_amt1 = DS4.Tables[0].Rows[dt]["f_amt"].ToString();
                f_etc10 = DS4.Tables[0].Rows[dt]["F_ETC4"].ToString();
              }
            }
            f_amt3 = Convert.ToString(Convert.ToDouble(f_amt1) - Convert.ToDouble(f_amt2));
            // The update rewrites the customer, pickup, destination, fee, type and location
            // columns of the row with this f_seq. It does not touch the status, order date or
            // time, or the reservation columns.
            W_QUERY = " UPDATE n_order  set ";
            W_QUERY+="   F_CUST_COMPNM 	= '"+ SqlText(v_CUST_COMPNM) +"'";
            W_QUERY+="   ,F_BRAN_CD 	= '"+ SqlText(v_BRAN_CD) +"'";
            W_QUERY+="   ,F_BRAN_CD1 	= '"+ SqlText(v_BRAN_CD) +"'";
            W_QUERY+="   ,F_CUST_PRS 	= '"+ SqlText(v_PRS) +"'";
            W_QUERY+="   ,F_CUST_HPNO  	= '"+ SqlText(v_CUST_HPNO) +"'";
            W_QUERY+="   ,F_CUST_ADDRDONG  	= '"+ SqlText(v_CUST_ADDRDONG) +"'";
            W_QUERY+="   ,F_CUST_ADDRDONGNM = '"+ SqlText(v_CUST_ADDRDONGNM) +"'";
            W_QUERY+="   ,F_CUST_POSTNO  	= '"+ SqlText(v_CUST_POSTNO) +"'";
            W_QUERY+="   ,F_CUST_ADDR  		= '"+ SqlText(v_CUST_ADDR) +"'";
            W_QUERY+="   ,F_CUSTOMER_SEQ  	= '"+ SqlText(v_SEQ) +"'";
            W_QUERY+="   ,F_CUSTOMER_SEQ1  	= '"+ SqlText(v_SEQ) +"'";
            // F_CUSTOMER_SEQ1 takes v_SEQ and F_CUSTOMER_SEQ2 takes F_customerseq1 here. On
            // insert, both of these columns come from the same sources.
            W_QUERY+="   ,F_CUSTOMER_SEQ2  	= '"+ SqlText(F_customerseq1) +"'";
            W_QUERY+="   ,F_CUST_COMPNM1  	= '"+ SqlText(v_COMPNM) +"'";
            W_QUERY+="   ,F_CUST_PRS1  		= '"+ SqlText(v_PRS) +"'";
            W_QUERY+="   ,F_CUST_HPNO1  	= '"+ SqlText(v_HPNO) +"'";
            W_QUERY+="   ,F_CUST_DEPT1  	= '"+ SqlText(v_DEPTNM) +"'";
            W_QUERY+="   ,F_CUST_TELNO1  	= '"+ SqlText(v_CUST_TELNO) +"'";
            W_QUERY+="   ,F_CUST_ADDRDONG1  = '"+ SqlText(f_dongcd) +"'";
            W_QUERY+="   ,F_CUST_ADDRDONGNM1  = '"+ SqlText(f_dong) +"'";
            W_QUERY+="   ,F_CUST_POSTNO1  	= '"+ SqlText(f_zi) +"'";
            W_QUERY+="   ,F_CUST_ADDR1  	= '"+ SqlText(f_addr) +"'";
            W_QUERY+="   ,F_CUST_COMPNM2  	= '"+ SqlText(F_COMPNM1) +"'";
            W_QUERY+="   ,F_CUST_PRS2  		= '"+ SqlText(s_CUST_PRS1) +"'";
            W_QUERY+="   ,F_CUST_HPNO2  	= '"+ SqlText(s_CUST_HPNO1) +"'";
            W_QUERY+="   ,F_CUST_DEPT2  	= '"+ SqlText(F_DEPTNM1) +"'";
            W_QUERY+="   ,F_CUST_TELNO2  	= '"+ SqlText(s_CUST_TELNO1) +"'";
            W_QUERY+="   ,F_CUST_ADDRDONG2  = '"+ SqlText(f_dongcd1) +"'";
            W_QUERY+="   ,F_CUST_ADDRDONGNM2  = '"+ SqlText(f_dong1) +"'";
            W_QUERY+="   ,F_CUST_POSTNO2  	= '"+ SqlText(f_zi1) +"'";
            W_QUERY+="   ,F_CUST_ADDR2  	= '"+ SqlText(f_addr1) +"'";
            W_QUERY+="   ,F_ORDER_BIGO  	= '"+ SqlText(f_bigo) +"'";
            W_QUERY+="   ,F_ORDER_BUNGI1  	= '"+ SqlText(f_bungi1) +"'";
            W_QUERY+="   ,F_ORDER_FEETYPE  	= '"+ SqlText(v_gbncd) +"'";
            W_QUERY+="   ,F_ORDER_FEE  		= '"+ SqlText(f_amt) +"'";
            W_QUERY+="   ,F_KISA_FEE  		= '"+ SqlText(f_ktamt) +"'";
            W_QUERY+="   ,F_ORDER_RATE  	    = '"+ SqlText(f_kisa) +"'";
            W_QUERY+="   ,F_ORDER_TOTFEE  	= '"+ SqlText(f_amt2) +"'";
            W_QUERY+="   ,F_CUST_ADDRDONGNM_O   = '"+ SqlText(f_bungi2) +"'";
            W_QUERY+="   ,F_CUST_ADDRDONGNM_O1  = '"+ SqlText(f_o1) +"'";
            W_QUERY+="   ,F_CUST_ADDRDONGNM_O2  = '"+ SqlText(f_o2) +"'";
            W_QUERY+="   ,F_ETC1  = '"+ SqlText(f_etc2) +"'";
            W_QUERY+="   ,F_ETC2  = '"+ SqlText(f_etc1) +"'";
            W_QUERY+="   ,F_ETC3  = '"+ SqlText(f_etc4) +"'";
            W_QUERY+="   ,F_ETC4  = '"+ SqlText(f_etc3) +"'";
            W_QUERY+="   ,F_CUST_ADDR1_DETAIL  	= '"+ SqlText(f_detaila) +"'";
            W_QUERY+="   ,F_CUST_ADDR2_DETAIL  	= '"+ SqlText(s_CUST_ADDR2_DETAIL) +"'";
            W_QUERY+="   ,F_BRAN_S_CD  	= [dbo].[FN_ADDRBRANCD]('"+ SqlText(f_dongcd) +"') ";
            W_QUERY+="   ,F_BRAN_E_CD  	= [dbo].[FN_ADDRBRANCD]('"+ SqlText(f_dongcd1) +"') ";
            W_QUERY+="   ,F_CUST_MILEAGE  = '"+ SqlText(f_miejung) +"'";
            W_QUERY+="   ,F_CUST_B_GBN  = '"+ SqlText(v_CUST_B_GBN) +"'";
            W_QUERY+="   ,F_CUST_E_GBN  = '"+ SqlText(v_CUST_E_GBN) +"'";
            W_QUERY+="   ,f_lat = '"+ SqlText(s_flat) +"'";
            W_QUERY+="   ,f_lng = '"+ SqlText(s_flng) +"'";
            W_QUERY+="   ,g_lat = '"+ SqlText(s_glat) +"'";
            W_QUERY+="   ,g_lng = '"+ SqlText(s_glng) +"'";
            W_QUERY+="   ,F_DISTANCE = '"+ SqlText(s_fdistance) +"'";
            W_QUERY+="   where f_seq = '"+ SqlText(f_seq) +"'";
            // When the old order used type "6", its stored total is credited back first. Then the
            // new total is deducted if the new type is "6". For example, a balance of 10000, an
            // old total of 5000 and a new total of 7000 end at 8000.
            if (f_etc10 == "6")
            {
              W_QUERY+=" UPDATE n_customer  set f_cust_amt = isnull(f_cust_amt,0) +  '"+ SqlText(f_amt1) +"'";
              W_QUERY+="   where f_seq = '"+ SqlText(v_SEQ) +"'  ";
            }
            else
            {
            }
            if (f_etc3 == "6")
            {
              W_QUERY+=" UPDATE n_customer  set f_cust_amt = isnull(f_cust_amt,0) -  '"+ SqlText(f_amt2) +"'";
              W_QUERY+="   where f_seq ='"+ SqlText(v_SEQ) +"'  ";
            }
          }

            // All statements built above, whether the insert or the update plus any balance
            // changes, run in this one call.
            DB.ExecuteSQL(W_QUERY);

            DB.Close();
            // Clears the destination customer sequence so the next order does not reuse it.
            F_customerseq1 = "";
          string v_amt = "0";
          // Reloads the customer's balance after the batch so T_AMT shows the amount after any
          // deduction or refund.
          W_QUERY = " SELECT f_bran_cd,isnull(f_cust_amt,0) f_cust_amt from n_customer with(nolock)  ";
          W_QUERY +="  where f_seq = '"+ SqlText(v_SEQ) + "' "; 
          DataSet DS5 = DB.GetDataSet(W_QUERY);
          if (DS5.Tables[0].Rows.Count > 0)
          {
            for (int dt = 0;dt<DS5.Tables[0].Rows.Count;dt++)
            {
              v_amt = DS5.Tables[0].Rows[dt]["f_cust_amt"].ToString();
            }
          }
          // Convert.ToInt32 needs a whole-number string. With the "#,###" format, 15000 shows as
          // "15,000" and zero shows as an empty string.
          T_AMT.Text = string.Format("{0:#,###}", Convert.ToInt32(v_amt));
          RegistryKey rk;
          // Writes the order type index and the destination dong, detail, code, postal code and
          // address as values under one subkey of the current user's hive. CreateSubKey opens the
          // key again if it already exists.
          rk = Registry.CurrentUser.CreateSubKey("MetroCust");
          rk.SetValue("r_ORDERGBN",T_ORDERGBN.SelectedIndex.ToString());
          rk = Registry.CurrentUser.CreateSubKey("MetroCust");
          rk.SetValue("r_dong1",t_dong1.Text);
          rk = Registry.CurrentUser.CreateSubKey("MetroCust");
          rk.SetValue("r_CUST_ADDRDONGNM_O2",T_CUST_ADDRDONGNM_O2.Text);
          rk = Registry.CurrentUser.CreateSubKey("MetroCust");
          rk.SetValue("r_dongcd1",t_dongcd1.Text);
          rk = Registry.CurrentUser.CreateSubKey("MetroCust");
          rk.SetValue("r_postno1",t_postno1.Text);
          rk = Registry.CurrentUser.CreateSubKey("MetroCust");
          rk.SetValue("r_addr1",t_addr1.Text);
          rk.Close();
          // Switches to the second tab and calls the inquiry handler with null arguments to
          // refresh its list.
          tabControl1.SelectedIndex = 1;
          cmdInq_Click(null, null);
        }
      }
    }
    /// <summary>
    /// With text in the field, Enter opens FrmPost seeded with that text. A result with a non-empty
    /// p_Post fills the pickup postal code, address, dong code, dong name and T_CUST_ADDRDONGNM_O1,
    /// then recalculates through farecac1. With an empty field, Enter only moves focus to the
    /// address box.
    /// </summary>
    private void t_dong_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
    {
      if (t_dong.Text != "" )
      {
        if (e.KeyChar == (char) Keys.Enter)
        {
          FrmPost fr = new FrmPost();
          fr.p_Text = t_dong.Text;
          fr.ShowDialog();
          if (fr.p_Post != "" && fr.p_Post != null)
          {
            t_postno.Text = fr.p_Post;
            // A trailing space is added and the caret is placed after it, so the user can type the
            // detailed address straight after the looked-up one.
            t_addr.Text = fr.p_Addr.Trim() + " ";
            t_dongcd.Text = fr.p_Dong;
            t_dong.Text = fr.p_Dongnm.Trim();
            T_CUST_ADDRDONGNM_O1.Text = fr.p_dongnm1.Trim();
            t_addr.Focus();
            t_addr.Select(t_addr.Text.Length,0);
            farecac1();
          }
        }
      }
      else
      {
        if (e.KeyChar == (char) Keys.Enter)
        {
          t_addr.Focus();
        }
      }
    }
    /// <summary>
    /// Mirrors the pickup handler for the destination fields, filling T_CUST_ADDRDONGNM_O2. Here
    /// farecac1 runs before the caret is moved to the end of the destination address.
    /// </summary>
    private void t_dong1_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
    {
      if (t_dong1.Text != "")
      {
        if (e.KeyChar == (char) Keys.Enter)
        {
          FrmPost fr = new FrmPost();
          fr.p_Text = t_dong1.Text;
          fr.ShowDialog();
          if (fr.p_Post != "" && fr.p_Post != null)
          {
            t_postno1.Text = fr.p_Post;
            t_addr1.Text = fr.p_Addr.Trim() + " ";
            t_dongcd1.Text = fr.p_Dong;
            t_dong1.Text = fr.p_Dongnm.Trim();
            T_CUST_ADDRDONGNM_O2.Text = fr.p_dongnm1.Trim();
            t_addr1.Focus();
            farecac1();
            t_addr1.Select(t_addr1.Text.Length,0);
          }
        }
      }
      else
      {
        if (e.KeyChar == (char) Keys.Enter)
        {
          t_addr1.Focus();
        }
      }
    }
  }
}
