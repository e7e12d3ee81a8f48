/*
 * Drives DDFDTFrameWorkMain through the CWBaseDTM entry points a frame calls. CreateDtm redirects
 * Events.Writer to a per-test StringWriter, sets the sub device type and expects InitNew to be
 * refused. Each test then checks what reaches _output, the local-machine registry, temporary
 * folders or the device driver's data set. Asynchronous invocations are awaited with
 * Events.WaitForInvocation, which throws TimeoutException when no finish arrives within 10
 * seconds. The registry keys and the GEOID environment variable are shared by the whole machine or
 * process, so each test sets or deletes the keys it reads.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

using CodeWrights.BaseDefinitions;
using CodeWrights.Communication.FFH1;
using DDFDTFrameWork;
using Microsoft.Win32;
using XPComponent.DDSDK1Manager;
using Xunit;

// The jobs run through DDFDTFrameWorkMain as the frame joins it, behind the refused licence check.
public class DtmTests
{
	/// <summary>
	/// Key into DeviceDriver.DataSet that Config fills with a language id; the tests either seed it
	/// or leave it out.
	/// </summary>
	const string LocaleVar = "__DDC_ADDONS.0.__DDC__HOSTLOCALE";
	/// <summary>
	/// A subkey named by the sub device type ("0x0001" from CreateDtm) is read ahead of this key.
	/// </summary>
	const string ExportKey = @"Software\DDConverter\FF\" + LocalDefinitions.DTM_PROGID;

	/// <summary>
	/// xUnit builds a new test-class instance for each test, so each test's event text starts
	/// empty.
	/// </summary>
	StringWriter _output = new StringWriter();

	DDFDTFrameWorkMain CreateDtm()
	{
		DDFDTFrameWorkMain uDTM = new DDFDTFrameWorkMain();
		uDTM.Events.Writer = _output;
		// Set before InitNew. GetParameters reports it, and Config uses it as the device-type
		// subkey under ExportKey.
		uDTM.DeviceDriver.SubDeviceType = "0x0001";
		// InitNew stores the device type in ThisDeviceType before the licence check, so its name,
		// version and ids stay usable after the refusal. The refusal writes "Error: No licence for
		// " plus the name to _output.
		Assert.False(uDTM.InitNew(new DeviceTypeInfo("DALDALORStandardCode", "Landezo+Dradalio", "0x1151", "0x0007", "FF", DTMACCESS.DDDTM, "2.1", new DateTime(2020, 5, 1))));
		return uDTM;
	}

	/// <summary>
	/// A uniquely named folder under the temp path; used as DtmDataPath, where its subfolder names
	/// decide the reported languages.
	/// </summary>
	static string NewFolder(params string[] strSubFolders)
	{
		string strPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
		Directory.CreateDirectory(strPath);
		foreach(string strSub in strSubFolders)
		{
			Directory.CreateDirectory(Path.Combine(strPath, strSub));
		}
		return strPath;
	}

	static DDSDKManager SDKManager(DDFDTFrameWorkMain uDTM)
	{
		// Looked up by the name the DTM registers it under; the cast ties the test to
		// DDSDKManager.
		return (DDSDKManager)uDTM.Components.GetComponent("SDKManager");
	}

	[Fact]
	public void RegisterWritesSettingsAndUnregisterRemovesThem()
	{
		// Registering writes the family, the ProgID and a reconnect count of 15 under
		// Framework_RegistryPath.
		DDFDTFrameWorkMain.RegisterClass(null);
		using(RegistryKey uKey = Registry.LocalMachine.OpenSubKey(LocalDefinitions.Framework_RegistryPath))
		{
			Assert.Equal("LANDEZO+DRADALIO-FF", uKey.GetValue("Family"));
			Assert.Equal("DDFDTFrameWork.DALDALORStandardCode", uKey.GetValue("ProgId"));
			Assert.Equal(15, Convert.ToInt32(uKey.GetValue("ReconnectRetryNo")));
		}
		DDFDTFrameWorkMain.UnregisterClass(null);
		Assert.Null(Registry.LocalMachine.OpenSubKey(LocalDefinitions.Framework_RegistryPath));
		// A second unregister, with the key already gone, must not throw, or xUnit fails the test.
		DDFDTFrameWorkMain.UnregisterClass(null);
	}

	[Fact]
	public void InitializeAppliesRegistrySettingsOrDefaults()
	{
		// With no key present, the DTM falls back to 3 reconnects and XML validation on.
		DDFDTFrameWorkMain.UnregisterClass(null);
		DDFDTFrameWorkMain uDTM = new DDFDTFrameWorkMain();
		Assert.Equal(3, SDKManager(uDTM).MaxReconnectCount);
		Assert.True(uDTM.Communication.ValidateXML);
		Assert.IsType<DDFDTFrameWorkComm>(uDTM.Communication);
		Assert.IsType<HostResource>(uDTM.Resource);
		Assert.True(uDTM.Configuration.TriggerGCOnShutDown);
		Assert.False(uDTM.Configuration.AuditTrailEnabled);

		DDFDTFrameWorkMain.RegisterClass(null);
		// After registering, the count of 15 comes from the registry.
		Assert.Equal(15, SDKManager(new DDFDTFrameWorkMain()).MaxReconnectCount);

		using(RegistryKey uKey = Registry.LocalMachine.CreateSubKey(LocalDefinitions.Framework_RegistryPath))
		{
			// A value that is not a number falls back to the default of 3, while ValidateXML set
			// to 0 turns validation off.
			uKey.SetValue("ReconnectRetryNo", "many");
			uKey.SetValue("ValidateXML", 0);
		}
		uDTM = new DDFDTFrameWorkMain();
		Assert.Equal(3, SDKManager(uDTM).MaxReconnectCount);
		Assert.False(uDTM.Communication.ValidateXML);
		DDFDTFrameWorkMain.UnregisterClass(null);
	}

	[Fact]
	public void LicenceRefusesAndReleaseDetaches()
	{
		DDFDTFrameWorkMain uDTM = CreateDtm();
		Assert.Contains("Error: No licence for DALDALORStandardCode", _output.ToString());
		Assert.True(uDTM.Release());
	}

	[Fact]
	public void ConfigSetsExportModeAndHostLanguage()
	{
		// Passing false makes the delete succeed when the key is absent. With no export key, the
		// mode stays EXPORT_DEFAULT.
		Registry.LocalMachine.DeleteSubKeyTree(ExportKey, false);
		DDFDTFrameWorkMain uDTM = CreateDtm();
		// Seeded with 0 so that the assertion below shows Config overwrote it.
		uDTM.DeviceDriver.DataSet[LocaleVar] = 0;
		Environment.SetEnvironmentVariable("GEOID", "122");
		uDTM.Config();
		Assert.Equal(EXPORT.EXPORT_DEFAULT, uDTM.Configuration.ExportMode);
		// 1041 is the value expected for GEOID 122.
		Assert.Equal(1041, uDTM.DeviceDriver.DataSet[LocaleVar]);

		// the ProgID key, read when the device-type key is missing
		Registry.LocalMachine.CreateSubKey(ExportKey).SetValue("ExportUploadVariables", 1);
		Environment.SetEnvironmentVariable("GEOID", "244");
		uDTM.Config();
		Assert.Equal(EXPORT.EXPORT_UPLOAD_VARIABLES, uDTM.Configuration.ExportMode);
		// GEOID 244 gives 1033, which is LANGUAGE_ID.ENGLISH.
		Assert.Equal(1033, uDTM.DeviceDriver.DataSet[LocaleVar]);

		// the device-type key wins, and 0 leaves the export mode alone; no locale variable, no change
		Registry.LocalMachine.CreateSubKey(ExportKey + @"\0x0001").SetValue("ExportUploadVariables", 0);
		// A fresh DTM is needed because the previous one already holds EXPORT_UPLOAD_VARIABLES,
		// and a 0 would leave that mode unchanged.
		uDTM = CreateDtm();
		uDTM.Config();
		Assert.Equal(EXPORT.EXPORT_DEFAULT, uDTM.Configuration.ExportMode);
		// LocaleVar was not seeded on this DTM, so Config adds no entry.
		Assert.Empty(uDTM.DeviceDriver.DataSet);

		// a device-type key without the value counts as 0
		Registry.LocalMachine.CreateSubKey(ExportKey + @"\0x0001").DeleteValue("ExportUploadVariables");
		uDTM = CreateDtm();
		uDTM.Config();
		Assert.Equal(EXPORT.EXPORT_DEFAULT, uDTM.Configuration.ExportMode);
		Registry.LocalMachine.DeleteSubKeyTree(ExportKey);
	}

	[Fact]
	public void InformationDescribesTheDtmAndItsDeviceType()
	{
		DDFDTFrameWorkMain uDTM = CreateDtm();
		// Only "en" is expected to produce a language (ENGLISH); "notaculture" must add nothing.
		uDTM.DtmDataPath = NewFolder("en", "notaculture");
		// An empty icon file is enough: Icon is set when the file exists and stays null in the
		// empty folder below.
		File.WriteAllText(Path.Combine(uDTM.DtmDataPath, "Device.ico"), "");
		InformationInfo uInfo = uDTM.GetInformation();
		Assert.Equal("DALDALORStandardCode", uInfo.Dtm.Name);
		Assert.Equal("Landezo+Dradalio", uInfo.Dtm.DeviceTypeVendor);
		// The version comes from the assembly with all four parts, and the date from the assembly
		// file's last write time.
		Assert.Equal(typeof(DDFDTFrameWorkMain).Assembly.GetName().Version.ToString(4), uInfo.Dtm.Version);
		Assert.Equal(File.GetLastWriteTime(typeof(DDFDTFrameWorkMain).Assembly.Location), uInfo.Dtm.Date);
		DeviceTypeInfo uType = uInfo.DeviceTypes[0];
		Assert.Equal(new[] { LANGUAGE_ID.ENGLISH }, uType.Languages.ToArray());
		Assert.Equal(COMMTYPE.NORMAL, uType.BusCategories[BUSCATEGORIES.INDUSTRIALBUS]);
		Assert.NotNull(uType.Icon);

		uDTM.DtmDataPath = NewFolder();
		uType = uDTM.GetInformation().DeviceTypes[0];
		// With no language subfolders, the list falls back to GERMAN then ENGLISH. The arrays are
		// compared in order, so that order matters.
		Assert.Equal(new[] { LANGUAGE_ID.GERMAN, LANGUAGE_ID.ENGLISH }, uType.Languages.ToArray());
		Assert.Null(uType.Icon);
	}

	[Fact]
	public void ParametersDescribeTheDeviceType()
	{
		DDFDTFrameWorkMain uDTM = CreateDtm();
		// A single "de" folder gives GERMAN alone, without the fallback pair.
		uDTM.DtmDataPath = NewFolder("de");
		var uParams = uDTM.GetParameters();
		Assert.Equal("DALDALORStandardCode", uParams.Name);
		Assert.Equal("0x0001", uParams.SubDeviceType);
		Assert.Equal("2.1", uParams.Version);
		Assert.Equal("0x1151", uParams.ManufacturerId);
		Assert.Equal("0x0007", uParams.DeviceTypeId);
		Assert.Equal(new[] { LANGUAGE_ID.GERMAN }, uParams.Languages.ToArray());
		Assert.Equal(COMMTYPE.NORMAL, uParams.BusCategories[BUSCATEGORIES.INDUSTRIALBUS]);
		Assert.IsType<FFH1BusInformation>(uParams.BusInformation);
	}

	[Fact]
	public void OpenControlEnablesItsFunctionUntilTheLastClose()
	{
		DDFDTFrameWorkMain uDTM = CreateDtm();
		// Config runs before the function list is read; 20002 starts as AVAILABLE.
		uDTM.Config();
		FunctionInfo.Function uAbout = uDTM.GetFunctions().Functions.Find(f => f.Id == 20002);
		Assert.Equal(STATUS.AVAILABLE, uAbout.Status);

		uDTM.ActiveX.Opened(20002, "a");
		// ActiveX.Change counts per function id, so two instances bring the open count to 2.
		uDTM.ActiveX.Opened(20002, "b");
		// Assert.Single also proves that recalculating the functions added no duplicate entry.
		uAbout = Assert.Single(uDTM.GetFunctions().Functions, f => f.Id == 20002);
		Assert.Equal(STATUS.ENABLED, uAbout.Status);
		Assert.Equal(FEATURE.ACTIVEX | FEATURE.PARAMETERIZED, uAbout.Feature);

		uDTM.ActiveX.Closed(20002, "a");
		// Change ignores the instance id and clamps the count at zero, so closing "a" twice goes 2
		// → 1 → 0 and the function is no longer open.
		uDTM.ActiveX.Closed(20002, "a");
		uAbout = Assert.Single(uDTM.GetFunctions().Functions, f => f.Id == 20002);
		Assert.Equal(STATUS.AVAILABLE, uAbout.Status);
		Assert.Equal(FEATURE.AVAILABLE | FEATURE.ACTIVEX, uAbout.Feature);
	}

	[Fact]
	public void PrintToPrinterFinishesAtOnce()
	{
		DDFDTFrameWorkMain uDTM = CreateDtm();
		// The print line is already written when the call returns, so the later wait finds "p"
		// recorded and returns at once.
		Assert.True(uDTM.InvokeFunctionRequest("p", 7003, ""));
		Assert.Contains("Print: PRINT_TO_PRINTER", _output.ToString());
		Assert.True(uDTM.Events.WaitForInvocation("p"));
		// Function id 1 is not handled, so the request returns false.
		Assert.False(uDTM.InvokeFunctionRequest("u", 1, ""));
	}

	[Fact]
	public void OnlinePrintFinishesOnAPoolThread()
	{
		DDFDTFrameWorkMain uDTM = CreateDtm();
		Assert.True(uDTM.InvokeFunctionRequest("o", 7004, ""));
		Assert.True(uDTM.Events.WaitForInvocation("o"));
		// Checked only after the wait, because the print line is written on the pool thread.
		Assert.Contains("Print: PRINT_TO_OUTPUTWINDOW", _output.ToString());
	}

	[Fact]
	public void OnlineExportWritesUploadedValuesOfTheHostMenu()
	{
		DDFDTFrameWorkMain uDTM = CreateDtm();
		// PerformUploadFromDevice copies these entries into DataSet; the export then writes each
		// as "name: value " with a trailing space.
		uDTM.DeviceDriver.Device = new Dictionary<string, object> { { "__DDC_ADDONS.0.PD_TAG", "FT-101" }, { "__RESOURCE_BLOCK_2.0.DEV_REV", 3 } };
		string strFile = Path.Combine(NewFolder(), "export.txt");
		Assert.True(uDTM.InvokeFunctionRequest("e", 7005, strFile));
		Assert.True(uDTM.Events.WaitForInvocation("e"));
		string strText = File.ReadAllText(strFile);
		Assert.StartsWith("--- standardModuleOnlinePrint---", strText);
		Assert.Contains("__DDC_ADDONS.0.PD_TAG: FT-101 ", strText);
		Assert.Contains("__RESOURCE_BLOCK_2.0.DEV_REV: 3 ", strText);
		Assert.Contains("Progress: Export ... 100%", _output.ToString());

		uDTM.DeviceDriver.Device = null;
		Assert.True(uDTM.InvokeFunctionRequest("f", 7005, strFile));
		// With no device, the upload returns false. The invocation then finishes with false and
		// reports the upload error.
		Assert.False(uDTM.Events.WaitForInvocation("f"));
		Assert.Contains("Error: Error while uploading data from device", _output.ToString());
	}

	[Fact]
	public void OnlineDocumentationUploadsFirst()
	{
		DDFDTFrameWorkMain uDTM = CreateDtm();
		uDTM.DeviceDriver.Device = new Dictionary<string, object> { { "__DDC_ADDONS.0.PD_TAG", "FT-101" } };
		Assert.True(uDTM.GetOnlineDocumentation());
		// The job uploads first, so the device's tag value is now in the data set.
		Assert.Equal("FT-101", uDTM.DeviceDriver.DataSet["__DDC_ADDONS.0.PD_TAG"]);

		uDTM.DeviceDriver.Device = null;
		Assert.False(uDTM.GetOnlineDocumentation());
		// A failed job makes GetOnlineDocumentation write "Error <code>: <text>"; here the code is
		// 2.
		Assert.Contains("Error 2: Up/Download failed.", _output.ToString());
	}

	[Fact]
	public void AboutGetsItsControlAndOthersTheContainer()
	{
		DDFDTFrameWorkMain uDTM = CreateDtm();
		Assert.Equal("CWGC7SIMPLE.CWGC7SimpleCtrl.1", uDTM.GetActiveXProgId(20002));
		Assert.Equal("B932E95E-6DD2-40E5-954B-52334E79E75F", uDTM.GetActiveXGuid(20002));
		// Functions other than 20002 get the container control's ProgID and GUID.
		Assert.Equal(LocalDefinitions._cstrProgIdCustomerGUIContainer, uDTM.GetActiveXProgId(7004));
		Assert.Equal(LocalDefinitions._cstrGUIDCustomerGUIContainer, uDTM.GetActiveXGuid(7004));
	}

	[Fact]
	public void DfoPathAndVersion()
	{
		DDFDTFrameWorkMain uDTM = CreateDtm();
		// The path joins CommonApplicationData, the ProgID and the full assembly version.
		Assert.Equal(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\CodeWrights\DDFDTFrameWork.DALDALORStandardCode\" + typeof(DDFDTFrameWorkMain).Assembly.GetName().Version, uDTM.GetDFOPath());
		// The base property would give the assembly version; the DTM reports the device type's
		// "2.1" instead.
		Assert.Equal("2.1", uDTM.DTMVersion);
	}

	[Fact]
	public void ReleaseDropsTheHostResource()
	{
		DDFDTFrameWorkMain uDTM = CreateDtm();
		// The private field is read by reflection, so renaming _HostResource makes GetField return
		// null and the test throw.
		FieldInfo uField = typeof(DDFDTFrameWorkMain).GetField("_HostResource", BindingFlags.NonPublic | BindingFlags.Instance);
		Assert.NotNull(uField.GetValue(uDTM));
		Assert.True(uDTM.Release());
		Assert.Null(uField.GetValue(uDTM));
	}
}
