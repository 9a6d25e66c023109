/*
 * Hosts an ActiveX control in Windows Forms and exposes its one property, its methods and its four
 * events as .NET members. Every property accessor and method first checks the ocx field and throws
 * AxHost.InvalidActiveXStateException when it is null. Otherwise it forwards its arguments
 * unchanged and returns the control's result as is. AxHost fills ocx in AttachInterfaces once the
 * control exists. CreateSink then connects an AxVALLEMEX_FUN_GTEventMulticaster to the control's
 * event interface, so that callbacks reach the RaiseOn methods that fire the public events, and
 * DetachSink undoes that connection. Until AttachInterfaces has bound ocx, no property or method
 * can be used.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.ComponentModel;

using ElveLor;

namespace AxElveLor
{
	/// <summary>
	/// The Clsid attribute and the base constructor call carry the same GUID, and AxHost uses it to
	/// create the COM object. DefaultEvent picks the event the designer wires up when the control
	/// is double-clicked.
	/// </summary>
	[DesignTimeVisible(true)]
	[DefaultEvent("EVENT_FileSignProgressChange")]
	[AxHost.Clsid("{01419d2b-9ed5-4fb7-803f-27cc07f35384}")]
	public class AxVALLEMEX_FUN_GT : AxHost
	{
		/// <summary>
		/// Typed interface to the live control, assigned only in AttachInterfaces. It is null
		/// before that, or if the cast there failed, and every member's guard tests it.
		/// </summary>
		private _DFJCA_FUN_GT ocx;
		/// <summary>
		/// Sink that receives the control's event callbacks. Keeping it in a field keeps it
		/// referenced for as long as the connection made in CreateSink is open.
		/// </summary>
		private AxVALLEMEX_FUN_GTEventMulticaster eventMulticaster;
		/// <summary>
		/// Handle for the connection-point subscription made in CreateSink. DetachSink disconnects
		/// through it.
		/// </summary>
		private AxHost.ConnectionPointCookie cookie;
		
		/// <summary>
		/// Only the class GUID is handed to AxHost here. The COM object is created later by AxHost,
		/// so ocx is still null when this constructor returns.
		/// </summary>
		public AxVALLEMEX_FUN_GT() : base("01419d2b-9ed5-4fb7-803f-27cc07f35384") {}

		#region 'DirectAccess_Prop'

		#region Property Access

		#region 'ActiveX_Property'
		/// <summary>
		/// Hidden serialization keeps the value out of designer-generated form code, so it is read
		/// from and written to the control on every access instead of being restored at load.
		/// DispId 33 is the dispatch id the control uses for this property.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DispId(33)]
		public virtual string asyncSignResult
		{
			get
			{
				if (ocx == null)
				{
					// Throwing here instead of dereferencing null gives the caller the member name
					// and the access kind (get or set) in the exception.
					throw new AxHost.InvalidActiveXStateException("asyncSignResult", AxHost.ActiveXInvokeKind.PropertyGet);
				}
				return ocx.asyncSignResult;
				
			}
			set
			{
				if (ocx == null)
				{
					throw new AxHost.InvalidActiveXStateException("asyncSignResult", AxHost.ActiveXInvokeKind.PropertySet);
				}
				ocx.asyncSignResult = value;
				
			}
		}
		#endregion

		#endregion

		#endregion
				
		#region 'Events'

		#region Event Declarations
		
		/// <summary>
		/// These events are raised only through the RaiseOn methods below, which the multicaster
		/// calls when the control fires a callback. The sender handlers receive is this wrapper.
		/// </summary>
		public event _DFJCA_FUN_GTEvents_EVENT_FileSignProgressChangeEventHandler EVENT_FileSignProgressChange;
		public event _DFJCA_FUN_GTEvents_EVENT_FileVerifySignProgressChangeEventHandler EVENT_FileVerifySignProgressChange;
		public event _DFJCA_FUN_GTEvents_EVENT_FileSignFinishEventHandler EVENT_FileSignFinish;
		public event _DFJCA_FUN_GTEvents_EVENT_FileVerifySignFinishEventHandler EVENT_FileVerifySignFinish;

		#endregion

		#endregion

		#region 'DirectAccess_Method'

		#region Methods
		
		/// <summary>
		/// Like every method below, this throws InvalidActiveXStateException if the control has not
		/// attached yet. Otherwise it hands the control's return value back without checking or
		/// changing it.
		/// </summary>
		public virtual bool VALLEMEX_OpenKey() 
		{					
			if (ocx == null) 
			{
				throw new AxHost.InvalidActiveXStateException("VALLEMEX_OpenKey", AxHost.ActiveXInvokeKind.MethodInvoke);
			}
			bool returnValue = ocx.VALLEMEX_OpenKey();
        		
			return returnValue;
				
		}
				
		public virtual void VALLEMEX_CloseKey() 
		{					
			if (ocx == null) 
			{
				throw new AxHost.InvalidActiveXStateException("VALLEMEX_CloseKey", AxHost.ActiveXInvokeKind.MethodInvoke);
			}
			ocx.VALLEMEX_CloseKey();
				
		}
				
		public virtual string VALLEMEX_GetKeySerial() 
		{					
			if (ocx == null) 
			{
				throw new AxHost.InvalidActiveXStateException("VALLEMEX_GetKeySerial", AxHost.ActiveXInvokeKind.MethodInvoke);
			}
			string returnValue = ocx.VALLEMEX_GetKeySerial();
        		
			return returnValue;
				
		}
				
		public virtual string VALLEMEX_GetKeyCN() 
		{					
			if (ocx == null) 
			{
				throw new AxHost.InvalidActiveXStateException("VALLEMEX_GetKeyCN", AxHost.ActiveXInvokeKind.MethodInvoke);
			}
			string returnValue = ocx.VALLEMEX_GetKeyCN();
        		
			return returnValue;
				
		}
				
		/// <summary>
		/// certid crosses to the control as a 16-bit short, so a caller holding an int must narrow
		/// it first.
		/// </summary>
		public virtual string VALLEMEX_ExportUserCert(short certid) 
		{					
			if (ocx == null) 
			{
				throw new AxHost.InvalidActiveXStateException("VALLEMEX_ExportUserCert", AxHost.ActiveXInvokeKind.MethodInvoke);
			}
			string returnValue = ocx.VALLEMEX_ExportUserCert(certid);
        		
			return returnValue;
				
		}
				
		public virtual string VALLEMEX_GetCertNotAfter() 
		{					
			if (ocx == null) 
			{
				throw new AxHost.InvalidActiveXStateException("VALLEMEX_GetCertNotAfter", AxHost.ActiveXInvokeKind.MethodInvoke);
			}
			string returnValue = ocx.VALLEMEX_GetCertNotAfter();
        		
			return returnValue;
				
		}
				
		public virtual string VALLEMEX_GetCertKeyID() 
		{					
			if (ocx == null) 
			{
				throw new AxHost.InvalidActiveXStateException("VALLEMEX_GetCertKeyID", AxHost.ActiveXInvokeKind.MethodInvoke);
			}
			string returnValue = ocx.VALLEMEX_GetCertKeyID();
        		
			return returnValue;
				
		}
				
		public virtual string VALLEMEX_GetKeyDevID() 
		{					
			if (ocx == null) 
			{
				throw new AxHost.InvalidActiveXStateException("VALLEMEX_GetKeyDevID", AxHost.ActiveXInvokeKind.MethodInvoke);
			}
			string returnValue = ocx.VALLEMEX_GetKeyDevID();
        		
			return returnValue;
				
		}
				
		public virtual string VALLEMEX_GetIssuerDN() 
		{					
			if (ocx == null) 
			{
				throw new AxHost.InvalidActiveXStateException("VALLEMEX_GetIssuerDN", AxHost.ActiveXInvokeKind.MethodInvoke);
			}
			string returnValue = ocx.VALLEMEX_GetIssuerDN();
        		
			return returnValue;
				
		}
				
		/// <summary>
		/// orgtxt is passed through as is; any encoding or empty-string handling happens inside the
		/// control, not here.
		/// </summary>
		public virtual string VALLEMEX_XSignData(string orgtxt) 
		{					
			if (ocx == null) 
			{
				throw new AxHost.InvalidActiveXStateException("VALLEMEX_XSignData", AxHost.ActiveXInvokeKind.MethodInvoke);
			}
			string returnValue = ocx.VALLEMEX_XSignData(orgtxt);
        		
			return returnValue;
				
		}
				
		public virtual bool VALLEMEX_XVerifySign(string signdata, string signcert) 
		{					
			if (ocx == null) 
			{
				throw new AxHost.InvalidActiveXStateException("VALLEMEX_XVerifySign", AxHost.ActiveXInvokeKind.MethodInvoke);
			}
			bool returnValue = ocx.VALLEMEX_XVerifySign(signdata, signcert);
        		
			return returnValue;
				
		}
				
		public virtual string VALLEMEX_SignFile(string filePath) 
		{					
			if (ocx == null) 
			{
				throw new AxHost.InvalidActiveXStateException("VALLEMEX_SignFile", AxHost.ActiveXInvokeKind.MethodInvoke);
			}
			string returnValue = ocx.VALLEMEX_SignFile(filePath);
        		
			return returnValue;
				
		}
				
		public virtual string VALLEMEX_EncryptByPubkey(string cert, string orgData) 
		{					
			if (ocx == null) 
			{
				throw new AxHost.InvalidActiveXStateException("VALLEMEX_EncryptByPubkey", AxHost.ActiveXInvokeKind.MethodInvoke);
			}
			string returnValue = ocx.VALLEMEX_EncryptByPubkey(cert, orgData);
        		
			return returnValue;
				
		}
				
		public virtual string VALLEMEX_DecryptDataByPrivateKey(string encdata) 
		{					
			if (ocx == null) 
			{
				throw new AxHost.InvalidActiveXStateException("VALLEMEX_DecryptDataByPrivateKey", AxHost.ActiveXInvokeKind.MethodInvoke);
			}
			string returnValue = ocx.VALLEMEX_DecryptDataByPrivateKey(encdata);
        		
			return returnValue;
				
		}
				
		/// <summary>
		/// time is passed as a short with no range check on this side, so the control alone decides
		/// how zero or negative values behave.
		/// </summary>
		public virtual void VALLEMEX_SetRememberPin(short time) 
		{					
			if (ocx == null) 
			{
				throw new AxHost.InvalidActiveXStateException("VALLEMEX_SetRememberPin", AxHost.ActiveXInvokeKind.MethodInvoke);
			}
			ocx.VALLEMEX_SetRememberPin(time);
				
		}
				
		public virtual bool VALLEMEX_OpenKeyWithPsw(string psw) 
		{					
			if (ocx == null) 
			{
				throw new AxHost.InvalidActiveXStateException("VALLEMEX_OpenKeyWithPsw", AxHost.ActiveXInvokeKind.MethodInvoke);
			}
			bool returnValue = ocx.VALLEMEX_OpenKeyWithPsw(psw);
        		
			return returnValue;
				
		}
				
		public virtual bool initKey() 
		{					
			if (ocx == null) 
			{
				throw new AxHost.InvalidActiveXStateException("initKey", AxHost.ActiveXInvokeKind.MethodInvoke);
			}
			bool returnValue = ocx.initKey();
        		
			return returnValue;
				
		}
				
		public virtual bool VALLEMEX_IsUsbKeyConnected() 
		{					
			if (ocx == null) 
			{
				throw new AxHost.InvalidActiveXStateException("VALLEMEX_IsUsbKeyConnected", AxHost.ActiveXInvokeKind.MethodInvoke);
			}
			bool returnValue = ocx.VALLEMEX_IsUsbKeyConnected();
        		
			return returnValue;
				
		}
				
		public virtual string VALLEMEX_GetKeySerial2(string certdata) 
		{					
			if (ocx == null) 
			{
				throw new AxHost.InvalidActiveXStateException("VALLEMEX_GetKeySerial2", AxHost.ActiveXInvokeKind.MethodInvoke);
			}
			string returnValue = ocx.VALLEMEX_GetKeySerial2(certdata);
        		
			return returnValue;
				
		}
				
		public virtual string VALLEMEX_GetKeyPubKey(string certdata) 
		{					
			if (ocx == null) 
			{
				throw new AxHost.InvalidActiveXStateException("VALLEMEX_GetKeyPubKey", AxHost.ActiveXInvokeKind.MethodInvoke);
			}
			string returnValue = ocx.VALLEMEX_GetKeyPubKey(certdata);
        		
			return returnValue;
				
		}
				
		public virtual string VALLEMEX_GetKeyCN2(string certdata) 
		{					
			if (ocx == null) 
			{
				throw new AxHost.InvalidActiveXStateException("VALLEMEX_GetKeyCN2", AxHost.ActiveXInvokeKind.MethodInvoke);
			}
			string returnValue = ocx.VALLEMEX_GetKeyCN2(certdata);
        		
			return returnValue;
				
		}
				
		public virtual string VALLEMEX_SignData(string orgtxt) 
		{					
			if (ocx == null) 
			{
				throw new AxHost.InvalidActiveXStateException("VALLEMEX_SignData", AxHost.ActiveXInvokeKind.MethodInvoke);
			}
			string returnValue = ocx.VALLEMEX_SignData(orgtxt);
        		
			return returnValue;
				
		}
				
		public virtual bool VALLEMEX_VerifySign(string orgData, string certdata, string signeddata) 
		{					
			if (ocx == null) 
			{
				throw new AxHost.InvalidActiveXStateException("VALLEMEX_VerifySign", AxHost.ActiveXInvokeKind.MethodInvoke);
			}
			bool returnValue = ocx.VALLEMEX_VerifySign(orgData, certdata, signeddata);
        		
			return returnValue;
				
		}
				
		public virtual bool VALLEMEX_OpenKey2() 
		{					
			if (ocx == null) 
			{
				throw new AxHost.InvalidActiveXStateException("VALLEMEX_OpenKey2", AxHost.ActiveXInvokeKind.MethodInvoke);
			}
			bool returnValue = ocx.VALLEMEX_OpenKey2();
        		
			return returnValue;
				
		}
				
		public virtual string VALLEMEX_DecryptDCKeyWithUSBKEY(string encdata) 
		{					
			if (ocx == null) 
			{
				throw new AxHost.InvalidActiveXStateException("VALLEMEX_DecryptDCKeyWithUSBKEY", AxHost.ActiveXInvokeKind.MethodInvoke);
			}
			string returnValue = ocx.VALLEMEX_DecryptDCKeyWithUSBKEY(encdata);
        		
			return returnValue;
				
		}
				
		public virtual string GetCertUserID(string cert) 
		{					
			if (ocx == null) 
			{
				throw new AxHost.InvalidActiveXStateException("GetCertUserID", AxHost.ActiveXInvokeKind.MethodInvoke);
			}
			string returnValue = ocx.GetCertUserID(cert);
        		
			return returnValue;
				
		}
				
		public virtual string GetCertUID(string cert) 
		{					
			if (ocx == null) 
			{
				throw new AxHost.InvalidActiveXStateException("GetCertUID", AxHost.ActiveXInvokeKind.MethodInvoke);
			}
			string returnValue = ocx.GetCertUID(cert);
        		
			return returnValue;
				
		}
				
		public virtual string GetCertUserOrgCode(string cert) 
		{					
			if (ocx == null) 
			{
				throw new AxHost.InvalidActiveXStateException("GetCertUserOrgCode", AxHost.ActiveXInvokeKind.MethodInvoke);
			}
			string returnValue = ocx.GetCertUserOrgCode(cert);
        		
			return returnValue;
				
		}
				
		public virtual string VALLEMEX_EncryptDCKeyWithCert(string certs, string inData) 
		{					
			if (ocx == null) 
			{
				throw new AxHost.InvalidActiveXStateException("VALLEMEX_EncryptDCKeyWithCert", AxHost.ActiveXInvokeKind.MethodInvoke);
			}
			string returnValue = ocx.VALLEMEX_EncryptDCKeyWithCert(certs, inData);
        		
			return returnValue;
				
		}
				
		public virtual bool VALLEMEX_VerifySignFile(string filePath, string signdata, string signcert) 
		{					
			if (ocx == null) 
			{
				throw new AxHost.InvalidActiveXStateException("VALLEMEX_VerifySignFile", AxHost.ActiveXInvokeKind.MethodInvoke);
			}
			bool returnValue = ocx.VALLEMEX_VerifySignFile(filePath, signdata, signcert);
        		
			return returnValue;
				
		}
				
		/// <summary>
		/// The method returns nothing itself. Any outcome can only reach the caller through the
		/// control's event callbacks, and those are delivered only if CreateSink managed to connect
		/// the sink.
		/// </summary>
		public virtual void VALLEMEX_SignFileAsync(string filePath) 
		{					
			if (ocx == null) 
			{
				throw new AxHost.InvalidActiveXStateException("VALLEMEX_SignFileAsync", AxHost.ActiveXInvokeKind.MethodInvoke);
			}
			ocx.VALLEMEX_SignFileAsync(filePath);
				
		}
				
		/// <summary>
		/// Like VALLEMEX_SignFileAsync, but the results arrive through the FileVerifySign events.
		/// </summary>
		public virtual void VALLEMEX_VerifySignFileAsync(string filePath, string signdata, string signcert) 
		{					
			if (ocx == null) 
			{
				throw new AxHost.InvalidActiveXStateException("VALLEMEX_VerifySignFileAsync", AxHost.ActiveXInvokeKind.MethodInvoke);
			}
			ocx.VALLEMEX_VerifySignFileAsync(filePath, signdata, signcert);
				
		}
				
		public virtual void VALLEMEX_ClearPin() 
		{					
			if (ocx == null) 
			{
				throw new AxHost.InvalidActiveXStateException("VALLEMEX_ClearPin", AxHost.ActiveXInvokeKind.MethodInvoke);
			}
			ocx.VALLEMEX_ClearPin();
				
		}
				
		/// <summary>
		/// keylen is forwarded as a short without validation, and the generated key comes back as a
		/// string from the control.
		/// </summary>
		public virtual string VALLEMEX_GenerateKey(short keylen) 
		{					
			if (ocx == null) 
			{
				throw new AxHost.InvalidActiveXStateException("VALLEMEX_GenerateKey", AxHost.ActiveXInvokeKind.MethodInvoke);
			}
			string returnValue = ocx.VALLEMEX_GenerateKey(keylen);
        		
			return returnValue;
				
		}
				
		/// <summary>
		/// The returned bool is the control's own success flag; no exception is raised here when it
		/// reports false.
		/// </summary>
		public virtual bool VALLEMEX_EncryptFileWithKey(string key, string inFile, string outFile) 
		{					
			if (ocx == null) 
			{
				throw new AxHost.InvalidActiveXStateException("VALLEMEX_EncryptFileWithKey", AxHost.ActiveXInvokeKind.MethodInvoke);
			}
			bool returnValue = ocx.VALLEMEX_EncryptFileWithKey(key, inFile, outFile);
        		
			return returnValue;
				
		}
				
		public virtual bool VALLEMEX_DecryptFileWithKey(string key, string inFile, string outFile) 
		{					
			if (ocx == null) 
			{
				throw new AxHost.InvalidActiveXStateException("VALLEMEX_DecryptFileWithKey", AxHost.ActiveXInvokeKind.MethodInvoke);
			}
			bool returnValue = ocx.VALLEMEX_DecryptFileWithKey(key, inFile, outFile);
        		
			return returnValue;
				
		}
				
		public virtual string VALLEMEX_GetCertNotBefore() 
		{					
			if (ocx == null) 
			{
				throw new AxHost.InvalidActiveXStateException("VALLEMEX_GetCertNotBefore", AxHost.ActiveXInvokeKind.MethodInvoke);
			}
			string returnValue = ocx.VALLEMEX_GetCertNotBefore();
        		
			return returnValue;
				
		}

		#endregion

		#region 'Event Delegators'
		
		/// <summary>
		/// AxHost calls this after the COM object exists. It builds the sink and subscribes it to
		/// the control's event interface. If anything fails, the exception is caught, cookie may
		/// stay null and the public events never fire, while properties and methods still work.
		/// </summary>
		protected override void CreateSink() 
		{
			try 
			{
				// The multicaster is given this wrapper so that its callbacks can reach the
				// internal RaiseOn methods.
				eventMulticaster = new AxVALLEMEX_FUN_GTEventMulticaster(this);
				// The interface type selects which connection point the sink joins. The
				// multicaster implements that interface, which is what lets the control call into
				// it.
				cookie = new AxHost.ConnectionPointCookie(ocx, eventMulticaster, typeof(_DFJCA_FUN_GTEvents));
			}
			catch (Exception ) 
			{
			}
		}

		
		/// <summary>
		/// AxHost calls this when the control is torn down. Disconnecting stops further callbacks
		/// into the multicaster. If CreateSink never assigned cookie, the exception from calling
		/// Disconnect on it is caught here.
		/// </summary>
		protected override void DetachSink()
		{
			try 
			{
				cookie.Disconnect();
			}
			catch (Exception ) 
			{
			} 
		}
		
		/// <summary>
		/// AxHost calls this once the underlying object is available. GetOcx returns that object
		/// and the cast binds it to ocx. If the object does not implement _DFJCA_FUN_GT, the cast
		/// throws, the catch leaves ocx null, and every property and method then fails with
		/// InvalidActiveXStateException.
		/// </summary>
		protected override void AttachInterfaces() 
		{
			try 
			{
				ocx = (_DFJCA_FUN_GT) GetOcx();
			}
			catch(Exception ) 
			{
			}
		}


		#endregion

		#endregion

		#region 'Raise Events'

		
		/// <summary>
		/// Each RaiseOn method invokes its event only when it has subscribers; with none, the
		/// control's callback is simply dropped. The sender comes from the multicaster, which
		/// always passes this wrapper.
		/// </summary>
		internal void RaiseOnEVENT_FileSignFinish(object sender, _DFJCA_FUN_GTEvents_EVENT_FileSignFinishEvent e) 
		{
			if (EVENT_FileSignFinish != null) 
			{
				EVENT_FileSignFinish(sender, e);
			}
		}

		internal void RaiseOnEVENT_FileSignProgressChange(object sender, _DFJCA_FUN_GTEvents_EVENT_FileSignProgressChangeEvent e) 
		{
			if (EVENT_FileSignProgressChange != null) 
			{
				EVENT_FileSignProgressChange(sender, e);
			}
		}

		internal void RaiseOnEVENT_FileVerifySignFinish(object sender, _DFJCA_FUN_GTEvents_EVENT_FileVerifySignFinishEvent e) 
		{
			if (EVENT_FileVerifySignFinish != null) 
			{
				EVENT_FileVerifySignFinish(sender, e);
			}
		}

		internal void RaiseOnEVENT_FileVerifySignProgressChange(object sender, _DFJCA_FUN_GTEvents_EVENT_FileVerifySignProgressChangeEvent e) 
		{
			if (EVENT_FileVerifySignProgressChange != null) 
			{
				EVENT_FileVerifySignProgressChange(sender, e);
			}
		}
		
		
		#endregion
	}
}
