/*
 * A Windows Forms main window that loads a code from a text file when it is built and copies that
 * code into the current user's registry. The constructor sets up the controls, reads the code into
 * v_BRAN_CD with Load_Initvaluefile, disables five of the tab pages, presets six combo boxes and
 * writes the code under HKEY_CURRENT_USER\CUSTOMER as BRANCD. getReg1 reads named values back from
 * that same key and returns an empty string when the key or value is missing. When FrmMain_Load
 * runs, it hides panel12 and sets the starting colors of three labels. Most of the many fields are
 * plain controls, or text fields that start empty.
 */
using Microsoft.Win32;
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.IO.Ports;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Text;
using System.Windows.Forms;
using Font = System.Drawing.Font;

namespace CUSTOMER
{
    [ComVisible(true), PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
    public partial class FrmMain : Form
    {
        private static int count;
        /// <summary>
        /// Of the controls declared below, the code here touches only the tab pages, the six t_cnt
        /// combo boxes, webBrowser1, panel12 and three of the labels; the rest are declared but not
        /// referenced in these methods.
        /// </summary>
        private TabControl tabControl1;
        private TabPage tabPage1;
        private TabPage tabPage2;
        private TabPage tabPage3;
        private TabPage tabPage4;
        private Panel panel5;
        private TextBox t_bigo;
        private Label label10;
        private TextBox t_addr1;
        private Label label11;
        private TextBox t_dong1;
        private Label label12;
        private TextBox t_addr;
        private Label label7;
        private TextBox t_dong;
        private Label label8;
        private TextBox T_CUST_HPNO;
        private Label label9;
        private TextBox T_CUST_PRS;
        private Label label6;
        private TextBox T_STATUS;
        private Label label4;
        private TextBox T_DAY_SEQ;
        private Label label28;
        private Button cmdNew;
        private Button cmdOrder;
        private Button cmdMap2;
        private Button cmdMap1;
        private Panel panel1;
        private DateTimePicker T_REGDTE1;
        private Label label13;
        private DateTimePicker T_REGDTE;
        private Label label14;
        private Button cmdInq;
        private Panel panel2;
        private DataGridView dataGridView1;
        private Button cmdExl;
        private Panel panel3;
        private Button button4;
        private Button cmdMemSave;
        private Label label15;
        private TextBox f_addr2;
        private Label label16;
        private TextBox f_dong2;
        private Label label17;
        private TextBox txttelno;
        private Label label18;
        private TextBox txtname;
        private Label label19;
        private TextBox txtdept;
        private Label label20;
        private TextBox txtcompnm;
        private Label label21;
        private TextBox txthpno;
        private Label label22;
        private TextBox txtemail;
        private Label label23;
        private TextBox txtamt;
        private Label label26;
        private TextBox txtdepnm;
        private Label label25;
        private Panel panel4;
        private TextBox f_user_pwd;
        private Label label27;
        private TextBox f_user_id;
        private Label label29;
        private Button cmdLogin;
        private SaveFileDialog saveFileDialog1;
        private Panel panel6;
        private Panel panel7;
        private TextBox t_content;
        private Label label34;
        private TextBox t_title;
        private Label label36;
        private TextBox t_addr_d;
        private Label label37;
        private Label label40;
        private TextBox f_addr2_d;
        private Label label38;
        private ComboBox T_ORDERGBN;
        private Label label41;

        private TextBox T_AMT;
        private Button button1;
        private Button button2;

        private TextBox T_CUST_ADDRDONGNM_O1;
        private TextBox T_CUST_ADDRDONGNM_O2;
        private TextBox T_CUST_ADDRDONGNM_O;
        private Button button3;
        private TextBox t_cust_addrdongnm1;
        private Label label39;
        private TextBox s_text;
        /// <summary>
        /// This grid and dataGridView10 and dataGridView11 are public rather than private, so code
        /// outside this class can reach them directly through a form instance.
        /// </summary>
        public DataGridView dataGridView2;
        private DataGridViewTextBoxColumn f_seq1;
        private DataGridViewTextBoxColumn F_DTE;
        private DataGridViewTextBoxColumn f_title;
        private DataGridViewTextBoxColumn f_bigo;
        private TabPage tabPage5;
        private Panel panel9;
        private Panel panel10;
        private Button button7;
        private TextBox t_totamt;
        private Label label42;
        private Label label43;
        private Label label44;
        private ComboBox t_cnt5;
        private Label label45;
        private ComboBox t_cnt4;
        private Label label46;
        private ComboBox t_cnt3;
        private Label label47;
        private ComboBox t_cnt2;
        private Label label48;
        private ComboBox t_cnt1;
        private Label label49;
        /// <summary>
        /// t_cnt and t_cnt1 through t_cnt5 must each hold at least one item before the constructor
        /// runs its SelectedIndex assignments. Setting index 0 on an empty ComboBox throws
        /// ArgumentOutOfRangeException, which would abort the form's construction.
        /// </summary>
        private ComboBox t_cnt;
        private Button b_cnt5;
        private Button b_cnt4;
        private Button b_cnt3;
        private Button b_cnt2;
        private Button b_cnt1;
        private Button b_cnt;
        private Label label51;
        private TextBox txtemail1;
        private Label label50;
        private ComboBox cbobank1;
        private TextBox txtdepnm1;
        private Label label52;
        private TextBox f_depno1;
        private Label label53;
        private Label label54;
        private TabPage tabPage6;
        private Panel panel11;
        private TextBox f_depno;
        private Label label24;
        private TextBox t_dongcd;
        private TextBox t_postno;
        private TextBox t_postno1;
        private TextBox t_dongcd1;
        private TextBox f_postno2;
        private TextBox f_dongcd2;
        private ComboBox cbobank;
        private Label label5;
        private ComboBox F_ETC1;
        private ComboBox F_ETC2;
        private ComboBox F_ETC4;
        private ComboBox F_ETC3;
        private Button cmdCancel;

        private Label label1;
        private Button button5;
        private TextBox T_COMPNM;
        private Label label2;
        private TextBox T_CUST_TELNO;
        private Label label3;
        private TextBox T_MILE;
        private Label label35;
        private TextBox T_FARE;
        private Button button8;
        private Button button6;
        private TextBox T_DEPTNM;
        private Label label58;
        private Button button10;
        private Button button9;
        private TextBox t_dte;
        private TextBox txtpwd;
        private Label label60;
        private Label label62;
        private Label label61;
        private TabPage tabPage7;
        private Panel panel14;
        private TextBox txtmileage;
        private Label label59;
        private TextBox txtcnt;
        private TextBox txttotamt;
        private Label label31;
        private Label label30;
        private Panel panel8;
        private TextBox txtmileage2;
        private Label label32;
        private TextBox txtcnt2;
        private TextBox txttotamt2;
        private Label label63;
        private Label label64;
        private Panel panel13;
        private DataGridView dataGridView4;

        private Panel panel15;
        private Button button11;
        private Button button12;
        private DateTimePicker T_REGDTE3;
        private Label label66;
        private DateTimePicker T_REGDTE2;
        private Label label67;
        private Panel panel16;
        private TextBox s_title;
        private Label label33;
        private Button cmdInq1;
        private Button button13;
        private DataGridViewTextBoxColumn F_ORDER_DTE1;
        private DataGridViewTextBoxColumn F_ADDRDONGNM2;
        private DataGridViewTextBoxColumn F_TOTFEE;
        private DataGridViewTextBoxColumn F_MILE;
        private Label label65;
        private TabPage tabPage8;
        private GroupBox groupBox1;
        private Panel panel28;
        public DataGridView dataGridView10;
        private Panel panel27;
        private DataGridView dataGridView8;

        private Panel panel25;
        private Panel panel33;
        private TextBox tamt9;
        private Label label75;
        private TextBox tamt8;
        private Label label74;
        private TextBox tamt7;
        private Label label73;
        private TextBox tamt6;
        private Label label77;
        private TextBox tamt5;
        private Label label78;
        private TextBox tcnt4;
        private Label label79;
        private TextBox tamt4;
        private Label label80;
        private TextBox tcnt3;
        private Label label81;
        private TextBox tamt3;
        private Label label82;
        private TextBox tcnt2;
        private Label label83;
        private TextBox tamt2;
        private Label label84;
        private TextBox tcnt1;
        private Label label85;
        private TextBox tamt1;
        private Label label86;
        private Panel panel26;
        private TextBox txtdsamt1;
        private Label label87;
        private TextBox txtdcnt1;
        private Label label88;
        private GroupBox groupBox2;
        private Panel panel29;
        public DataGridView dataGridView11;
        private Panel panel30;
        private DataGridView dataGridView9;
        private Panel panel32;
        private Panel panel34;
        private TextBox tbamt3;
        private Label label76;
        private TextBox tbamt2;
        private Label label69;
        private TextBox tbamt1;
        private Label label70;
        private Panel panel31;
        private TextBox txtdsamt2;
        private Label label71;
        private TextBox txtdcnt2;
        private Label label72;
        private Panel panel24;
        private ComboBox s_etc4_b;
        private Label label55;
        private DateTimePicker T_REGDTED1;
        private Label label56;
        private DateTimePicker T_REGDTED;
        private Label label57;
        private Button button15;
        private TextBox s_comp_nm_b;
        private Label label68;
        private Button button16;
        private System.Windows.Forms.PictureBox imgCalendar5;
        private System.Windows.Forms.ComboBox s_month5;
        private DataGridViewTextBoxColumn f_custseq1;
        private DataGridViewTextBoxColumn f_cust2_compnm;
        private DataGridViewTextBoxColumn F_CUST_DEPTl1;
        private DataGridViewTextBoxColumn f_cust_prsnm1;
        private DataGridViewTextBoxColumn f_pay1;
        private DataGridViewTextBoxColumn f_hpphone;
        private DataGridViewTextBoxColumn cnt1;
        private DataGridViewTextBoxColumn f_s_amt1;
        private DataGridViewTextBoxColumn d_cust_cd;
        private DataGridViewTextBoxColumn d_cust_compnm;
        private DataGridViewTextBoxColumn d_CUST_DEPTr1;
        private DataGridViewTextBoxColumn d_cust_prs;
        private DataGridViewTextBoxColumn d_amt1;
        private DataGridViewTextBoxColumn d_cnt1;
        private DataGridViewTextBoxColumn d_amt2;
        private DataGridViewTextBoxColumn d_cnt2;
        private DataGridViewTextBoxColumn d_amt3;
        private DataGridViewTextBoxColumn d_cnt3;
        private DataGridViewTextBoxColumn d_amt4;
        private DataGridViewTextBoxColumn d_cnt4;
        private DataGridViewTextBoxColumn dc_amt;
        private DataGridViewTextBoxColumn dc_totamt;
        private DataGridViewTextBoxColumn dc_vat;
        private DataGridViewTextBoxColumn req_amt;
        private DataGridViewTextBoxColumn dc_camt;
        private DataGridViewTextBoxColumn d_cust_seq;
        private DataGridViewTextBoxColumn d_seq;
        private DataGridViewTextBoxColumn d_ORDER_DTE;
        private DataGridViewTextBoxColumn d_ORDER_TIME;
        private DataGridViewTextBoxColumn d_DAY_SEQ;
        private DataGridViewTextBoxColumn d_cust_cd1;
        private DataGridViewTextBoxColumn d_CUST_COMPNM1;
        private DataGridViewTextBoxColumn d_CUST_DEPT1;
        private DataGridViewTextBoxColumn d_CUST_PRS1;
        private DataGridViewTextBoxColumn d_CUST_HPNO1;
        private DataGridViewTextBoxColumn d_CUST_TELNO1;
        private DataGridViewTextBoxColumn d_ETC4NM;
        private DataGridViewTextBoxColumn d_ETC2NM;
        private DataGridViewTextBoxColumn d_CUST_ADDRDONGNM1;
        private DataGridViewTextBoxColumn d_CUST_ADDRDONGNM2;
        private DataGridViewTextBoxColumn d_ORDER_TOTFEE;
        private DataGridViewTextBoxColumn d_ORDER_TFEE;
        private DataGridViewTextBoxColumn d_ORDER_ADDFEE;
        private DataGridViewTextBoxColumn d_kisanm;
        private DataGridViewTextBoxColumn d_order_bigo;
        private DataGridViewTextBoxColumn f_custseq2;
        private DataGridViewTextBoxColumn f_cust1_compnm2;
        private DataGridViewTextBoxColumn F_CUST_DEPTl2;
        private DataGridViewTextBoxColumn f_cust_prsnm2;
        private DataGridViewTextBoxColumn f_pay2;
        private DataGridViewTextBoxColumn f_hpphone2;
        private DataGridViewTextBoxColumn cnt2;
        private DataGridViewTextBoxColumn f_s_amt2;
        private Label label89;
        private TextBox T_ORDER_RSVMINUTE;
        private TextBox T_ORDER_RSVTIME;
        private DateTimePicker T_ORDER_RSVDTE;
        private CheckBox T_ORDER_RSVCHK;
        private Label label90;
        private TextBox t_addr_d1;
        private Label label91;
        private TextBox t_distance;
        private Label label92;
        private TextBox t_lng1;
        private TextBox t_lat1;
        private Button button17;
        private TextBox t_lng;
        private TextBox t_lat;
        private Button button14;
        private Button button18;
        private DataGridViewTextBoxColumn F_ORDER_DTE;
        private DataGridViewTextBoxColumn F_ORDER_TIME;
        private DataGridViewTextBoxColumn F_END_TIME;
        private DataGridViewButtonColumn F_SIGN1;
        private DataGridViewTextBoxColumn f_status;
        private DataGridViewTextBoxColumn F_ETCNM4;
        private DataGridViewTextBoxColumn F_CUST_ADDRDONGNM1;
        private DataGridViewTextBoxColumn F_CUST_COMPNM1;
        private DataGridViewTextBoxColumn F_CUST_ADDRDONGNM2;
        private DataGridViewTextBoxColumn F_CUST_COMPNM2;
        private DataGridViewTextBoxColumn F_ORDER_TOTFEE;
        private DataGridViewTextBoxColumn kisanm;
        private DataGridViewTextBoxColumn f_kisa_hpno;
        private DataGridViewTextBoxColumn F_ORDER_BIGO;
        private DataGridViewTextBoxColumn F_CUST_MILEAGE;
        private DataGridViewTextBoxColumn F_CUST_ADDR1;
        private DataGridViewTextBoxColumn F_CUST_ADDR2;
        private DataGridViewTextBoxColumn F_CUST_PRS;
        private DataGridViewTextBoxColumn F_CUST_PRS1;
        private DataGridViewTextBoxColumn F_CUST_DEPT1;
        private DataGridViewTextBoxColumn F_CUST_TELNO1;
        private DataGridViewTextBoxColumn F_CUST_ADDRDONG1;
        private DataGridViewTextBoxColumn F_CUST_POSTNO1;
        private DataGridViewTextBoxColumn F_CUST_YAKDO1;
        private DataGridViewTextBoxColumn F_CUST_PRS2;
        private DataGridViewTextBoxColumn F_CUST_DEPT2;
        private DataGridViewTextBoxColumn F_CUST_TELNO2;
        private DataGridViewTextBoxColumn F_CUST_ADDRDONG2;
        private DataGridViewTextBoxColumn F_CUST_POSTNO2;
        private DataGridViewTextBoxColumn F_CUST_YAKDO2;
        private DataGridViewTextBoxColumn F_SEQ;
        private DataGridViewTextBoxColumn F_CUST_ADDRDONGNM_O;
        private DataGridViewTextBoxColumn F_CUST_ADDRDONGNM_O1;
        private DataGridViewTextBoxColumn F_CUST_ADDRDONGNM_O2;
        private DataGridViewTextBoxColumn F_CUST_ADDR1_DETAIL;
        private DataGridViewTextBoxColumn F_ORDER_FEETYPE;
        private DataGridViewTextBoxColumn F_ETCNM1;
        private DataGridViewTextBoxColumn F_ETCNM2;
        private DataGridViewTextBoxColumn F_ETCNM3;
        private DataGridViewTextBoxColumn F_SIGN;
        private DataGridViewTextBoxColumn F_LAT;
        private DataGridViewTextBoxColumn F_LNG;
        private DataGridViewTextBoxColumn g_LAT;
        private DataGridViewTextBoxColumn g_LNG;
        private DataGridViewTextBoxColumn F_DISTANCE;
        /// <summary>
        /// Hosts web content whose scripts can call public members of this form, because the
        /// constructor hands the form itself to ObjectForScripting.
        /// </summary>
        private WebBrowser webBrowser1;
        private Panel panel12;
        private Panel panel17;
        private Label label93;
        private Button button19;
        private TextBox t_lng2;
        private TextBox t_lat2;
        private Button button20;
        private Button button22;
        private Button button21;
        private Label label96;
        private Label label95;
        private Label label94;
        private Label label99;
        private Label label98;
        private Label label97;
        private TextBox T_DEPTNM1;
        private Label label100;
        private TextBox T_CUST_TELNO1;
        private TextBox T_COMPNM1;
        private Label label101;
        private Label label102;
        private TextBox T_CUST_HPNO1;
        private Label label103;
        private TextBox T_CUST_PRS1;
        private Label label104;

        /// <summary>
        /// Filled from the first line of brand.txt by Load_Initvaluefile, lower-cased and trimmed.
        /// The constructor then copies it to the registry value BRANCD. If the file is empty or
        /// unreadable it keeps this initial value, and that initial value is what gets written.
        /// </summary>
        private string v_BRAN_CD = "";
        /// <summary>
        /// These session strings start empty rather than null, so code that reads them before they
        /// are filled sees an empty string rather than a null reference.
        /// </summary>
        private string v_CUST_CD = "";
        private string v_CUST_GB = "";
        private string v_CUST_ID = "";
        private string v_CUST_PWD = "";
        private string v_CUST_COMPNM = "";
        private string v_CUST_CLASS = "";
        private string v_CUST_PRS = "";
        private string v_CUST_DEPT = "";
        private string v_CUST_TELNO = "";
        private string v_CUST_HPNO = "";
        private string v_CUST_ADDRDONG = "";
        private string v_CUST_ADDRDONGNM = "";
        private string v_CUST_POSTNO = "";
        private string v_CUST_ADDR = "";
        private string v_PAY_GBN = "";
        private string v_CUST_EMAIL = "";
        private string v_SEQ = "";
        private string v_CUST_BANKCD = "";
        private string v_CUST_DEPNO = "";
        private string v_CUST_DEPNO_NAME = "";
        private string v_CUST_BANKCDNM = "";
        private string v_CUST_BANKCDNM1 = "";
        private string v_CUST_BUNGI = "";
        private string v_cust_amt = "";
        private string v_cust_addrdongnm1 = "";
        private string v_cust_addr_detail = "";
        private string v_INTERNETRSV_TIME = "";
        private string v_INTERNETEND_TIME = "";
        private string v_CUST_AUTH = "";
        private string v_time = "";
        private string v_DEPNO = "";
        private string v_DEPNO_NAME = "";
        private string v_BRAN_CDNM = "";
        private string v_mm = "";
        private string v_CUST_CARGB = "";
        private string v_CUST_B_GBN = "";
        private string v_CUST_E_GBN = "";
        private string v_BRAN_HPNO = "";
        private string v_BRAN_TELNO = "";
        private string v_INTERNETSTOP_TIME1 = "";
        /// <summary>
        /// Another group of string state fields. Like the v_ fields, each starts as an empty string
        /// and is not assigned anywhere in the methods shown.
        /// </summary>
        private string F_customerseq1 = "";
        private string F_COMPNM1 = "";
        private string F_DEPTNM1 = "";
        private string s_CUST_TELNO1 = "";
        private string s_CUST_PRS1 = "";
        private string s_CUST_HPNO1 = "";
        private string s_CUST_ADDR2_DETAIL = "";
        /// <summary>
        /// The fee fields are held as strings, not numbers, so any arithmetic on them needs a parse
        /// step first.
        /// </summary>
        private string v_SUBWAY_FEE = "";
        private string v_AUTO_FEE = "";
        private string v_DAMAS_FEE = "";
        private string v_VAN_FEE = "";
        private string v_STON_FEE = "";
        private string v_LTON_FEE = "";
        private string v_QUICK_FEE = "";
        private string v_FOOD_FEE = "";
        private string v_DEPART_FEE = "";
        private string v_DAERI_FEE = "";
        private string v_CYCLE_FEE = "";
        private string v_PROV_FEE = "";
        private string v_DOCU_FEE = "";
        private string v_DAYDELV_FEE = "";
        private string v_HANG_FEE = "";
        private string v_FOREGIN_FEE = "";
        private string v_MOVE_FEE = "";
        private string v_FLOWER_FEE = "";
        private string v_BRAN_FEEOPT = "";
        private string v_SAVE_COMPAMT = "";
        private string v_call_id = "";
        private string v_call_pwd = "";
        private string v_call_nbun = "";
        private string v_bran_addr = "";
        private string v_strName = "";
        private string v_ORDERGBN = "";
        private string v_BRAN_CALLGB = "";

        /// <summary>
        /// Kept as text rather than a numeric type; it is not read by any of the methods shown
        /// here.
        /// </summary>
        private string v_version = "3.0";
        /// <summary>
        /// The two coordinate pairs are stored as strings that start at "0", not as doubles, so
        /// they need parsing before any distance or map calculation.
        /// </summary>
        private string m_lat = "0";
        private string m_lng = "0";
        private string m_lat1 = "0";
        private string m_lng1 = "0";

        /// <summary>
        /// The standard designer container for components that need disposal; it stays null unless
        /// something assigns it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// The order of steps matters here. The controls must exist before any line below touches
        /// them. The file must be read before the registry write, or BRANCD would always receive
        /// the empty initial value of v_BRAN_CD.
        /// </summary>
        public FrmMain()
        {
            InitializeComponent();
            // Assigning the form as the scripting object lets page scripts in webBrowser1 call the
            // form's public methods. This works only because the class carries ComVisible(true);
            // WebBrowser throws ArgumentException for an object that is not visible to COM.
            webBrowser1.ObjectForScripting = this;
            // Runs inside the constructor, so a file error is shown in a message box before the
            // form appears. Any exception type other than IOException is not caught there and
            // propagates out of the constructor to whoever creates the form.
            Load_Initvaluefile();
            // Pages 1, 2, 4, 5 and 6 are disabled, which also disables their child controls.
            // tabPage3, tabPage7 and tabPage8 are left enabled by this constructor.
            tabPage1.Enabled = false;
            tabPage2.Enabled = false;
            tabPage4.Enabled = false;
            tabPage5.Enabled = false;
            tabPage6.Enabled = false;
            // Index 0 selects the first item in each list, so all six combo boxes start on the
            // same entry.
            t_cnt.SelectedIndex = 0;
            t_cnt1.SelectedIndex = 0;
            t_cnt2.SelectedIndex = 0;
            t_cnt3.SelectedIndex = 0;
            t_cnt4.SelectedIndex = 0;
            t_cnt5.SelectedIndex = 0;

            // CreateSubKey opens the key if it already exists and creates it otherwise. Because of
            // that, this write runs the same way on the first start and on later starts.
            Microsoft.Win32.RegistryKey key = Registry.CurrentUser.CreateSubKey("CUSTOMER");
            // Overwrites BRANCD on every start, even when v_BRAN_CD is still empty.
            // getReg1("BRANCD") therefore returns whatever the most recent start read from
            // brand.txt, not a value kept from earlier runs.
            key.SetValue("BRANCD", v_BRAN_CD);
            // Closing releases the key handle right away instead of waiting for garbage
            // collection.
            key.Close();
        }
        #region registry 읽기
        /// <summary>
        /// Reads a named value from HKEY_CURRENT_USER\CUSTOMER and returns it as a string. It
        /// returns an empty string when the key does not exist. It also returns an empty string
        /// when the name is absent, because GetValue then yields null and Convert.ToString turns a
        /// null object into an empty string. Non-string values come back in their ToString form; a
        /// DWORD 5, for example, returns "5".
        /// </summary>
        string getReg1(string regVal)
        {
            Microsoft.Win32.RegistryKey regKey = Registry.CurrentUser;
            // The key is opened with write access even though this method only reads from it.
            // OpenSubKey returns null rather than throwing when the key is missing, which is the
            // case the next check handles.
            regKey = regKey.OpenSubKey("CUSTOMER", true);
            if (regKey == null)
                return "";
            else
                return Convert.ToString(regKey.GetValue(regVal));
        }
        #endregion
        /// <summary>
        /// Sets the starting visual state once the form loads. panel12 starts hidden, label94
        /// starts yellow, and label95 and label96 start light blue.
        /// </summary>
        private void FrmMain_Load(object sender, EventArgs e)
        {
            // Besides hiding the panel, SendToBack moves it to the bottom of its parent's z-order.
            // If it is made visible later, sibling controls that overlap it are drawn on top
            // unless it is brought to the front again.
            panel12.Visible = false;
            panel12.SendToBack();
            // The three labels start in two colors: only label94 differs from the other two.
            label94.BackColor = Color.Yellow;
            label95.BackColor = Color.LightBlue;
            label96.BackColor = Color.LightBlue;
        }

        /// <summary>
        /// Reads one code from brand.txt into v_BRAN_CD. Only the first line counts: it is
        /// lower-cased and stripped of leading and trailing whitespace, so a first line of "  XY7 "
        /// becomes "xy7", and any later lines are ignored.
        /// </summary>
        private void Load_Initvaluefile()
        {
            FileStream f = null;
            StreamReader r = null;
            // A relative path, so it resolves against the process's current working directory.
            // That directory is not necessarily the folder that holds the executable.
            string p = "brand.txt";

            try
            {
                // OpenOrCreate with read access creates an empty file when none exists. In that
                // case ReadLine returns null and v_BRAN_CD keeps its initial value instead of an
                // exception being raised.
                f = new FileStream(p, FileMode.OpenOrCreate, FileAccess.Read);
                // Text is decoded with Encoding.Default rather than a fixed encoding, so non-ASCII
                // characters depend on the machine's setting. StreamReader still uses a byte-order
                // mark, if the file has one, to pick the encoding.
                r = new StreamReader(f, System.Text.Encoding.Default);
                // ReadLine drops the line terminator. It returns null only at end of file, so a
                // file whose first line is blank yields an empty string, not null.
                string line = r.ReadLine();
                if (line != null)
                    v_BRAN_CD = line.ToLower().Trim();
            }
            catch (IOException ex)
            {
                // Only IOException is handled here: its message is shown and v_BRAN_CD is left
                // unchanged. Other exceptions, such as UnauthorizedAccessException, which does not
                // derive from IOException, are not caught by this block.
                MessageBox.Show(ex.Message);
            }
            finally
            {
                // Closing the reader also closes the underlying stream, so the second Close then
                // does nothing. It still matters when the StreamReader constructor failed after
                // the FileStream had opened, because r is null in that case and f would otherwise
                // stay open.
                if (r != null) r.Close();
                if (f != null) f.Close();
            }
        }

    }
}
