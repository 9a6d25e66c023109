/*
 * Turns the control's COM event callbacks into .NET events. Each of the four callbacks on
 * AxVALLEMEX_FUN_GTEventMulticaster packs its single short argument into the matching event-args
 * class. It then calls the parent wrapper's RaiseOn method with the wrapper as sender. The
 * delegates declared here are the types of that wrapper's public events.
 */
using System.Runtime.InteropServices;
using System.Windows.Forms;

using ElveLor;

namespace AxElveLor
{
	public delegate void _DFJCA_FUN_GTEvents_EVENT_FileSignFinishEventHandler(object sender, _DFJCA_FUN_GTEvents_EVENT_FileSignFinishEvent e);
	public class _DFJCA_FUN_GTEvents_EVENT_FileSignFinishEvent 
	{
		/// <summary>
		/// The raw short the control passes, copied without interpretation; no meaning is given to
		/// particular values here.
		/// </summary>
		public short result;

			public _DFJCA_FUN_GTEvents_EVENT_FileSignFinishEvent(short result) 
			{
			this.result = result;
		}

	}
	public delegate void _DFJCA_FUN_GTEvents_EVENT_FileSignProgressChangeEventHandler(object sender, _DFJCA_FUN_GTEvents_EVENT_FileSignProgressChangeEvent e);
	public class _DFJCA_FUN_GTEvents_EVENT_FileSignProgressChangeEvent 
	{
		/// <summary>
		/// The raw progress value from the control, forwarded unchanged with no range check.
		/// </summary>
		public short nPos;

			public _DFJCA_FUN_GTEvents_EVENT_FileSignProgressChangeEvent(short nPos) 
			{
			this.nPos = nPos;
		}

	}
	public delegate void _DFJCA_FUN_GTEvents_EVENT_FileVerifySignFinishEventHandler(object sender, _DFJCA_FUN_GTEvents_EVENT_FileVerifySignFinishEvent e);
	public class _DFJCA_FUN_GTEvents_EVENT_FileVerifySignFinishEvent 
	{
		public short result;

		public _DFJCA_FUN_GTEvents_EVENT_FileVerifySignFinishEvent(short result) 
		{
			this.result = result;
		}

	}
	public delegate void _DFJCA_FUN_GTEvents_EVENT_FileVerifySignProgressChangeEventHandler(object sender, _DFJCA_FUN_GTEvents_EVENT_FileVerifySignProgressChangeEvent e);
	public class _DFJCA_FUN_GTEvents_EVENT_FileVerifySignProgressChangeEvent 
	{
		public short nPos;

		public _DFJCA_FUN_GTEvents_EVENT_FileVerifySignProgressChangeEvent(short nPos) 
		{
			this.nPos = nPos;
		}

	}

	/// <summary>
	/// With ClassInterface None, COM sees only the implemented _DFJCA_FUN_GTEvents interface, which
	/// is the interface the connection point calls through.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	public class AxVALLEMEX_FUN_GTEventMulticaster : _DFJCA_FUN_GTEvents
	{
		
		/// <summary>
		/// The wrapper whose events get raised. It is set once in the constructor and used as the
		/// sender for every event.
		/// </summary>
		private AxVALLEMEX_FUN_GT parent;

		public AxVALLEMEX_FUN_GTEventMulticaster(AxVALLEMEX_FUN_GT parent)
		{
			this.parent = parent;
		}

		

		/// <summary>
		/// For example, a callback with result 0 produces an event whose result field is 0 and
		/// whose sender is parent, not this sink.
		/// </summary>
		virtual public void EVENT_FileSignFinish(short result)
		{
			_DFJCA_FUN_GTEvents_EVENT_FileSignFinishEvent e = new _DFJCA_FUN_GTEvents_EVENT_FileSignFinishEvent(result);
			parent.RaiseOnEVENT_FileSignFinish(parent, e);
		}

		virtual public void EVENT_FileSignProgressChange(short nPos)
		{
			_DFJCA_FUN_GTEvents_EVENT_FileSignProgressChangeEvent e = new _DFJCA_FUN_GTEvents_EVENT_FileSignProgressChangeEvent(nPos);
			parent.RaiseOnEVENT_FileSignProgressChange(parent, e);
		}

		virtual public void EVENT_FileVerifySignFinish(short result)
		{
			_DFJCA_FUN_GTEvents_EVENT_FileVerifySignFinishEvent e = new _DFJCA_FUN_GTEvents_EVENT_FileVerifySignFinishEvent(result);
			parent.RaiseOnEVENT_FileVerifySignFinish(parent, e);
		}

		virtual public void EVENT_FileVerifySignProgressChange(short nPos)
		{
			_DFJCA_FUN_GTEvents_EVENT_FileVerifySignProgressChangeEvent e = new _DFJCA_FUN_GTEvents_EVENT_FileVerifySignProgressChangeEvent(nPos);
			parent.RaiseOnEVENT_FileVerifySignProgressChange(parent, e);
		}

		
	}
}
