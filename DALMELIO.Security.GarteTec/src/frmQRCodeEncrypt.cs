/*
 * Runs a borderless dialog that gets QR codes from one or two security-service instances, shows
 * them, and waits until each shown code reports a scan. Two worker threads, one per entry of list,
 * apply for a code when none is valid, draw it on their panel through DoInvoke, poll QueryQrStatus
 * and stamp the image once Status turns true. A third thread watches those Status flags and Mode,
 * registers the scanned services with SecurityService and closes the dialog with OK. Mode, picked
 * with the two selector panels, sets how many scans are needed. Closing sets IsRun false, which
 * ends all three loops.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using DALMELIO.Security.DRAVETIA;
using DALMELIO.Framework;

namespace DALMELIO.Security.GarteTec
{
    public partial class frmQRCodeEncrypt : QRBaseForm
    {
        /// <summary>
        /// Loop flag shared by all three worker threads; FormClosing clears it, so each loop exits
        /// after its current pass.
        /// </summary>
        bool IsRun = true;
        /// <summary>
        /// Holds exactly two models: index 0 feeds QRCode1_Thread and pnl_QRCode1, index 1 feeds
        /// QRCode2_Thread and pnl_QRCode2.
        /// </summary>
        List<QRModel> list = new List<QRModel>();

        /// <summary>
        /// 二维码证书工作模式，1-单人模式，2-多人模式
        /// </summary>
        int Mode = 1;

        public frmQRCodeEncrypt()
        {
            InitializeComponent();

            // Each model gets its own service instance built from the same URL, app id and key, so
            // the two codes are applied for and polled independently.
            list.Add(new QRModel(
              new DRAVETIA.SecurityService(SecurityService.serviceUrl, SecurityService.appId, SecurityService.appKey)));
            list.Add(new QRModel(
              new DRAVETIA.SecurityService(SecurityService.serviceUrl, SecurityService.appId, SecurityService.appKey)));

            // Default result, so any close other than the two completed-scan paths in Quit_Thread
            // reports Cancel to the caller.
            DialogResult = System.Windows.Forms.DialogResult.Cancel;
        }

        private void frmQRCodeEncrypt_Shown(object sender, EventArgs e)
        {
            //不能再主线程执行大量处理的线程，否则会造成界面数秒没有反应（二维码显示几秒）
            Thread thread1 = new Thread(QRCode1_Thread);
            // Background threads do not keep the process alive if it ends while they are still
            // looping.
            thread1.IsBackground = true;
            thread1.Start();

            Thread thread2 = new Thread(QRCode2_Thread);
            thread2.IsBackground = true;
            thread2.Start();

            Thread thread3 = new Thread(Quit_Thread);
            thread3.IsBackground = true;
            thread3.Start();
        }

        void QRCode1_Thread()
        {
            try
            {
                while (IsRun)
                {
                    try
                    {
                        QRModel qrModel = list[0];
                        // Skips a model that is already scanned; continue still runs the finally
                        // block, so a skipped pass also sleeps 100 ms.
                        if (qrModel.Status || Mode < 1) continue;

                        try
                        {
                            #region 截取扫描图片
                            // A new code is requested when the service has no _QRCODE, the model
                            // has none, or its ExpireTime has passed; otherwise the current code
                            // stays shown and the thread waits 500 ms before polling, so a valid
                            // code is polled about every 600 ms counting the finally sleep.
                            if (qrModel.Service._QRCODE == null || qrModel.QrCode == null || qrModel.QrCode.ExpireTime < DateTime.Now)
                            {
                                //申请二维码
                                qrModel.QrCode = qrModel.Service.ApplyQrCode(StatusHelper.QRCodeType.加密);
                                // Up to three attempts in total; a third null throws, and the
                                // catch below logs it and stores it in LastException, which makes
                                // Quit_Thread close the dialog.
                                if (qrModel.QrCode == null) qrModel.QrCode = qrModel.Service.ApplyQrCode(StatusHelper.QRCodeType.加密);
                                if (qrModel.QrCode == null) qrModel.QrCode = qrModel.Service.ApplyQrCode(StatusHelper.QRCodeType.加密);
                                if (qrModel.QrCode == null) throw new Exception("未能获取二维码，请检查网络连接");

                                // Panel images must be changed on the UI thread, so DoInvoke
                                // marshals the work; the old image is disposed before it is
                                // replaced to release its GDI resources.
                                DoInvoke(() =>
                                {
                                    // 生成二维码图片;
                                    pnl_QRCode1.BackgroundImage?.Dispose();
                                    pnl_QRCode1.BackgroundImage = QRHelper.MakeQRCode(qrModel.QrCode.QRCode);
                                });
                            }
                            else
                            {
                                Thread.Sleep(500);
                            }
                            // Status is polled right after a fresh code is drawn as well as after
                            // the 500 ms wait.
                            list[0].Status = qrModel.Service.QueryQrStatus();
                            #endregion

                            #region 截取成功后，绘图加盖“扫描成功”印章
                            // On a successful scan the code is drawn again into a new bitmap and
                            // the stamp image is painted over it from the top-left corner.
                            if (list[0].Status)
                            {
                                DoInvoke(() =>
                                {
                                    Bitmap bitmap = QRHelper.MakeQRCode(qrModel.QrCode.QRCode);

                                    using (Graphics graphic = Graphics.FromImage(bitmap))
                                        graphic.DrawImage(Properties.Resources.扫描成功, new Point(0, 0));

                                    pnl_QRCode1.BackgroundImage?.Dispose();
                                    pnl_QRCode1.BackgroundImage = null;
                                    pnl_QRCode1.BackgroundImage = bitmap;
                                    // Update repaints the form at once so the stamped code shows
                                    // without waiting for the message loop.
                                    this.Update();
                                });
                            }
                            #endregion
                        }
                        catch (Exception exp)
                        {
                            DALMELIO.Framework.ServiceManager.LogError(exp);
                            LastException = exp;
                        }
                    }
                    finally
                    {
                        // Throttles the loop to about ten passes a second, including passes that
                        // are skipped.
                        Thread.Sleep(100);
                    }
                }
            }
            catch (Exception exp2)
            {
                DALMELIO.Framework.ServiceManager.LogError(exp2);
            }
        }

        void QRCode2_Thread()
        {
            try
            {
                while (IsRun)
                {
                    try
                    {
                        QRModel qrModel = list[1];
                        // Runs only in two-person mode; in mode 1 this thread idles in 100 ms
                        // steps.
                        if (qrModel.Status || Mode < 2) continue;
                        try
                        {
                            #region 截取扫描图片
                            // Same apply, draw and poll cycle as QRCode1_Thread, acting on list[1]
                            // and pnl_QRCode2.
                            if (qrModel.Service._QRCODE == null || qrModel.QrCode == null || qrModel.QrCode.ExpireTime < DateTime.Now)
                            {
                                //申请二维码
                                qrModel.QrCode = qrModel.Service.ApplyQrCode(StatusHelper.QRCodeType.加密);
                                if (qrModel.QrCode == null) qrModel.QrCode = qrModel.Service.ApplyQrCode(StatusHelper.QRCodeType.加密);
                                if (qrModel.QrCode == null) qrModel.QrCode = qrModel.Service.ApplyQrCode(StatusHelper.QRCodeType.加密);
                                if (qrModel.QrCode == null) throw new Exception("未能获取二维码，请检查网络连接");

                                //生成二维码图片
                                DoInvoke(() =>
                                {
                                    pnl_QRCode2.BackgroundImage?.Dispose();
                                    pnl_QRCode2.BackgroundImage = QRHelper.MakeQRCode(qrModel.QrCode.QRCode);
                                });
                            }
                            else
                            {
                                Thread.Sleep(500);
                            }
                            qrModel.Status = qrModel.Service.QueryQrStatus();
                            #endregion

                            #region 截取成功后，绘图加盖“扫描成功”印章
                            if (qrModel.Status)
                            {
                                DoInvoke(() =>
                                {
                                    Bitmap bitmap = QRHelper.MakeQRCode(qrModel.QrCode.QRCode);
                                    using (Graphics graphic = Graphics.FromImage(bitmap))
                                    {
                                        graphic.DrawImage(Properties.Resources.扫描成功, new Point(0, 0));
                                    }

                                    pnl_QRCode2.BackgroundImage?.Dispose();
                                    pnl_QRCode2.BackgroundImage = null;
                                    pnl_QRCode2.BackgroundImage = bitmap;
                                    this.Update();
                                });
                            }
                            #endregion
                        }
                        catch (Exception exp)
                        {
                            DALMELIO.Framework.ServiceManager.LogError(exp);
                            LastException = exp;
                        }
                    }
                    finally
                    {
                        Thread.Sleep(100);
                    }
                }
            }
            catch (Exception exp2)
            {
                DALMELIO.Framework.ServiceManager.LogError(exp2);
            }
        }

        /// <summary>
        /// Checks the shared state every 50 ms and ends the dialog on an error or when every scan
        /// that Mode requires is done.
        /// </summary>
        void Quit_Thread()
        {
            try
            {
                while (IsRun)
                {
                    try
                    {
                        // An error from either QR thread closes the dialog with the Cancel result
                        // from the constructor; Close is repeated each pass until FormClosing
                        // clears IsRun.
                        if (LastException != null)
                        {
                            DoInvoke(() => Close());
                            continue;
                        }

                        // Mode 1 needs only list[0]; mode 2 needs both. The scanned services are
                        // registered with SecurityService before DialogResult becomes OK and the
                        // form closes, all on the UI thread.
                        if (Mode == 1 && list[0].Status)
                        {
                            DoInvoke(() =>
                            {
                                SecurityService.RegistQRService(list[0].Service);

                                DialogResult = System.Windows.Forms.DialogResult.OK;
                                Close();
                            });
                        }
                        else if (Mode == 2 && list[0].Status && list[1].Status)
                        {
                            DoInvoke(() =>
                            {
                                SecurityService.RegistQRService(list[0].Service);
                                SecurityService.RegistQRService(list[1].Service);

                                DialogResult = System.Windows.Forms.DialogResult.OK;
                                Close();
                            });
                        }
                    }
                    catch (Exception exp)
                    {
                        DALMELIO.Framework.ServiceManager.LogError(exp);
                    }
                    finally
                    {
                        System.Threading.Thread.Sleep(50);
                    }
                }
            }
            catch (Exception exp2)
            {
                DALMELIO.Framework.ServiceManager.LogError(exp2);
            }
        }

        /// <summary>
        /// Runs the action synchronously on the UI thread through Control.Invoke, so the worker
        /// waits for it and an exception thrown inside reaches the worker's own catch.
        /// </summary>
        void DoInvoke(Action func)
        {
            this.Invoke(new MethodInvoker(func.Invoke));
        }

        #region 界面事件
        private void frmQRCodeEncrypt_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Stops all worker loops; each notices at its next check of IsRun.
            IsRun = false;
        }

        private void pBtn_Close_Click(object sender, EventArgs e)
        {
            // Reports Cancel to the code that showed the dialog.
            DialogResult =  System.Windows.Forms.DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// Switches to single mode: hides the second code and centres the first panel at x = 216,
        /// which is (580 − 148) / 2 for the 580-pixel form and the 148-pixel panel.
        /// </summary>
        private void btn_OneQRCode_Click(object sender, EventArgs e)
        {
            try
            {
                //先清空图片，避免开始时显示一下之前的图片
                pnl_QRCode1.BackgroundImage = null;
                pnl_QRCode2.BackgroundImage = null;

                pnl_QrCode2Bg.Visible = false;
                pnl_QrCode1Bg.Location = new Point(216, pnl_QrCode1Bg.Location.Y);

                // Selector images are looked up by key in imgs_Select; the chosen panel shows its
                // selected image and the other its unselected one.
                btn_OneQRCode.BackgroundImage = imgs_Select.Images["selected_1.png"];
                btn_TwoQRCode.BackgroundImage = imgs_Select.Images["unselected_2.png"];

                this.Update();

                // Reset runs on both models before Mode is assigned, so the worker threads see the
                // new Mode only after the reset.
                foreach (var item in list)
                {
                    item.Reset();
                }
                Mode = 1;
            }
            catch (Exception exp)
            {
                // Errors here are logged and shown to the user, and the dialog stays open.
                DALMELIO.Framework.ServiceManager.LogAndShow(exp, "");
            }
        }

        /// <summary>
        /// Switches to two-person mode: shows the second code at x = 323 and moves the first panel
        /// back to x = 102 beside it.
        /// </summary>
        private void btn_TwoQRCode_Click(object sender, EventArgs e)
        {
            try
            {
                //先清空图片，避免开始时显示一下之前的图片
                pnl_QRCode1.BackgroundImage = null;
                pnl_QRCode2.BackgroundImage = null;

                pnl_QrCode2Bg.Visible = true;
                pnl_QrCode1Bg.Location = new Point(102, pnl_QrCode1Bg.Location.Y);

                btn_OneQRCode.BackgroundImage = imgs_Select.Images["unselected_1.png"];
                btn_TwoQRCode.BackgroundImage = imgs_Select.Images["selected_2.png"];

                this.Update();

                foreach (var item in list)
                {
                    item.Reset();
                }
                // Mode 2 lets QRCode2_Thread start applying for the second code and makes
                // Quit_Thread wait for both scans.
                Mode = 2;
            }
            catch (Exception exp)
            {
                DALMELIO.Framework.ServiceManager.LogAndShow(exp, "");
            }
        }
        #endregion
    }
}
