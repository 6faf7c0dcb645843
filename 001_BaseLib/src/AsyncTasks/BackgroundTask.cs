using System.ComponentModel;
using Base_Lib.ExceptionHandling;

namespace Base_Lib.AsyncTasks {
	public enum TaskType { 
		[Description("Loading data...")]LoadingData, 
		[Description("Saving data...")]SavingData, 
		[Description("Transferring data...")]TransferringData, 
		/// <summary>
		/// The empty description means no status text is shown for this kind of task.
		/// </summary>
		[Description("")]Other 
	}
	public enum ProgressBarType {PercentCompletedProgress, ContinuoslyRunningProgress}
	// when true, the task has completed, but was it "OK", that is
	// did it complete naturally, and out of the thread's control, 
	// or did the user cancel or otherwise stop the thread?
	public enum TaskCompletedStatus {CanceledByUser, StoppedProgrammatically, Completed}
	public delegate void TaskDelegate(params object[] args);
	public delegate void GetProgressStatusDelegate(out string currStatusText, out int percentCompleted);
	public delegate void CancelTaskClickedDelegate();
	public delegate void TaskExecutionIsOverDelegate(TaskExecIsOverEventArgs e);

	public interface IAsynchOperProgressForm {
		void StartTask();
	}
}
