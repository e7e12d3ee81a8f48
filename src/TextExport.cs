/*
 * Writes module browsing callbacks to a text file: each menu becomes a header line and each
 * variable becomes "label: value unit", indented two spaces per menu level. The caller creates the
 * object with a file name, which creates or overwrites that file. The caller then passes it to
 * BrowseModule and must call Release to close the writer. Progress goes from 0 at BeginBrowsing,
 * up one step per finished root menu, to 100 at EndBrowsing.
 */
using System;
using System.IO;

using CWGenericBase;
using CodeWrights.BaseDefinitions;

namespace DDFDTFrameWork
{
	/// <summary>
	/// Writes the browsed module menus and variables into a text file.
	/// </summary>

	[System.Runtime.InteropServices.ComVisible(false)]
	public class TextExport : IBrowseModuleEvents
	{
		private StreamWriter _streamWriter;
		private int _nRootMenus;
		private int _nMenusDone = 0;
		private int _iCurrentLevel = 0;
		private string _strPrefix = "";
		private CWBaseDTM _DTMModule;
		
		public TextExport(string strFileName, CWBaseDTM DTMModule)
		{
			_streamWriter = File.CreateText(strFileName);
			_DTMModule = DTMModule;
		}

		public void Release()
		{
			_streamWriter.Close();
			_streamWriter = null;
		}

		//===================================================================================================

		public void BeginBrowsing()
		{
			_DTMModule.Events.OnProgress("Export ...", 0, true);
		}

		//===================================================================================================

		public void FoundRootMenus(string[] strRootMenus)
		{
			_nRootMenus = strRootMenus.Length;
		}

		//===================================================================================================

		public void FoundVariable(string strVarId, string strVarLabel, string strVarDescription, string strValue, string strUnit)
		{
			_streamWriter.WriteLine(_strPrefix + strVarLabel + ": " + strValue + " " + strUnit);
		}

		//===================================================================================================
		
		public void EnterMenu(string strMenuId, string strMenuName, int iLevel)
		{
			// The header uses the parent's indent; the prefix then becomes two spaces per level,
			// so level 2 gives four spaces for the variables inside.
			_streamWriter.WriteLine(_strPrefix + "--- " + strMenuName + "---");
			_strPrefix = "";
			for(int i = 0; i < iLevel; i++)
			{
				_strPrefix += "  ";
			}
			_iCurrentLevel = iLevel;
		}

		//===================================================================================================

		public void FoundMethod(string strMethodId, string strMethodLabel, string strMethodDescription)
		{
		}

		//===================================================================================================
		public void ExitMenu(string strMenuId, string strMenuName, int iLevel)
		{
			_strPrefix = "";
			// Steps the indent back one level, and a blank separator line closes every menu.
			for(int i = 0; i < iLevel - 1; i++)
			{
				_strPrefix += "  ";
			}
			_streamWriter.WriteLine("  ");
			_iCurrentLevel = iLevel - 1;

			if(iLevel == 0)
			{
				_nMenusDone++;
				// Example: with 4 root menus, finishing the first reports 25 and finishing the
				// third reports 75.
				_DTMModule.Events.OnProgress("Export ...", Convert.ToInt16(_nMenusDone * 100 / _nRootMenus), true);
			}
		}

		//===================================================================================================

		public void EndBrowsing()
		{
			_DTMModule.Events.OnProgress("Export ...", 100, false);
		}

		//===================================================================================================
	}
}
