/*
 * Describes one unit of background work: the delegate to call with its argument array, how
 * progress is shown, whether a cancel button appears, and optional callbacks for completion,
 * cancel clicks and progress queries. The constructor is protected, so instances come from the
 * three static factories or from subclasses. Every setter is also protected, so the values are
 * fixed once the object is built. Each instance draws its own id from HelperFunctions.GenerateID
 * when it is created.
 */
namespace Base_Lib.AsyncTasks
{
   public class TaskHandler
   {
      protected long _taskId = HelperFunctions.GenerateID();
      protected TaskDelegate _currTask = null;
      protected object[] _currTaskParameters = null;
      protected TaskType _currTaskType = TaskType.Other;
      protected string _taskName = string.Empty;
      protected string _progressFormText = string.Empty;
      protected ProgressBarType _progressBarType = ProgressBarType.ContinuoslyRunningProgress;
      protected bool _showCancelButton = false;
      protected TaskExecutionIsOverDelegate _onTaskExecutionIsOver = null;
      protected CancelTaskClickedDelegate _onCancelTaskClicked = null;
      protected GetProgressStatusDelegate _getProgressStatus = null;

      /// <summary>
      /// All properties are assigned before the default-text check below, because that check reads
      /// both CurrTaskType and the already trimmed ProgressFormText.
      /// </summary>
      protected TaskHandler(TaskType taskType, string taskName, ProgressBarType progressBarType, string progressFormText,
         bool showCancelButton, TaskExecutionIsOverDelegate onTaskExecutionIsOver, CancelTaskClickedDelegate onCancelTaskClicked, GetProgressStatusDelegate getProgressStatus, TaskDelegate currTask, params object[] currTaskParameters)
      {
         CurrTaskType = taskType;
         TaskName = taskName;
         ProgressBarType = progressBarType;
         ProgressFormText = progressFormText;
         ShowCancelButton = showCancelButton;
         CurrTask = currTask;
         CurrTaskParameters = currTaskParameters;
         OnTaskExecutionIsOver = onTaskExecutionIsOver;
         OnCancelTaskClicked = onCancelTaskClicked;
         GetProgressStatus = getProgressStatus;

         // The setter ignores a null text, and text of only spaces trims to empty, so either one
         // falls back to text derived from the task type; for TaskType.Other the text stays empty.
         if (string.IsNullOrEmpty(ProgressFormText))
         {
            if (CurrTaskType != TaskType.Other)
               ProgressFormText = HelperFunctions.EnumToString(CurrTaskType);
         }
      }

      /// <summary>
      /// Passes null progress text and no callbacks, so the form text comes from the task type
      /// unless that type is Other.
      /// </summary>
      public static TaskHandler CreateSimpleTaskHandler(TaskType taskType, string taskName, bool showCancelButton, TaskDelegate currTask, params object[] currTaskParameters)
      {
         return new TaskHandler(taskType, taskName, ProgressBarType.ContinuoslyRunningProgress,
            null, showCancelButton, null, null, null, currTask, currTaskParameters);
      }

      /// <summary>
      /// Always uses TaskType.Other, so no default text is supplied, and an empty progressFormText
      /// leaves the form text empty.
      /// </summary>
      public static TaskHandler CreateTaskHandlerWithSimpleProgressBar(string taskName, string progressFormText, 
         bool showCancelButton, TaskExecutionIsOverDelegate onTaskExecutionIsOver, CancelTaskClickedDelegate onCancelTaskClicked, 
         GetProgressStatusDelegate getProgressStatus, TaskDelegate currTask, params object[] currTaskParameters)
      {
         return new TaskHandler(TaskType.Other, taskName, ProgressBarType.ContinuoslyRunningProgress,
            progressFormText, showCancelButton, onTaskExecutionIsOver, onCancelTaskClicked, getProgressStatus, currTask, currTaskParameters);
      }

      /// <summary>
      /// Same as CreateTaskHandlerWithSimpleProgressBar, except that the bar type is
      /// ProgressBarType.PercentCompletedProgress.
      /// </summary>
      public static TaskHandler CreateTaskHandlerWithPercCompletedStatus(string taskName, string progressFormText, bool showCancelButton, 
         TaskExecutionIsOverDelegate onTaskExecutionIsOver, CancelTaskClickedDelegate onCancelTaskClicked, 
         GetProgressStatusDelegate getProgressStatus, TaskDelegate currTask, params object[] currTaskParameters)
      {
         return new TaskHandler(TaskType.Other, taskName, ProgressBarType.PercentCompletedProgress, progressFormText,
            showCancelButton, onTaskExecutionIsOver, onCancelTaskClicked, getProgressStatus, currTask, currTaskParameters);
      }

      public long TaskId
      {
         get { return _taskId; }
      }

      public TaskType CurrTaskType 
      {
         get { return _currTaskType; }
         protected set { _currTaskType = value; }
      }

      public string TaskName
      {
         get { return _taskName; }
         // A null value leaves the current name unchanged; otherwise trailing whitespace is
         // dropped, so "Load  " is stored as "Load".
         protected set 
         {
            if (value == null)
               return;

            _taskName = value.TrimEnd();
         }
      }

      public string ProgressFormText
      {
         get { return _progressFormText; }
         protected set
         {
            if (value == null)
               return;

            _progressFormText = value.TrimEnd();
         }
      }

      public ProgressBarType ProgressBarType
      {
         get { return _progressBarType; }
         protected set { _progressBarType = value; }
      }

      public bool ShowCancelButton
      {
         get { return _showCancelButton; }
         protected set { _showCancelButton = value; }
      }

      
      public TaskDelegate CurrTask
      {
         get { return _currTask; }
         protected set { _currTask = value; }
      }

      /// <summary>
      /// When a factory is called with no task arguments, the params array arrives empty rather
      /// than null; an explicit null argument is stored as null.
      /// </summary>
      public object[] CurrTaskParameters
      {
         get { return _currTaskParameters; }
         protected set { _currTaskParameters = value; }
      }

      public TaskExecutionIsOverDelegate OnTaskExecutionIsOver
      {
         get { return _onTaskExecutionIsOver; }
         protected set { _onTaskExecutionIsOver = value; }
      }

      public CancelTaskClickedDelegate OnCancelTaskClicked
      {
         get { return _onCancelTaskClicked; }
         protected set { _onCancelTaskClicked = value; }
      }

      public GetProgressStatusDelegate GetProgressStatus
      {
         get { return _getProgressStatus; }
         protected set { _getProgressStatus = value; }
      }
   }
}
