/*
 * Event data that hands a task's completion status to handlers; the constructor sets it and the
 * read-only property returns it.
 */
using System;

namespace Base_Lib.AsyncTasks
{
   public class TaskExecIsOverEventArgs : EventArgs
   {
      protected TaskCompletedStatus _taskCompletedStatus = TaskCompletedStatus.CanceledByUser;

      public TaskExecIsOverEventArgs(TaskCompletedStatus taskCompletedStatus)
      {
         _taskCompletedStatus = taskCompletedStatus;
      }

      public TaskCompletedStatus CurrTaskCompletedStatus
      {
         get { return _taskCompletedStatus; }
      }
   }
}
