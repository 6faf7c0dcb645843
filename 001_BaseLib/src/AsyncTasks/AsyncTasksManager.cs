/*
 * Runs one task at a time behind a progress form and tells the task's handler how the run ended.
 * StartTask holds _startStopTaskSynchObj for the whole run, so a StartTask from another thread
 * waits until the current run's finally block has reported the result, cleared the form reference
 * and pulsed the lock. The form comes from the replaceable CreateAsynchOperProgressForm delegate,
 * which defaults to AsynchOperProgressForm. Stop requests only set a status field, which is read
 * back through CurrTaskStopRequested and CurrTaskStopRequestedStatus.
 * StopCurrentTaskProgrammatically also waits until the form reference becomes null.
 */
using System;
using System.Threading;

using System.Windows.Forms;

using Base_Lib.ExceptionHandling;


namespace Base_Lib.AsyncTasks
{
    public class AsyncTasksManager
    {
        /// <summary>
        /// Set by the two stop methods, reset by each StartTask, and mapped to a
        /// TaskCompletedStatus when the run ends.
        /// </summary>
        public enum TaskStopRequestedStatus
        {
            TaskStopNotRequested,
            TaskStopRequestedByUser,
            TaskStopRequestedProgrammatically
        }
          
            
        /// <summary>
        /// Held by StartTask for the whole run; Enabled and StopCurrentTaskProgrammatically take it
        /// too, and Monitor lets StartTask re-enter it when it reads Enabled.
        /// </summary>
        protected object _startStopTaskSynchObj = new object();
        /// <summary>
        /// Shared instance; the constructor is public, so any other instance has its own lock and
        /// state.
        /// </summary>
        protected static AsyncTasksManager _asyncTasksManagerInstance = new AsyncTasksManager();

        /// <summary>
        /// Non-null only while StartTask is running a task; StopCurrentTaskProgrammatically polls
        /// it to learn when the run is over.
        /// </summary>
        protected IAsynchOperProgressForm _currAsynchOperProgressForm = null;
        protected TaskStopRequestedStatus _currTaskStopRequestedStatus = TaskStopRequestedStatus.TaskStopNotRequested;
        protected bool _enabled = true;
        protected bool _isBusy = false;

        public AsyncTasksManager()
        {
            // Default factory; assign CreateAsynchOperProgressForm afterwards to use another form
            // type.
            CreateAsynchOperProgressForm
                = new CreateAsynchOperProgressFormDelegate(CreateAsynchOperProgressFormDefault);
        }

        protected IAsynchOperProgressForm CreateAsynchOperProgressFormDefault(AsyncTasksManager asyncTasksManager, TaskHandler taskHandler)
        {
            return new AsynchOperProgressForm(asyncTasksManager, taskHandler);
        }

        public static AsyncTasksManager AsyncTasksManagerInstance { get{return _asyncTasksManagerInstance;} }

        public TaskStopRequestedStatus CurrTaskStopRequestedStatus { get { return _currTaskStopRequestedStatus; } }    

        public bool IsBusy{ get{return _isBusy;}}


        public bool Enabled 
        {
            get 
            {
                lock (_startStopTaskSynchObj)
                {
                    return _enabled;
                }
            }
            set 
            {
                lock (_startStopTaskSynchObj)
                {
                    _enabled = value;
                }
            }
        }

        public delegate IAsynchOperProgressForm 
            CreateAsynchOperProgressFormDelegate(AsyncTasksManager asyncTasksManager, TaskHandler taskHandler);
        protected CreateAsynchOperProgressFormDelegate _createAsynchOperProgressForm;
        public CreateAsynchOperProgressFormDelegate CreateAsynchOperProgressForm
        {
            get { return _createAsynchOperProgressForm; }
            set { _createAsynchOperProgressForm = value; }
        }

        /// <summary>
        /// Blocks the caller until the form's StartTask returns. A disabled manager shows a warning
        /// and returns without calling the handler. Exceptions from creating or running the form go
        /// to ExceptionProcessor, and the handler is still called, with Completed unless a stop was
        /// requested.
        /// </summary>
        public void StartTask(TaskHandler taskHandler)
        {                        
            bool isStarted = false;
            // Set before the lock is taken, so a caller still waiting for the lock already reads
            // as busy.
            _isBusy = true;

            lock(_startStopTaskSynchObj)
            {                
                try
                {                    
                    Thread.BeginCriticalRegion();

                    if (!Enabled)
                    {
                        isStarted = false;

                        MessageBox.Show("The operations manager is disabled!",
                                        "Operations manager is disabled...",
                                        MessageBoxButtons.OK,
                                        MessageBoxIcon.Warning);

                        return;
                    }
                    
                    isStarted = true;
                    // Clears any stop request left over from an earlier run or from a stop call
                    // made while idle.
                    _currTaskStopRequestedStatus = TaskStopRequestedStatus.TaskStopNotRequested;
                    _currAsynchOperProgressForm 
                        = CreateAsynchOperProgressForm.Invoke(this, taskHandler);                    
                    _currAsynchOperProgressForm.StartTask();
                }
                catch (Exception ex)
                {
                    ExceptionProcessor.ProcessException(ex, false);
                }                
                finally
                {
                    // Only a run that got past the Enabled check is reported and pulsed.
                    if (isStarted)
                    {
                        if (taskHandler.OnTaskExecutionIsOver != null)
                        {
                            TaskCompletedStatus status;

                            // Example: StopCurrentTaskByUser during the run gives CanceledByUser,
                            // and no stop call gives Completed.
                            if (CurrTaskStopRequestedStatus == TaskStopRequestedStatus.TaskStopRequestedByUser)
                            {
                                status = TaskCompletedStatus.CanceledByUser;
                            }
                            else if (CurrTaskStopRequestedStatus == TaskStopRequestedStatus.TaskStopRequestedProgrammatically)
                            {
                                status = TaskCompletedStatus.StoppedProgrammatically;
                            }
                            else
                            {
                                status = TaskCompletedStatus.Completed;
                            }
					
                            // Errors thrown by the handler are swallowed so the form reference is
                            // still cleared and the waiters still pulsed.
                            try
                            {
                                taskHandler.OnTaskExecutionIsOver(new TaskExecIsOverEventArgs(status));                                                            
                            }
                            catch (Exception)
                            {
                                /* 
                                 * Do nothing...
                                 */
                            } 
                        }
                        
                        _currAsynchOperProgressForm = null;
                        // Wakes StopCurrentTaskProgrammatically, which then sees the null form and
                        // returns.
                        Monitor.PulseAll(_startStopTaskSynchObj);
                    }
                    
                    Thread.EndCriticalRegion();
                    _isBusy = false;
                }
            }
        }
        
        /// <summary>
        /// Only sets the flag and returns at once; nothing here interrupts the running task.
        /// </summary>
        public void StopCurrentTaskByUser()
        {          
            _currTaskStopRequestedStatus = TaskStopRequestedStatus.TaskStopRequestedByUser;
        }

        /// <summary>
        /// Sets the flag, then loops until no form is current. If nothing is running it returns
        /// right away, and the flag stays set until the next StartTask resets it.
        /// </summary>
        public void StopCurrentTaskProgrammatically()
        {                        
            _currTaskStopRequestedStatus = TaskStopRequestedStatus.TaskStopRequestedProgrammatically;

            while (true)
            {
                lock(_startStopTaskSynchObj)
                {
                    if (_currAsynchOperProgressForm == null)
                    {
                        break;
                    }
                
                    try
                    {
                        // Waits at most 400 ms, releasing the lock meanwhile, then checks again,
                        // so a missed pulse costs at most one interval.
                        Monitor.Wait(_startStopTaskSynchObj, 400);
                    }
                    catch (Exception)
                    {
                        /*
                         * Do nothing...
                         */
                    }
                }
            }
        }

        /// <summary>
        /// True for either kind of stop request.
        /// </summary>
        public bool CurrTaskStopRequested
        {
            get { return _currTaskStopRequestedStatus != TaskStopRequestedStatus.TaskStopNotRequested; }
        }
    }
}
