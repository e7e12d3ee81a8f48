/*
 * Registers this assembly for COM during installation and unregisters it during uninstall, running
 * the base installer step first each time.
 */
using System.Collections;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Configuration.Install;


namespace DDFDTFrameWork
{
	/// <summary>
	/// Registers the assembly for COM on install and unregisters it on uninstall.
	/// </summary>

	[ComVisible(false),
	RunInstaller(true)]
	public class InstallHelper : Installer
	{


		public InstallHelper() 
		{
		}

		public override void Install(IDictionary stateSaver)
		{
			base.Install(stateSaver);
			RegistrationServices registrationServices = new RegistrationServices();
			
			// SetCodeBase records the assembly file's location so COM can load it from where it is
			// installed; a false result aborts the step with an InstallException.
			if (!registrationServices.RegisterAssembly(this.GetType().Assembly, AssemblyRegistrationFlags.SetCodeBase))
			{
				throw new InstallException("Failed To Register for COM");
			}
		}
 
		public override void Uninstall(IDictionary savedState)
		{
			base.Uninstall(savedState);
			RegistrationServices registrationServices = new RegistrationServices();
			// Unregistration is checked the same way, and a false result throws so that the
			// uninstall fails.
			if (!registrationServices.UnregisterAssembly(this.GetType().Assembly))
			{
				throw new InstallException("Failed To Unregister for COM");
			}
		}
	}
}
