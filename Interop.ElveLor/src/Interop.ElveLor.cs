/*
 * Wraps a registered COM component so .NET code can call its methods and subscribe to its four
 * events, each of which passes a single short value. Calls on VALLEMEX_FUN_GTClass go straight to
 * the COM object through extern members identified by DispId. Events flow the other way: each
 * handler added through the event provider gets its own sink helper, which is registered with the
 * component's connection point via Advise and forwards the callback argument to that one handler.
 * The provider finds the connection point on the first add, keeps every sink in one shared list
 * under a lock on itself, and releases the connection point when the last sink of any event is
 * removed.
 */
namespace ElveLor
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Threading;

    /// <summary>
    /// Receives callbacks from the COM component: an instance is passed to IConnectionPoint.Advise,
    /// so the component calls these four methods on it through the _DFJCA_FUN_GTEvents interface.
    /// ClassInterfaceType.None means COM sees no class interface, so the object is reached only
    /// through that event interface. The provider's add methods set only one of the four delegate
    /// fields on each instance they create; the others stay null.
    /// </summary>
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    [ClassInterface(ClassInterfaceType.None)]
    public sealed class _DFJCA_FUN_GTEvents_SinkHelper : _DFJCA_FUN_GTEvents
    {
        /// <summary>
        /// Delegate fields are public so the event provider can assign and compare them directly; a
        /// null field means this sink ignores that event.
        /// </summary>
        public _DFJCA_FUN_GTEvents_EVENT_FileSignProgressChangeEventHandler m_EVENT_FileSignProgressChangeDelegate;
        public _DFJCA_FUN_GTEvents_EVENT_FileVerifySignProgressChangeEventHandler m_EVENT_FileVerifySignProgressChangeDelegate;
        public _DFJCA_FUN_GTEvents_EVENT_FileSignFinishEventHandler m_EVENT_FileSignFinishDelegate;
        public _DFJCA_FUN_GTEvents_EVENT_FileVerifySignFinishEventHandler m_EVENT_FileVerifySignFinishDelegate;
        /// <summary>
        /// Cookie returned by Advise for this sink; the remove methods pass it to Unadvise to
        /// disconnect exactly this sink.
        /// </summary>
        public int m_dwCookie;

        /// <summary>
        /// Every advised sink receives every callback, so this null check is what makes a sink
        /// created for another event ignore this one. Example: with one FileSignFinish sink and one
        /// FileSignProgressChange sink advised, a progress callback of 40 reaches both, but only
        /// the second invokes a handler.
        /// </summary>
        public void EVENT_FileSignProgressChange(short value)
        {
            if (this.m_EVENT_FileSignProgressChangeDelegate != null)
            {
                this.m_EVENT_FileSignProgressChangeDelegate(value);
            }
        }

        /// <summary>
        /// Same forwarding rule as above: a no-op unless the verify-progress delegate was assigned
        /// by add_EVENT_FileVerifySignProgressChange.
        /// </summary>
        public void EVENT_FileVerifySignProgressChange(short value)
        {
            if (this.m_EVENT_FileVerifySignProgressChangeDelegate != null)
            {
                this.m_EVENT_FileVerifySignProgressChangeDelegate(value);
            }
        }

        public void EVENT_FileSignFinish(short value)
        {
            if (this.m_EVENT_FileSignFinishDelegate != null)
            {
                this.m_EVENT_FileSignFinishDelegate(value);
            }
        }

        /// <summary>
        /// Forwards only when this sink was created by add_EVENT_FileVerifySignFinish; sinks for
        /// the other three events return without doing anything.
        /// </summary>
        public void EVENT_FileVerifySignFinish(short value)
        {
            if (this.m_EVENT_FileVerifySignFinishDelegate != null)
            {
                this.m_EVENT_FileVerifySignFinishDelegate(value);
            }
        }

        /// <summary>
        /// Internal, so only code in this assembly creates sinks; all fields start at zero or null
        /// and the provider fills the cookie and one delegate after Advise.
        /// </summary>
        internal _DFJCA_FUN_GTEvents_SinkHelper()
        {
            this.m_dwCookie = 0;
            this.m_EVENT_FileSignProgressChangeDelegate = null;
            this.m_EVENT_FileVerifySignProgressChangeDelegate = null;
            this.m_EVENT_FileSignFinishDelegate = null;
            this.m_EVENT_FileVerifySignFinishDelegate = null;
        }
    }

    internal sealed partial class _DFJCA_FUN_GTEvents_EventProvider : _DFJCA_FUN_GTEvents_Event, IDisposable
    {
        /// <summary>
        /// Set by the constructor from the COM object and kept for the provider's lifetime; Init
        /// asks it for a connection point again whenever the previous one has been released.
        /// </summary>
        private System.Runtime.InteropServices.ComTypes.IConnectionPointContainer m_ConnectionPointContainer;
        /// <summary>
        /// One list shared by all four events, holding every currently advised sink; null before
        /// the first add and again after the last remove, which the remove methods treat as nothing
        /// to do.
        /// </summary>
        private System.Collections.ArrayList m_aEventSinkHelpers;
        /// <summary>
        /// Null until Init runs; the add methods use null here as the signal to initialise, so it
        /// must be cleared whenever it is released.
        /// </summary>
        private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;

        /// <summary>
        /// Looks up the connection point for the event interface by its GUID and starts a fresh,
        /// empty sink list. Called only from the add methods while the provider's lock is held, so
        /// two threads cannot both create a connection point.
        /// </summary>
        private void Init()
        {
            System.Runtime.InteropServices.ComTypes.IConnectionPoint ppCP = null;
            // This IID must match the component's outgoing interface; VALLEMEX_FUN_GTClass names
            // _DFJCA_FUN_GTEvents in ComSourceInterfaces.
            Guid riid = typeof(_DFJCA_FUN_GTEvents).GUID;
            this.m_ConnectionPointContainer.FindConnectionPoint(ref riid, out ppCP);
            this.m_ConnectionPoint = ppCP;
            this.m_aEventSinkHelpers = new System.Collections.ArrayList();
        }

        /// <summary>
        /// Subscribes one handler: every call makes a new sink and a new Advise, even for a handler
        /// already subscribed, so adding a handler twice makes it run twice per event and needs two
        /// removes to undo.
        /// </summary>
        public void add_EVENT_FileSignProgressChange(_DFJCA_FUN_GTEvents_EVENT_FileSignProgressChangeEventHandler handler)
        {
            bool lockTaken = false;
            try
            {
                // Locking on this serialises adds and removes across all four events, since they
                // share the connection point and the list. The lockTaken flag lets the finally
                // block exit the monitor only when Enter actually succeeded.
                Monitor.Enter(this, ref lockTaken);
                if (this.m_ConnectionPoint == null)
                {
                    this.Init();
                }
                _DFJCA_FUN_GTEvents_SinkHelper sinkHelper = new _DFJCA_FUN_GTEvents_SinkHelper();
                int pdwCookie = 0;
                // Advise runs before the handler is stored and before the sink joins the list, so
                // if Advise throws, the sink is dropped and the list is left as it was.
                this.m_ConnectionPoint.Advise(sinkHelper, out pdwCookie);
                sinkHelper.m_dwCookie = pdwCookie;
                sinkHelper.m_EVENT_FileSignProgressChangeDelegate = handler;
                this.m_aEventSinkHelpers.Add(sinkHelper);
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Unsubscribes the first sink whose progress delegate equals the handler; delegate
        /// equality compares target and method, so a newly created delegate for the same method
        /// still matches. Only one sink is removed per call, and a handler with no match is
        /// ignored.
        /// </summary>
        public void remove_EVENT_FileSignProgressChange(_DFJCA_FUN_GTEvents_EVENT_FileSignProgressChangeEventHandler handler)
        {
            bool lockTaken = false;
            try
            {
                Monitor.Enter(this, ref lockTaken);
                if (this.m_aEventSinkHelpers != null)
                {
                    // count is read before any removal and is the total across all four events,
                    // not just this one; the loop stops at the first match, so removing inside it
                    // never skips an element.
                    int count = this.m_aEventSinkHelpers.Count;

                    for (int i = 0; i < count; i++)
                    {
                        _DFJCA_FUN_GTEvents_SinkHelper sinkHelper = (_DFJCA_FUN_GTEvents_SinkHelper) this.m_aEventSinkHelpers[i];

                        if ((sinkHelper.m_EVENT_FileSignProgressChangeDelegate != null) && sinkHelper.m_EVENT_FileSignProgressChangeDelegate.Equals(handler))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(i);
                            // Unadvise uses the cookie saved at add time, so the component stops
                            // calling this sink and no other.
                            this.m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            // count was taken before RemoveAt, so count <= 1 means the list is now
                            // empty. Example: with one finish sink and one progress sink, count is
                            // 2 when the progress sink is removed, so the connection point stays;
                            // removing the finish sink next sees count 1 and releases it.
                            if (count <= 1)
                            {
                                // Releasing the connection point and nulling both fields returns
                                // the provider to its starting state, so the next add calls Init
                                // again.
                                Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Same pattern as add_EVENT_FileSignProgressChange, storing the handler in the
        /// verify-progress field of a new sink.
        /// </summary>
        public void add_EVENT_FileVerifySignProgressChange(_DFJCA_FUN_GTEvents_EVENT_FileVerifySignProgressChangeEventHandler handler)
        {
            bool lockTaken = false;
            try
            {
                Monitor.Enter(this, ref lockTaken);
                if (this.m_ConnectionPoint == null)
                {
                    this.Init();
                }
                _DFJCA_FUN_GTEvents_SinkHelper sinkHelper = new _DFJCA_FUN_GTEvents_SinkHelper();
                int pdwCookie = 0;
                this.m_ConnectionPoint.Advise(sinkHelper, out pdwCookie);
                sinkHelper.m_dwCookie = pdwCookie;
                sinkHelper.m_EVENT_FileVerifySignProgressChangeDelegate = handler;
                this.m_aEventSinkHelpers.Add(sinkHelper);
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Same matching and teardown as remove_EVENT_FileSignProgressChange, comparing only the
        /// verify-progress field.
        /// </summary>
        public void remove_EVENT_FileVerifySignProgressChange(_DFJCA_FUN_GTEvents_EVENT_FileVerifySignProgressChangeEventHandler handler)
        {
            bool lockTaken = false;
            try
            {
                Monitor.Enter(this, ref lockTaken);
                if (this.m_aEventSinkHelpers != null)
                {
                    int count = this.m_aEventSinkHelpers.Count;

                    for (int i = 0; i < count; i++)
                    {
                        _DFJCA_FUN_GTEvents_SinkHelper sinkHelper = (_DFJCA_FUN_GTEvents_SinkHelper) this.m_aEventSinkHelpers[i];

                        if ((sinkHelper.m_EVENT_FileVerifySignProgressChangeDelegate != null) && sinkHelper.m_EVENT_FileVerifySignProgressChangeDelegate.Equals(handler))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(i);
                            this.m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            if (count <= 1)
                            {
                                Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Same pattern as the other add methods, storing the handler in the sign-finish field of a
        /// new sink.
        /// </summary>
        public void add_EVENT_FileSignFinish(_DFJCA_FUN_GTEvents_EVENT_FileSignFinishEventHandler handler)
        {
            bool lockTaken = false;
            try
            {
                Monitor.Enter(this, ref lockTaken);
                if (this.m_ConnectionPoint == null)
                {
                    this.Init();
                }
                _DFJCA_FUN_GTEvents_SinkHelper sinkHelper = new _DFJCA_FUN_GTEvents_SinkHelper();
                int pdwCookie = 0;
                this.m_ConnectionPoint.Advise(sinkHelper, out pdwCookie);
                sinkHelper.m_dwCookie = pdwCookie;
                sinkHelper.m_EVENT_FileSignFinishDelegate = handler;
                this.m_aEventSinkHelpers.Add(sinkHelper);
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Matches on the sign-finish field only; the shared count still decides when the
        /// connection point is released.
        /// </summary>
        public void remove_EVENT_FileSignFinish(_DFJCA_FUN_GTEvents_EVENT_FileSignFinishEventHandler handler)
        {
            bool lockTaken = false;
            try
            {
                Monitor.Enter(this, ref lockTaken);
                if (this.m_aEventSinkHelpers != null)
                {
                    int count = this.m_aEventSinkHelpers.Count;

                    for (int i = 0; i < count; i++)
                    {
                        _DFJCA_FUN_GTEvents_SinkHelper sinkHelper = (_DFJCA_FUN_GTEvents_SinkHelper) this.m_aEventSinkHelpers[i];

                        if ((sinkHelper.m_EVENT_FileSignFinishDelegate != null) && sinkHelper.m_EVENT_FileSignFinishDelegate.Equals(handler))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(i);
                            this.m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            if (count <= 1)
                            {
                                Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Same pattern as the other add methods, storing the handler in the verify-finish field of
        /// a new sink.
        /// </summary>
        public void add_EVENT_FileVerifySignFinish(_DFJCA_FUN_GTEvents_EVENT_FileVerifySignFinishEventHandler handler)
        {
            bool lockTaken = false;
            try
            {
                Monitor.Enter(this, ref lockTaken);
                if (this.m_ConnectionPoint == null)
                {
                    this.Init();
                }
                _DFJCA_FUN_GTEvents_SinkHelper sinkHelper = new _DFJCA_FUN_GTEvents_SinkHelper();
                int pdwCookie = 0;
                this.m_ConnectionPoint.Advise(sinkHelper, out pdwCookie);
                sinkHelper.m_dwCookie = pdwCookie;
                sinkHelper.m_EVENT_FileVerifySignFinishDelegate = handler;
                this.m_aEventSinkHelpers.Add(sinkHelper);
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Matches on the verify-finish field only; releases the connection point when this was the
        /// last sink of any event.
        /// </summary>
        public void remove_EVENT_FileVerifySignFinish(_DFJCA_FUN_GTEvents_EVENT_FileVerifySignFinishEventHandler handler)
        {
            bool lockTaken = false;
            try
            {
                Monitor.Enter(this, ref lockTaken);
                if (this.m_aEventSinkHelpers != null)
                {
                    int count = this.m_aEventSinkHelpers.Count;

                    for (int i = 0; i < count; i++)
                    {
                        _DFJCA_FUN_GTEvents_SinkHelper sinkHelper = (_DFJCA_FUN_GTEvents_SinkHelper) this.m_aEventSinkHelpers[i];

                        if ((sinkHelper.m_EVENT_FileVerifySignFinishDelegate != null) && sinkHelper.m_EVENT_FileVerifySignFinishDelegate.Equals(handler))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(i);
                            this.m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            if (count <= 1)
                            {
                                Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Casting the COM object to IConnectionPointContainer queries it for that interface; an
        /// object that lacks it makes this cast throw InvalidCastException. No connection point is
        /// obtained until the first handler is added.
        /// </summary>
        public _DFJCA_FUN_GTEvents_EventProvider(object obj)
        {
            this.m_ConnectionPointContainer = (System.Runtime.InteropServices.ComTypes.IConnectionPointContainer) obj;
        }

        /// <summary>
        /// Runs this instance's finalizer through reflection: invoking Object.Finalize via its
        /// MethodInfo dispatches to whatever override the instance has. GC.SuppressFinalize then
        /// keeps the garbage collector from running it a second time.
        /// </summary>
        public void Dispose()
        {
            typeof(object).GetMethod("Finalize", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(this, null);
            GC.SuppressFinalize(this);
        }
    }

    /// <summary>
    /// Managed wrapper for the COM class with this CLSID: ComImport makes new create the COM
    /// object, and FCanCreate marks the class as creatable. ComSourceInterfaces names the outgoing
    /// interface whose GUID the event provider's Init looks up.
    /// </summary>
    [ComImport, ComSourceInterfaces(typeof(_DFJCA_FUN_GTEvents)), Guid("01419D2B-9ED5-4FB7-803F-27CC07F35384"), TypeLibType(TypeLibTypeFlags.FCanCreate), ClassInterface(ClassInterfaceType.None)]
    public class VALLEMEX_FUN_GTClass : _DFJCA_FUN_GT, VALLEMEX_FUN_GT, _DFJCA_FUN_GTEvents_Event
    {
        /// <summary>
        /// Every member here is extern with InternalCall, so it has no managed body and the runtime
        /// forwards the call to the COM object; DispId gives each member's dispatch identifier.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(1)]
        public virtual extern bool VALLEMEX_OpenKey();
        [DispId(2), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern void VALLEMEX_CloseKey();
        /// <summary>
        /// Strings cross the boundary as BSTRs in both directions, as the MarshalAs attributes on
        /// parameters and return values declare.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(3)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string VALLEMEX_GetKeySerial();
        [DispId(4), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string VALLEMEX_GetKeyCN();
        [DispId(5), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string VALLEMEX_ExportUserCert(short certid);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(6)] [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string VALLEMEX_GetCertNotAfter();
        [return: MarshalAs(UnmanagedType.BStr)] [DispId(7), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern string VALLEMEX_GetCertKeyID();
        [DispId(8), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string VALLEMEX_GetKeyDevID();
        [DispId(9)] [return: MarshalAs(UnmanagedType.BStr)] [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern string VALLEMEX_GetIssuerDN();
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(10)] [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string VALLEMEX_XSignData([MarshalAs(UnmanagedType.BStr)] string orgtxt);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(11)]
        public virtual extern bool VALLEMEX_XVerifySign([MarshalAs(UnmanagedType.BStr)] string signdata, [MarshalAs(UnmanagedType.BStr)] string signcert);
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(12)]
        public virtual extern string VALLEMEX_SignFile([MarshalAs(UnmanagedType.BStr)] string filePath);
        [DispId(13), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string VALLEMEX_EncryptByPubkey([MarshalAs(UnmanagedType.BStr)] string cert, [MarshalAs(UnmanagedType.BStr)] string orgData);
        [return: MarshalAs(UnmanagedType.BStr)] [DispId(14), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern string VALLEMEX_DecryptDataByPrivateKey([MarshalAs(UnmanagedType.BStr)] string encdata);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(15)]
        public virtual extern void VALLEMEX_SetRememberPin(short time);
        /// <summary>
        /// DispIds mix hex and decimal but form one run from 1 to 0x26: 0x10 is 16 and follows 15,
        /// 20 sits between 0x13 (19) and 0x15 (21), and 30 sits between 0x1d (29) and 0x1f (31).
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(0x10)]
        public virtual extern bool VALLEMEX_OpenKeyWithPsw([MarshalAs(UnmanagedType.BStr)] string psw);
        [DispId(0x11), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern bool initKey();
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(0x12)]
        public virtual extern bool VALLEMEX_IsUsbKeyConnected();
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(0x13)] [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string VALLEMEX_GetKeySerial2([MarshalAs(UnmanagedType.BStr)] string certdata);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(20)] [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string VALLEMEX_GetKeyPubKey([MarshalAs(UnmanagedType.BStr)] string certdata);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(0x15)] [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string VALLEMEX_GetKeyCN2([MarshalAs(UnmanagedType.BStr)] string certdata);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(0x16)] [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string VALLEMEX_SignData([MarshalAs(UnmanagedType.BStr)] string orgtxt);
        [DispId(0x17), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern bool VALLEMEX_VerifySign([MarshalAs(UnmanagedType.BStr)] string orgData, [MarshalAs(UnmanagedType.BStr)] string certdata, [MarshalAs(UnmanagedType.BStr)] string signeddata);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(0x18)]
        public virtual extern bool VALLEMEX_OpenKey2();
        [DispId(0x19), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string VALLEMEX_DecryptDCKeyWithUSBKEY([MarshalAs(UnmanagedType.BStr)] string encdata);
        [DispId(0x1a), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string GetCertUserID([MarshalAs(UnmanagedType.BStr)] string cert);
        [DispId(0x1b), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string GetCertUID([MarshalAs(UnmanagedType.BStr)] string cert);
        [DispId(0x1c), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string GetCertUserOrgCode([MarshalAs(UnmanagedType.BStr)] string cert);
        [DispId(0x1d), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string VALLEMEX_EncryptDCKeyWithCert([MarshalAs(UnmanagedType.BStr)] string certs, [MarshalAs(UnmanagedType.BStr)] string inData);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(30)]
        public virtual extern bool VALLEMEX_VerifySignFile([MarshalAs(UnmanagedType.BStr)] string filePath, [MarshalAs(UnmanagedType.BStr)] string signdata, [MarshalAs(UnmanagedType.BStr)] string signcert);
        /// <summary>
        /// Returns nothing, unlike VALLEMEX_SignFile at DispId 12, which returns a string for the
        /// same filePath argument.
        /// </summary>
        [DispId(0x1f), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern void VALLEMEX_SignFileAsync([MarshalAs(UnmanagedType.BStr)] string filePath);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(0x20)]
        public virtual extern void VALLEMEX_VerifySignFileAsync([MarshalAs(UnmanagedType.BStr)] string filePath, [MarshalAs(UnmanagedType.BStr)] string signdata, [MarshalAs(UnmanagedType.BStr)] string signcert);
        /// <summary>
        /// A property rather than a method: one DispId covers both the get and set accessors, each
        /// marshalled as a BSTR.
        /// </summary>
        [DispId(0x21)]
        public virtual extern string asyncSignResult { [return: MarshalAs(UnmanagedType.BStr)] get; [param: MarshalAs(UnmanagedType.BStr)] set; }
        [DispId(0x22), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern void VALLEMEX_ClearPin();
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(0x23)] [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string VALLEMEX_GenerateKey(short keylen);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(0x24)]
        public virtual extern bool VALLEMEX_EncryptFileWithKey([MarshalAs(UnmanagedType.BStr)] string key, [MarshalAs(UnmanagedType.BStr)] string inFile, [MarshalAs(UnmanagedType.BStr)] string outFile);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(0x25)]
        public virtual extern bool VALLEMEX_DecryptFileWithKey([MarshalAs(UnmanagedType.BStr)] string key, [MarshalAs(UnmanagedType.BStr)] string inFile, [MarshalAs(UnmanagedType.BStr)] string outFile);
        [return: MarshalAs(UnmanagedType.BStr)] [DispId(0x26), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern string VALLEMEX_GetCertNotBefore();
    }
}
