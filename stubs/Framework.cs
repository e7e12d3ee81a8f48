// Stand-in for the DTM framework: the DTM base classes with the entry points that the frame calls,
// their events, components, configuration and ActiveX objects, the asynchronous job, the SDK
// manager and the FF H1 communication.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Threading;

using CodeWrights.BaseDefinitions;
using CodeWrights.Communication.FFH1;
using CodeWrights.JobManager;
using DeviceDriverAccess;

namespace CWGenericBase
{
	public abstract class CWBaseDTM
	{
		public Events Events = new Events();
		public Components Components = new Components();
		public Configuration Configuration = new Configuration();
		public ActiveX ActiveX = new ActiveX();
		public License License;
		public PacResource Resource;
		public FFH1Communication Communication;
		public CWDDBusinessObject BOModule;
		public DeviceTypeInfo ThisDeviceType;
		public string DtmDataPath;
		private FunctionInfo m_Functions;

		/// <summary>
		/// Nested, so that it is not taken for System.Reflection.ParameterInfo in the DTM.
		/// </summary>
		public class ParameterInfo : DeviceTypeInfo
		{
			public string SubDeviceType, DataPath;
			public object BusInformation;

			public void Initialize(string name, string subDeviceType, string vendor, DTMACCESS access, string version, DateTime date, string manufacturerId, string deviceTypeId, string classificationId)
			{
				SubDeviceType = subDeviceType;
				Set(name, vendor, manufacturerId, deviceTypeId, classificationId, access, version, date);
			}

			public bool AddLanguages()
			{
				return AddLanguages(DataPath);
			}
		}

		protected CWBaseDTM()
		{
			DtmDataPath = Path.GetDirectoryName(GetType().Assembly.Location);
		}

		public Version AssemblyVersion
		{
			get { return GetType().Assembly.GetName().Version; }
		}

		public string DtmDeviceName
		{
			get { return ThisDeviceType.Name; }
		}

		public string DeviceTypeVersion
		{
			get { return ThisDeviceType.Version; }
		}

		public virtual string DTMVersion
		{
			get { return AssemblyVersion.ToString(); }
		}

		protected bool InitializeComponents(FFH1Communication uComm, CWDDBusinessObject uBO)
		{
			Communication = uComm;
			BOModule = uBO;
			uBO.m_DTM = this;
			return true;
		}

		protected void AddDeviceTypeAssemblies(ref InformationInfo DtmInfo, DeviceTypeInfo uDeviceType)
		{
			DtmInfo.DeviceTypes.Add(uDeviceType);
		}

		protected void RecalculateFunctions(bool bNotify)
		{
			if(m_Functions == null)
			{
				m_Functions = new FunctionInfo();
			}
			CalculateFunctions(ref m_Functions);
		}

		//===================================================================================================
		// Overridden by the DTM

		protected abstract bool CheckLicense(string DtmDeviceName);
		protected virtual void UncheckLicense() { }
		protected virtual void OnConfigured() { }
		protected virtual bool ReleaseComponents() { return true; }
		protected virtual void HandleIDtmInformation_GetInformation(ref InformationInfo DtmInfo) { }
		protected virtual bool CalculateParameters(ref ParameterInfo ParamInfo) { return true; }
		protected virtual bool CalculateFunctions(ref FunctionInfo FuncInfo) { return true; }
		protected virtual bool HandleIDtm_InvokeFunctionRequest(string invokeId, long functionId, string functionCall) { return false; }
		protected virtual bool HandleIDtmActiveXInformation_GetActiveXProgId(string functionCall, int iFunctionId, ref string ProgId) { return false; }
		protected virtual bool HandleIDtmActiveXInformation_GetActiveXGuid(string functionCall, int iFunctionId, ref string Guid) { return false; }
		protected virtual string Handle_GetDFOPath() { return DtmDataPath; }
		protected virtual clsAsyncJob CreateOnlineDocumentationJob() { return null; }

		//===================================================================================================
		// Entry points of the frame

		public bool InitNew(DeviceTypeInfo uDeviceType)
		{
			ThisDeviceType = uDeviceType;
			if(CheckLicense(DtmDeviceName))
			{
				return true;
			}
			Events.OnErrorMessage("No licence for " + DtmDeviceName);
			return false;
		}

		public void Config()
		{
			OnConfigured();
		}

		public InformationInfo GetInformation()
		{
			InformationInfo uInfo = new InformationInfo();
			HandleIDtmInformation_GetInformation(ref uInfo);
			return uInfo;
		}

		public ParameterInfo GetParameters()
		{
			ParameterInfo uInfo = new ParameterInfo { DataPath = DtmDataPath };
			return CalculateParameters(ref uInfo) ? uInfo : null;
		}

		public FunctionInfo GetFunctions()
		{
			if(m_Functions == null)
			{
				RecalculateFunctions(false);
			}
			return m_Functions;
		}

		public bool InvokeFunctionRequest(string invokeId, long functionId, string functionCall)
		{
			return HandleIDtm_InvokeFunctionRequest(invokeId, functionId, functionCall);
		}

		public string GetActiveXProgId(int iFunctionId)
		{
			string strProgId = null;
			HandleIDtmActiveXInformation_GetActiveXProgId("", iFunctionId, ref strProgId);
			return strProgId;
		}

		public string GetActiveXGuid(int iFunctionId)
		{
			string strGuid = null;
			HandleIDtmActiveXInformation_GetActiveXGuid("", iFunctionId, ref strGuid);
			return strGuid;
		}

		/// <summary>
		/// Runs the online documentation job; a failed job's error goes to the frame.
		/// </summary>
		public bool GetOnlineDocumentation()
		{
			clsAsyncJob uJob = CreateOnlineDocumentationJob();
			if(uJob == null)
			{
				return false;
			}
			bool bResult = uJob.Run();
			if(bResult == false)
			{
				Events.OnErrorMessage("Error " + uJob.ErrorCode + ": " + uJob.ErrorText);
			}
			return bResult;
		}

		public string GetDFOPath()
		{
			return Handle_GetDFOPath();
		}

		public bool Release()
		{
			bool bResult = ReleaseComponents();
			UncheckLicense();
			return bResult;
		}
	}

	public abstract class DDDeviceDTM : CWBaseDTM
	{
		public DeviceDriver DeviceDriver
		{
			get { return BOModule.DeviceDriver; }
		}
	}

	public abstract class DDGatewayDTM : CWBaseDTM
	{
		public DeviceDriver DeviceDriver
		{
			get { return BOModule.DeviceDriver; }
		}
	}

	public class PacResource
	{
		public PacResource(CWBaseDTM DTMModule)
		{
		}
	}

	/// <summary>
	/// Reaches the frame: a line for each event on the frame's writer.
	/// </summary>
	public class Events
	{
		public TextWriter Writer = Console.Out;
		private Dictionary<string, bool> m_Finished = new Dictionary<string, bool>();

		private void Write(string strLine)
		{
			lock(this)
			{
				Writer.WriteLine(strLine);
			}
		}

		public void OnErrorMessage(string strMessage)
		{
			Write("Error: " + strMessage);
		}

		public void OnPrint(int iMode)
		{
			Write("Print: " + (PRINTMODE)iMode);
		}

		public void OnProgress(string strText, int iPercent, bool bShow)
		{
			Write("Progress: " + strText + " " + iPercent + "%");
		}

		public void OnInvokedFunctionFinished(string invokeId, bool bResult)
		{
			Write("Finished: " + invokeId + " " + bResult);
			lock(m_Finished)
			{
				m_Finished[invokeId] = bResult;
				Monitor.PulseAll(m_Finished);
			}
		}

		/// <summary>
		/// Waits until the invocation has finished and gives its result.
		/// </summary>
		public bool WaitForInvocation(string invokeId)
		{
			lock(m_Finished)
			{
				while(m_Finished.ContainsKey(invokeId) == false)
				{
					if(Monitor.Wait(m_Finished, 10000) == false)
					{
						throw new TimeoutException(invokeId);
					}
				}
				return m_Finished[invokeId];
			}
		}
	}

	public class Components
	{
		private Hashtable m_htComponents = new Hashtable();

		public void AddComponent(string strName, object uComponent)
		{
			m_htComponents[strName] = uComponent;
		}

		public object GetComponent(string strName)
		{
			return m_htComponents[strName];
		}
	}

	public class Configuration
	{
		public bool TriggerGCOnShutDown, AuditTrailEnabled;
		public EXPORT ExportMode;
	}

	/// <summary>
	/// Tells the delegates of each opened or closed control with the function's open count.
	/// </summary>
	public class ActiveX
	{
		private DelegateActiveXChange m_delChange;
		private Dictionary<int, int> m_OpenCount = new Dictionary<int, int>();

		public void AddDelegate(DelegateActiveXChange delChange)
		{
			m_delChange += delChange;
		}

		public void Opened(int functionId, string instanceId)
		{
			Change(true, functionId, instanceId, 1);
		}

		public void Closed(int functionId, string instanceId)
		{
			Change(false, functionId, instanceId, -1);
		}

		private void Change(bool bOpened, int functionId, string instanceId, int iStep)
		{
			int nInstances;
			m_OpenCount.TryGetValue(functionId, out nInstances);
			nInstances = Math.Max(0, nInstances + iStep);
			m_OpenCount[functionId] = nInstances;
			if(m_delChange != null)
			{
				m_delChange(bOpened, functionId, instanceId, nInstances);
			}
		}
	}
}

namespace CodeWrights.JobManager
{
	public delegate bool delAsyncJobExecute(clsAsyncJob uAsyncJob, bool bSynchronous);

	/// <summary>
	/// Runs its executor step by step: a step that puts the job into Running is followed, after
	/// Awake, by the next step; true without a new Running ends the job well, false with its error.
	/// </summary>
	public class clsAsyncJob
	{
		public enum enumPriority { Low, Normal, High }
		public enum enumStatus { Waiting, Running, Done, Failed }

		public enumStatus Status;
		public int ErrorCode;
		public string ErrorText;
		private delAsyncJobExecute m_delExecutor;
		private AutoResetEvent m_evAwake = new AutoResetEvent(false);

		protected clsAsyncJob(enumPriority ePriority, int iPriority, string strName, delAsyncJobExecute delExecutor)
		{
			m_delExecutor = delExecutor;
		}

		protected bool ChangeStatus(enumStatus eStatus)
		{
			Status = eStatus;
			return true;
		}

		protected void Awake()
		{
			m_evAwake.Set();
		}

		protected void SetError(int iCode, string strText)
		{
			ErrorCode = iCode;
			ErrorText = strText;
		}

		public bool Run()
		{
			while(true)
			{
				Status = enumStatus.Waiting;
				bool bResult = m_delExecutor(this, false);
				if(bResult && Status == enumStatus.Running)
				{
					m_evAwake.WaitOne();
					continue;
				}
				Status = bResult ? enumStatus.Done : enumStatus.Failed;
				return bResult;
			}
		}
	}
}

namespace XPComponent.DDSDK1Manager
{
	public class DDSDKManager
	{
		public int MaxReconnectCount;
	}
}

namespace CodeWrights.Communication.FFH1
{
	public class FFH1Communication
	{
		public bool ValidateXML;
	}

	public class FFH1BusInformation
	{
	}
}
