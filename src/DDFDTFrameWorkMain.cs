/*
 * Implements the COM device DTM. The constructor builds the communication and business objects,
 * reads the reconnect and XML-validation settings from the local-machine registry, and registers
 * an SDK manager component. OnConfigured chooses the export mode from the registry, writes a
 * language id into a device variable and subscribes OnActiveXChanged. OnActiveXChanged tracks
 * which functions are open, and CalculateFunctions enables those. Requests 7004 and 7005 run on
 * thread-pool workers that upload device data, print or write a text export, and then report
 * completion through Events. Online documentation runs as a JobOnlineDocumentation job whose steps
 * are sent to ExecuteJob.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Runtime.InteropServices;

using DeviceDriverAccess;
using CodeWrights.JobManager;
using CodeWrights.BaseDefinitions;
using CWGenericBase;
using XPComponent.DDSDK1Manager;
//*******************************************************************

namespace DDFDTFrameWork
{
	/// <summary>
	/// Exposes the class to COM under the class id and ProgId from LocalDefinitions, so a frame can
	/// create it through either.
	/// </summary>
	[
		ComVisible(true),
		Guid(LocalDefinitions.DTM_CLASSID),
		ProgId(LocalDefinitions.DTM_PROGID)
	]
	public class DDFDTFrameWorkMain : DDDeviceDTM
    {
        /////////////////////////////////////////////////////////////////////
        // Constantes

        #region Constant definitions

        private const string	_cstrExportModuleOffline			= "standardModuleOfflinePrint";
		private const string	_cstrExportModuleOnline				= "standardModuleOnlinePrint";
		private const string	_cstrPrintDianavSectionOffline		= "standardModuleOfflinePrint";
		/// <summary>
		/// Menu section that execPerformOnlineExport browses into the text file after a successful
		/// upload.
		/// </summary>
		private const string	_cstrPrintDianavSectionOnline		= "standardModuleOnlinePrint";
		
		private const int		_ciFunctionIdOfflineParam			= 4;
		private const int		_ciFunctionIdOnlineParam			= 2;
	
		/// <summary>
		/// Root of the keys OnConfigured reads; DTM_PROGID and then the sub device type are
		/// appended to it.
		/// </summary>
		private const string	_cstrRegKeyRootPath					= @"Software\DDConverter\FF\";
		/// <summary>
		/// Value read under those keys; any nonzero number switches the export mode to upload
		/// variables.
		/// </summary>
		private const string	_cstrRegKeyValue					= @"ExportUploadVariables";

		/// <summary>
		/// value ID to read the host locale at runtime for Codewrights DTMs and TOOLs
		/// </summary>
        private const string c_strLocaleVarName = "__DDC_ADDONS.0.__DDC__HOSTLOCALE";

		public const string DEVICE_NAME_DDFDTFrameWork	= "DALDALORStandardCode";
		public const string DTM_CLASSID					= "9A2FCC47-B126-443E-AF54-BF18CDD2263E";
		/// <summary>
		/// OnConfigured uses this ProgId to build its registry path; registration uses the equal
		/// string from LocalDefinitions.
		/// </summary>
		public const string DTM_PROGID					= "DDFDTFrameWork.DALDALORStandardCode";
		public const string GUI_PROGID					= "DALDALORGUI.BralaNixDtmGUI";
		public const string VENDORNAME					= "Landezo+Dradalio";

		#endregion

		/////////////////////////////////////////////////////////////////////
		// Enumerations

		internal enum enumJob
		{
			JobOnlineDocumentation = 0
		}


		/////////////////////////////////////////////////////////////////////
		// Member variables
		
		CodeWrights.JobManager.delAsyncJobExecute _delJobExecuter;

		/// <summary>
		/// Communication object handed to InitializeComponents; its ValidateXML flag follows the
		/// registry setting.
		/// </summary>
		DDFDTFrameWorkComm m_Comm;
		CWDDBusinessObject m_BO;
		CWGenericBase.License _uLicense;
		/// <summary>
		/// Used as a set of function ids (values are always null): an id is added when its ActiveX
		/// window is reported opened and removed when it is reported closed. CalculateFunctions
		/// enables each key.
		/// </summary>
		private Hashtable _htOpenFunctions;

		HostResource _HostResource;

		/// <summary>
		/// Last write time of the assembly file, reported as the DTM and device type date.
		/// </summary>
		public readonly DateTime DTM_DATE;

		#region RegistryValueNames

		/// <summary>
		/// These defaults are overwritten in initRegistry, which falls back to 3 retries and to
		/// validation on (1) when the registry gives nothing usable.
		/// </summary>
		private int			_RegValue_ReconnectRetryNo = 0;
		private int			_RegValue_ValidateXML=0;

		/// <summary>
		/// Local-machine key for this DTM's settings, set in Initialize before initRegistry reads
		/// it; it equals LocalDefinitions.Framework_RegistryPath, which RegisterClass writes.
		/// </summary>
		string  _FrameworkRegistryPath;
		const string _REGVAL_NAME_ReconnectRetryNo = "ReconnectRetryNo";
		const string _REGVAL_NAME_ValidateXML = "ValidateXML";
		const string _REGVAL_NAME_Family = "Family";
		const string _REGVAL_NAME_ProgId = "ProgId";

		#endregion

		/// <summary>
		/// The frame creates the DTM; its date is the build date of this assembly.
		/// </summary>
		public DDFDTFrameWorkMain()
		{
			DTM_DATE = System.IO.File.GetLastWriteTime(Assembly.GetExecutingAssembly().Location);
			_htOpenFunctions = new Hashtable();
			Initialize();
		}

		//----------HELPER-METHODES-----------------------------------------------------------------

		[DllImport("kernel32.dll")]
		public static extern Int32 GetUserGeoID(Int32 geoClass);

		private void Initialize()
		{
			m_Comm = new DDFDTFrameWorkComm();
			m_BO = new CWDDBusinessObject();

			// A failed initialization only raises an error message; construction continues and the
			// remaining setup still runs.
			if(InitializeComponents(m_Comm, m_BO) ==false)
			{
				Events.OnErrorMessage("Environment could not be initialized!");
			}

			_uLicense = new CWGenericBase.License();
            License = _uLicense;
            // Must be assigned before initRegistry, which reads both settings from this path.
            _FrameworkRegistryPath = @"Software\DDConverter\FF\DTMs\" + LocalDefinitions.DEVICE_NAME_DDFDTFrameWork;

			initRegistry();

			// Any nonzero value, including the default 1, turns XML validation on; only an
			// explicit 0 turns it off.
			m_Comm.ValidateXML = !(_RegValue_ValidateXML == 0);

			_HostResource = new HostResource(this);
			Resource = _HostResource;

			// Registered by name here and fetched back by the same name below so it can receive
			// the reconnect limit.
			Components.AddComponent("SDKManager", new DDSDKManager());

			Configuration.TriggerGCOnShutDown = true;
			Configuration.AuditTrailEnabled = false;

			// Passed to each JobOnlineDocumentation created in CreateOnlineDocumentationJob so
			// that its steps are routed to ExecuteJob.
			_delJobExecuter = new CodeWrights.JobManager.delAsyncJobExecute(ExecuteJob);

			DDSDKManager uSDKManager = (DDSDKManager)Components.GetComponent("SDKManager");
			if(uSDKManager != null)
			{
				// After RegisterClass has run, the stored value is 15; without the key the default
				// of 3 is used.
				uSDKManager.MaxReconnectCount = _RegValue_ReconnectRetryNo;
			}

		}

		/// <summary>
		/// The host resource reference is dropped only when the base release reports success.
		/// </summary>
		protected override bool ReleaseComponents()
		{
			bool bResult = base.ReleaseComponents();
			if(bResult == true)
			{
				_HostResource = null;
			}
			return(bResult);
		}

		//-------------------------------------------------------------------------------------------
		// Get an integer registry value
		//-------------------------------------------------------------------------------------------

		private int readIntRegistryValue(string regPath, string name, int defValue)
		{
			int ret = defValue;
			try
			{
				// A value that can't be converted to an int, such as a non-numeric string, throws
				// here; the exception is swallowed and defValue is returned.
				ret = Convert.ToInt32(readRegistryValue(regPath, name, defValue));
			}
			catch(Exception)
			{
			}

			return(ret);
		}

		/////////////////////////////////////////////////////////////////////
		// Get a registry value
		//
		private Object readRegistryValue(string regPath, string name, Object defValue)
		{
			Object ret = defValue;
			
			// The key is opened read-only under HKEY_LOCAL_MACHINE; a missing key or a missing
			// value leaves defValue as the result.
			Microsoft.Win32.RegistryKey uDTMSubSubKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(regPath);

			if(uDTMSubSubKey != null)
			{
				ret = uDTMSubSubKey.GetValue(name, defValue);
				uDTMSubSubKey.Close();
			}					
			return(ret);
		}
		

		//-------------------------------------------------------------------------------------------

		private void initRegistry()
		{
			// ReconnectRetryNo later sets the SDK manager's MaxReconnectCount, and ValidateXML
			// sets m_Comm.ValidateXML.
			_RegValue_ReconnectRetryNo = readIntRegistryValue(_FrameworkRegistryPath, _REGVAL_NAME_ReconnectRetryNo, 3);
			_RegValue_ValidateXML = readIntRegistryValue(_FrameworkRegistryPath, _REGVAL_NAME_ValidateXML, 1);
		}

		/////////////////////////////////////////////////////////////////////
		// Register and Unregister DTM InstallHelper
		//

		[ComRegisterFunction]
		public static void RegisterClass(string key) 
		{
			//register dtm settings in registry under "Software\\DDConverter\\FF\\"
			Microsoft.Win32.RegistryKey uRegKey = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(LocalDefinitions.Framework_RegistryPath);

			//set family of device
			uRegKey.SetValue(_REGVAL_NAME_Family, LocalDefinitions.Framework_Family);

			//set ProgID of dtm (needed for CW Configuration Tool to instantiate DTM com object)
			uRegKey.SetValue(_REGVAL_NAME_ProgId, LocalDefinitions.DTM_PROGID);

            //set max. reconnect count
            uRegKey.SetValue(_REGVAL_NAME_ReconnectRetryNo, 15);
			
            uRegKey.Close();
		}

		/// <summary>
		/// Runs on COM unregistration and deletes the whole settings key tree, including the values
		/// RegisterClass wrote; any error, such as a key that is already gone, is ignored.
		/// </summary>
		[ComUnregisterFunction]
		public static void UnregisterClass(string key) 
		{
			try
			{
				Microsoft.Win32.Registry.LocalMachine.DeleteSubKeyTree(LocalDefinitions.Framework_RegistryPath);	
			}
			catch
			{
			}
		}

		/////////////////////////////////////////////////////////////////////

		protected override void OnConfigured()
		{
			// Set once either key is found, whatever its value; it decides whether the DTM-wide
			// key is read.
			bool bFound = false;

			/////////////////////////////////////////////////////////////////
			// Export variables by reading the registry.
			// First, try the DeviceType specific registry entry.
			//

			string strRegKeyRootPath = _cstrRegKeyRootPath + DTM_PROGID;
			// Example: for SubDeviceType "ABC" the first key tried is the root, then DTM_PROGID,
			// then "\ABC".
			string strFullRegKeyPath = strRegKeyRootPath + "\\" + DeviceDriver.SubDeviceType;

			Microsoft.Win32.RegistryKey uDTMSubSubKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(strFullRegKeyPath, false);
			
			if(uDTMSubSubKey != null)
			{
					// A missing value counts as zero; a zero leaves the export mode unchanged.
					int iValue = Convert.ToInt32(uDTMSubSubKey.GetValue(_cstrRegKeyValue, 0).ToString());
					uDTMSubSubKey.Close();
					bFound = true;

					if(iValue != 0)
					{
						Configuration.ExportMode = EXPORT.EXPORT_UPLOAD_VARIABLES;
					}
			}
			
			// The DTM-wide key is read only when no device-type key exists, so a device-type key
			// that holds 0 hides a nonzero global value.
			if(!bFound)
			{
				/////////////////////////////////////////////////////////////
				// Second, try the DTM global registry entry.
				//
				uDTMSubSubKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(strRegKeyRootPath, false);
			
				if(uDTMSubSubKey != null)
				{
						int iValue = Convert.ToInt32(uDTMSubSubKey.GetValue(_cstrRegKeyValue, 0).ToString());
						uDTMSubSubKey.Close();
						bFound = true;

						if(iValue != 0)
						{
							Configuration.ExportMode = EXPORT.EXPORT_UPLOAD_VARIABLES;
						}
				}
			}

			//set LANGUAGE-variable depending on the operating system's setting
			// if language is not supported by device, english is set as fallback
			try
			{
				string strGeoID = "";
				Int32 GEO_ISO2 = 16; // 0x0010 
							// .net: CultureInfo.Region.TwoLetterISORegionName 
				strGeoID = "0X" + GetUserGeoID(GEO_ISO2).ToString("X2");
						
				Int32 lang_id = 1033; //English (not really used), fallback

                // The geo id is formatted as "0X" followed by at least two hex digits; an id of
                // 0x7A gives "0X7A" and selects 1041, and every other id keeps 1033.
                if ((strGeoID.ToUpper() == "0X7A") | (strGeoID.ToUpper() == "JPN") | (strGeoID.ToUpper() == "JP"))
				{
					lang_id = 1041; //Japanese (not really used), fallback
				}
		
                // A missing locale variable gives id 0, and a missing value attribute also gives
                // 0; either one skips the write. Any exception in this block is swallowed, so
                // configuration still continues.
                short i_id = DeviceDriver.GetTLOId(c_strLocaleVarName);
				int attrid;
				if(i_id != 0)
				{
					attrid = DeviceDriver.GetTLOAttributeId(i_id, ATTRIBUTES.VALUE);
					if(attrid != 0)
					{
						DeviceDriver.ValueMenuItemSetValue(attrid, MASK.ONOFFLINE_DD, lang_id, null);
					}
				}
			}
			catch
			{
			}

            //----------------------------------

			base.OnConfigured();
			// Subscribed after the base configuration; from then on each open or close of a
			// function window updates _htOpenFunctions.
			ActiveX.AddDelegate(new DelegateActiveXChange(OnActiveXChanged));
		}


        protected override void HandleIDtmInformation_GetInformation(ref InformationInfo DtmInfo)
        {
            // Uses the same name, vendor, four-part assembly version and file date as the device
            // type info built below.
            DtmInfo.Initialize( LocalDefinitions.DEVICE_NAME_DDFDTFrameWork, LocalDefinitions.VENDORNAME, DTMACCESS.DDDTM, AssemblyVersion.ToString(4), DTM_DATE);

            CodeWrights.BaseDefinitions.DeviceTypeInfo	uDeviceInfos = new CodeWrights.BaseDefinitions.DeviceTypeInfo(
                                                    LocalDefinitions.DEVICE_NAME_DDFDTFrameWork,
													LocalDefinitions.VENDORNAME,
													"",
													"",
													"",
													DTMACCESS.DDDTM,
													AssemblyVersion.ToString(4),
													DTM_DATE);


			// Languages are read from the DTM data folder; when none can be added, German and
			// English are used instead.
			if(uDeviceInfos.AddLanguages(base.DtmDataPath) == false)
			{
				uDeviceInfos.AddLanguage(LANGUAGE_ID.GERMAN);
				uDeviceInfos.AddLanguage(LANGUAGE_ID.ENGLISH);
			}
			
			//-------------------------------
			// Bus category:
			uDeviceInfos.AddBusCategory(CodeWrights.BaseDefinitions.BUSCATEGORIES.INDUSTRIALBUS, CodeWrights.BaseDefinitions.COMMTYPE.NORMAL);

			//---- pDTM icon -------

			if(System.IO.File.Exists(base.DtmDataPath + @"\Device.ico"))
			{
				// Set only when Device.ico exists in the data folder; otherwise the device type
				// carries no icon.
				uDeviceInfos.SetIcon(base.DtmDataPath + @"\Device.ico");
			}

			base.AddDeviceTypeAssemblies(ref DtmInfo, uDeviceInfos);
		}


		protected override bool CalculateParameters(ref ParameterInfo ParamInfo)
		{

			// Fills the parameter info from the device type and the sub device type reported by
			// the driver.
			ParamInfo.Initialize(DtmDeviceName, DeviceDriver.SubDeviceType, ThisDeviceType.DeviceTypeVendor, DTMACCESS.DDDTM, ThisDeviceType.Version, ThisDeviceType.Date, ThisDeviceType.ManufacturerId, ThisDeviceType.DeviceTypeId, ThisDeviceType.ClassificationId);

			if(ParamInfo.AddLanguages() == false)
			{
				ParamInfo.AddLanguage(LANGUAGE_ID.GERMAN);
				ParamInfo.AddLanguage(LANGUAGE_ID.ENGLISH);
			}
			
			//-------------------------------
			// Bus category:
			ParamInfo.AddBusCategory(BUSCATEGORIES.INDUSTRIALBUS, COMMTYPE.NORMAL);

			ParamInfo.BusInformation = new CodeWrights.Communication.FFH1.FFH1BusInformation();
			// Always reports success, with FF H1 bus information attached.
			return true;
		}

		//===================================================================================================

		protected override bool CalculateFunctions(ref FunctionInfo FuncInfo)
		{
			// The base result is kept and returned unchanged; the steps below only adjust the
			// function list.
			bool bResult = base.CalculateFunctions(ref FuncInfo);

			const string cstrAboutBox_ProgId	= "CodeWrights.AboutBox.DALDALORAboutBox";
			const string cstrAboutBox_Initial	= "EnableMenuBar=Disabled";
			const string cstrAboutBox_Path		= @"Manufacturer.ico";

			// Removing the id first makes the About entry added below replace whatever the base
			// list holds under that id.
			FuncInfo.RemoveFunction(LocalDefinitions.ABoutBox_FunctionID);
			FuncInfo.AddUserFunction("About", cstrAboutBox_ProgId, string.Empty, LocalDefinitions.ABoutBox_FunctionID, STATUS.AVAILABLE, FEATURE.AVAILABLE | FEATURE.ACTIVEX, cstrAboutBox_ProgId, cstrAboutBox_Initial, DATASET.MERGED, cstrAboutBox_Path);

			// Every function currently open in a window is enabled and flagged as ActiveX and
			// parameterized.
			foreach(int iId in _htOpenFunctions.Keys)
			{
				FuncInfo.SetStatus(iId, STATUS.ENABLED);
				FuncInfo.SetFeature(iId, FEATURE.ACTIVEX | FEATURE.PARAMETERIZED);
			}


			return bResult;
		}
		//===================================================================================================

		protected override bool CheckLicense(string DtmDeviceName)
		{
			bool bResult = false; 

			// Joins the vendor prefix, ManufacturerId and DeviceTypeId with ';', so each device
			// type attaches its own license client.
			string strCompanyName = "LANDEZO+DRADALIO|10:" + DeviceDriver.ManufacturerId + ";" + DeviceDriver.DeviceTypeId;
			string strLicenseData = "dummy";


            // Only LS_AVAILABLE grants the license; every other status returns false.
            if(_uLicense.AttachClient(strCompanyName, "Gateways=1&", strLicenseData) == CWGenericBase.License.enumLicenseStatus.LS_AVAILABLE)
			{
				bResult = true;
			}			
			return bResult;
		}

		protected override void UncheckLicense()
		{
			// Releases the client attached in CheckLicense.
			_uLicense.DetachClient();
		}

		protected override bool HandleIDtm_InvokeFunctionRequest(string invokeId, long functionId, string functionCall)
        {
            bool bResult = false;
           
            // Returning true only means the request was accepted. 7004 and 7005 finish later on a
            // pool thread and report through OnInvokedFunctionFinished, and every other id goes to
            // the base class.
            switch (functionId)
            {
                case 7003:
                    // 7003 prints to the printer synchronously and reports success at once.
                    Events.OnPrint((int)PRINTMODE.PRINT_TO_PRINTER);
                    Events.OnInvokedFunctionFinished(invokeId, true);
                    bResult = true;
                    break;

                case 7004:
                    {
                        CallUpDownloadContainer uParam = new CallUpDownloadContainer(this, invokeId);
                        // Queued so the caller does not wait for the print; the container carries
                        // this DTM and the invoke id to the worker.
                        System.Threading.ThreadPool.QueueUserWorkItem(execPerformOnlinePrint, uParam);
                        bResult = true;
                    }
                    break;

                case 7005:
                    {
                        CallExportContainer uParam = new CallExportContainer(this, functionCall, invokeId);
                        // The export worker must first upload from the device, so it runs off the
                        // calling thread with functionCall and the invoke id packed in the
                        // container.
                        System.Threading.ThreadPool.QueueUserWorkItem(execPerformOnlineExport, uParam);
                        bResult = true;
                    }
                    break;
                
                default:
                    {
                        bResult = base.HandleIDtm_InvokeFunctionRequest(invokeId, functionId, functionCall);
                    }
                    break;

            }
            return bResult;
		}

		private static void execPerformOnlinePrint(System.Object o)
		{
			// Runs as a thread-pool callback; a null or wrong-typed state object makes it do
			// nothing, and then no completion is reported.
			CallUpDownloadContainer param = o as CallUpDownloadContainer; 
			if (param!=null)
			{
				(param.m_o as CWBaseDTM).Events.OnPrint((int)PRINTMODE.PRINT_TO_OUTPUTWINDOW);
				(param.m_o as CWBaseDTM).Events.OnInvokedFunctionFinished(param.m_invokeID, true);
			}
		}

		private static void execPerformOnlineExport(System.Object o)
		{
			CallExportContainer param = o as CallExportContainer; 
			if ( param != null)
			{
				//download variables from DTM into PC first
				bool bResult = (param.m_DTMModule as DDDeviceDTM).DeviceDriver.PerformUploadFromDevice(false);
				
				// The TextExport, and with it the file, is created only after a successful upload,
				// so a failed upload writes no file.
				if(bResult)
				{
					TextExport uTextExport = new TextExport(param.m_strFileName, param.m_DTMModule);
					param.m_DTMModule.BOModule.BrowseModule(_cstrPrintDianavSectionOnline, DATASET.DEVICE, uTextExport);
					// Closes the file writer once browsing has returned.
					uTextExport.Release();
				
					param.m_DTMModule.Events.OnInvokedFunctionFinished(param.m_invokeID, true);

				}
				else
				{
					//print error
					param.m_DTMModule.Events.OnErrorMessage("Error while uploading data from device");					
					// A failure is reported both as an error message and as an unsuccessful finish
					// for the same invoke id.
					param.m_DTMModule.Events.OnInvokedFunctionFinished(param.m_invokeID, false);
				}
			
			}
			
		}

		protected override bool HandleIDtmActiveXInformation_GetActiveXProgId(string functionCall, int iFunctionId, ref string ProgId)
		{
			// The About function gets its own control; every other function id opens in the GUI
			// container.
			if(iFunctionId == LocalDefinitions.ABoutBox_FunctionID)
			{
				ProgId = "CWGC7SIMPLE.CWGC7SimpleCtrl.1";
			}
			else
			{
				ProgId="CWGUICONTAINER.DALDALORGUIContainer";
			}
			return true;
		}

		protected override bool HandleIDtmActiveXInformation_GetActiveXGuid(string functionCall, int iFunctionId, ref string Guid)
		{
			// Each GUID pairs with the ProgId returned for the same function id above.
			if(iFunctionId == LocalDefinitions.ABoutBox_FunctionID)
			{
				Guid = "B932E95E-6DD2-40E5-954B-52334E79E75F";
			}
			else
			{
				Guid="CB24AABA-A517-4506-BB08-00F907C3FB4D";
			}			 
			return true;
		}

        public override string DTMVersion
        {
            get
            {
                // Reports the device type version, not the assembly version.
                return (this.DeviceTypeVersion);
            }
        }

		protected override string Handle_GetDFOPath()
		{
			string strResult = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) +
				@"\CodeWrights\" + LocalDefinitions.DTM_PROGID + @"\" +
				System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
			return strResult;
		}

		//===================================================================================================
		private void OnActiveXChanged(bool bOpened, int functionId, string instanceId, int nInstances)
		{
			if(bOpened == true)
			{
				// Only changes to the set trigger RecalculateFunctions, so a second open of an
				// already open id, or a close of an unknown id, does nothing. nInstances is not
				// read, so any reported close removes the id.
				if(_htOpenFunctions.Contains(functionId) == false)
				{
					_htOpenFunctions.Add(functionId, null);
					RecalculateFunctions(true);
				}
			}
			else
			{
				if(_htOpenFunctions.Contains(functionId) == true)
				{
					_htOpenFunctions.Remove(functionId);
					RecalculateFunctions(true);
				}
			}
		}

		//===================================================================================================

		protected override clsAsyncJob CreateOnlineDocumentationJob()
		{
			// Each job gets the shared executer delegate, which is how its steps reach ExecuteJob.
			return new JobOnlineDocumentation(_delJobExecuter, this);
		}

		private bool ExecuteJob( clsAsyncJob uAsyncJob, bool bSynchronous)
		{
			bool bResult = false; // ignore the execution

			// The exact type is compared, so only JobOnlineDocumentation itself is run; any other
			// job, including a subclass, returns false.
			if(uAsyncJob.GetType() == typeof(JobOnlineDocumentation))
			{
				bResult = (uAsyncJob as JobOnlineDocumentation).ExecuteStep();
			}

			return bResult;
		}
	}
}
