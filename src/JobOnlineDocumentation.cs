/*
 * Runs the device upload that must come before the online documentation, as a small state machine.
 * ExecuteStep starts in StepStartUpDownload, queues execUpDownload on the thread pool and marks
 * the job running. The worker uploads through the gateway or device driver and calls
 * SignalCreateClientJobIsDone, which sets the step to StepGenerateDocumentation or StepErrorState
 * and calls Awake. A later ExecuteStep then returns true or sets the upload error. Both methods
 * lock the job, so the step is never read while it is being changed.
 */
using System;
using System.Threading;

using CodeWrights.JobManager;
using CodeWrights.BaseDefinitions;
using CWGenericBase;


namespace DDFDTFrameWork
{
	/// <summary>
	/// Asynchronous job that uploads the device data before the online documentation is generated.
	/// </summary>
	public class JobOnlineDocumentation : clsAsyncJob
	{
		/////////////////////////////////////////////////////////////////////
		// Enumerations

		private enum enumStep
        {
			/// <summary>
			/// The first member is the enum default, so a new job starts at the upload step.
			/// </summary>
			StepStartUpDownload,		
			StepGenerateDocumentation,
			StepErrorState
		} 

		/////////////////////////////////////////////////////////////////////
		// Constant definitions
		private const string	_cstrDefaultInvokedID						= "none";

		private const int		_ciErrorExecutionStepIsNotSupported			= 1;
		private const int		_ciErrorFaildUpDownload						= 2;
		private const string	_cstrErrorFaildUpDownload					= "Up/Download failed.";
		private const string	_cstrErrorExecutionStepIsNotSupported		= "ExecutionStep is not supported: ";


		/////////////////////////////////////////////////////////////////////
		// Member variables
		private enumStep					_eStep;

		private CWBaseDTM					_DTMModule;
		internal CWBaseDTM DTMModule	
		{
			get
			{
				return _DTMModule;
			}
		}

		/// <summary>
		/// Created with high priority and the value 100, and named after
		/// enumJob.JobOnlineDocumentation.
		/// </summary>
		internal JobOnlineDocumentation(delAsyncJobExecute delExecutor, CWBaseDTM DTMModule) 
			: base (clsAsyncJob.enumPriority.High, 
			        100, 
					DDFDTFrameWorkMain.enumJob.JobOnlineDocumentation.ToString(), 
					delExecutor)
		{
			_DTMModule = DTMModule;
		}

		/////////////////////////////////////////////////////////////////////
		//
		//
		internal void SignalCreateClientJobIsDone(bool bClientCreated)
		{
			lock(this)
			{
				if(bClientCreated == true)
				{
					_eStep = enumStep.StepGenerateDocumentation;
				}
				else
				{
					_eStep = enumStep.StepErrorState;
				}

			}

			// Awake is called after the lock is released, so any ExecuteStep it leads to can take
			// the lock.
			Awake();
		}

		/////////////////////////////////////////////////////////////////////
		//
		//
		internal bool ExecuteStep()
		{
			bool bResult = false;
	
			lock(this)
			{
				switch(_eStep)
				{
					case enumStep.StepStartUpDownload:
						
						// create client in a new thread
						CallUpDownloadContainer uParam = new CallUpDownloadContainer(this, _cstrDefaultInvokedID);
						// If queuing fails, bResult stays false and the status is not changed.
						bResult = System.Threading.ThreadPool.QueueUserWorkItem(execUpDownload, uParam);

						// only change status if creation of thread is successfull				
						if(bResult == true)
						{
							bResult = ChangeStatus(enumStatus.Running);
						}// else: error!
					break;

					case enumStep.StepGenerateDocumentation:
						bResult = true; // continue execution
					break;

					// bResult stays false, so this step reports failure with error code 2.
					case enumStep.StepErrorState:
						SetError(_ciErrorFaildUpDownload, _cstrErrorFaildUpDownload);
					break;

					default:
						SetError(_ciErrorExecutionStepIsNotSupported, _cstrErrorExecutionStepIsNotSupported + _eStep.ToString());
						bResult = false;
					break;
					
				}
			}
			return(bResult);
		}	
		//===================================================================================================			
		private static void execUpDownload(System.Object o)
		{
			bool bResult = false;

			CallUpDownloadContainer param = o as CallUpDownloadContainer; 
			if ( param != null)
			{
				CWBaseDTM uMainDTM = (param.m_o as JobOnlineDocumentation).DTMModule;

				//download variables from DTM into PC first
				if(uMainDTM is DDGatewayDTM)
				{
					// Gateway and device DTMs expose their drivers through different types, so the
					// cast follows the actual type; a false upload result leads to StepErrorState.
					bResult = ((uMainDTM as DDGatewayDTM).DeviceDriver).PerformUploadFromDevice(false);
				}
				else
				{
					bResult = ((uMainDTM as DDDeviceDTM).DeviceDriver).PerformUploadFromDevice(false);
				}

				(param.m_o as JobOnlineDocumentation).SignalCreateClientJobIsDone(bResult);
			
			}
		}

	}
}
