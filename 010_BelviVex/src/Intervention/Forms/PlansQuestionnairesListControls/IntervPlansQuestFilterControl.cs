/*
 * A Windows Forms filter panel lets the user pick a participant and one of four date-based
 * criteria for intervention plans or questionnaires, then raises an event carrying the chosen
 * options. The host constructs the control and then calls InitIntervPlansQuesionnairesControl with
 * a provider of participant lists and a FilterControlOptions instance. InitControlsAtRuntime then
 * sets the wording, builds one date panel per criterion, fills the criteria combo and finally
 * fills the participant combo. From then on every combo and date-picker handler writes straight
 * into that same options object, so the event hands the host the instance it passed in, already
 * updated. The Select button either raises the event or first reloads the full participant list.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Base_Lib.UserControls;
using Base_Lib;
using BelviVex.Participant.BOL;
using System.ComponentModel;

namespace BelviVex.Intervention.Forms.PlansQuestionnairesListControls
{
    /// <summary>
    /// Handlers fill a FilterControlOptions object owned by the host;
    /// InitIntervPlansQuesionnairesControl must run before any UI event fires, because every
    /// handler dereferences that object.
    /// </summary>
    public class IntervPlansQuestFilterControl : UserControl
    {
        /// <summary>
        /// Handlers receive the Select button (button_Filter) as sender and the shared options
        /// wrapped in FilterControlEventArgs.
        /// </summary>
        public delegate void FilterButtonClicked(object sender, FilterControlEventArgs e);

        /// <summary>
        /// Becomes true only after ShowAllParticipantsInCombobox gets back more than one
        /// participant; while false, a Select click with the "All" row chosen reloads the list
        /// instead of filtering.
        /// </summary>
        protected bool _allParticipantsListHasBeenLoaded = false;
        public event FilterButtonClicked FilterButtonClickedEvent;
        /// <summary>
        /// Asked for the participant list each time the participant combo is rebuilt.
        /// </summary>
        protected IntervPlansQuestFilterControlUser _intervPlansQuestFilterControlUser;

        /// <summary>
        /// The same instance the host passed in; the handlers mutate it and FilterPlansQuest sends
        /// it back out.
        /// </summary>
        protected FilterControlOptions _intervPlansQuestControlOptions;
        public FilterControlOptions PlansQuestFilterControlOptions {
            get { return _intervPlansQuestControlOptions; }
        }
        /// <summary>
        /// Captured once in InitControlsAtRuntime, so later changes to the options object do not
        /// move these starting values.
        /// </summary>
        protected bool _isStartedInSingleParticipantMode;
        /// <summary>
        /// Restored into CurrFilteredParticipantId when row 0 is chosen while the user is
        /// restricted to the current participant.
        /// </summary>
        protected long? _initialParticipantId;
        /// <summary>
        /// Backs the participant combo; when an "All" row is present, combo row n maps to list
        /// entry n - 1.
        /// </summary>
        protected ParticipantInfosList<ParticipantInfoBasic> _participantsList;
        /// <summary>
        /// Indexed by the enum's position in Enum.GetValues; the AllPlansQuest slot stays null
        /// because that criterion has no date inputs.
        /// </summary>
        protected Panel[] _panelsForPlanQuestComboboxSelections;
        /// <summary>
        /// Singular noun chosen from IsIntervPlansControl; the plural is built from it and used
        /// wherever the placeholder appears.
        /// </summary>
        protected string _intervPlansQuestText;
        protected string _intervPlansQuestTextPlural;

        /// <summary>
        /// The pickers and "and:" labels are created here but only sized, valued and placed into
        /// panels by InitIntervPlansQuestFilterPanels.
        /// </summary>
        protected NorvovikDateTimePicker _dateTimePicker_PlansQuestDateCreated_From = new NorvovikDateTimePicker();
        protected NorvovikLabel_M _label_PlansQuestDateCreated_To = new NorvovikLabel_M();
        protected NorvovikDateTimePicker _dateTimePicker_PlansQuestDateCreated_To = new NorvovikDateTimePicker();
        protected NorvovikDateTimePicker _dateTimePicker_PlansQuestCompletedDate_From = new NorvovikDateTimePicker();
        protected NorvovikLabel_M _label_PlansQuestCompletedDate_To = new NorvovikLabel_M();
        protected NorvovikDateTimePicker _dateTimePicker_PlansQuestCompletedDate_To = new NorvovikDateTimePicker();
        protected NorvovikDateTimePicker _dateTimePicker_PlansQuestToBeCompletetedByDate = new NorvovikDateTimePicker();

        private NorvovikComboBox comboBox_FilterByPlanCriteria;
        private NorvovikLabel_M label_FilterByPlanCriteria;
        private NorvovikButton button_Filter;
        private NorvovikComboBox comboBox_Participant;
        private NorvovikLabel_M label_Participant;
        private NorvovikButton button_ShowAllParticipantsInCombobox;
        private System.ComponentModel.IContainer components = null;

        #region Plans Questi Filter types

        /// <summary>
        /// Declaration order fixes both the criteria combo index and the panel array index; the
        /// Description texts carry a placeholder that IntervPlansQuestFilterOptionsToStr swaps for
        /// the plural noun.
        /// </summary>
        public enum TypesOfPlansQuestionnairesToSelect {
            [Description("All")]
            AllPlansQuest,
            [Description("[Replaced_Text] created between:")]
            PlansQeustCreatedWithinRange,
            [Description("Not completed [Replaced_Text] to be completed by:")]
            NotCompletedPlansQeustToBeCompletedBy,
            [Description("[Replaced_Text] completed between:")]
            PlansQuestCompletedWithinRange,
        };

        /// <summary>
        /// Wraps one criterion for the combo, which shows an item through its ToString.
        /// </summary>
        protected class IntervPlansQuestFilterOptionsComboItem
        {
            private IntervPlansQuestFilterControl _intervPlansQuestFilterControl;
            protected TypesOfPlansQuestionnairesToSelect _intervPlansQuestFilterOption;
            public IntervPlansQuestFilterOptionsComboItem(IntervPlansQuestFilterControl intervPlansQuestFilterControl,
                TypesOfPlansQuestionnairesToSelect intervPlansQuestFilterOption) {
                _intervPlansQuestFilterControl = intervPlansQuestFilterControl;
                _intervPlansQuestFilterOption = intervPlansQuestFilterOption;
            }

            public TypesOfPlansQuestionnairesToSelect IntervPlansQuestFilterOption {
                get { return _intervPlansQuestFilterOption; }
            }

            /// <summary>
            /// Calls back into the owning control because the display text depends on
            /// _intervPlansQuestTextPlural, which is set before any item is added.
            /// </summary>
            public override string ToString() {
                return _intervPlansQuestFilterControl.IntervPlansQuestFilterOptionsToStr(_intervPlansQuestFilterOption); 
            }
        }

        #endregion
        
        /// <summary>
        /// Only the designer controls exist after this; the options and provider stay null until
        /// InitIntervPlansQuesionnairesControl is called.
        /// </summary>
        public IntervPlansQuestFilterControl() {
            InitializeComponent();
        }
        
        /// <summary>
        /// Both references must be set before InitControlsAtRuntime, because it reads the options
        /// and the provider for the participant list.
        /// </summary>
        public void InitIntervPlansQuesionnairesControl(IntervPlansQuestFilterControlUser intervPlansQuestFilterControlUser, FilterControlOptions intervPlansQuestControlOptions) {
            _intervPlansQuestFilterControlUser = intervPlansQuestFilterControlUser;
            _intervPlansQuestControlOptions = intervPlansQuestControlOptions;
            InitControlsAtRuntime();
        }

        /// <summary>
        /// On the first Select click, with the full list not yet loaded, row 0 ("All") selected and
        /// no restriction to the current participant, the list is expanded instead;
        /// ShowAllParticipantsInCombobox raises the filter event itself. For example, a control
        /// started for a single participant shows "All" and that participant; choosing "All" and
        /// clicking Select loads everyone, and the event reports no participant.
        /// </summary>
        private void button_Filter_Click(object sender, EventArgs e) {
            if (!_allParticipantsListHasBeenLoaded && comboBox_Participant.SelectedIndex == 0 && !_intervPlansQuestControlOptions.AllowSelectOnlyCurrParticipant) {
                ShowAllParticipantsInCombobox();
            } else {
                FilterPlansQuest();
            }
        }

        /// <summary>
        /// Sends the shared options object, not a copy, so the host sees every change the handlers
        /// wrote.
        /// </summary>
        private void FilterPlansQuest() {
            FilterButtonClickedEvent(button_Filter, new FilterControlEventArgs(_intervPlansQuestControlOptions));
        }

        #region FilterControlEventArgs

        /// <summary>
        /// Carries a reference to the control's options object, so the host reads the current
        /// selections from it.
        /// </summary>
        public class FilterControlEventArgs : EventArgs
        {
            protected FilterControlOptions _filterControlOptions;

            public FilterControlEventArgs(FilterControlOptions filterControlOptions) {
                _filterControlOptions = filterControlOptions;
            }

            public FilterControlOptions FilterControlOptions {
                get { return _filterControlOptions; }
            }
        }

        #endregion FilterControlEventArgs

        /// <summary>
        /// Mutable filter state shared between the control and its host. It defaults to the All
        /// criterion, with From dates at the settings minimum and To dates at the construction
        /// time.
        /// </summary>
        public class FilterControlOptions {
            protected bool _allowSelectOnlyCurrParticipant = false;
            protected bool _isSingleParticipantMode = false;
            protected ParticipantInfoBasic _initialFilteredParticipant = null;
            protected long? _currFilteredParticipantId = null;
            protected bool _isIntervPlansControl;
            protected TypesOfPlansQuestionnairesToSelect _intervPlansQuestFilterOptions = TypesOfPlansQuestionnairesToSelect.AllPlansQuest;
            protected DateTime _plansQuestDateCreatedFrom = Base_Lib.Settings.Settings.DEFAULT_MIN_DATE_TIME_PICKER_DATE;
            protected DateTime _plansQuestDateCreatedTo = DateTime.Now;
            protected DateTime _uncompletedPlansQuestToBeCompletedByDate = DateTime.Now;
            protected DateTime _plansQuestCompletedDateFrom = Base_Lib.Settings.Settings.DEFAULT_MIN_DATE_TIME_PICKER_DATE;
            protected DateTime _plansQuestCompletedDateTo = DateTime.Now;
            protected long? _questionnaireSurveyId = null;

            /// <summary>
            /// Reports false whenever no participant is set, so the restriction only applies once a
            /// current participant exists.
            /// </summary>
            public bool AllowSelectOnlyCurrParticipant {
                get { 
                    if(CurrFilteredParticipantId == null)
                        return false;
                    return _allowSelectOnlyCurrParticipant; 
                }
                set { _allowSelectOnlyCurrParticipant = value; }
            }
            /// <summary>
            /// True when either flag is set and a participant id exists; setting this to false
            /// leaves _allowSelectOnlyCurrParticipant untouched, so the getter can still return
            /// true.
            /// </summary>
            public bool IsSingleParticipantMode {
                get { 
                    if(CurrFilteredParticipantId == null)
                        return false;
                    return _allowSelectOnlyCurrParticipant || _isSingleParticipantMode; }
                set { _isSingleParticipantMode = value; }
            }
            public ParticipantInfoBasic InitialFilteredParticipant {
                get { return _initialFilteredParticipant; }
                set { _initialFilteredParticipant = value; }
            }
            public long? CurrFilteredParticipantId {
                get { return _currFilteredParticipantId; }
                set { _currFilteredParticipantId = value; }
            }
            public bool IsIntervPlansControl {
                get { return _isIntervPlansControl; }
                set { _isIntervPlansControl = value; }
            }
            public TypesOfPlansQuestionnairesToSelect IntervPlansQuestFilterOptions {
                get { return _intervPlansQuestFilterOptions; }
                set { _intervPlansQuestFilterOptions = value; }
            }
            public DateTime PlansQuestDateCreatedFrom {
                get { return _plansQuestDateCreatedFrom; }
                // From bounds are rounded to the start of the day and To bounds to the end of it,
                // so picking the same day at both ends covers that whole day. The field
                // initialisers bypass these setters, so until a picker writes a value the To dates
                // hold the unrounded construction time.
                set { _plansQuestDateCreatedFrom = HelperFunctions.RoundDate(value, HelperFunctions.DateRoundingOptions.RoundToStartOfTheDay); }
            }
            public DateTime PlansQuestDateCreatedTo {
                get { return _plansQuestDateCreatedTo; }
                set { _plansQuestDateCreatedTo = HelperFunctions.RoundDate(value, HelperFunctions.DateRoundingOptions.RoundToEndOfTheDay); }
            }
            public DateTime UncompletedPlansQuestToBeCompletedByDate {
                get { return _uncompletedPlansQuestToBeCompletedByDate; }
                // The due date is rounded to the end of the day, so items due at any time on that
                // day fall on or before it.
                set { _uncompletedPlansQuestToBeCompletedByDate = HelperFunctions.RoundDate(value, Base_Lib.HelperFunctions.DateRoundingOptions.RoundToEndOfTheDay); }
            }
            public DateTime PlansQuestCompletedDateFrom {
                get { return _plansQuestCompletedDateFrom; }
                set { _plansQuestCompletedDateFrom = HelperFunctions.RoundDate(value, HelperFunctions.DateRoundingOptions.RoundToStartOfTheDay); }
            }
            public DateTime PlansQuestCompletedDateTo {
                get { return _plansQuestCompletedDateTo; }
                set { _plansQuestCompletedDateTo = HelperFunctions.RoundDate(value, HelperFunctions.DateRoundingOptions.RoundToEndOfTheDay); }
            }
            public long? QuestionnaireSurveyId {
                get { return _questionnaireSurveyId; }
                set { _questionnaireSurveyId = value; }
            }
        }

        /// <summary>
        /// Implemented by the host; GetParticipantsList receives the options as they stand at each
        /// rebuild of the participant combo.
        /// </summary>
        public interface IntervPlansQuestFilterControlUser {
            ParticipantInfosList<ParticipantInfoBasic> GetParticipantsList(FilterControlOptions filterControlOptions);
        }

        /// <summary>
        /// The order matters. The nouns must exist before the label and combo items are formatted.
        /// The panels must exist before SelectedIndex is assigned, because that assignment fires
        /// the criteria handler, which reads the panel array.
        /// </summary>
        protected void InitControlsAtRuntime() {
            _isStartedInSingleParticipantMode = _intervPlansQuestControlOptions.IsSingleParticipantMode;
            _initialParticipantId = _intervPlansQuestControlOptions.CurrFilteredParticipantId;
            // The show-all button is offered only when the control starts on one participant and
            // the user is not locked to that participant.
            button_ShowAllParticipantsInCombobox.Visible = _isStartedInSingleParticipantMode && !_intervPlansQuestControlOptions.AllowSelectOnlyCurrParticipant;
            
            string replacedText = "[Replaced_Text]";
            if(_intervPlansQuestControlOptions.IsIntervPlansControl) {
                _intervPlansQuestText = "intervention plan";
            } else {
                _intervPlansQuestText = "questionnaire";
            }
            // Appending "s" gives "intervention plans" or "questionnaires".
            _intervPlansQuestTextPlural = String.Format("{0}s", _intervPlansQuestText);

            // The designer text "[Replaced_Text]:" has its placeholder replaced by the plural,
            // formatted with TextFormat.UpperCase.
            label_FilterByPlanCriteria.Text = label_FilterByPlanCriteria.Text.Replace(replacedText, HelperFunctions.FormatText(_intervPlansQuestTextPlural, HelperFunctions.TextFormat.UpperCase));
            InitIntervPlansQuestFilterPanels();

            int i;
            i = 0;
            // Adds one item per enum value in declaration order and remembers the position of the
            // option already stored in the options; if none matches, i stays 0 (All).
            for(int iOption = 0; iOption < System.Enum.GetValues(typeof(TypesOfPlansQuestionnairesToSelect)).Length; iOption++) {
                TypesOfPlansQuestionnairesToSelect intervPlansQuestFilterOption = (TypesOfPlansQuestionnairesToSelect)System.Enum.GetValues(typeof(TypesOfPlansQuestionnairesToSelect)).GetValue(iOption);
                comboBox_FilterByPlanCriteria.Items.Add(new IntervPlansQuestFilterOptionsComboItem(this, intervPlansQuestFilterOption));
                if(intervPlansQuestFilterOption == _intervPlansQuestControlOptions.IntervPlansQuestFilterOptions) {
                    i = iOption;
                }
            }
            // This assignment fires comboBox_FilterByPlanCriteria_SelectedIndexChanged, which
            // stores the option and attaches its date panel.
            comboBox_FilterByPlanCriteria.SelectedIndex = i;
            InitComboBox_Participant();
        }

        /// <summary>
        /// Rebuilds the participant combo from the provider. Without the restriction, row 0 is
        /// "All" and the rows number list count + 1. For example, with 3 participants the rows are
        /// All, p0, p1, p2, and a CurrFilteredParticipantId equal to p1's id selects row 2.
        /// </summary>
        protected void InitComboBox_Participant() {
            _participantsList = _intervPlansQuestFilterControlUser.GetParticipantsList(_intervPlansQuestControlOptions);
            int iSelectedParticipant = 0;
            int itemsCount = _participantsList.Count;
            // Restricted mode drops the "All" row, so the rows equal the list count.
            if(!_intervPlansQuestControlOptions.AllowSelectOnlyCurrParticipant)
                itemsCount += 1;

            comboBox_Participant.SuspendLayout();
            comboBox_Participant.Items.Clear();

            int iCurItem = 0;
            // iCurItem indexes the list separately so that the "All" row does not shift list
            // access.
            for(int iParticipantId = 0; iParticipantId < itemsCount; iParticipantId++) {
                if(iParticipantId == 0 && !_intervPlansQuestControlOptions.AllowSelectOnlyCurrParticipant) {
                    comboBox_Participant.Items.Add("All");
                } else {
                    ParticipantInfoBasic participant = _participantsList[iCurItem];
                    // A null CurrFilteredParticipantId never equals an Id_Spirola, so the default
                    // row 0 stays selected.
                    if(_intervPlansQuestControlOptions.CurrFilteredParticipantId == participant.Id_Spirola)
                        iSelectedParticipant = iParticipantId;
                    // The displayed name comes from the participant's GenerateParticipantName.
                    comboBox_Participant.Items.Add(participant.GenerateParticipantName(true));
                    iCurItem++;
                }
            }
            comboBox_Participant.ResumeLayout();
            // Assigning the index fires comboBox_Participant_SelectedIndexChanged, which writes
            // the selected participant id back into the options.
            comboBox_Participant.SelectedIndex = iSelectedParticipant;
        }

        /// <summary>
        /// Leaves single-participant mode, disables the button, reloads the list under the changed
        /// options, selects row 0 and raises the filter event. The AllowSelectOnlyCurrParticipant
        /// flag is not touched here.
        /// </summary>
        private void ShowAllParticipantsInCombobox() {
            bool allowSelectOnlyCurrParticipant = false;
            button_ShowAllParticipantsInCombobox.Enabled = false;

            _intervPlansQuestControlOptions.IsSingleParticipantMode = allowSelectOnlyCurrParticipant;
            
            InitComboBox_Participant();
            // Row 0 is "All" here, since the button and the Select path that reach this method
            // both require no restriction, so the handler clears CurrFilteredParticipantId before
            // the event fires.
            comboBox_Participant.SelectedIndex = 0;
            FilterPlansQuest();
            // With 0 or 1 participants the flag stays false, so a later Select click on "All"
            // reloads the list again.
            if(_participantsList.Count > 1)
                _allParticipantsListHasBeenLoaded = true;
        }

        private void button_ShowAllParticipantsInCombobox_Click(object sender, EventArgs e) {
            ShowAllParticipantsInCombobox();
        }

        /// <summary>
        /// Builds a panel for each criterion that has date inputs and fills it with its pickers and
        /// labels. The panels are not added to the control here; the criteria handler attaches only
        /// the selected one. The ValueChanged handlers are subscribed before the values are
        /// assigned, so any change caused by an assignment below flows back through the rounding
        /// setters.
        /// </summary>
        protected void InitIntervPlansQuestFilterPanels() {
            Array typesOfPlansQuestionnairesToSelect = System.Enum.GetValues(typeof(TypesOfPlansQuestionnairesToSelect));
            _panelsForPlanQuestComboboxSelections = new Panel[typesOfPlansQuestionnairesToSelect.Length];
            // Layout constants: pickers start 2 px from the panel's left edge, siblings sit 5 px
            // apart, and each picker is 120 px wide and as tall as the criteria combo.
            int marginLeft = 2;
            int margin = 5;
            Size dateTimePickerSize = new Size(120, comboBox_FilterByPlanCriteria.Height);
            _dateTimePicker_PlansQuestDateCreated_From.ValueChanged += new System.EventHandler(dateTimePicker_ValueChanged);
            _dateTimePicker_PlansQuestDateCreated_To.ValueChanged += new System.EventHandler(dateTimePicker_ValueChanged);
            _dateTimePicker_PlansQuestCompletedDate_From.ValueChanged += new System.EventHandler(dateTimePicker_ValueChanged);
            _dateTimePicker_PlansQuestCompletedDate_To.ValueChanged += new System.EventHandler(dateTimePicker_ValueChanged);
            _dateTimePicker_PlansQuestToBeCompletetedByDate.ValueChanged += new System.EventHandler(dateTimePicker_ValueChanged);
            _dateTimePicker_PlansQuestDateCreated_From.Size = dateTimePickerSize;
            _dateTimePicker_PlansQuestDateCreated_To.Size = dateTimePickerSize;
            _dateTimePicker_PlansQuestCompletedDate_From.Size = dateTimePickerSize;
            _dateTimePicker_PlansQuestCompletedDate_To.Size = dateTimePickerSize;
            _dateTimePicker_PlansQuestToBeCompletetedByDate.Size = dateTimePickerSize;


            for(int iPlanOption = 0; iPlanOption < typesOfPlansQuestionnairesToSelect.Length; iPlanOption++) {
                TypesOfPlansQuestionnairesToSelect typeOfPlansQuestionnairesToSelect = (TypesOfPlansQuestionnairesToSelect)typesOfPlansQuestionnairesToSelect.GetValue(iPlanOption);
                // "All" needs no inputs, so its slot stays null.
                if(typeOfPlansQuestionnairesToSelect == TypesOfPlansQuestionnairesToSelect.AllPlansQuest)
                    continue;
                Panel newPanel = new Panel();
                newPanel.Anchor = AnchorStyles.Left | AnchorStyles.Top;
                _panelsForPlanQuestComboboxSelections[iPlanOption] = newPanel;
                newPanel.Left = comboBox_FilterByPlanCriteria.Right + 1;
                newPanel.Top = comboBox_FilterByPlanCriteria.Top - 5;
                // Location overrides the Left and Top set just above. With the designer layout,
                // the combo spans 9 to 402, so the panel sits at x 412 and y 54.
                newPanel.Location = new Point(comboBox_FilterByPlanCriteria.Right + 10, comboBox_FilterByPlanCriteria.Top - 5);
                // The width fills up to 10 px short of the control's right edge and the height is
                // the combo height plus 10. For example, with the combo at 25 px the panel is 35
                // px tall.
                newPanel.Size = new Size(this.Right - 10 - newPanel.Left, comboBox_FilterByPlanCriteria.Height + 10);

                switch(typeOfPlansQuestionnairesToSelect) {
                    case TypesOfPlansQuestionnairesToSelect.PlansQeustCreatedWithinRange:
                        _dateTimePicker_PlansQuestDateCreated_From.Value = _intervPlansQuestControlOptions.PlansQuestDateCreatedFrom;
                        _dateTimePicker_PlansQuestDateCreated_From.Margin = new Padding(0);
                        _dateTimePicker_PlansQuestDateCreated_From.Left = marginLeft;
                        // Centres vertically, truncating the result; a 25 px picker in a 35 px
                        // panel gets Top 5.
                        _dateTimePicker_PlansQuestDateCreated_From.Top = (int)(0.5 * (newPanel.Height - _dateTimePicker_PlansQuestDateCreated_From.Height));
                        _dateTimePicker_PlansQuestDateCreated_From.Anchor = AnchorStyles.Left | AnchorStyles.Top;
                        newPanel.Controls.Add(_dateTimePicker_PlansQuestDateCreated_From);
                        _label_PlansQuestDateCreated_To.Text = "and:";
                        _label_PlansQuestDateCreated_To.AutoSize = true;
                        _label_PlansQuestDateCreated_To.Margin = new Padding(0);
                        _label_PlansQuestDateCreated_To.Padding = new Padding(0);
                        // The label follows the From picker, and the To picker follows the label,
                        // each 5 px apart; with From at Left 2 and width 120, the label starts at
                        // 127.
                        _label_PlansQuestDateCreated_To.Left = _dateTimePicker_PlansQuestDateCreated_From.Right + margin;
                        _label_PlansQuestDateCreated_To.Top = (int)(0.5 * (newPanel.Height - _label_PlansQuestDateCreated_To.Height));
                        _label_PlansQuestDateCreated_To.Anchor = AnchorStyles.Left | AnchorStyles.Top;
                        newPanel.Controls.Add(_label_PlansQuestDateCreated_To);
                        _dateTimePicker_PlansQuestDateCreated_To.Value = _intervPlansQuestControlOptions.PlansQuestDateCreatedTo;
                        _dateTimePicker_PlansQuestDateCreated_To.Margin = new Padding(0);
                        _dateTimePicker_PlansQuestDateCreated_To.Left = _label_PlansQuestDateCreated_To.Right + margin;
                        _dateTimePicker_PlansQuestDateCreated_To.Top = (int)(0.5 * (newPanel.Height - _dateTimePicker_PlansQuestDateCreated_To.Height));
                        _dateTimePicker_PlansQuestDateCreated_To.Anchor = AnchorStyles.Left | AnchorStyles.Top;
                        newPanel.Controls.Add(_dateTimePicker_PlansQuestDateCreated_To);
                        break;
                    case TypesOfPlansQuestionnairesToSelect.NotCompletedPlansQeustToBeCompletedBy:
                        _dateTimePicker_PlansQuestToBeCompletetedByDate.Value = _intervPlansQuestControlOptions.UncompletedPlansQuestToBeCompletedByDate;
                        _dateTimePicker_PlansQuestToBeCompletetedByDate.Margin = new Padding(0);
                        _dateTimePicker_PlansQuestToBeCompletetedByDate.Left = marginLeft;
                        _dateTimePicker_PlansQuestToBeCompletetedByDate.Top = (int)(0.5 * (newPanel.Height - _dateTimePicker_PlansQuestToBeCompletetedByDate.Height));
                        _dateTimePicker_PlansQuestToBeCompletetedByDate.Anchor = AnchorStyles.Left | AnchorStyles.Top;
                        newPanel.Controls.Add(_dateTimePicker_PlansQuestToBeCompletetedByDate);
                        break;
                    case TypesOfPlansQuestionnairesToSelect.PlansQuestCompletedWithinRange:
                        _dateTimePicker_PlansQuestCompletedDate_From.Value = _intervPlansQuestControlOptions.PlansQuestCompletedDateFrom;
                        _dateTimePicker_PlansQuestCompletedDate_From.Margin = new Padding(0);
                        _dateTimePicker_PlansQuestCompletedDate_From.Left = marginLeft;
                        _dateTimePicker_PlansQuestCompletedDate_From.Top = (int)(0.5 * (newPanel.Height - _dateTimePicker_PlansQuestCompletedDate_From.Height));
                        _dateTimePicker_PlansQuestCompletedDate_From.Anchor = AnchorStyles.Left | AnchorStyles.Top;
                        newPanel.Controls.Add(_dateTimePicker_PlansQuestCompletedDate_From);
                        _label_PlansQuestCompletedDate_To.Text = "and:";
                        _label_PlansQuestCompletedDate_To.AutoSize = true;
                        _label_PlansQuestCompletedDate_To.Margin = new Padding(0);
                        _label_PlansQuestCompletedDate_To.Padding = new Padding(0);
                        _label_PlansQuestCompletedDate_To.Left = _dateTimePicker_PlansQuestCompletedDate_From.Right + margin;
                        _label_PlansQuestCompletedDate_To.Top = (int)(0.5 * (newPanel.Height - _label_PlansQuestCompletedDate_To.Height));
                        _label_PlansQuestCompletedDate_To.Anchor = AnchorStyles.Left | AnchorStyles.Top;
                        newPanel.Controls.Add(_label_PlansQuestCompletedDate_To);
                        _dateTimePicker_PlansQuestCompletedDate_To.Value = _intervPlansQuestControlOptions.PlansQuestCompletedDateTo;
                        _dateTimePicker_PlansQuestCompletedDate_To.Margin = new Padding(0);
                        _dateTimePicker_PlansQuestCompletedDate_To.Left = _label_PlansQuestCompletedDate_To.Right + margin;
                        _dateTimePicker_PlansQuestCompletedDate_To.Top = (int)(0.5 * (newPanel.Height - _dateTimePicker_PlansQuestCompletedDate_To.Height));
                        _dateTimePicker_PlansQuestCompletedDate_To.Anchor = AnchorStyles.Left | AnchorStyles.Top;
                        newPanel.Controls.Add(_dateTimePicker_PlansQuestCompletedDate_To);
                        break;
                }
            }
        }

        /// <summary>
        /// Fills the placeholder in a criterion's text from HelperFunctions.EnumToString. At
        /// position 0 the plural is formatted with OnlyFirstLetterUppercase, elsewhere with
        /// LowerCase; text without the placeholder, such as "All", is returned unchanged. For "Not
        /// completed [Replaced_Text] to be completed by:" the index is 14, so the lowercase branch
        /// applies.
        /// </summary>
        protected string IntervPlansQuestFilterOptionsToStr(TypesOfPlansQuestionnairesToSelect intervPlansQuestFilterOptions) {
            string toStr = HelperFunctions.EnumToString(intervPlansQuestFilterOptions);
            string replacedText = "[Replaced_Text]";
            string replacedTextReplace =  _intervPlansQuestTextPlural;
            int index = toStr.IndexOf(replacedText);
            if(index >= 0) {
                if(index == 0) {
                    replacedTextReplace = HelperFunctions.FormatText(replacedTextReplace, HelperFunctions.TextFormat.OnlyFirstLetterUppercase);
                } else {
                    replacedTextReplace = HelperFunctions.FormatText(replacedTextReplace, HelperFunctions.TextFormat.LowerCase);
                }
                return toStr.Replace(replacedText, replacedTextReplace);
            }
            return toStr;
        }

        /// <summary>
        /// Row 0 means no participant filter, or the initial participant when restricted; any other
        /// row maps to the list entry one below it, matching the "All" row offset.
        /// </summary>
        private void comboBox_Participant_SelectedIndexChanged(object sender, EventArgs e) {
            if(comboBox_Participant.SelectedIndex == 0) {
                if(_intervPlansQuestControlOptions.AllowSelectOnlyCurrParticipant) {
                    _intervPlansQuestControlOptions.CurrFilteredParticipantId = _initialParticipantId;
                } else {
                    _intervPlansQuestControlOptions.CurrFilteredParticipantId = null;
                }
            } else {
                _intervPlansQuestControlOptions.CurrFilteredParticipantId = _participantsList[comboBox_Participant.SelectedIndex - 1].Id_Spirola;
            }
        }

        /// <summary>
        /// Identifies the picker by reference and copies its value into the matching option, whose
        /// setter applies the start-of-day or end-of-day rounding; at most one branch matches any
        /// sender.
        /// </summary>
        private void dateTimePicker_ValueChanged(object sender, EventArgs e) {
            NorvovikDateTimePicker dateTimePicker = (NorvovikDateTimePicker)sender;
            if(sender == _dateTimePicker_PlansQuestDateCreated_From) {
                _intervPlansQuestControlOptions.PlansQuestDateCreatedFrom = dateTimePicker.Value;
            } else if(sender == _dateTimePicker_PlansQuestDateCreated_To) {
                _intervPlansQuestControlOptions.PlansQuestDateCreatedTo = dateTimePicker.Value;
            } else if(sender == _dateTimePicker_PlansQuestToBeCompletetedByDate) {
                _intervPlansQuestControlOptions.UncompletedPlansQuestToBeCompletedByDate = dateTimePicker.Value;
            } 
            if(sender == _dateTimePicker_PlansQuestCompletedDate_From) {
                _intervPlansQuestControlOptions.PlansQuestCompletedDateFrom = dateTimePicker.Value;
            } else if(sender == _dateTimePicker_PlansQuestCompletedDate_To) {
                _intervPlansQuestControlOptions.PlansQuestCompletedDateTo = dateTimePicker.Value;
            }
        }

        /// <summary>
        /// The guard skips the -1 index of an empty selection. The handler then attaches only the
        /// panel of the chosen criterion and detaches the others; the Parent checks avoid adding or
        /// removing a panel twice. Choosing "All" finds only a null slot for itself, so no date
        /// inputs show.
        /// </summary>
        private void comboBox_FilterByPlanCriteria_SelectedIndexChanged(object sender, EventArgs e) {
            if(comboBox_FilterByPlanCriteria.SelectedIndex < 0)
                return;
            _intervPlansQuestControlOptions.IntervPlansQuestFilterOptions = ((IntervPlansQuestFilterOptionsComboItem)comboBox_FilterByPlanCriteria.SelectedItem).IntervPlansQuestFilterOption;

            Array typesOfPlansQuestionnairesToSelect = System.Enum.GetValues(typeof(TypesOfPlansQuestionnairesToSelect));
            TypesOfPlansQuestionnairesToSelect intervPlansQuestFilterOption;
            for(int iPlanOption = 0; iPlanOption < typesOfPlansQuestionnairesToSelect.Length; iPlanOption++) {
                intervPlansQuestFilterOption = (TypesOfPlansQuestionnairesToSelect)typesOfPlansQuestionnairesToSelect.GetValue(iPlanOption);
                Panel panelPlanOption = _panelsForPlanQuestComboboxSelections[iPlanOption];
                if(panelPlanOption == null)
                    continue;
                if(intervPlansQuestFilterOption == _intervPlansQuestControlOptions.IntervPlansQuestFilterOptions) {
                    if(panelPlanOption.Parent != this) {
                        this.Controls.Add(panelPlanOption);
                    }
                } else {
                    if(panelPlanOption.Parent == this) {
                        this.Controls.Remove(panelPlanOption);
                    }
                }
            }
        }

        /// <summary>
        /// The components container disposes designer components; child controls currently in
        /// Controls are disposed by the base class.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if(disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the fixed controls: the participant row at the top, the criteria label and combo
        /// below it, and the Select button at the bottom. The label keeps its placeholder and the
        /// show-all button stays hidden until InitControlsAtRuntime adjusts both.
        /// </summary>
        private void InitializeComponent() {
            this.button_ShowAllParticipantsInCombobox = new NorvovikButton();
            this.comboBox_FilterByPlanCriteria = new NorvovikComboBox();
            this.label_FilterByPlanCriteria = new NorvovikLabel_M();
            this.button_Filter = new NorvovikButton();
            this.comboBox_Participant = new NorvovikComboBox();
            this.label_Participant = new NorvovikLabel_M();
            this.SuspendLayout();
            // 
            // button_ShowAllParticipantsInCombobox
            // 
            this.button_ShowAllParticipantsInCombobox.Image = Resource1.user_group2;
            this.button_ShowAllParticipantsInCombobox.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.button_ShowAllParticipantsInCombobox.Location = new System.Drawing.Point(408, 1);
            this.button_ShowAllParticipantsInCombobox.Name = "button_ShowAllParticipantsInCombobox";
            this.button_ShowAllParticipantsInCombobox.Size = new System.Drawing.Size(174, 30);
            this.button_ShowAllParticipantsInCombobox.TabIndex = 1;
            this.button_ShowAllParticipantsInCombobox.Text = "Show All Participants";
            this.button_ShowAllParticipantsInCombobox.Visible = false;
            this.button_ShowAllParticipantsInCombobox.Click += new System.EventHandler(this.button_ShowAllParticipantsInCombobox_Click);
            // 
            // comboBox_FilterByPlanCriteria
            // 
            this.comboBox_FilterByPlanCriteria.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox_FilterByPlanCriteria.FormattingEnabled = true;
            this.comboBox_FilterByPlanCriteria.Location = new System.Drawing.Point(9, 59);
            this.comboBox_FilterByPlanCriteria.Name = "comboBox_FilterByPlanCriteria";
            this.comboBox_FilterByPlanCriteria.Size = new System.Drawing.Size(393, 25);
            this.comboBox_FilterByPlanCriteria.TabIndex = 2;
            this.comboBox_FilterByPlanCriteria.SelectedIndexChanged += new System.EventHandler(this.comboBox_FilterByPlanCriteria_SelectedIndexChanged);
            // 
            // label_FilterByPlanCriteria
            // 
            this.label_FilterByPlanCriteria.AutoSize = true;
            this.label_FilterByPlanCriteria.Location = new System.Drawing.Point(5, 36);
            this.label_FilterByPlanCriteria.Name = "label_FilterByPlanCriteria";
            this.label_FilterByPlanCriteria.Size = new System.Drawing.Size(118, 17);
            this.label_FilterByPlanCriteria.TabIndex = 28;
            this.label_FilterByPlanCriteria.Text = "[Replaced_Text]:";
            // 
            // button_Filter
            // 
            this.button_Filter.Image = Resource1.view_refresh;
            this.button_Filter.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.button_Filter.Location = new System.Drawing.Point(9, 89);
            this.button_Filter.Name = "button_Filter";
            this.button_Filter.Size = new System.Drawing.Size(102, 30);
            this.button_Filter.TabIndex = 3;
            this.button_Filter.Text = "Select";
            this.button_Filter.Click += new System.EventHandler(this.button_Filter_Click);
            // 
            // comboBox_Participant
            // 
            this.comboBox_Participant.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox_Participant.FormattingEnabled = true;
            this.comboBox_Participant.Location = new System.Drawing.Point(112, 3);
            this.comboBox_Participant.Name = "comboBox_Participant";
            this.comboBox_Participant.Size = new System.Drawing.Size(290, 25);
            this.comboBox_Participant.TabIndex = 0;
            this.comboBox_Participant.SelectedIndexChanged += new System.EventHandler(this.comboBox_Participant_SelectedIndexChanged);
            // 
            // label_Participant
            // 
            this.label_Participant.AutoSize = true;
            this.label_Participant.Location = new System.Drawing.Point(6, 7);
            this.label_Participant.Name = "label_Participant";
            this.label_Participant.Size = new System.Drawing.Size(81, 17);
            this.label_Participant.TabIndex = 25;
            this.label_Participant.Text = "Participant:";
            // 
            // IntervPlansQuestFilterControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.button_ShowAllParticipantsInCombobox);
            this.Controls.Add(this.comboBox_FilterByPlanCriteria);
            this.Controls.Add(this.label_FilterByPlanCriteria);
            this.Controls.Add(this.button_Filter);
            this.Controls.Add(this.comboBox_Participant);
            this.Controls.Add(this.label_Participant);
            this.Name = "IntervPlansQuestFilterControl";
            this.Size = new System.Drawing.Size(608, 122);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
