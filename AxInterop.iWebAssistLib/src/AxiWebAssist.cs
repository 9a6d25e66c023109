/*
 * Hosts a COM ActiveX control, created from a fixed CLSID, as a Windows Forms control that can be
 * placed on a form. AxiWebAssist relies on AxHost's lifecycle: AttachInterfaces casts the created
 * COM object to _DiWebAssist and stores it in ocx, CreateSink connects an
 * AxiWebAssistEventMulticaster to the control's event connection point, and DetachSink disconnects
 * it. Every public wrapper method first checks ocx and throws InvalidActiveXStateException if the
 * control has not been created. Otherwise it passes its arguments unchanged to the COM method of
 * the same name and returns that method's result. The ocx interface, the multicaster and the
 * connection cookie are the only state kept between calls.
 */
namespace AxiWebAssistLib {
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;
    using System.Runtime.InteropServices;
    
    
    /// <summary>
    /// AxHost creates the COM object from this CLSID. It must match the string given to the base
    /// constructor, which repeats the same value without braces. DesignTimeVisible(true) lets the
    /// control appear in designer toolboxes.
    /// </summary>
    [System.Windows.Forms.AxHost.ClsidAttribute("{e99768c0-3de2-4c53-aa41-188550ca66ac}")]
    [System.ComponentModel.DesignTimeVisible(true)]
    public class AxiWebAssist : System.Windows.Forms.AxHost {
        
        /// <summary>
        /// Stays null until AttachInterfaces succeeds, and that is the only place it is assigned.
        /// Every wrapper tests it before forwarding, so a call made before creation, or after a
        /// failed cast, throws instead of dereferencing null.
        /// </summary>
        private iWebAssistLib._DiWebAssist ocx;
        
        /// <summary>
        /// Created in CreateSink and kept in this field, so the event receiver stays referenced
        /// while the connection is active.
        /// </summary>
        private AxiWebAssistEventMulticaster eventMulticaster;
        
        /// <summary>
        /// Token for the connection made in CreateSink, which DetachSink later uses to disconnect.
        /// It stays null if CreateSink never ran or failed before the cookie was built.
        /// </summary>
        private System.Windows.Forms.AxHost.ConnectionPointCookie cookie;
        
        /// <summary>
        /// Passing the CLSID to AxHost's constructor is what lets the base class create the COM
        /// object later, when the control itself is created.
        /// </summary>
        public AxiWebAssist() : 
                base("e99768c0-3de2-4c53-aa41-188550ca66ac") {
            // Registers AboutBox with AxHost, so the host's About-box request lands in the method
            // below, which needs a live ocx like every other wrapper.
            this.SetAboutBoxDelegate(new AboutBoxDelegate(AboutBox));
        }
        
        public virtual void AboutBox() {
            // This is the guard every wrapper repeats. The exception names the member and uses the
            // MethodInvoke kind, so a caller can tell which call reached a control that was not
            // yet created.
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("AboutBox", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // Any exception the COM call raises is not caught here and reaches the caller
            // directly.
            this.ocx.AboutBox();
        }
        
        /// <summary>
        /// Takes no arguments and returns the COM string exactly as received, including null.
        /// </summary>
        public virtual string KGGetLocalIP() {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("KGGetLocalIP", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            string returnValue = this.ocx.KGGetLocalIP();
            return returnValue;
        }
        
        /// <summary>
        /// The three strings are forwarded in their declared order. The wrapper adds no checks of
        /// its own, so null or empty values go straight to the COM method.
        /// </summary>
        public virtual string KGGetPublicParm(string fatherNode, string sunNode, string grandsonNode) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("KGGetPublicParm", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            string returnValue = this.ocx.KGGetPublicParm(fatherNode, sunNode, grandsonNode);
            return returnValue;
        }
        
        /// <summary>
        /// Same pass-through shape with three strings. The returned string is not parsed here, so
        /// the caller must interpret any status it carries.
        /// </summary>
        public virtual string KGReadRegiste(string root, string thePath, string key) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("KGReadRegiste", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            string returnValue = this.ocx.KGReadRegiste(root, thePath, key);
            return returnValue;
        }
        
        /// <summary>
        /// Four strings in, one string out. The COM signature is positional, so reordering these
        /// parameters requires reordering the ocx call to match.
        /// </summary>
        public virtual string KGModifyRegiste(string root, string thePath, string key, string values) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("KGModifyRegiste", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            string returnValue = this.ocx.KGModifyRegiste(root, thePath, key, values);
            return returnValue;
        }
        
        /// <summary>
        /// Returns the COM method's bool directly. A false result and a thrown COM exception are
        /// therefore two separate outcomes the caller must handle.
        /// </summary>
        public virtual bool KGDeleteRegiste(string root, string thePath, string key, string kVFlag) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("KGDeleteRegiste", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            bool returnValue = this.ocx.KGDeleteRegiste(root, thePath, key, kVFlag);
            return returnValue;
        }
        
        /// <summary>
        /// Forwards one path string and returns the COM string result without changing it.
        /// </summary>
        public virtual string KGGetFilesAtt(string kGFilesPath) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("KGGetFilesAtt", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            string returnValue = this.ocx.KGGetFilesAtt(kGFilesPath);
            return returnValue;
        }
        
        /// <summary>
        /// Two strings in, COM bool out. The flag argument is text and is not checked against any
        /// set of values here.
        /// </summary>
        public virtual bool KGCreateFiles(string kGFilesPath, string kGFlag) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("KGCreateFiles", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            bool returnValue = this.ocx.KGCreateFiles(kGFilesPath, kGFlag);
            return returnValue;
        }
        
        /// <summary>
        /// Same two-string, bool-returning shape as the wrapper above, calling a separate COM
        /// method.
        /// </summary>
        public virtual bool KGDeleteFiles(string kGFilesPath, string kGFlag) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("KGDeleteFiles", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            bool returnValue = this.ocx.KGDeleteFiles(kGFilesPath, kGFlag);
            return returnValue;
        }
        
        /// <summary>
        /// Forwards the arguments in source-then-destination order, exactly as the COM method
        /// receives them.
        /// </summary>
        public virtual bool KGCopyFiles(string soursFiles, string destFiles) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("KGCopyFiles", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            bool returnValue = this.ocx.KGCopyFiles(soursFiles, destFiles);
            return returnValue;
        }
        
        /// <summary>
        /// newName comes before kGFilesPath, both here and in the forwarded call. Swapping them at
        /// a call site silently passes the wrong values.
        /// </summary>
        public virtual bool KGModifyFiles(string newName, string kGFilesPath) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("KGModifyFiles", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            bool returnValue = this.ocx.KGModifyFiles(newName, kGFilesPath);
            return returnValue;
        }
        
        /// <summary>
        /// Three strings forwarded in order. The bool result comes straight from COM.
        /// </summary>
        public virtual bool KGUploadFiles(string localFile, string remoteFile, string serverPath) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("KGUploadFiles", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            bool returnValue = this.ocx.KGUploadFiles(localFile, remoteFile, serverPath);
            return returnValue;
        }
        
        /// <summary>
        /// The remote argument comes first and the local argument second, the reverse of the upload
        /// wrapper's order.
        /// </summary>
        public virtual bool KGDownloadFiles(string remoteFile, string localFile) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("KGDownloadFiles", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            bool returnValue = this.ocx.KGDownloadFiles(remoteFile, localFile);
            return returnValue;
        }
        
        /// <summary>
        /// Takes no arguments and returns the COM bool result.
        /// </summary>
        public virtual bool KGOpenFiles() {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("KGOpenFiles", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            bool returnValue = this.ocx.KGOpenFiles();
            return returnValue;
        }
        
        /// <summary>
        /// Takes no arguments and returns the COM string unchanged.
        /// </summary>
        public virtual string KGGetComputerMsg() {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("KGGetComputerMsg", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            string returnValue = this.ocx.KGGetComputerMsg();
            return returnValue;
        }
        
        /// <summary>
        /// Takes no arguments. This calls a distinct COM method from the one above, despite the
        /// similar shape.
        /// </summary>
        public virtual string KGGetSystmMsg() {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("KGGetSystmMsg", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            string returnValue = this.ocx.KGGetSystmMsg();
            return returnValue;
        }
        
        /// <summary>
        /// Takes no arguments and returns the string from COM. Nothing is cached, so each call
        /// invokes the control again.
        /// </summary>
        public virtual string KGInstallOfClient() {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("KGInstallOfClient", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            string returnValue = this.ocx.KGInstallOfClient();
            return returnValue;
        }
        
        /// <summary>
        /// The only wrapper that returns short. The numeric value from COM is handed back without
        /// interpretation.
        /// </summary>
        public virtual short KGGetError() {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("KGGetError", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            short returnValue = this.ocx.KGGetError();
            return returnValue;
        }
        
        /// <summary>
        /// Four strings forwarded positionally, with the flag last. The returned string is not
        /// split or parsed here.
        /// </summary>
        public virtual string KGFindFile(string kGDirPath, string kGFileExtName, string kGLikeName, string kGFlag) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("KGFindFile", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            string returnValue = this.ocx.KGFindFile(kGDirPath, kGFileExtName, kGLikeName, kGFlag);
            return returnValue;
        }
        
        /// <summary>
        /// Both strings pass through as given. The wrapper keeps no copy of either value.
        /// </summary>
        public virtual string KGGetCertificate(string cardPin, string cSPName) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("KGGetCertificate", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            string returnValue = this.ocx.KGGetCertificate(cardPin, cSPName);
            return returnValue;
        }
        
        /// <summary>
        /// Takes no arguments and returns the COM string result.
        /// </summary>
        public virtual string KGGetKeyInfo() {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("KGGetKeyInfo", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            string returnValue = this.ocx.KGGetKeyInfo();
            return returnValue;
        }
        
        /// <summary>
        /// signLength is a string, not a number. No conversion happens here, so the value must
        /// already be in the text form the COM method expects.
        /// </summary>
        public virtual string KGCrySignMessage(string userPin, string signMessage, string signLength) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("KGCrySignMessage", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            string returnValue = this.ocx.KGCrySignMessage(userPin, signMessage, signLength);
            return returnValue;
        }
        
        /// <summary>
        /// Three strings forwarded in order. Any verdict is encoded in the returned string, not in
        /// a bool.
        /// </summary>
        public virtual string KGVerifySignMessage(string userPin, string originalData, string verifyMessage) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("KGVerifySignMessage", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            string returnValue = this.ocx.KGVerifySignMessage(userPin, originalData, verifyMessage);
            return returnValue;
        }
        
        /// <summary>
        /// Forwards two strings and returns the COM string result.
        /// </summary>
        public virtual string KGVerifyPin(string userPin, string keySN) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("KGVerifyPin", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            string returnValue = this.ocx.KGVerifyPin(userPin, keySN);
            return returnValue;
        }
        
        /// <summary>
        /// Takes a single string. It is a separate COM method from KGGetCerInfo2, not an overload,
        /// so each must be changed on its own.
        /// </summary>
        public virtual string KGGetCerInfo(string userPin) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("KGGetCerInfo", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            string returnValue = this.ocx.KGGetCerInfo(userPin);
            return returnValue;
        }
        
        /// <summary>
        /// Four strings forwarded in declared order. The result is returned as text.
        /// </summary>
        public virtual string KGWriteLicensed(string licInfo, string licFormate, string licFlag, string licOther) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("KGWriteLicensed", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            string returnValue = this.ocx.KGWriteLicensed(licInfo, licFormate, licFlag, licOther);
            return returnValue;
        }
        
        /// <summary>
        /// strDate is forwarded as text. No date parsing or formatting happens in this wrapper.
        /// </summary>
        public virtual string KGGetLicensed(string strDate) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("KGGetLicensed", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            string returnValue = this.ocx.KGGetLicensed(strDate);
            return returnValue;
        }
        
        /// <summary>
        /// Five strings forwarded positionally. needPin is a string here, not a bool, and is not
        /// converted.
        /// </summary>
        public virtual string KGDelSeal(string keySN, string signSN, string userPin, string otherFlag, string needPin) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("KGDelSeal", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            string returnValue = this.ocx.KGDelSeal(keySN, signSN, userPin, otherFlag, needPin);
            return returnValue;
        }
        
        /// <summary>
        /// Five strings in order, with controlType passed as text. The wrapper does not branch on
        /// it.
        /// </summary>
        public virtual string KGControlPin(string keySN, string firstPin, string secondPin, string controlType, string otherFlag) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("KGControlPin", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            string returnValue = this.ocx.KGControlPin(keySN, firstPin, secondPin, controlType, otherFlag);
            return returnValue;
        }
        
        /// <summary>
        /// infoType is forwarded unchanged. The wrapper returns whatever string the COM method
        /// produces for it.
        /// </summary>
        public virtual string KGGetKeyOtherInfo(string infoType) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("KGGetKeyOtherInfo", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            string returnValue = this.ocx.KGGetKeyOtherInfo(infoType);
            return returnValue;
        }
        
        /// <summary>
        /// imgWidth and imgHeight arrive as strings and are not converted to numbers. All five
        /// values go to COM as given.
        /// </summary>
        public virtual string KGAddSeal(string imgStr, string imgWidth, string imgHeight, string imgSource, string imgOtherInfo) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("KGAddSeal", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            string returnValue = this.ocx.KGAddSeal(imgStr, imgWidth, imgHeight, imgSource, imgOtherInfo);
            return returnValue;
        }
        
        /// <summary>
        /// Forwards one string and returns the COM string result.
        /// </summary>
        public virtual string KGGetCerInfo2(string strCes) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("KGGetCerInfo2", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            string returnValue = this.ocx.KGGetCerInfo2(strCes);
            return returnValue;
        }
        
        /// <summary>
        /// Takes the same first three parameters as KGCrySignMessage plus originalType. It calls
        /// its own COM method instead of delegating to that wrapper, so a change to one does not
        /// affect the other.
        /// </summary>
        public virtual string KGCrySignMessageEX(string userPin, string signMessage, string signLength, string originalType) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("KGCrySignMessageEX", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            string returnValue = this.ocx.KGCrySignMessageEX(userPin, signMessage, signLength, originalType);
            return returnValue;
        }
        
        /// <summary>
        /// A generic name/value pair, both passed through unchanged. The result string is returned
        /// as is.
        /// </summary>
        public virtual string SetParamByName(string paramName, string paramValue) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("SetParamByName", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            string returnValue = this.ocx.SetParamByName(paramName, paramValue);
            return returnValue;
        }
        
        /// <summary>
        /// Forwards a single string and returns the COM string.
        /// </summary>
        public virtual string KGWriterLicensed2Dog(string licInfo) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("KGWriterLicensed2Dog", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            string returnValue = this.ocx.KGWriterLicensed2Dog(licInfo);
            return returnValue;
        }
        
        /// <summary>
        /// Takes no arguments and returns a string, so any number inside it must be parsed by the
        /// caller.
        /// </summary>
        public virtual string KGGetDogRegCount() {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("KGGetDogRegCount", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            string returnValue = this.ocx.KGGetDogRegCount();
            return returnValue;
        }
        
        /// <summary>
        /// The two strings are forwarded in this order. Swapping them at a call site is not
        /// detected here.
        /// </summary>
        public virtual string KGResetPin(string szOPin, string szUserPin) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("KGResetPin", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            string returnValue = this.ocx.KGResetPin(szOPin, szUserPin);
            return returnValue;
        }
        
        /// <summary>
        /// Forwards two strings and returns the COM string result.
        /// </summary>
        public virtual string KGAddSealEX(string userPin, string sealInfo) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("KGAddSealEX", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            string returnValue = this.ocx.KGAddSealEX(userPin, sealInfo);
            return returnValue;
        }
        
        /// <summary>
        /// Five strings forwarded, including the three reserve arguments, which are passed through
        /// even when unused by the caller.
        /// </summary>
        public virtual string KGRunHandWritten(string deviceType, string copyRight, string reserve1, string reserve2, string reserve3) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("KGRunHandWritten", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            string returnValue = this.ocx.KGRunHandWritten(deviceType, copyRight, reserve1, reserve2, reserve3);
            return returnValue;
        }
        
        /// <summary>
        /// Same five-string shape as the wrapper above, with imageType second. It calls a separate
        /// COM method.
        /// </summary>
        public virtual string KGRunFingerPrints(string deviceType, string imageType, string reserve1, string reserve2, string reserve3) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("KGRunFingerPrints", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            string returnValue = this.ocx.KGRunFingerPrints(deviceType, imageType, reserve1, reserve2, reserve3);
            return returnValue;
        }
        
        /// <summary>
        /// Forwards two strings, the second a reserve argument, and returns the COM string.
        /// </summary>
        public virtual string KGValidateCertificate(string signaCert, string reserve1) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("KGValidateCertificate", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            string returnValue = this.ocx.KGValidateCertificate(signaCert, reserve1);
            return returnValue;
        }
        
        /// <summary>
        /// Six strings, passed positionally in one of the widest signatures here. The validity
        /// bounds are text and are not parsed.
        /// </summary>
        public virtual string KGValidate_GM(string signaCert, string sealCert, string validStart, string validEnd, string certList, string reserve1) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("KGValidate_GM", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            string returnValue = this.ocx.KGValidate_GM(signaCert, sealCert, validStart, validEnd, certList, reserve1);
            return returnValue;
        }
        
        /// <summary>
        /// The only argument is a reserve string, forwarded unchanged.
        /// </summary>
        public virtual string KGGetSignType(string reserve1) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("KGGetSignType", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            string returnValue = this.ocx.KGGetSignType(reserve1);
            return returnValue;
        }
        
        /// <summary>
        /// Takes no arguments and returns the COM string result.
        /// </summary>
        public virtual string KGGetTSURLInfo() {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("KGGetTSURLInfo", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            string returnValue = this.ocx.KGGetTSURLInfo();
            return returnValue;
        }
        
        /// <summary>
        /// Five strings, including credentials and a hash, are forwarded as given. The wrapper
        /// neither stores nor transforms any of them.
        /// </summary>
        public virtual string KGGetTSWithDigest(string hostUrl, string userName, string userPwd, string hashData, string reserve1) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("KGGetTSWithDigest", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            string returnValue = this.ocx.KGGetTSWithDigest(hostUrl, userName, userPwd, hashData, reserve1);
            return returnValue;
        }
        
        /// <summary>
        /// Six strings in declared order, with timeStr passed as text. The returned string carries
        /// the outcome.
        /// </summary>
        public virtual string KGVerifyTSWithReq(string timeStampResponse, string timeStampResult, string certData, string hashData, string timeStr, string reserve1) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("KGVerifyTSWithReq", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            string returnValue = this.ocx.KGVerifyTSWithReq(timeStampResponse, timeStampResult, certData, hashData, timeStr, reserve1);
            return returnValue;
        }
        
        /// <summary>
        /// Forwards two strings and returns the COM string result.
        /// </summary>
        public virtual string KGVerifyGBSealAction(string sESealInfo, string signSN) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("KGVerifyGBSealAction", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            string returnValue = this.ocx.KGVerifyGBSealAction(sESealInfo, signSN);
            return returnValue;
        }
        
        /// <summary>
        /// Forwards one string and returns the COM string result.
        /// </summary>
        public virtual string KGVerifyGBStampAction(string stampData) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("KGVerifyGBStampAction", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            string returnValue = this.ocx.KGVerifyGBStampAction(stampData);
            return returnValue;
        }
        
        /// <summary>
        /// Takes no arguments and returns the COM string result.
        /// </summary>
        public virtual string KGPhoneShieldLic() {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("KGPhoneShieldLic", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            string returnValue = this.ocx.KGPhoneShieldLic();
            return returnValue;
        }
        
        /// <summary>
        /// dllName is forwarded as text only. This wrapper loads nothing itself.
        /// </summary>
        public virtual string KGEQPHandWriter(string value, string dllName, string reserve1) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("KGEQPHandWriter", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            string returnValue = this.ocx.KGEQPHandWriter(value, dllName, reserve1);
            return returnValue;
        }
        
        /// <summary>
        /// The only wrapper with a non-string argument. The uint is forwarded unchanged.
        /// </summary>
        public virtual string KGGetKeySN2(uint tag) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("KGGetKeySN2", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            string returnValue = this.ocx.KGGetKeySN2(tag);
            return returnValue;
        }
        
        /// <summary>
        /// AxHost calls this to connect events once the COM object exists. It reads ocx, so it
        /// depends on AttachInterfaces having already stored the interface.
        /// </summary>
        protected override void CreateSink() {
            try {
                this.eventMulticaster = new AxiWebAssistEventMulticaster(this);
                // Connects the multicaster to the _DiWebAssistEvents connection point. If ocx is
                // null or the object lacks that connection point, the constructor throws, the
                // empty catch leaves cookie null, and the wrapper methods still work without
                // events.
                this.cookie = new System.Windows.Forms.AxHost.ConnectionPointCookie(this.ocx, this.eventMulticaster, typeof(iWebAssistLib._DiWebAssistEvents));
            }
            catch (System.Exception ) {
            }
        }
        
        /// <summary>
        /// AxHost calls this during teardown to release the connection made in CreateSink.
        /// </summary>
        protected override void DetachSink() {
            try {
                // When cookie is null because CreateSink failed, this line throws a
                // NullReferenceException. The catch absorbs it, so teardown continues.
                this.cookie.Disconnect();
            }
            catch (System.Exception ) {
            }
        }
        
        /// <summary>
        /// AxHost calls this after creating the COM object, which makes it the step that enables
        /// every wrapper.
        /// </summary>
        protected override void AttachInterfaces() {
            try {
                // GetOcx returns the underlying COM object, and the cast queries it for
                // _DiWebAssist. If the cast throws, the catch swallows it and ocx stays null, so
                // each wrapper later throws InvalidActiveXStateException instead.
                this.ocx = ((iWebAssistLib._DiWebAssist)(this.GetOcx()));
            }
            catch (System.Exception ) {
            }
        }
    }
    /// <summary>
    /// ClassInterfaceType.None makes COM see this sink only through the interfaces it implements,
    /// here _DiWebAssistEvents. That is the interface the connection point in CreateSink asks for.
    /// </summary>
    [System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public class AxiWebAssistEventMulticaster : iWebAssistLib._DiWebAssistEvents {
        
        /// <summary>
        /// Back-reference to the hosting control, assigned once in the constructor.
        /// </summary>
        private AxiWebAssist parent;
        
        /// <summary>
        /// CreateSink passes the owning control in, so each sink creation builds one multicaster
        /// tied to that AxiWebAssist.
        /// </summary>
        public AxiWebAssistEventMulticaster(AxiWebAssist parent) {
            this.parent = parent;
        }
    }
}
