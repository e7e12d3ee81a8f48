// Stand-in for the DTM framework's definitions: enumerations, delegates, the browse events and
// the information holders that the DTM fills for the frame.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace CodeWrights.BaseDefinitions
{
	public enum DTMACCESS { DDDTM }
	public enum LANGUAGE_ID { GERMAN = 1031, ENGLISH = 1033 }
	public enum BUSCATEGORIES { INDUSTRIALBUS }
	public enum COMMTYPE { NORMAL }
	public enum STATUS { AVAILABLE, ENABLED }
	[Flags] public enum FEATURE { AVAILABLE = 1, ACTIVEX = 2, PARAMETERIZED = 4 }
	public enum DATASET { MERGED, DEVICE }
	public enum PRINTMODE { PRINT_TO_PRINTER, PRINT_TO_OUTPUTWINDOW }
	public enum EXPORT { EXPORT_DEFAULT, EXPORT_UPLOAD_VARIABLES }
	public enum ATTRIBUTES { VALUE }
	public enum MASK { ONOFFLINE_DD }

	public delegate void DelegateActiveXChange(bool bOpened, int functionId, string instanceId, int nInstances);

	public interface IBrowseModuleEvents
	{
		void BeginBrowsing();
		void FoundRootMenus(string[] strRootMenus);
		void FoundVariable(string strVarId, string strVarLabel, string strVarDescription, string strValue, string strUnit);
		void EnterMenu(string strMenuId, string strMenuName, int iLevel);
		void FoundMethod(string strMethodId, string strMethodLabel, string strMethodDescription);
		void ExitMenu(string strMenuId, string strMenuName, int iLevel);
		void EndBrowsing();
	}

	/// <summary>
	/// A device type of the catalogue; also the base holding languages and bus categories.
	/// </summary>
	public class DeviceTypeInfo
	{
		public string Name, DeviceTypeVendor, ManufacturerId, DeviceTypeId, ClassificationId, Version, Icon;
		public DTMACCESS Access;
		public DateTime Date;
		public List<LANGUAGE_ID> Languages = new List<LANGUAGE_ID>();
		public Dictionary<BUSCATEGORIES, COMMTYPE> BusCategories = new Dictionary<BUSCATEGORIES, COMMTYPE>();

		public DeviceTypeInfo()
		{
		}

		public DeviceTypeInfo(string name, string vendor, string manufacturerId, string deviceTypeId, string classificationId, DTMACCESS access, string version, DateTime date)
		{
			Set(name, vendor, manufacturerId, deviceTypeId, classificationId, access, version, date);
		}

		protected void Set(string name, string vendor, string manufacturerId, string deviceTypeId, string classificationId, DTMACCESS access, string version, DateTime date)
		{
			Name = name;
			DeviceTypeVendor = vendor;
			ManufacturerId = manufacturerId;
			DeviceTypeId = deviceTypeId;
			ClassificationId = classificationId;
			Access = access;
			Version = version;
			Date = date;
		}

		/// <summary>
		/// Adds a language for each subfolder of strPath named by its culture; false when none is.
		/// </summary>
		public bool AddLanguages(string strPath)
		{
			int nBefore = Languages.Count;
			foreach(string strDir in Directory.GetDirectories(strPath))
			{
				try
				{
					AddLanguage((LANGUAGE_ID)CultureInfo.CreateSpecificCulture(Path.GetFileName(strDir)).LCID);
				}
				catch(CultureNotFoundException)
				{
				}
			}
			return Languages.Count > nBefore;
		}

		public void AddLanguage(LANGUAGE_ID eLanguage)
		{
			Languages.Add(eLanguage);
		}

		public void AddBusCategory(BUSCATEGORIES eCategory, COMMTYPE eCommType)
		{
			BusCategories[eCategory] = eCommType;
		}

		public void SetIcon(string strPath)
		{
			Icon = strPath;
		}
	}

	public class InformationInfo
	{
		public DeviceTypeInfo Dtm;
		public List<DeviceTypeInfo> DeviceTypes = new List<DeviceTypeInfo>();

		public void Initialize(string name, string vendor, DTMACCESS access, string version, DateTime date)
		{
			Dtm = new DeviceTypeInfo(name, vendor, "", "", "", access, version, date);
		}
	}

	public class FunctionInfo
	{
		public class Function
		{
			public string Name, ProgId, Initial, Path;
			public int Id;
			public STATUS Status;
			public FEATURE Feature;
			public DATASET DataSet;
		}

		public List<Function> Functions = new List<Function>();

		public void AddUserFunction(string name, string description, string help, int id, STATUS status, FEATURE feature, string progId, string initial, DATASET dataSet, string path)
		{
			Functions.Add(new Function { Name = name, Id = id, Status = status, Feature = feature, ProgId = progId, Initial = initial, DataSet = dataSet, Path = path });
		}

		public void RemoveFunction(int id)
		{
			Functions.RemoveAll(f => f.Id == id);
		}

		public void SetStatus(int id, STATUS status)
		{
			Functions.ForEach(f => { if(f.Id == id) f.Status = status; });
		}

		public void SetFeature(int id, FEATURE feature)
		{
			Functions.ForEach(f => { if(f.Id == id) f.Feature = feature; });
		}
	}
}
