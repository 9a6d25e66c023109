/*
 * Holds and exposes cached certificate details for a SecurityService. CleanCaches clears them, and
 * the getters return whatever values are currently cached.
 */
using System.Net.Sockets;
using Newtonsoft.Json;
using DALMELIO.Framework;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace DALMELIO.Security.DRAVETIA
{
    public partial class SecurityService : ISecurity, IRegionService
    {
        /// <summary>
        /// Resets every cached certificate value to an empty string and clears the QR status, so
        /// the getters return empty values until the fields are set again.
        /// </summary>
        private void CleanCaches()
        {
            _CAName = string.Empty;
            _SubjectId = string.Empty;
            _ChannelId= string.Empty;

            _QrStatus = false;

            _EncryptSerialNum = string.Empty;
            _SignSerialNum = string.Empty;
            _SignPubKey = string.Empty;
            _EncryptPubKey = string.Empty;
            _QRCODE = string.Empty;
        }
        public string GetPublicSignKey()
        {
            return _SignPubKey;
        }
        public string GetPublicEncryptKey()
        {
            return _EncryptPubKey;
        }
        public string GetEncryptCertSN()
        {
            return _SignSerialNum;
        }

        public string GetSignCertSN()
        {
            return _SignSerialNum;
        }

        public string GetCAName()
        {
            return _CAName;
        }

        /// <summary>
        /// Returns a fixed constant string and does not read the caches, so CleanCaches does not
        /// affect it.
        /// </summary>
        public string GetIssuer()
        {
            return "广联达移动CA";
        }
    }
}
