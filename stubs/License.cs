// Stand-in for the licence server: it always refuses; no key, setting or date passes it.
namespace CWGenericBase
{
	public class License
	{
		public enum enumLicenseStatus { LS_AVAILABLE, LS_NOT_AVAILABLE }

		public enumLicenseStatus AttachClient(string strClient, string strFeatures, string strLicenseData)
		{
			return enumLicenseStatus.LS_NOT_AVAILABLE;
		}

		public void DetachClient()
		{
		}
	}
}
