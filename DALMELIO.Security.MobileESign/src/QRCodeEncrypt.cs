/*
 * Reuses the QRLogin QR-code dialog for encryption, only retitling its two labels and setting the
 * form's name and caption.
 */
namespace DALMELIO.Security.MobileESign
{
    /// <summary>
    /// 扫码加密：二维码弹框，布局同QRLogin
    /// </summary>
    public class QRCodeEncrypt : QRLogin
    {
        public QRCodeEncrypt()
        {
            this.label4.Text = "扫码加密";
            this.label2.Text = "扫码加密";
            this.Name = this.Text = "QRCodeEncrypt";
        }
    }
}
