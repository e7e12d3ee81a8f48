namespace DDFDTFrameWork
{
	/// <summary>
	/// Constant definitions of the DTM.
	/// </summary>

	[System.Runtime.InteropServices.ComVisible(false)]	
	public class LocalDefinitions
	{
		/////////////////////////////////////////////////////////////////////
		// DTM constant definitions
		
		//Prefix used for device specific string i.e. "PBN_FF_021"

		public const string	STANDARDCODE_PREFIX = "DALDALOR";

		public const string DTM_CLASSID		= "9A2FCC47-B126-443E-AF54-BF18CDD2263E";
		public const string DTM_PROGID		= "DDFDTFrameWork.DALDALORStandardCode";
		public const string GUI_PROGID		= "DALDALORGUI.BralaNixDtmGUI";
		public const string VENDORNAME		= "Landezo+Dradalio";
		public const string DEVELOPERKEY	= "LANDEZO+DRADALIO";
		/// <summary>
		/// These constants are not read by the classes shown here.
		/// </summary>
		public const bool	bOpenFunctionIDsOnce = true;

		public const string AboutBox_PROGID = "CodeWrights.AboutBox.DALDALORAboutBox";
		public const string AboutBox_Initial= "EnableMenuBar=Disabled";
		public const string AboutBox_IconPath = @"Manufacturer.ico";

		/// <summary>
		/// The function id the About box is added under and matched on when choosing its ActiveX
		/// control.
		/// </summary>
		public const int ABoutBox_FunctionID   = 20002;

		//Framework
		public const string Framework_Family = "LANDEZO+DRADALIO-FF";
		public const string FrameworkDtms_RegistryPath = @"Software\DDConverter\FF\DTMs";
		/// <summary>
		/// Composed at compile time, giving "DALDALORStandardCode" and the settings path
		/// Software\DDConverter\FF\DTMs\DALDALORStandardCode.
		/// </summary>
		public const string DEVICE_NAME_DDFDTFrameWork = LocalDefinitions.STANDARDCODE_PREFIX + "StandardCode";

		public const string Framework_RegistryPath = @"Software\DDConverter\FF\DTMs\" + LocalDefinitions.DEVICE_NAME_DDFDTFrameWork;

		/// <summary>
		///	customer GUI container (e.g. for HTML, 3."dimensional GUIs, ...)
		/// </summary>
		public const string _cstrProgIdCustomerGUIContainer		= "CWGUICONTAINER.DALDALORGUIContainer"; // workaround!
		/// <summary>
		/// Must stay the same as the GUID that GetActiveXGuid returns for non-About functions.
		/// </summary>
		public const string _cstrGUIDCustomerGUIContainer		= "CB24AABA-A517-4506-BB08-00F907C3FB4D"; // workaround!

		public const bool	ENABLE_AUDIT_TRAIL_LOG					= false;
	}
}
