/*
 * Reuses the QRLogin QR-code dialog for decryption, only retitling its two labels and setting the
 * form's name and caption.
 */
namespace DALMELIO.Security.MobileESign
{
    /// <summary>
    /// 扫码解密：二维码弹框，布局同QRLogin
    /// </summary>
    public class QRCodeDecrypt : QRLogin
    {
        public QRCodeDecrypt()
        {
            this.label4.Text = "扫码解密";
            this.label2.Text = "扫码解密";
            this.Name = this.Text = "QRCodeDecrypt";
        }
    }
}
