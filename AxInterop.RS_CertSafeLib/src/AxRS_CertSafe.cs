/*
 * Exposes a COM ActiveX control, created from the class id below, as a Windows Forms control so
 * that .NET code can call its methods. AxHost creates the native object and calls
 * AttachInterfaces, which casts it and stores it in the ocx field. Every public method after the
 * constructor first checks that field, throws InvalidActiveXStateException while it is null, and
 * otherwise forwards its arguments in the same order and returns the control's string result
 * unchanged. CreateSink and DetachSink connect and disconnect an event sink object, the
 * multicaster class at the end, through a connection point cookie. The three private fields are
 * the only state the wrapper keeps.
 */
namespace AxRS_CertSafeLib {
    
    
    /// <summary>
    /// This GUID, in braces, is the same one passed without braces to the base constructor below,
    /// so both refer to one native class; changing one without the other would make them name
    /// different controls.
    /// </summary>
    [System.Windows.Forms.AxHost.ClsidAttribute("{f84c8f57-5a05-4d8c-826d-29589c7a121c}")]
    [System.ComponentModel.DesignTimeVisibleAttribute(true)]
    public class AxRS_CertSafe : System.Windows.Forms.AxHost {
        
        /// <summary>
        /// Typed handle to the native control, set only by AttachInterfaces. While it is null,
        /// every wrapper method throws before touching it. CreateSink also uses it as the event
        /// source.
        /// </summary>
        private RS_CertSafeLib._DRS_CertSafe ocx;
        
        /// <summary>
        /// Sink object handed to the connection point. CreateSink creates a new one on each call
        /// and assigns it before the cookie, so this field can be set even when the cookie is not.
        /// </summary>
        private AxRS_CertSafeEventMulticaster eventMulticaster;
        
        /// <summary>
        /// Holds the live event connection that DetachSink disconnects. It stays null if CreateSink
        /// threw before assigning it, and DetachSink never resets it.
        /// </summary>
        private System.Windows.Forms.AxHost.ConnectionPointCookie cookie;
        
        /// <summary>
        /// Passes the class id to AxHost but does not create or attach the native object itself, so
        /// ocx is still null when this constructor returns.
        /// </summary>
        public AxRS_CertSafe() : 
                base("f84c8f57-5a05-4d8c-826d-29589c7a121c") {
            // Routes the host's About command to the AboutBox method below, so that command goes
            // through the same null guard as every other call.
            this.SetAboutBoxDelegate(new System.Windows.Forms.AxHost.AboutBoxDelegate(this.AboutBox));
        }
        
        /// <summary>
        /// Forwards to the control and returns nothing. For example, calling it before attachment
        /// throws InvalidActiveXStateException carrying "AboutBox" and MethodInvoke.
        /// </summary>
        public virtual void AboutBox() {
            // The same guard opens every wrapper method. It turns a call made before attachment,
            // or after the cast in AttachInterfaces failed, into an exception that names the
            // method, instead of a NullReferenceException from the ocx call.
            if ((this.ocx == null)) {
                // The first argument is the member name reported in the exception. MethodInvoke
                // marks the failed access as a method call rather than a property get or set.
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("AboutBox", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.AboutBox();
        }
        
        /// <summary>
        /// Takes no arguments and returns the control's string as is. There is no check here for a
        /// null or empty result, so callers must interpret it.
        /// </summary>
        public virtual string RS_KeyGetKeySn() {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("RS_KeyGetKeySn", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            string returnValue = this.ocx.RS_KeyGetKeySn();
            return returnValue;
        }
        
        /// <summary>
        /// Same as the method above but with a container id, which is forwarded without validation;
        /// a null or empty id reaches the control unchanged.
        /// </summary>
        public virtual string RS_KeyGetKeySnExt(string containerId) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("RS_KeyGetKeySnExt", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            string returnValue = this.ocx.RS_KeyGetKeySnExt(containerId);
            return returnValue;
        }
        
        public virtual string RS_GetUserList() {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("RS_GetUserList", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            string returnValue = this.ocx.RS_GetUserList();
            return returnValue;
        }
        
        /// <summary>
        /// certType is a short, the only parameter in this class that is not a string. A caller
        /// holding an int must cast it, and a value above 32767 cannot be passed.
        /// </summary>
        public virtual string RS_GetCertBase64String(string containerId, short certType) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("RS_GetCertBase64String", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            string returnValue = this.ocx.RS_GetCertBase64String(containerId, certType);
            return returnValue;
        }
        
        /// <summary>
        /// The wrapper neither checks nor keeps the password. It hands both strings straight to the
        /// control and returns the control's string.
        /// </summary>
        public virtual string RS_CertLogin(string containerId, string password) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("RS_CertLogin", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            string returnValue = this.ocx.RS_CertLogin(containerId, password);
            return returnValue;
        }
        
        public virtual string RS_GetPinRetryCount(string containerId) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("RS_GetPinRetryCount", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            string returnValue = this.ocx.RS_GetPinRetryCount(containerId);
            return returnValue;
        }
        
        /// <summary>
        /// The three strings are forwarded in the order container id, old value, new value. The old
        /// and new values share a type, so swapping them at a call site compiles and is not caught
        /// here.
        /// </summary>
        public virtual string RS_ChangePassWd(string containerId, string oldCdoe, string newCode) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("RS_ChangePassWd", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            string returnValue = this.ocx.RS_ChangePassWd(containerId, oldCdoe, newCode);
            return returnValue;
        }
        
        /// <summary>
        /// Takes the message first and the container id second, while RS_CertLogin and
        /// RS_GetCertBase64String put the container id first. Positions are forwarded unchanged, so
        /// a mixed-up order is not caught.
        /// </summary>
        public virtual string RS_KeySignByP1(string msg, string containerId) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("RS_KeySignByP1", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            string returnValue = this.ocx.RS_KeySignByP1(msg, containerId);
            return returnValue;
        }
        
        /// <summary>
        /// Takes no container id, only the certificate text, the message and the signed value, in
        /// that order.
        /// </summary>
        public virtual string RS_VerifySignByP1(string certBase64, string msg, string signdMsg) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("RS_VerifySignByP1", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            string returnValue = this.ocx.RS_VerifySignByP1(certBase64, msg, signdMsg);
            return returnValue;
        }
        
        /// <summary>
        /// The two strings pass through in the order given; whatever the control returns, including
        /// an empty string, comes back to the caller untouched.
        /// </summary>
        public virtual string RS_KeyEncryptData(string rsKey, string certBase64) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("RS_KeyEncryptData", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            string returnValue = this.ocx.RS_KeyEncryptData(rsKey, certBase64);
            return returnValue;
        }
        
        /// <summary>
        /// Container id comes last here, as in RS_KeySignByP1.
        /// </summary>
        public virtual string RS_KeyDecryptData(string encRsKey, string containerId) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("RS_KeyDecryptData", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            string returnValue = this.ocx.RS_KeyDecryptData(encRsKey, containerId);
            return returnValue;
        }
        
        /// <summary>
        /// type is a free-form string forwarded as is; this wrapper does not restrict which values
        /// are accepted.
        /// </summary>
        public virtual string RS_GetCertInfo(string certBase64, string type) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("RS_GetCertInfo", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            string returnValue = this.ocx.RS_GetCertInfo(certBase64, type);
            return returnValue;
        }
        
        /// <summary>
        /// flag sits between the message and the container id and is forwarded as a string without
        /// any check.
        /// </summary>
        public virtual string RS_KeySignByP7(string msg, string flag, string containerId) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("RS_KeySignByP7", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            string returnValue = this.ocx.RS_KeySignByP7(msg, flag, containerId);
            return returnValue;
        }
        
        /// <summary>
        /// flag comes last here, unlike RS_KeySignByP7, where it is second. Each call site has to
        /// follow its own method's order.
        /// </summary>
        public virtual string RS_VerifySignByP7(string msg, string signdMsg, string flag) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("RS_VerifySignByP7", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            string returnValue = this.ocx.RS_VerifySignByP7(msg, signdMsg, flag);
            return returnValue;
        }
        
        /// <summary>
        /// This and the next two methods each take a single transid and forward it unchanged. Any
        /// link between their results exists only in the control, not in this wrapper.
        /// </summary>
        public virtual string RS_CloudLoginAuth(string transid) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("RS_CloudLoginAuth", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            string returnValue = this.ocx.RS_CloudLoginAuth(transid);
            return returnValue;
        }
        
        public virtual string RS_CloudSealAuth(string transid) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("RS_CloudSealAuth", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            string returnValue = this.ocx.RS_CloudSealAuth(transid);
            return returnValue;
        }
        
        public virtual string RS_CloudGetAuth(string transid) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("RS_CloudGetAuth", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            string returnValue = this.ocx.RS_CloudGetAuth(transid);
            return returnValue;
        }
        
        /// <summary>
        /// Takes a token rather than a transid; the wrapper does not check the token's form.
        /// </summary>
        public virtual string RS_CloudGetSealList(string token) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("RS_CloudGetSealList", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            string returnValue = this.ocx.RS_CloudGetSealList(token);
            return returnValue;
        }
        
        /// <summary>
        /// Forwards four strings in the order msg, keySn, transid, token; all are strings, so a
        /// transposed pair is not detected here.
        /// </summary>
        public virtual string RS_CloudSignByP7(string msg, string keySn, string transid, string token) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("RS_CloudSignByP7", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            string returnValue = this.ocx.RS_CloudSignByP7(msg, keySn, transid, token);
            return returnValue;
        }
        
        /// <summary>
        /// Single-argument forward; its result is returned without inspection.
        /// </summary>
        public virtual string RS_CloudGetSignResult(string transid) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("RS_CloudGetSignResult", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            string returnValue = this.ocx.RS_CloudGetSignResult(transid);
            return returnValue;
        }
        
        /// <summary>
        /// Takes a token, whereas RS_CloudLogout further down takes a user id; the two are separate
        /// control calls.
        /// </summary>
        public virtual string RS_CloudLogoutAuth(string token) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("RS_CloudLogoutAuth", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            string returnValue = this.ocx.RS_CloudLogoutAuth(token);
            return returnValue;
        }
        
        public virtual string RS_CloudEncryptAuth(string transid) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("RS_CloudEncryptAuth", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            string returnValue = this.ocx.RS_CloudEncryptAuth(transid);
            return returnValue;
        }
        
        /// <summary>
        /// Forwards three strings in order; transid and token take the same positions relative to
        /// each other as in RS_CloudSignByP7.
        /// </summary>
        public virtual string RS_CloudEncryptData(string reachKey, string transid, string token) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("RS_CloudEncryptData", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            string returnValue = this.ocx.RS_CloudEncryptData(reachKey, transid, token);
            return returnValue;
        }
        
        /// <summary>
        /// File paths are forwarded as raw strings. The wrapper does not check that they exist or
        /// resolve relative paths, so the control receives exactly what the caller passed.
        /// </summary>
        public virtual string RS_CloudEncryptFile(string souceFilePath, string encFilePath, string transid, string token) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("RS_CloudEncryptFile", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            string returnValue = this.ocx.RS_CloudEncryptFile(souceFilePath, encFilePath, transid, token);
            return returnValue;
        }
        
        /// <summary>
        /// Same single-transid shape as the other cloud authorisation calls above.
        /// </summary>
        public virtual string RS_CloudDevryptAuth(string transid) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("RS_CloudDevryptAuth", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            string returnValue = this.ocx.RS_CloudDevryptAuth(transid);
            return returnValue;
        }
        
        /// <summary>
        /// url is inserted before transid and token, so this method's parameter order differs from
        /// RS_CloudEncryptData.
        /// </summary>
        public virtual string RS_CloudDevryptData(string encReachKey, string url, string transid, string token) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("RS_CloudDevryptData", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            string returnValue = this.ocx.RS_CloudDevryptData(encReachKey, url, transid, token);
            return returnValue;
        }
        
        /// <summary>
        /// Five strings are forwarded in order: two paths, url, transid, token. This is the longest
        /// argument list in the class.
        /// </summary>
        public virtual string RS_CloudDevryptFile(string encFilePath, string dncFilePath, string url, string transid, string token) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("RS_CloudDevryptFile", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            string returnValue = this.ocx.RS_CloudDevryptFile(encFilePath, dncFilePath, url, transid, token);
            return returnValue;
        }
        
        /// <summary>
        /// devResult is the third argument, after transid and token.
        /// </summary>
        public virtual string RS_CloudReceiveDevryptResult(string transid, string token, string devResult) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("RS_CloudReceiveDevryptResult", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            string returnValue = this.ocx.RS_CloudReceiveDevryptResult(transid, token, devResult);
            return returnValue;
        }
        
        /// <summary>
        /// Forwards transid and token and returns the control's string.
        /// </summary>
        public virtual string RS_CloudGetCompanyCert(string transid, string token) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("RS_CloudGetCompanyCert", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            string returnValue = this.ocx.RS_CloudGetCompanyCert(transid, token);
            return returnValue;
        }
        
        /// <summary>
        /// Takes only a transid; the related RS_CloudGetCertBase64 below also takes a token.
        /// </summary>
        public virtual string RS_CloudGetCertAuth(string transid) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("RS_CloudGetCertAuth", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            string returnValue = this.ocx.RS_CloudGetCertAuth(transid);
            return returnValue;
        }
        
        /// <summary>
        /// Same two-argument shape as RS_CloudGetCompanyCert.
        /// </summary>
        public virtual string RS_CloudGetCertBase64(string transid, string token) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("RS_CloudGetCertBase64", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            string returnValue = this.ocx.RS_CloudGetCertBase64(transid, token);
            return returnValue;
        }
        
        /// <summary>
        /// Takes a user id rather than a transid or token.
        /// </summary>
        public virtual string RS_CloudLogout(string userId) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("RS_CloudLogout", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            string returnValue = this.ocx.RS_CloudLogout(userId);
            return returnValue;
        }
        
        /// <summary>
        /// Returns the control's string for the given container id without interpreting it.
        /// </summary>
        public virtual string RS_KeyStatus(string containerId) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("RS_KeyStatus", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            string returnValue = this.ocx.RS_KeyStatus(containerId);
            return returnValue;
        }
        
        /// <summary>
        /// cmd and val are forwarded as a pair. RS_GetParameters takes only cmd, and
        /// RS_ConfigParamsByBussSys has the same shape as this method.
        /// </summary>
        public virtual string RS_ConfigParameters(string cmd, string val) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("RS_ConfigParameters", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            string returnValue = this.ocx.RS_ConfigParameters(cmd, val);
            return returnValue;
        }
        
        /// <summary>
        /// Single-argument counterpart of the method above.
        /// </summary>
        public virtual string RS_GetParameters(string cmd) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("RS_GetParameters", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            string returnValue = this.ocx.RS_GetParameters(cmd);
            return returnValue;
        }
        
        /// <summary>
        /// Both strings pass through; any writing to path is done by the control, not by this
        /// wrapper.
        /// </summary>
        public virtual string RS_GreateQRCode(string qrcode, string path) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("RS_GreateQRCode", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            string returnValue = this.ocx.RS_GreateQRCode(qrcode, path);
            return returnValue;
        }
        
        /// <summary>
        /// Forwards joinCode and returns the control's string as is.
        /// </summary>
        public virtual string RS_GetTransid(string joinCode) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("RS_GetTransid", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            string returnValue = this.ocx.RS_GetTransid(joinCode);
            return returnValue;
        }
        
        /// <summary>
        /// Two paths and no key or certificate argument, unlike RS_KeyEncryptFile and
        /// RS_EncryptFileBase64 below.
        /// </summary>
        public virtual string RS_EncryptFile(string souceFilePath, string encFilePath) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("RS_EncryptFile", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            string returnValue = this.ocx.RS_EncryptFile(souceFilePath, encFilePath);
            return returnValue;
        }
        
        /// <summary>
        /// Its last parameter is named as a directory, unlike the output file paths taken by
        /// RS_KeyDecryptFile and RS_CloudDevryptFile.
        /// </summary>
        public virtual string RS_DevryptFile(string symKey, string encFilePath, string dncDirectoryPath) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("RS_DevryptFile", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            string returnValue = this.ocx.RS_DevryptFile(symKey, encFilePath, dncDirectoryPath);
            return returnValue;
        }
        
        /// <summary>
        /// Certificate text comes first and authNo second.
        /// </summary>
        public virtual string RS_VerifyIdentity(string certBase64, string authNo) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("RS_VerifyIdentity", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            string returnValue = this.ocx.RS_VerifyIdentity(certBase64, authNo);
            return returnValue;
        }
        
        /// <summary>
        /// Takes the same three arguments as RS_EncryptFileBase64, and in the same order.
        /// </summary>
        public virtual string RS_KeyEncryptFile(string souceFilePath, string encFilePath, string certBase64) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("RS_KeyEncryptFile", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            string returnValue = this.ocx.RS_KeyEncryptFile(souceFilePath, encFilePath, certBase64);
            return returnValue;
        }
        
        /// <summary>
        /// Container id comes last, after the two paths.
        /// </summary>
        public virtual string RS_KeyDecryptFile(string encFilePath, string dncFilePath, string containerId) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("RS_KeyDecryptFile", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            string returnValue = this.ocx.RS_KeyDecryptFile(encFilePath, dncFilePath, containerId);
            return returnValue;
        }
        
        /// <summary>
        /// Two strings pass through in the order given.
        /// </summary>
        public virtual string RS_EncryptDataBase64(string symKey, string certBase64) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("RS_EncryptDataBase64", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            string returnValue = this.ocx.RS_EncryptDataBase64(symKey, certBase64);
            return returnValue;
        }
        
        /// <summary>
        /// Same parameter list as RS_KeyEncryptFile; only the control call differs.
        /// </summary>
        public virtual string RS_EncryptFileBase64(string souceFilePath, string encFilePath, string certBase64) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("RS_EncryptFileBase64", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            string returnValue = this.ocx.RS_EncryptFileBase64(souceFilePath, encFilePath, certBase64);
            return returnValue;
        }
        
        /// <summary>
        /// Same cmd and val pair as RS_ConfigParameters, forwarded to a separate control method.
        /// </summary>
        public virtual string RS_ConfigParamsByBussSys(string cmd, string val) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("RS_ConfigParamsByBussSys", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            string returnValue = this.ocx.RS_ConfigParamsByBussSys(cmd, val);
            return returnValue;
        }
        
        /// <summary>
        /// Takes one string, while RS_DevryptData below takes a key and the encrypted text.
        /// </summary>
        public virtual string RS_EncryptData(string dataStr) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("RS_EncryptData", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            string returnValue = this.ocx.RS_EncryptData(dataStr);
            return returnValue;
        }
        
        /// <summary>
        /// Key first, data second.
        /// </summary>
        public virtual string RS_DevryptData(string symKey, string encDataStr) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("RS_DevryptData", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            string returnValue = this.ocx.RS_DevryptData(symKey, encDataStr);
            return returnValue;
        }
        
        /// <summary>
        /// type is a string selector forwarded unchecked.
        /// </summary>
        public virtual string RS_KeyGetDeviceInfo(string containerId, string type) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("RS_KeyGetDeviceInfo", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            string returnValue = this.ocx.RS_KeyGetDeviceInfo(containerId, type);
            return returnValue;
        }
        
        /// <summary>
        /// This and the following no-argument methods simply return the control's string.
        /// </summary>
        public virtual string RS_HardwareInfo() {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("RS_HardwareInfo", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            string returnValue = this.ocx.RS_HardwareInfo();
            return returnValue;
        }
        
        public virtual string RS_GetVersion() {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("RS_GetVersion", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            string returnValue = this.ocx.RS_GetVersion();
            return returnValue;
        }
        
        /// <summary>
        /// Takes a keySn and returns the control's string unchanged.
        /// </summary>
        public virtual string RS_GetCheckResult(string keySn) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("RS_GetCheckResult", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            string returnValue = this.ocx.RS_GetCheckResult(keySn);
            return returnValue;
        }
        
        public virtual string RS_GetKeyIdent() {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("RS_GetKeyIdent", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            string returnValue = this.ocx.RS_GetKeyIdent();
            return returnValue;
        }
        
        public virtual string RS_GetHRZSVersion() {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("RS_GetHRZSVersion", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            string returnValue = this.ocx.RS_GetHRZSVersion();
            return returnValue;
        }
        
        /// <summary>
        /// Two strings, keySn and url, are forwarded as is.
        /// </summary>
        public virtual string RS_GetH5SealUrl(string keySn, string url) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("RS_GetH5SealUrl", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            string returnValue = this.ocx.RS_GetH5SealUrl(keySn, url);
            return returnValue;
        }
        
        /// <summary>
        /// keySn comes first here, before transid and sealResult.
        /// </summary>
        public virtual string RS_CloudReceiveSealResult(string keySn, string transid, string sealResult) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("RS_CloudReceiveSealResult", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            string returnValue = this.ocx.RS_CloudReceiveSealResult(keySn, transid, sealResult);
            return returnValue;
        }
        
        /// <summary>
        /// Data first, certificate text second. The same order is used by
        /// RS_CloudEncryptDataByDigitalEnvelope.
        /// </summary>
        public virtual string RS_KeyEncryptDataByDigitalEnvelope(string dataStr, string certBase64) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("RS_KeyEncryptDataByDigitalEnvelope", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            string returnValue = this.ocx.RS_KeyEncryptDataByDigitalEnvelope(dataStr, certBase64);
            return returnValue;
        }
        
        /// <summary>
        /// Container id comes last, as in RS_KeyDecryptData.
        /// </summary>
        public virtual string RS_KeyDecryptDataByDigitalEnvelope(string encDataStr, string containerId) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("RS_KeyDecryptDataByDigitalEnvelope", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            string returnValue = this.ocx.RS_KeyDecryptDataByDigitalEnvelope(encDataStr, containerId);
            return returnValue;
        }
        
        /// <summary>
        /// Same two-string shape as RS_KeyEncryptDataByDigitalEnvelope.
        /// </summary>
        public virtual string RS_CloudEncryptDataByDigitalEnvelope(string dataStr, string certBase64) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("RS_CloudEncryptDataByDigitalEnvelope", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            string returnValue = this.ocx.RS_CloudEncryptDataByDigitalEnvelope(dataStr, certBase64);
            return returnValue;
        }
        
        /// <summary>
        /// Follows the url, transid, token order of RS_CloudDevryptData.
        /// </summary>
        public virtual string RS_CloudDecryptDataByDigitalEnvelope(string encDataStr, string url, string transid, string token) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("RS_CloudDecryptDataByDigitalEnvelope", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            string returnValue = this.ocx.RS_CloudDecryptDataByDigitalEnvelope(encDataStr, url, transid, token);
            return returnValue;
        }
        
        /// <summary>
        /// Uses ocx as the event source, so it relies on AttachInterfaces having set that field
        /// first. If the connection cannot be made, the exception is swallowed and cookie stays
        /// unassigned, leaving no event connection.
        /// </summary>
        protected override void CreateSink() {
            try {
                this.eventMulticaster = new AxRS_CertSafeEventMulticaster(this);
                // The third argument names the event interface the control must expose as a
                // connection point for the multicaster to be hooked up.
                this.cookie = new System.Windows.Forms.AxHost.ConnectionPointCookie(this.ocx, this.eventMulticaster, typeof(RS_CertSafeLib._DRS_CertSafeEvents));
            }
            catch (System.Exception ) {
            }
        }
        
        /// <summary>
        /// If CreateSink never assigned cookie, the call below dereferences null and the empty
        /// catch absorbs it, so detaching then does nothing.
        /// </summary>
        protected override void DetachSink() {
            try {
                this.cookie.Disconnect();
            }
            catch (System.Exception ) {
            }
        }
        
        /// <summary>
        /// AxHost supplies the native object through GetOcx. If the cast below throws, the empty
        /// catch leaves ocx null, so the failure shows up later as InvalidActiveXStateException
        /// from whichever method is called first.
        /// </summary>
        protected override void AttachInterfaces() {
            try {
                this.ocx = ((RS_CertSafeLib._DRS_CertSafe)(this.GetOcx()));
            }
            catch (System.Exception ) {
            }
        }
    }
    
    /// <summary>
    /// With ClassInterfaceType.None, COM sees only the interfaces this class implements, here the
    /// control's event interface.
    /// </summary>
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public class AxRS_CertSafeEventMulticaster : RS_CertSafeLib._DRS_CertSafeEvents {
        
        /// <summary>
        /// Reference back to the wrapper that created this sink; nothing in this class reads it.
        /// </summary>
        private AxRS_CertSafe parent;
        
        /// <summary>
        /// CreateSink constructs it with the wrapper itself as parent.
        /// </summary>
        public AxRS_CertSafeEventMulticaster(AxRS_CertSafe parent) {
            this.parent = parent;
        }
    }
}
