namespace DDFDTFrameWork
{
	/// <summary>
	/// Hands the caller (the DTM or the job) and the invoke id to a pool thread.
	/// </summary>

	[System.Runtime.InteropServices.ComVisible(false)]
	internal class CallUpDownloadContainer
	{
		public object	m_o;
		public string	m_invokeID;

		public CallUpDownloadContainer(object o, string invokeID)
		{
			m_o = o;
			m_invokeID = invokeID;
		}
	}
}
