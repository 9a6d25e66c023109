/*
 * Managed handler type for EVENT_FileVerifySignFinish; receives its short result.
 */
namespace ElveLor
{
    using System.Runtime.InteropServices;

    [ComVisible(false)]
    public delegate void _DFJCA_FUN_GTEvents_EVENT_FileVerifySignFinishEventHandler(short result);
}
