using CodeWrights.Communication.FFH1;


namespace DDFDTFrameWork
{
	/// <summary>
	/// Communication component of the DTM; Initialize sets its ValidateXML from the registry.
	/// </summary>

	[System.Runtime.InteropServices.ComVisible(false)]
	public class DDFDTFrameWorkComm : FFH1Communication
	{
	}
}
