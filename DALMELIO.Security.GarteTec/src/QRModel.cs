/*
 * Tracks one QR code, a status flag and the security service they belong to.
 */
using DALMELIO.Security.DRAVETIA;
using System;

namespace DALMELIO.Security.GarteTec
{
    public class QRModel
    {
        public bool Status { get; set; }
        public QrCodeInfo QrCode { get; set; }
        public DRAVETIA.SecurityService Service { get; set; }
        public QRModel(DRAVETIA.SecurityService service) { this.Service = service; }
        /// <summary>
        /// Backdates the expiry by a minute so the code reads as expired, clears Status, then
        /// closes the service with false.
        /// </summary>
        public void Reset()
        {
            if (this.QrCode != null)
                this.QrCode.ExpireTime = DateTime.Now.AddMinutes(-1);
            this.Status = false;
            this.Service.Close(false);
        }
    }
}
