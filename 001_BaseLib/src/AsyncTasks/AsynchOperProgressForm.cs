/*
 * Runs a TaskHandler's task on a separate foreground thread while a modal dialog shows its
 * progress, and closes the dialog when the task returns. Showing the dialog creates its window
 * handle, and OnHandleCreated then starts the worker thread. The worker starts a background
 * polling thread and runs the task. The polling thread calls into the UI thread through Invoke to
 * read the handler's status and lay the controls out again. When the task is over or a stop is
 * requested, it stops, clears its own reference under the shared lock object and pulses it. The
 * worker waits for that before invoking Close. The form stays transparent until a second after the
 * start, and status refreshes are limited to one per 500 ms.
 */
using Base_Lib.ExceptionHandling;
using Base_Lib.UserControls;
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace Base_Lib.AsyncTasks
{
    public class AsynchOperProgressForm : FormBase, IAsynchOperProgressForm
    {
        /// <summary>
        /// Delay after _startTime before the first tick makes the form visible; a task that
        /// finishes before a tick past this delay ends with the form still transparent.
        /// </summary>
        protected const int TIME_IN_MILLISEC_TO_SHOW_FORM = 1000;
        /// <summary>
        /// Used as the labels' MaximumSize width; with height 0 the auto-sized labels wrap long
        /// text and grow downward instead of widening the form.
        /// </summary>
        protected const int MAX_WIDTH_OF_LABELS = 600;
        /// <summary>
        /// Minimum gap between two refreshes after the initial one; ticks that arrive sooner return
        /// early from GetProgressStatusAndLayoutControls.
        /// </summary>
        protected const int STATUS_UPDATE_FREQUENCY_MILLISECONDS = 500;

        protected AsyncTasksManager _asyncTasksManager;
        protected TaskHandler _currTaskHandler;
        protected Thread _mainThread;
        protected Thread _progressStatusThread;
        protected OnProgressStatusThreadTickedDelegate _onProgressStatusThreadTicked;

        protected bool _taskIsStarted = false;
        protected bool _taskIsOver = false;
        /// <summary>
        /// Lock and Wait/Pulse object shared by the worker and polling threads;
        /// _progressStatusThread is cleared under it to tell the worker that polling has ended.
        /// </summary>
        protected object _startStopTaskSynchObj = new object();
        protected DateTime _startTime = DateTime.MaxValue;
        protected bool _shouldBeVisible = false;
        private bool _formWasMadeVisible = false;
        /// <summary>
        /// Starts at MinValue so the first refresh always passes the 500 ms check.
        /// </summary>
        protected DateTime _lastStatusUpdateTime = DateTime.MinValue;

        protected PieProgressBar _progressBar_Continuous;
        protected NorvovikLabelValue_M _label_Message;
        protected NorvovikLabelValue_M _label_currProgressStatus;
        protected ProgressBar _progressBar_PercentCompleted;
        protected NorvovikButton _button_Cancel;

        private System.ComponentModel.IContainer components = null;

        public AsynchOperProgressForm(AsyncTasksManager asyncTasksManager, TaskHandler taskHandler)
        {
            InitializeComponent();

            // thru opacity level prevent displaying form at the begining - untill TIME_IN_MILLISEC_TO_SHOW_FORM
            Opacity = 0;

            _asyncTasksManager = asyncTasksManager;
            _currTaskHandler = taskHandler;

            // The method is wrapped in a delegate once, so every Invoke from the polling thread
            // reuses the same instance.
            _onProgressStatusThreadTicked = OnProgressStatusThreadTicked;

            // Passes true, which skips the visibility and timing checks, so the form is sized
            // before it is first shown.
            InintControlsAtRuntime();
        }

        private void AsynchOperProgressForm_Load(object sender, EventArgs e)
        {

        }

        protected override bool ShouldHideOpeningForm
        {
            get { return false; }
        }

        // <summary>Raises the <see cref="E:System.Windows.Forms.Control.HandleCreated"></see> event.</summary>
        // <param name="e">An <see cref="T:System.EventArgs"></see> that contains the event data.</param>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);

            // The task starts only once the handle exists, because the worker's and poller's
            // Invoke calls need a handle to marshal onto the UI thread.
            _mainThread = new Thread(MainThreadMethod);

            // A foreground thread keeps the process alive until the task has run and the form has
            // been closed.
            _mainThread.IsBackground = false;
            _mainThread.Start();
        }

        protected virtual void InintControlsAtRuntime()
        {
            GetProgressStatusAndLayoutControls(true);
        }


        #region Main thread code

        protected void MainThreadMethod()
        {
            try
            {
                try
                {
                    _taskIsStarted = true;
                    _startTime = DateTime.Now;

                    // start progress status thread
                    _progressStatusThread = new Thread(ProgressStatusThreadMethod);
                    _progressStatusThread.IsBackground = true;
                    _progressStatusThread.Start();

                    // The task runs synchronously on this thread; meanwhile the polling thread
                    // reads progress through GetProgressStatus.
                    _currTaskHandler.CurrTask(_currTaskHandler.CurrTaskParameters);

                    // Lets the polling thread leave its loop at its next check.
                    _taskIsOver = true;

                    // now we need to wait for the progress status thread to finish
                    while (true)
                    {
                        // there wont be synchronisation issues when we exit the thread
                        if (_progressStatusThread == null)
                            break;

                        lock (_startStopTaskSynchObj)
                        {
                            Monitor.Wait(_startStopTaskSynchObj, 200);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // An exception from the task is handed to ExceptionProcessor; the form is
                    // still closed afterwards.
                    ExceptionProcessor.ProcessException(ex, false);
                }
            }
            finally
            {
                // Runs even after an exception, so the polling thread still sees the task as over
                // and exits.
                _taskIsOver = true;
            }

            // close the form
            this.Invoke(new CloseForm(Close));
        }

        protected void ProgressStatusThreadMethod()
        {
            while (true)
            {
                // Also stops on any stop status other than TaskStopNotRequested, such as the one
                // the Cancel button requests.
                if (_taskIsOver || _asyncTasksManager.CurrTaskStopRequestedStatus != AsyncTasksManager.TaskStopRequestedStatus.TaskStopNotRequested)
                    break;

                // Invoke blocks until the tick has finished on the UI thread.
                this.Invoke(_onProgressStatusThreadTicked);

                lock (_startStopTaskSynchObj)
                {
                    // Nothing pulses the lock while this loop runs, so the wait acts as a pause of
                    // up to 300 ms.
                    Monitor.Wait(_startStopTaskSynchObj, 300);
                }
            }

            lock (_startStopTaskSynchObj)
            {
                if (_currTaskHandler.GetProgressStatus != null)
                {
                    // Resetting the timestamp lets the final status bypass the 500 ms limit; the
                    // form still has to be visible for it to be drawn.
                    _lastStatusUpdateTime = DateTime.MinValue;
                    this.Invoke(_onProgressStatusThreadTicked);
                }

                // Clearing and pulsing inside the lock lets the worker's wait loop see null and
                // stop waiting.
                _progressStatusThread = null;
                Monitor.PulseAll(_startStopTaskSynchObj);
            }
        }
        #endregion

        // <summary>Honestly, this is not a delegate per se - because its a non static member function</summary>
        protected void OnProgressStatusThreadTicked()
        {
            // Runs once, on the first tick at least 1000 ms after _startTime.
            if (!_formWasMadeVisible && _startTime.AddMilliseconds(TIME_IN_MILLISEC_TO_SHOW_FORM) <= DateTime.Now)
            {
                Opacity = 100;
                _formWasMadeVisible = true;
            }

            GetProgressStatusAndLayoutControls(false);
        }

        protected void GetProgressStatusAndLayoutControls(bool isOnFormInitialized)
        {
            DateTime currTime = DateTime.Now;

            // For example, after a refresh at 10.0 s, a tick at 10.3 s returns here and a tick at
            // 10.6 s goes on.
            if (!isOnFormInitialized && (
                    !_formWasMadeVisible ||
                    _lastStatusUpdateTime.AddMilliseconds(STATUS_UPDATE_FREQUENCY_MILLISECONDS) > currTime)
                )
                return;

            _lastStatusUpdateTime = currTime;

            string progressStatusText = null;
            int percentCompleted = 0;
            // Without a status callback the text stays null and the percentage stays 0.
            if (_currTaskHandler.GetProgressStatus != null)
            {
                _currTaskHandler.GetProgressStatus(out progressStatusText, out percentCompleted);
            }

            // Five-pixel margin, used both around the edges and between stacked controls.
            int leftOffset = 5;
            int clientWidth = 0;
            int clientHeight = 0;

            int currLeft = leftOffset;
            int currTop = leftOffset;

            int cancelButtonWidth = 70;
            int minProgressBarWidth = 100;

            if (_currTaskHandler.ProgressBarType == ProgressBarType.ContinuoslyRunningProgress)
            {
                // Each control is created the first time it is needed and reused afterwards;
                // clientWidth and clientHeight grow to the furthest right and bottom edge plus the
                // margin.
                if (_progressBar_Continuous == null)
                {
                    _progressBar_Continuous = new PieProgressBar();
                    _progressBar_Continuous.Size = new Size(20, 20);
                    _progressBar_Continuous.Location = new Point(currLeft, currTop);
                    this.Controls.Add(_progressBar_Continuous);
                }

                // The labels start to the right of the 20-pixel pie, at 5 + 20 + 5 = 30.
                currLeft = _progressBar_Continuous.Right + leftOffset;
                if (currLeft > clientWidth)
                    clientWidth = currLeft;

                if (_progressBar_Continuous.Bottom + leftOffset > clientHeight)
                    clientHeight = _progressBar_Continuous.Bottom + leftOffset;
            }

            if (!string.IsNullOrEmpty(_currTaskHandler.ProgressFormText))
            {
                if (_label_Message == null)
                {
                    _label_Message = new NorvovikLabelValue_M();
                    _label_Message.MaximumSize = new Size(MAX_WIDTH_OF_LABELS, 0);
                    _label_Message.AutoSize = true;
                    _label_Message.Text = _currTaskHandler.ProgressFormText;
                    _label_Message.Location = new Point(currLeft, currTop);
                    this.Controls.Add(_label_Message);
                }

                if (_label_Message.Right + leftOffset > clientWidth)
                    clientWidth = _label_Message.Right + leftOffset;

                currTop = _label_Message.Bottom + leftOffset;
                if (currTop > clientHeight)
                    clientHeight = currTop;
            }

            if (!string.IsNullOrEmpty(progressStatusText))
            {
                if (_label_currProgressStatus == null)
                {
                    _label_currProgressStatus = new NorvovikLabelValue_M();
                    _label_currProgressStatus.MaximumSize = new Size(MAX_WIDTH_OF_LABELS, 0);
                    _label_currProgressStatus.AutoSize = true;
                    _label_currProgressStatus.Location = new Point(currLeft, currTop);
                    this.Controls.Add(_label_currProgressStatus);
                }

                if (string.Compare(_label_currProgressStatus.Text, progressStatusText, false) != 0)
                {
                    _label_currProgressStatus.Text = progressStatusText;
                }

                if (_label_currProgressStatus.Right + leftOffset > clientWidth)
                    clientWidth = _label_currProgressStatus.Right + leftOffset;

                currTop = _label_currProgressStatus.Bottom + leftOffset;
                if (currTop > clientHeight)
                    clientHeight = currTop;
            }

            if (_currTaskHandler.ProgressBarType == ProgressBarType.PercentCompletedProgress)
            {
                if (_progressBar_PercentCompleted == null)
                {
                    _progressBar_PercentCompleted = new ProgressBar();
                    this.Controls.Add(_progressBar_PercentCompleted);
                }

                // The bar fills the client width minus both margins, and is at least 100 wide: a
                // label ending at 400 gives clientWidth 405 and a bar 395 wide.
                if (clientWidth < minProgressBarWidth + (leftOffset << 1))
                    clientWidth = minProgressBarWidth + (leftOffset << 1);

                int nPBWidth = clientWidth - (leftOffset << 1);

                // Moved and resized only when something changed, so repeated ticks do not force a
                // relayout.
                if (currLeft != _progressBar_PercentCompleted.Location.X
                    || currTop != _progressBar_PercentCompleted.Location.Y
                    || nPBWidth != _progressBar_PercentCompleted.Width)
                {
                    _progressBar_PercentCompleted.Size = new Size(nPBWidth, 20);
                    _progressBar_PercentCompleted.Location = new Point(currLeft, currTop);
                }

                currTop = _progressBar_PercentCompleted.Bottom + leftOffset;
                if (currTop > clientHeight)
                    clientHeight = currTop;
            }

            if (_currTaskHandler.ShowCancelButton)
            {
                if (_button_Cancel == null)
                {
                    _button_Cancel = new NorvovikButton();

                    _button_Cancel.Text = "Cancel";
                    _button_Cancel.Size = new Size(cancelButtonWidth, 25);
                    _button_Cancel.Click += button_Cancel_Click;
                    this.Controls.Add(_button_Cancel);
                }

                if (clientWidth < cancelButtonWidth + (leftOffset << 1))
                    clientWidth = cancelButtonWidth + (leftOffset << 1);

                // Centres the button; with clientWidth 405 and width 70, the left edge is (405 -
                // 70) >> 1 = 167.
                int nButtonLeft = (clientWidth - _button_Cancel.Width) >> 1;
                int nButtonTop = clientHeight + leftOffset;
                if (nButtonLeft != _button_Cancel.Location.X
                    || nButtonTop != _button_Cancel.Location.Y)
                {
                    _button_Cancel.Location = new Point(nButtonLeft, nButtonTop);
                }

                // Assigned directly, since the button is placed below all the other controls.
                clientHeight = _button_Cancel.Bottom + leftOffset;
            }

            if (ClientSize.Width != clientWidth || ClientSize.Height != clientHeight)
            {
                ClientSize = new Size(clientWidth, clientHeight);
            }

            if (_currTaskHandler.ProgressBarType == ProgressBarType.ContinuoslyRunningProgress)
            {
                _progressBar_Continuous.UpdateProgress();
            }
            else
            {
                // A percentage of 0 leaves the bar at its previous value.
                if (percentCompleted > 0)
                    _progressBar_PercentCompleted.Value = percentCompleted;
            }
        }

        private void button_Cancel_Click(object sender, EventArgs e)
        {
            // Only requests a stop; the form closes once the task's call returns on the worker
            // thread.
            _asyncTasksManager.StopCurrentTaskByUser();
        }

        protected void OnProgressStatusChanged(string currStatusText, int percentCompleted)
        {
        }

        private delegate void CloseForm();

        protected delegate void OnLayoutControlsDelegate(string currProgressStatusText, int percentCompleted);

        protected delegate void OnProgressStatusThreadTickedDelegate();

        void IAsynchOperProgressForm.StartTask()
        {
            // Blocks the caller until the worker invokes Close; creating the dialog's handle is
            // what starts the task.
            ShowDialog();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer code

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // AsynchOperProgressForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ClientSize = new System.Drawing.Size(244, 34);
            this.ControlBox = false;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AsynchOperProgressForm";
            this.ShowIcon = false;
            this.Text = "    ";
            this.Load += new System.EventHandler(this.AsynchOperProgressForm_Load);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
