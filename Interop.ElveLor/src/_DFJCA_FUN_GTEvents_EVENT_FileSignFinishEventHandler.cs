/*
 * Managed handler type for EVENT_FileSignFinish; receives its short result.
 */
namespace ElveLor
{
    using System.Runtime.InteropServices;

    [ComVisible(false)]
    public delegate void _DFJCA_FUN_GTEvents_EVENT_FileSignFinishEventHandler(short result);
}
