using CWGenericBase;


namespace DDFDTFrameWork
{
	/// <summary>
	/// Hands the DTM, the export file and the invoke id to a pool thread.
	/// </summary>

	[System.Runtime.InteropServices.ComVisible(false)]
	internal class CallExportContainer
	{
		public CWBaseDTM	m_DTMModule;
		public string		m_strFileName;
		public string		m_invokeID;

		public CallExportContainer(CWBaseDTM DTMModule, string strFileName, string invokeID)
		{
			m_DTMModule = DTMModule;
			m_strFileName = strFileName;
			m_invokeID = invokeID;
		}
	}
}
