/*
 * Managed handler type for EVENT_FileSignProgressChange, receiving each short nPos.
 */
namespace ElveLor
{
    using System.Runtime.InteropServices;

    [ComVisible(false)]
    public delegate void _DFJCA_FUN_GTEvents_EVENT_FileSignProgressChangeEventHandler(short nPos);
}
