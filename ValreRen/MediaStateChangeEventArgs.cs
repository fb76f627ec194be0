using System;

namespace ValreRen
{
	public class MediaStateChangeEventArgs : EventArgs
	{
		// Index of the media recorder whose media state changed, to support dual-writer media.
		// This enables us to distinguish media state changes caused by different media recorders.
		// Particularly for dual-writer dvd media case.
		private int			m_nRecorderIndex;

		private MediaState	m_mediaState;

		public MediaStateChangeEventArgs(MediaState mediaState,int recorderIndex)
		{
			m_mediaState = mediaState;
			m_nRecorderIndex = recorderIndex;
		}
		
		/// <summary>
		/// Only the new state is carried, so receivers must track the previous one per recorder.
		/// </summary>
		public MediaState NewState
		{
			get
			{
				return m_mediaState;
			}
		}

		public int Recorder
		{
			get
			{
				return m_nRecorderIndex;
			}
		}
	}
}
