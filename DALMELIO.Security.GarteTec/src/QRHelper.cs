/*
 * Renders a string as a QR code bitmap with ZXing's BarcodeWriter.
 */
using System.Windows.Forms;
using ZXing;
using ZXing.QrCode;
using ZXing.QrCode.Internal;
using System.Drawing;

namespace DALMELIO.Security.GarteTec
{
    public class QRHelper
    {
        /// <summary>
        /// 利用Zxing生成二维码
        /// </summary>
        public static Bitmap MakeQRCode(string qrcode)
        {
            BarcodeWriter booWriter = new BarcodeWriter();
            booWriter.Format = BarcodeFormat.QR_CODE;
            // Fixes the symbol at version 7 and encodes the text as UTF-8 without an ECI marker.
            QrCodeEncodingOptions options = new QrCodeEncodingOptions
            {
                QrVersion = 7,
                DisableECI = true,
                CharacterSet = "UTF-8"
            };
            // A version 7 symbol is 45 modules wide, so with no margin ZXing fits 3 pixels per
            // module (135) into 142 and pads the rest.
            options.Width = 142; options.Height = 142; options.Margin = 0;
            booWriter.Options = options;
            return booWriter.Write(qrcode) ;
        }
    }
}
