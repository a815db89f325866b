/*
 * Shows a fixed three-step usage text in one label that fills the form. It has no inputs and does
 * nothing beyond display.
 */
using System.Windows.Forms;

namespace CUSTOMER
{
    /// <summary>
    /// How to place an order with this program.
    /// </summary>
    public class FrmUse : Form
    {
        public FrmUse()
        {
            Text = "이용안내";
            ClientSize = new System.Drawing.Size(420, 200);
            Controls.Add(new Label
            {
                Dock = DockStyle.Fill,
                Padding = new Padding(8),
                Text = "1. 로그인 후 접수 탭에서 출발지와 도착지를 입력합니다.\n" +
                       "2. 차량과 결제 방법을 고르면 요금이 계산됩니다.\n" +
                       "3. 접수 버튼을 누르면 주문이 등록되고 접수내역 탭에서 확인할 수 있습니다."
            });
        }
    }
}
