using System;

namespace ValreRen
{
	public class MediaTypeChangeEventArgs : EventArgs
	{
		// Index of the media recorder whose media type changed, to support dual-writer media.
		// This enables us to distinguish media type changes caused by different media recorders.
		// Particularly for dual-writer dvd media case.
		private int			m_nRecorderIndex;

		private MediaType	m_mediaType;
		
		public MediaTypeChangeEventArgs(MediaType mediaType,int recorderIndex)
		{
			m_mediaType = mediaType;
			m_nRecorderIndex = recorderIndex;
		}
		
		/// <summary>
		/// Only the new type is carried; a receiver needing the old type must keep it per Recorder.
		/// </summary>
		public MediaType NewType
		{
			get
			{
				return m_mediaType;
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
