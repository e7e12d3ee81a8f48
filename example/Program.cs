// The frame's part: creates the DTM, prints its catalogue entry, then asks it to start for that
// device type; the licence refusal ends the run.
using System;

using CodeWrights.BaseDefinitions;
using DDFDTFrameWork;

class Program
{
	static void Main()
	{
		DDFDTFrameWorkMain uDTM = new DDFDTFrameWorkMain();
		InformationInfo uInfo = uDTM.GetInformation();
		Console.WriteLine("DTM: " + uInfo.Dtm.Name + ", " + uInfo.Dtm.DeviceTypeVendor + ", version " + uInfo.Dtm.Version + ", " + uInfo.Dtm.Date);
		DeviceTypeInfo uDeviceType = uInfo.DeviceTypes[0];
		Console.WriteLine("Device type: " + uDeviceType.Name + ", languages: " + string.Join(", ", uDeviceType.Languages));

		if(uDTM.InitNew(uDeviceType) == false)
		{
			uDTM.Release();
		}
	}
}
