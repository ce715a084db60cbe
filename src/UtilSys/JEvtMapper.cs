// Maps reply ids (EReq / EEventID _ACK values) to the handlers of a network client.
using System;
using System.Collections.Generic;
using JEvtSys;

namespace UtilSys
{
	public abstract class JEvtMapper
	{
		public delegate JError EvtFun(JEvent jEvt);

		protected Dictionary<Int16, EvtFun> m_jevtMapper = new Dictionary<Int16, EvtFun>();

		protected JEvtMapper()
		{
			InitializeJEvtMapper();
		}

		protected abstract void InitializeJEvtMapper();

		public EvtFun GetEvtHandler(int nEventID)
		{
			EvtFun evtFun;
			if (m_jevtMapper.TryGetValue((Int16)nEventID, out evtFun))
			{
				return evtFun;
			}
			return null;
		}
	}
}
