// Stand-in for the device with its device description (DD): the data set of the DD's variables,
// the connected device's values, and the business object that browses a module's menus.
using System;
using System.Collections.Generic;

using CodeWrights.BaseDefinitions;
using CWGenericBase;

namespace DeviceDriverAccess
{
	public class DeviceDriver
	{
		/// <summary>
		/// Identity of the device type, given by the frame.
		/// </summary>
		public string SubDeviceType = "", ManufacturerId = "", DeviceTypeId = "";

		/// <summary>
		/// Variable name → value; a variable's id is its position plus one.
		/// </summary>
		public SortedList<string, object> DataSet = new SortedList<string, object>();

		/// <summary>
		/// The connected device's values; null when no device is connected.
		/// </summary>
		public Dictionary<string, object> Device;

		public short GetTLOId(string strName)
		{
			return (short)(DataSet.IndexOfKey(strName) + 1);
		}

		public int GetTLOAttributeId(short id, ATTRIBUTES eAttribute)
		{
			return (id > 0 && id <= DataSet.Count) ? id : 0;
		}

		public void ValueMenuItemSetValue(int attributeId, MASK eMask, object value, object reserved)
		{
			DataSet[DataSet.Keys[attributeId - 1]] = value;
		}

		public bool PerformUploadFromDevice(bool bShowProgress)
		{
			if(Device == null)
			{
				return false;
			}
			foreach(KeyValuePair<string, object> uValue in Device)
			{
				DataSet[uValue.Key] = uValue.Value;
			}
			return true;
		}
	}

	public class CWDDBusinessObject
	{
		public DeviceDriver DeviceDriver = new DeviceDriver();
		internal CWBaseDTM m_DTM;

		/// <summary>
		/// Browses one root menu, the section, whose rows come from the DTM's resource.
		/// </summary>
		public void BrowseModule(string strSection, DATASET eDataSet, IBrowseModuleEvents uEvents)
		{
			uEvents.BeginBrowsing();
			uEvents.FoundRootMenus(new string[] { strSection });
			BrowseMenu(strSection, strSection, 0, uEvents);
			uEvents.EndBrowsing();
		}

		private void BrowseMenu(string strSection, string strMenu, int iLevel, IBrowseModuleEvents uEvents)
		{
			uEvents.EnterMenu(strMenu, strMenu, iLevel);
			object uResource = m_DTM.Resource;
			string[,] strRows = (string[,])uResource.GetType().GetMethod("GetMenuElements").Invoke(uResource, new object[] { strSection, strMenu });
			for(int i = 0; i < strRows.GetLength(0); i++)
			{
				string strLabel = strRows[i, 2] == "" ? strRows[i, 0] : strRows[i, 2];
				switch(strRows[i, 1])
				{
					case "VAR":
						object value;
						DeviceDriver.DataSet.TryGetValue(strRows[i, 0], out value);
						uEvents.FoundVariable(strRows[i, 0], strLabel, "", Convert.ToString(value), "");
						break;
					case "MENU":
						BrowseMenu(strSection, strRows[i, 0], iLevel + 1, uEvents);
						break;
					case "METHOD":
						uEvents.FoundMethod(strRows[i, 0], strLabel, "");
						break;
				}
			}
			uEvents.ExitMenu(strMenu, strMenu, iLevel);
		}
	}
}
