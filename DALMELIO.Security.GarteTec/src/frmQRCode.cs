/*
 * Shows a QR code for a mobile CA scan and waits for the scan on a background thread. Once the
 * form is shown, QRCode_Thread applies for a code and shows it again whenever it is missing or
 * expired. The thread then polls the scan status every half second. On success it registers the
 * service with SecurityService and closes with OK; on an error it logs the error, stores it in
 * LastException and closes with the default Cancel. IsRun is cleared when the form closes, which
 * stops the loop and any further Invoke calls.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using DALMELIO.Framework;
using DALMELIO.Security.DRAVETIA;

namespace DALMELIO.Security.GarteTec
{
    /// <summary>
    /// 广联达移动CA扫码（单个二维码）：申请二维码并轮询，手机扫码后登记二维码服务并以OK关闭；
    /// 出错时记录LastException并以Cancel关闭
    /// </summary>
    public class frmQRCode : QRBaseForm
    {
        /// <summary>
        /// This flag is set to false on closing. The worker reads it before each poll and before
        /// each Invoke.
        /// </summary>
        bool IsRun = true;
        readonly StatusHelper.QRCodeType qrCodeType;
        /// <summary>
        /// Each form builds its own QRModel and service from the endpoint values held by
        /// SecurityService.
        /// </summary>
        readonly QRModel qrModel = new QRModel(new DRAVETIA.SecurityService(SecurityService.serviceUrl, SecurityService.appId, SecurityService.appKey));
        readonly Panel pnl_QRCode = new Panel();

        public frmQRCode() : this(StatusHelper.QRCodeType.登录, "请使用手机扫码登录")
        {
        }

        protected frmQRCode(StatusHelper.QRCodeType qrCodeType, string title)
        {
            this.qrCodeType = qrCodeType;
            var lbl_Title = new Label { Text = title, AutoSize = true, Location = new Point(20, 15), Font = new Font("微软雅黑", 12F) };
            var btn_Cancel = new Button { Text = "取消", DialogResult = DialogResult.Cancel, Location = new Point(97, 215) };
            pnl_QRCode.Location = new Point(49, 55);
            pnl_QRCode.Size = new Size(142, 142);
            pnl_QRCode.BackgroundImageLayout = ImageLayout.Stretch;
            Controls.Add(lbl_Title);
            Controls.Add(pnl_QRCode);
            Controls.Add(btn_Cancel);
            CancelButton = btn_Cancel;
            ClientSize = new Size(240, 255);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "广联达移动CA";
            // The default is Cancel, so any close other than a successful scan reports Cancel.
            DialogResult = DialogResult.Cancel;
            // The thread starts on Shown, after the window handle exists, which Invoke needs.
            // IsBackground lets the process exit without waiting for the thread.
            Shown += (s, e) => new Thread(QRCode_Thread) { IsBackground = true }.Start();
            FormClosing += (s, e) => IsRun = false;
        }

        void QRCode_Thread()
        {
            try
            {
                while (IsRun && !qrModel.Status)
                {
                    // 没有二维码或二维码已过期时重新申请
                    if (qrModel.QrCode == null || qrModel.QrCode.ExpireTime < DateTime.Now)
                    {
                        qrModel.QrCode = qrModel.Service.ApplyQrCode(qrCodeType);
                        DoInvoke(() => pnl_QRCode.BackgroundImage = QRHelper.MakeQRCode(qrModel.QrCode.QRCode));
                    }
                    qrModel.Status = qrModel.Service.QueryQrStatus();
                    // The loop waits 500 ms between status queries and skips the wait once the
                    // status is true.
                    if (!qrModel.Status) Thread.Sleep(500);
                }
                if (qrModel.Status)
                {
                    DoInvoke(() =>
                    {
                        SecurityService.RegistQRService(qrModel.Service);
                        DialogResult = DialogResult.OK;
                        Close();
                    });
                }
            }
            catch (Exception exp)
            {
                // An error raised after closing has begun is dropped without being logged.
                if (!IsRun) return;
                ServiceManager.LogError(exp);
                LastException = exp;
                // Close is marshalled to the UI thread. DialogResult is still Cancel, so the
                // caller sees Cancel and can read LastException.
                DoInvoke(Close);
            }
        }

        void DoInvoke(Action func)
        {
            // Nothing is invoked once closing has begun. Invoke blocks the worker until the UI
            // thread has run the action.
            if (IsRun) Invoke(new MethodInvoker(func));
        }
    }

    /// <summary>
    /// 广联达移动CA扫码签名
    /// </summary>
    public class frmQRCodeSign : frmQRCode
    {
        public frmQRCodeSign() : base(StatusHelper.QRCodeType.签名, "请使用手机扫码签名")
        {
        }
    }

    /// <summary>
    /// 广联达移动CA扫码解密
    /// </summary>
    public class frmQRCodeDecrypt : frmQRCode
    {
        public frmQRCodeDecrypt() : base(StatusHelper.QRCodeType.解密, "请使用手机扫码解密")
        {
        }
    }
}
