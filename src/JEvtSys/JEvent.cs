/*
 * Carries one event: its ID, a result code, a payload buffer and a listener ID. Read and Write
 * both return the same JEventBuff, so data written into it is what readers see. Write(eRet) also
 * records the result that IsOK checks.
 */
namespace JEvtSys {
    public class JEvent {
        public EEventID				m_eEventID;
        public JError				m_eRetValue;
		public JEventBuff			m_jBuff;
		/// <summary>
		/// The constructors that take no listener ID set this to -1.
		/// </summary>
		public int					m_nUID;	//Event Listener ID to check & action any listener
        
        /// <summary>
        /// Starts with eDefault, eFRET_OK, a new buffer and listener ID -1.
        /// </summary>
        public JEvent() {
            this.m_eEventID		= EEventID.eDefault;
            this.m_eRetValue	= JError.eFRET_OK;
			this.m_jBuff		= new JEventBuff ();
			this.m_nUID			= -1;
        }

        public JEvent(EEventID eEventID) {
            this.m_eEventID		= eEventID;
            this.m_eRetValue	= JError.eFRET_OK;
			this.m_jBuff		= new JEventBuff ();
			this.m_nUID			= -1;
        }

		public JEvent(EEventID eEventID, int nUID ) {
            this.m_eEventID		= eEventID;
			this.m_nUID			= nUID;
            this.m_eRetValue	= JError.eFRET_OK;
			this.m_jBuff		= new JEventBuff ();
        }
		
		public JEventBuff Read() {
			return m_jBuff;
		}

		/// <summary>
		/// Passing true calls ResetReadIdx before returning, so reading can start again from the
		/// beginning of the buffer; false returns the buffer unchanged.
		/// </summary>
		public JEventBuff Read( bool bReset ) {
			if ( bReset == true ) {
				m_jBuff.ResetReadIdx ();
			}
			return m_jBuff;
		}
		
		public bool IsOK() {
			return m_eRetValue == JError.eFRET_OK;
		}

		/// <summary>
		/// Sets the result code first, so IsOK reflects eRet from then on; the buffer returned is
		/// the one Read returns.
		/// </summary>
		public JEventBuff Write( JError eRet ) {
			m_eRetValue = eRet;
			return m_jBuff;
        }

		public JEventBuff Write() {
			return m_jBuff;
        }

		/// <summary>
		/// Returns false for each listed REQ or ACK ID and true for every other ID, including
		/// eDefault from the parameterless constructor.
		/// </summary>
		public bool popupWaiting
		{
			get
			{
				switch ( m_eEventID )
				{
				case EEventID.ePVEFinish_REQ:
				case EEventID.ePVEFinish_ACK:
				case EEventID.eUnitGainExp_REQ:
				case EEventID.eUnitGainExp_ACK:
				case EEventID.eUnitEvolution_REQ:
				case EEventID.eUnitEvolution_ACK:
				case EEventID.eUnitOverLimit_REQ:
				case EEventID.eUnitOverLimit_ACK:
				case EEventID.eUnitUpgrade_REQ:
				case EEventID.eUnitUpgrade_ACK:
				case EEventID.eItemUpgrade_REQ:
				case EEventID.eItemUpgrade_ACK:
				case EEventID.eItemEvolution_REQ:
				case EEventID.eItemEvolution_ACK:
				case EEventID.eItemOverLimit_REQ:
				case EEventID.eItemOverLimit_ACK:
				case EEventID.eTutoUpdate_REQ:
				case EEventID.eTutoUpdate_ACK:
				case EEventID.eDeviceConfirm_REQ:
				case EEventID.eDeviceConfirm_ACK:
				case EEventID.eStoryUpdate_REQ:
				case EEventID.eStoryUpdate_ACK:
				case EEventID.eTutoComplete_REQ:
				case EEventID.eTutoComplete_ACK:
				case EEventID.eUnitDecompose_REQ:
				case EEventID.eUnitDecompose_ACK:
				case EEventID.eItemDecompose_REQ:
				case EEventID.eItemDecompose_ACK:
				case EEventID.eEventList_REQ:
				case EEventID.eEventList_ACK:
				case EEventID.eBossDamageUpdate_REQ:
				case EEventID.eBossDamageUpdate_ACK:
				case EEventID.eHomeNewCheck_REQ:
				case EEventID.eHomeNewCheck_ACK:
				case EEventID.eDynamicDataUpdate_REQ:
				case EEventID.eDynamicDataUpdate_ACK:
				case EEventID.eNewNoticeGet_REQ:
				case EEventID.eNewNoticeGet_ACK:
					return false;
				}
				return true;
			}
		}
    }

} //..namespace JEvtSys
