using CodeWrights.BaseDefinitions;
using DeviceDriverAccess;
using CWGenericBase;


namespace DDFDTFrameWork
{
	/// <summary>
	/// a host menu structure...
	/// </summary>

	[System.Runtime.InteropServices.ComVisible(false)]
	public class HostResource : PacResource
	{	
		/////////////////////////////////////////////////////////////////////
		// Member variables

		private CWBaseDTM		_DTMModule;
		/// <summary>
		/// Each row holds name, type and label; every entry is a VAR with an empty label.
		/// </summary>
		private string[,]		_strMenuEntries =  {{"__DDC_ADDONS.0.PD_TAG",				    "VAR", ""},
													{"__DDC_ADDONS.0.DEV_ID",			    	"VAR", ""},
													{"__DDC_ADDONS.0.NODE_ADDRESS",			    "VAR", ""},
													{"__DDC_ADDONS.0.testblubber",	            "VAR", ""},
													{"__RESOURCE_BLOCK_2.0.DEV_REV",            "VAR", ""}};
		

		public HostResource(CWBaseDTM DTMModule) : base(DTMModule)
		{
			_DTMModule = DTMModule;
		}

		//===================================================================================================

		/// <summary>
		/// answer requests of the DTM for the menu structure of host supplied... 
		/// </summary>
		/// <param name="strScope">specifier for the "area of interest"</param>
		/// <param name="strMenuName">name of the requested menu</param>
		/// <returns>array of {name, type ["MENU"|"VAR"|"METHOD"], label} rows</returns>

		public string[,] GetMenuElements(string strScope, string strMenuName)
		{
			// The same table is returned whatever the scope or menu name.
			return(this._strMenuEntries);
		}
	}
}
