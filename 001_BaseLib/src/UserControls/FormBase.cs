/*
 * Base form that drives a Created, Loading, Loaded, Closing, Closed lifecycle around the WinForms
 * events. It records the form that opened it, hides that opener while shown when
 * ShouldHideOpeningFormLocal allows, and shows the opener again on close. OnLoad is sealed and
 * guarded by the state, so its body runs once. ShowDialog calls OnLoad itself before
 * base.ShowDialog, so the load that WinForms raises later only re-enables and positions the form.
 * A FormException set during loading sends the form straight to its closing actions, so it is
 * never shown; on close the exception goes to ExceptionProcessor.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

using Base_Lib.Settings;
using Base_Lib.Drawing;
using System.Security.Permissions;

using Base_Lib.ExceptionHandling;

namespace Base_Lib.UserControls
{
    public class FormBase : Form
    {        
        /// <summary>
        /// Null leaves the hiding choice to the overridable ShouldHideOpeningForm.
        /// </summary>
        protected FormBase() : this(null){}

        private FormBase _openingForm = null;
        /// <summary>
        /// Set once so the closing actions run a single time, whether reached from OnLoad or
        /// OnClosing.
        /// </summary>
        private bool _actionsToPerformOnClosingDone = false;

        protected enum FormLoadedState { Created, Loading, Loaded, Closing, Closed };
        protected FormLoadedState _formLoadedState = FormLoadedState.Created;
        
        private bool _isModal = false;        

        protected Exception _formException; 

        /// <summary>
        /// True or false here overrides ShouldHideOpeningForm; null defers to it.
        /// </summary>
        protected bool? _shouldHideOpeningForm = null;
        /// <summary>
        /// Handed to HelperFunctions.PositionForm; nothing in this class sets it.
        /// </summary>
        protected NorvovikPoint _predefinedLocation = null;

        private bool _isMainForm = false;

        protected FormBase(bool? shouldHideOpeningForm)
        {
            InitializeComponent();
            _shouldHideOpeningForm = shouldHideOpeningForm;

            // Falls back to the library icon when the resources gave none.
            if (Icon == null)
            {
                Icon = global::Base_Lib.Properties.Resources.forms_icon;
            }     
       
            /*
             * If OpeningForm == null, we take it, that it's the first form of the application, 
             * the main one, and we show this form in the taskbar (the alveVel example 
             * demonstrates that).
             */
            if (System.Threading.Thread.CurrentThread == Settings.Settings.APPLICATION_MAIN_THREAD)
            {
                // Only forms built on the main thread get an opener; the others keep null, so they
                // hide nothing and are positioned without one.
                _openingForm = OpenForms.MostRecentlyOpenedForm;
            }

            // A form created while no form is open counts as the main form; only a main form
            // appears in the taskbar and gets a minimize box.
            _isMainForm = Application.OpenForms.Count == 0 || this == Application.OpenForms[0];

            ShowInTaskbar = _isMainForm;
            // Goes through the MinimizeBox property below, so the base value becomes _isMainForm,
            // not true.
            MinimizeBox = true;
        }

        /// <summary>
        /// Hides the base property: reads return _isMainForm, and any assignment forces the base
        /// value to _isMainForm.
        /// </summary>
        public bool MinimizeBox 
        {
            get { return _isMainForm; }
            set { base.MinimizeBox = _isMainForm;}
        }
        
     
        public void ShowDialog()
        {
            ShowDialog(null);
        }

        /// <summary>
        /// The owner argument is replaced by OpeningForm. Forms shown from another thread are made
        /// TopMost. The dialog opens only if loading reached Loaded.
        /// </summary>
        public void ShowDialog(IWin32Window owner)
        {
            if (System.Threading.Thread.CurrentThread == Settings.Settings.APPLICATION_MAIN_THREAD)
            {
                TopMost = false;
            }
            else
            {
                TopMost = true;
            }

            owner = OpeningForm;            

            _isModal = true;            

            // Runs the load sequence early, so a form whose load set FormException ends in Closed
            // and base.ShowDialog is skipped.
            OnLoad(new EventArgs());
                
            if (_formLoadedState == FormLoadedState.Loaded)
            {
                if (owner == null)
                {
                    base.ShowDialog();
                }
                else
                {
                    base.ShowDialog(owner);
                }
            }
        }        

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources
                    = new System.ComponentModel.ComponentResourceManager(typeof(FormBase));

            this.SuspendLayout();
            // 
            // NorvovikForm
            //             
            this.BackColor = Color.FromArgb(236, 233, 216);            
            this.ClientSize = new System.Drawing.Size(292, 266);            
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "FormBase";
            this.ResumeLayout(false);
        }

        /// <summary>
        /// The colour set in InitializeComponent reaches the base setter, but reads always return
        /// the style's default.
        /// </summary>
        public override Color BackColor 
        {
            get
            {
                return Base_Lib.Styles.ControlStyles.DefaultBackroundColor;               
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual FormBase OpeningForm
        {
            get 
            {                
                return _openingForm; 
            }                
        }


        public Exception FormException
        {
            get { return _formException; }
            set { _formException = value; }
        }

        /// <summary>
        /// Example: with the default ShouldHideOpeningForm, a form opened by B hides B only when B
        /// itself has an opener; an explicit false from the constructor keeps B visible in any
        /// case.
        /// </summary>
        private bool ShouldHideOpeningFormLocal
        {
            get
            {
                FormBase openingForm = OpeningForm;
                // If the openingForm.OpeningForm == null, then we suppose the 
                // openingForm is the main form of the application so it's supposed
                // that it is "the most higher level form" and shouldn't be hidden...
                if (openingForm == null || openingForm.OpeningForm == null)
                {                    
                    return false;
                }
                else
                {
                    return _shouldHideOpeningForm != null ? _shouldHideOpeningForm.Value : ShouldHideOpeningForm;
                }                
            }
        }
        
        protected virtual bool ShouldHideOpeningForm
        {
            get { return true; }
        }
        
        protected virtual void NorvovikForm_OnLoad(EventArgs e){ }

        /// <summary>
        /// Sealed so the load sequence cannot be skipped; subclasses use NorvovikForm_OnLoad.
        /// </summary>
        protected override sealed void OnLoad(EventArgs e)
        {            
            // In the designer the state checks are skipped and the base load always runs.
            if (!DesignMode)
            {
                lock (this)
                {
                    // A repeat call, such as the load raised by base.ShowDialog after ShowDialog
                    // already ran OnLoad, does not load again.
                    if (_formLoadedState != FormLoadedState.Created)
                    {
                        if (_isModal)
                        {
                            // Mono's ShowDialog disables every form in Application.OpenForms; the
                            // first OnLoad already put this one there.
                            Enabled = true;
                            OnFormCanBePositioned();
                        }
                        return;
                    }

                    _formLoadedState = FormLoadedState.Loading;
                }
            }
            base.OnLoad(e);
            // Subclass load code runs here and may call Close(Exception) or set FormException to
            // abort the form.
            NorvovikForm_OnLoad(e);
            
            // Registered before the outcome is known; the failure path below unregisters it again.
            OpenForms.OnFormOpenedOrClosed(this, true/*isOpened*/);

            if (DesignMode == false)
            {
                if (FormException == null)
                {
                    _formLoadedState = FormLoadedState.Loaded;

                    // Modal forms are positioned on the repeat call instead, from within
                    // base.ShowDialog.
                    if (!_isModal)
                    {
                        OnFormCanBePositioned();
                    }
                }
                else
                {
                    // The form is never shown: the opener is restored, the exception is processed
                    // and the form is unregistered.
                    _formLoadedState = FormLoadedState.Closing;
                    ActionsToPerformOnClosing();
                    _formLoadedState = FormLoadedState.Closed;
                }
            }            
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
            // Skips the closing actions when a Closing handler cancelled.
            if (e.Cancel)
            {
                return;
            }

            _formLoadedState = FormLoadedState.Closing;
            ActionsToPerformOnClosing();            
        }

        /// <summary>
        /// During loading only the exception is stored, and OnLoad then takes its failure path.
        /// Once Loaded, the form closes and the exception is processed on the way out.
        /// </summary>
        protected void Close(Exception formException)
        {
            _formException = formException;
            if (_formLoadedState == FormLoadedState.Loaded)
            {                
                Close();
            }
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);

            _formLoadedState = FormLoadedState.Closed;
        }               

        private void OnFormCanBePositioned()
        {
            // Does nothing until the load has succeeded.
            if (_formLoadedState == FormLoadedState.Loaded)
            {               
                Form openingForm = this.OpeningForm;

                if (openingForm != null && ShouldHideOpeningFormLocal)
                {                
                    openingForm.Visible = false;
                }
                
                // The opener may be null; placement is left to PositionForm.
                HelperFunctions.PositionForm(this, openingForm, _predefinedLocation);
            }
        }

        private void ActionsToPerformOnClosing()
        {
            if (!DesignMode)
            {
                // Locked check-and-set, so a second caller returns early.
                lock (this)
                {
                    if (_actionsToPerformOnClosingDone)
                    {
                        return;
                    }

                    _actionsToPerformOnClosingDone = true;
                }

                // Hidden first so the opener is shown in its place.
                Visible = false;

                Form openingForm = OpeningForm;
                // A disposed opener is left alone, as is one that is already visible.
                if (openingForm != null && !openingForm.IsDisposed && !openingForm.Visible)
                {
                    openingForm.Visible = true;
                }

                if (_formException != null)
                {
                    ExceptionProcessor.ProcessException(_formException, false);
                }

                OpenForms.OnFormOpenedOrClosed(this, false /*is closed*/);
            }
        }

    }
}
