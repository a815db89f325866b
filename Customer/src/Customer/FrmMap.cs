/*
 * Shows an address with its latitude and longitude in two text boxes and, when a member sequence
 * is set, lets the user save edited coordinates to that member's customer row. The caller sets the
 * m_ properties before showing the form, and Load copies them into the controls. After Save, the
 * caller can read the saved values back from m_lat and m_lng.
 */
using System;
using System.Windows.Forms;

namespace CUSTOMER
{
    /// <summary>
    /// The coordinates of an address. Opened for a member's address, it also keeps them as the
    /// member's position.
    /// </summary>
    public class FrmMap : Form
    {
        public string m_ADDR { get; set; }
        public string m_lat { get; set; }
        public string m_lng { get; set; }
        public string mCust_seq { get; set; }

        readonly Label addr = new Label { Left = 8, Top = 8, Width = 460 };
        readonly TextBox lat = new TextBox { Left = 8, Top = 36, Width = 150 };
        readonly TextBox lng = new TextBox { Left = 166, Top = 36, Width = 150 };
        readonly Button save = new Button { Left = 324, Top = 34, Width = 80, Text = "저장" };

        public FrmMap()
        {
            Text = "좌표";
            ClientSize = new System.Drawing.Size(480, 70);
            Controls.AddRange(new Control[] { addr, lat, lng, save });
            Load += (s, e) =>
            {
                addr.Text = m_ADDR;
                lat.Text = m_lat;
                lng.Text = m_lng;
                // Without a member sequence the form only displays coordinates, because Save needs
                // mCust_seq for its where clause.
                save.Visible = !string.IsNullOrEmpty(mCust_seq);
            };
            save.Click += (s, e) => Save();
        }

        public void Save()
        {
            // Both parses throw on text that is not a number, so nothing is written and the form
            // stays open.
            double.Parse(lat.Text);
            double.Parse(lng.Text);
            DBCONN db = new DBCONN();
            db.Open();
            db.ExecuteSQL("update n_customer set F_LAT = '" + lat.Text.Replace("'", "''") + "', F_LNG = '" + lng.Text.Replace("'", "''") + "' where f_seq = '" + mCust_seq.Replace("'", "''") + "'");
            db.Close();
            m_lat = lat.Text;
            m_lng = lng.Text;
            Close();
        }
    }
}
