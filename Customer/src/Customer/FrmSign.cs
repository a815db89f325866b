using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace CUSTOMER
{
    /// <summary>
    /// The receiver's signature of an order: an image given as base64 text, a file or an address.
    /// </summary>
    public class FrmSign : Form
    {
        public string p_sign { get; set; }

        readonly PictureBox picture = new PictureBox { Dock = DockStyle.Fill, SizeMode = PictureBoxSizeMode.Zoom };

        public FrmSign()
        {
            Text = "서명";
            ClientSize = new Size(400, 300);
            Controls.Add(picture);
            Load += (s, e) => ShowSign(p_sign);
        }

        void ShowSign(string sign)
        {
            try
            {
                picture.Image = Image.FromStream(new MemoryStream(Convert.FromBase64String(sign)));
            }
            catch (FormatException)
            {
                picture.ImageLocation = sign;
            }
        }

        public Image Signature => picture.Image;
    }
}
