namespace ElveLor
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// Coclass interface of the component: the dispatch interface and the event interface under the
    /// name the coclass is created by.
    /// </summary>
    [ComImport, Guid("5A9A5BCD-480D-4493-89ED-AFB581A6D2F0"), CoClass(typeof(VALLEMEX_FUN_GTClass))]
    public interface VALLEMEX_FUN_GT : _DFJCA_FUN_GT, _DFJCA_FUN_GTEvents_Event
    {
    }

    /// <summary>
    /// Managed event interface of the source interface. The event provider adds and removes the
    /// handlers through its add_ and remove_ methods.
    /// </summary>
    [ComEventInterface(typeof(_DFJCA_FUN_GTEvents), typeof(_DFJCA_FUN_GTEvents_EventProvider)), ComVisible(false)]
    public interface _DFJCA_FUN_GTEvents_Event
    {
    }
}
