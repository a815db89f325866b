using System;
using System.Windows.Forms;

namespace CUSTOMER
{
    static class Program
    {
        /// <summary>
        /// The courier client's start: its main form in a Windows Forms message loop.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new FrmMain());
        }
    }
}
