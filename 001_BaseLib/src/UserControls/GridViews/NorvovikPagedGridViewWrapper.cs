using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Base_Lib.UserControls.GridViews
{
    /// <summary>
    /// This control is a wrapper around a datagridview whose datasource is dictionary or list of objects.
    /// It also provides a possibility to navigate through the gridview records bypage,
    /// as well as display basic statistics info, i.e total num of records / records gathered so far.
    /// </summary>
    public partial class NorvovikPagedGridViewWrapper : UserControl
    {
        /// <summary>
        /// This enumeration indicates what controls are displayed in the naviagation
        /// panel.
        /// </summary>        
        [Flags]
        public enum PagedGridViewControls
        {
            /// <summary>
            /// nothing!? don't select this option      
            /// </summary>
            None = 0x00,

            /// <summary>
            /// a combo box which shows range of records on a page
            /// number, i.e. 0-499, 5500-5999, 6000-6499
            /// </summary>
            PagesCombobox = 0x01,

            /// <summary>
            /// next/prev page buttons 
            /// </summary>
            GoToPrevNextPage = 0x02,

            /// <summary>
            /// a control which displays the total num of records in
            /// a paged gridview
            /// </summary>
            TotalNumOfRecordsText = 0x04,

            /// <summary>
            /// include all controls in the group.
            /// If this optio is selected, then no other options should be used.
            /// </summary>
            All = 0x07
        }        

        /// <summary>
        /// Flag indicating whether DataBindgidView() was called, and
        /// DataSource_CurrPageRecords was set to a non-null value.
        /// </summary>        
        public bool GridViewDataSoureSet
        {
            get
            {
                return _gridViewDataSoureSet;
            }
        }

        #region Private fields

        /// <summary>
        /// Flag indicating whether DataBindgidView() was called, and
        /// DataSource_CurrPageRecords was set to a non-null value.
        /// </summary>
        protected bool _gridViewDataSoureSet = false;
        
        /// <summary>
        /// Indicates what controls to display in the navigation panel.
        /// </summary>
        protected PagedGridViewControls _controlsToDisplay =
            PagedGridViewControls.PagesCombobox;

        /// <summary>
        /// Use the navigation control panel only is there are multiple pages,
        /// and no additional controls have been supplied. 
        /// </summary>
        protected bool _showNavigationPanelOnlyIfMultiplePages = false;

        /// <summary>
        /// used for NumberOfFoundRecordsText label.
        /// </summary>
        public delegate string NumberOfFoundRecordsTextGenerator(int numOfFoundRecords);

        /// <summary>
        /// used for PagesCombobox
        /// </summary>
        public delegate string PagesComboboxItemTextGenerator(int firstRecordIndOnPage,
                                                              int lastRecordIndOnPage);

        /// <summary>
        /// Generates the text of the NumberOfFoundRecordsText label.
        /// </summary>
        protected NumberOfFoundRecordsTextGenerator _numberOfFoundRecordsTextGenerator;

        /// <summary>
        /// Generates the text of the items in the PagesCombobox.
        /// </summary>
        protected PagesComboboxItemTextGenerator _pagesComboboxItemTextGenerator;

        /// <summary>
        /// The wrapped gridview.
        /// </summary>
        protected NorvovikAdvancedDataGridView _gridView;

        /// <summary>
        /// All the bound data
        /// </summary>
        protected IBindingList _dataSource;

        /// <summary>
        /// Type of the datasource created by the gridview.
        /// </summary>
        protected Type _dataSourceType;

        protected bool _navigationControlsAreDisplayed = true;

        /// <summary>
        /// Current displayed set of records is: [CurrentPageNum * NumOfRecordsPerPage, CurrentPageNum*NumOfRecordsPerPage + NumOfRecordsPerPage - 1]
        /// </summary>
        protected int _currentPageNum = 0;

        /// <summary>
        /// Initial value of the num of pages.
        /// </summary>
        protected int _numOfPages = 1;

        /// <summary>
        /// Num records in data store
        /// </summary>
        protected int _totalNumOfRecords = 0;

        /// <summary>
        /// num of records to show in gridview
        /// </summary>
        protected int _numOfRecordsPerPage = 500;

        /// <summary>
        /// Controls which may be added to the navigation panel
        /// </summary>
        protected List<Control> _allNavPanelControls = new List<Control>(5);

        /// <summary>
        /// Controls which are used in the bottom navigation panel.
        /// </summary>
        protected List<Control> _displayedNavPanelControls = new List<Control>(5);

        /// <summary>
        /// Controls which are added by the client and are added to the naviagtion panel.
        /// </summary>
        protected List<Control> _additionalUserSuppliedControls = new List<Control>(10);

        /// <summary>
        /// Temporarily disable all events in this control
        /// </summary>
        protected bool _tempDisableEvents = false;

        #endregion

        /// <summary>
        /// ctor
        /// </summary>
        public NorvovikPagedGridViewWrapper()
        {
            InitializeComponent();
            // These defaults apply until Init supplies non-null generators.
            _numberOfFoundRecordsTextGenerator =
                NumberOfFoundRecordsTextGeneratorDefault;
            _pagesComboboxItemTextGenerator =
                PagesComboboxItemTextGeneratorDefault;
        }

        /// <summary>
        /// Convert a pagedgridview control enum to a list of enums.
        /// </summary>
        /// <param name="pagedGridViewControls"></param>
        /// <returns></returns>
        protected List<PagedGridViewControls>
            PagedGridViewControlsToList(PagedGridViewControls pagedGridViewControls)
        {
            List<PagedGridViewControls> list =
                new List<PagedGridViewControls>(10);
            // The checks run in a fixed order, which becomes the panel order for the flags
            // overload of Init.
            if ((pagedGridViewControls & PagedGridViewControls.PagesCombobox) ==
                PagedGridViewControls.PagesCombobox)
            {
                list.Add(PagedGridViewControls.PagesCombobox);
            }
            if ((pagedGridViewControls & PagedGridViewControls.GoToPrevNextPage) ==
                PagedGridViewControls.GoToPrevNextPage)
            {
                list.Add(PagedGridViewControls.GoToPrevNextPage);
            }
            if ((pagedGridViewControls & PagedGridViewControls.TotalNumOfRecordsText) ==
                PagedGridViewControls.TotalNumOfRecordsText)
            {
                list.Add(PagedGridViewControls.TotalNumOfRecordsText);
            }
            return list;
        }

        /// <summary>
        /// Initialize paged gridview. If the navigation panel contains any buttons,
        /// this function should be called before DataBinidng.
        /// Call DataBind() after this.
        /// </summary>
        /// <param name="gridView"></param>
        /// <param name="showNavigationPanelOnlyIfMultiplePages">Use the navigation control panel only is there are multiple pages,
        /// and no additional controls have been supplied.</param>
        /// <param name="numOfRecordsPerPage"></param>
        /// <param name="controlsToDisplay"></param>
        /// <param name="additionalUserSuppliedControls"></param>
        /// <param name="numberOfFoundRecordsTextGenerator">If null, then a default generator will be used</param>
        /// <param name="pagesComboboxItemTextGenerator">If null, then a default generator will be used</param>
        public void Init(NorvovikAdvancedDataGridView gridView,
                         bool showNavigationPanelOnlyIfMultiplePages,
                         int numOfRecordsPerPage,
                         PagedGridViewControls controlsToDisplay,
                         IList<Control> additionalUserSuppliedControls,
                         NumberOfFoundRecordsTextGenerator numberOfFoundRecordsTextGenerator,
                         PagesComboboxItemTextGenerator pagesComboboxItemTextGenerator)
        {
            // The flags are turned into the fixed priority order combobox, buttons, label.
            List<PagedGridViewControls> sortedEnumerators =
                PagedGridViewControlsToList(controlsToDisplay);
            Init(gridView, showNavigationPanelOnlyIfMultiplePages, numOfRecordsPerPage,
                 sortedEnumerators, additionalUserSuppliedControls,
                 numberOfFoundRecordsTextGenerator, pagesComboboxItemTextGenerator);
        }

        /// <summary>
        /// used for NumberOfFoundRecordsText label.
        /// If not use, then it should be set to a default.
        /// </summary>        
        protected string NumberOfFoundRecordsTextGeneratorDefault(int numOfFoundRecords)
        {
            return string.Format("Number of records: {0}", numOfFoundRecords);            
        }
        /// <summary>
        /// used for PagesCombobox
        /// </summary>        
        protected string PagesComboboxItemTextGeneratorDefault(int firstRecordIndOnPage,
                                                              int lastRecordIndOnPage)
        {
            // The default text is one-based. Example: indices 0 and 499 show as "Records 1 to
            // 500".
            return string.Format("Records {0} to {1}", firstRecordIndOnPage + 1, lastRecordIndOnPage + 1);
        }
        

        /// <summary>
        /// Initialize paged gridview. If the navigation panel contains any buttons,
        /// this function should be called before DataBinidng.
        /// Call DataBind() after this.
        /// </summary>
        /// <param name="gridView"></param>
        /// <param name="showNavigationPanelOnlyIfMultiplePages"></param>
        /// <param name="numOfRecordsPerPage"></param>
        /// <param name="controlsToDisplaySorted">Sorted descending by priority, i.e. the most important
        /// controls should appear in the front of the list</param>
        /// <param name="additionalUserSuppliedControls"></param>
        /// <param name="numberOfFoundRecordsTextGenerator"></param>
        /// <param name="pagesComboboxItemTextGenerator"></param>
        public void Init(NorvovikAdvancedDataGridView gridView,
                         bool showNavigationPanelOnlyIfMultiplePages,
                         int numOfRecordsPerPage,
                         IList<PagedGridViewControls> controlsToDisplaySorted,
                         IList<Control> additionalUserSuppliedControls,
                         NumberOfFoundRecordsTextGenerator numberOfFoundRecordsTextGenerator,
                         PagesComboboxItemTextGenerator pagesComboboxItemTextGenerator)
        {
            // This must be set before DataSource_CurrPageRecords is read below, because that
            // property reads the grid.
            _gridView = gridView;
            _showNavigationPanelOnlyIfMultiplePages = showNavigationPanelOnlyIfMultiplePages;
            // The value goes through the property, so a value below 3 leaves the previous page
            // size in place.
            this.NumOfRecordsPerPage = numOfRecordsPerPage;

            if (numberOfFoundRecordsTextGenerator != null)
            {
                _numberOfFoundRecordsTextGenerator =
                    numberOfFoundRecordsTextGenerator;
            }
            if (pagesComboboxItemTextGenerator != null)
            {
                _pagesComboboxItemTextGenerator = pagesComboboxItemTextGenerator;
            }

            // set additional controls
            if (additionalUserSuppliedControls != null)
            {
                foreach (Control control in additionalUserSuppliedControls)
                {
                    _additionalUserSuppliedControls.Add(control);
                    // Caller controls always need the panel, so any of them cancels hiding it for
                    // a single page.
                    _showNavigationPanelOnlyIfMultiplePages = false;
                }
            }

            _controlsToDisplay = PagedGridViewControls.None;
            if (controlsToDisplaySorted != null)
            {
                // All must be the only element. It is expanded to combobox, buttons and label in
                // that order.
                if (controlsToDisplaySorted.Contains(PagedGridViewControls.All))
                {
                    if (controlsToDisplaySorted.Count == 1)
                    {
                        controlsToDisplaySorted = PagedGridViewControlsToList(PagedGridViewControls.All);
                    }
                    else
                    {
                        throw new Exception("If controlsToDisplaySorted parameter contains " +
                                            "PagedGridViewControls.All element, then this parameter should contain " +
                                            "exactly one element!");                        
                    } 
                }

                foreach (PagedGridViewControls ctrl in controlsToDisplaySorted)
                {
                    // if the control has not been added already
                    if ((_controlsToDisplay & ctrl) == 0)
                    {
                        _controlsToDisplay |= ctrl;
                        if ((ctrl & PagedGridViewControls.PagesCombobox) != 0)
                        {
                            _allNavPanelControls.Add(comboBox_Pages);
                        }
                        else if ((ctrl & PagedGridViewControls.GoToPrevNextPage) != 0)
                        {
                            _allNavPanelControls.Add(button_GoPrevPage);
                            _allNavPanelControls.Add(button_GoNextPage);
                        }
                        else if ((ctrl & PagedGridViewControls.TotalNumOfRecordsText) != 0)
                        {
                            _allNavPanelControls.Add(label_TotalNumOfRecords);
                        }
                    }
                }
            }

            // Init gives the grid a fresh list of the grid's own type. It refuses a grid that
            // already shows records.
            if (DataSource_CurrPageRecords == null || DataSource_CurrPageRecords.Count == 0)
            {
                DataSource_CurrPageRecords = _gridView.CreateBindingListDataSource();
            }
            else
            {
                throw new Exception("Grid view was already bound to a non-empty datasource");
            }

            // The DataSource setter checks every later source against this type.
            _dataSourceType = DataSource_CurrPageRecords.GetType();


            // We should begin layout to avoid having
            // an undesirable effect on the layout of child controls.
            this.SuspendLayout();
            panel_NavigationControls.SuspendLayout();
            panel_GridView.SuspendLayout();

            // We should set the bounds before calling 
            // AddRemoveNavigationPanel, so that this control does not
            // need to be resized. 
            if (_showNavigationPanelOnlyIfMultiplePages)
            {
                // The panel is hidden for now. DataBind decides again from the actual page count.
                AddRemoveNavigationPanel(false);
            }
            else
            {
                // In this case, our navigation panel should be visible
                ConfigureNavPanelOnDataBound();
                // If the navigation panel is empty -> don't display it
                if (_displayedNavPanelControls.Count == 0 &&
                    _additionalUserSuppliedControls.Count == 0)
                {
                    AddRemoveNavigationPanel(false);
                }
            }

            
            // configure the gridview.
            _gridView.Dock = DockStyle.Fill;

            // Add controls to this instance.
            panel_GridView.Controls.Add(_gridView);

            // We are done setting the bounds. PerformLayout
            // should not be necessary.
            panel_GridView.ResumeLayout();
            panel_NavigationControls.ResumeLayout();
            this.ResumeLayout();
        }

        /// <summary>
        /// Add/modify navigation buttons
        /// </summary>
        protected void ConfigureNavPanelOnDataBound()
        {
            // add options to the pages combobox.
            if (_controlsToDisplay.
                HasFlag(PagedGridViewControls.PagesCombobox) &&
                this.NumOfPages > 1)
            {

                // Clearing and refilling the items can raise SelectedIndexChanged. Those changes
                // are not page requests.
                _tempDisableEvents = true;
                comboBox_Pages.SuspendLayout();
                comboBox_Pages.Items.Clear();
                // The generator gets zero-based indices. Example: 1001 records at 500 per page
                // gives "Records 1 to 500", "Records 501 to 1000" and "Records 1001 to 1001" with
                // the default text.
                for (int pageInd = 0; pageInd < this.NumOfPages; pageInd++)
                {
                    int firstRecordInd = this.GetFirstRecordIndOnPage(pageInd);
                    comboBox_Pages.Items.Add(
                                    _pagesComboboxItemTextGenerator(
                                        firstRecordInd,
                                        firstRecordInd + this.GetNumOfRecordsOnPage(pageInd) - 1));
                }
                comboBox_Pages.ResumeLayout();
                _tempDisableEvents = false;
            }
            if (_controlsToDisplay.
                HasFlag(PagedGridViewControls.TotalNumOfRecordsText))
            {
                label_TotalNumOfRecords.Text = _numberOfFoundRecordsTextGenerator(this.TotalNumOfRecords);
            }


            int currXCord = 3;
            int distBetwCtrls = 3;

            // configure nav panel.            
            int currXCordForPrevCtrl = currXCord;
            _displayedNavPanelControls.Clear();
            for (int ctrlInd = 0; ctrlInd < _allNavPanelControls.Count; ctrlInd++)
            {
                Control currCtrl = _allNavPanelControls[ctrlInd];
                // Paging controls are taken out of the panel but stay in the list, so a later bind
                // with more pages puts them back.
                if (NumOfPages < 2 &&
                    (currCtrl == comboBox_Pages ||
                     currCtrl == button_GoPrevPage ||
                     currCtrl == button_GoNextPage))
                {
                    // remove paging buttons
                    if (currCtrl.Parent == panel_NavigationControls)
                    {
                        panel_NavigationControls.Controls.Remove(currCtrl);
                    }
                }
                else
                {
                    // Controls are laid out left to right, the first at x = 3 and each next one 3
                    // px after the previous Right. Example: a combobox at 3 with width 212 puts
                    // the next control at 218.
                    if (_displayedNavPanelControls.Count > 0)
                    {
                        currXCordForPrevCtrl =
                        _displayedNavPanelControls[_displayedNavPanelControls.Count - 1].Right +
                        distBetwCtrls;
                    }
                    if (currXCordForPrevCtrl != currCtrl.Location.X)
                    {
                        currCtrl.Location =
                            new Point(currXCordForPrevCtrl, currCtrl.Location.Y);
                    }
                    if (currCtrl.Parent != panel_NavigationControls)
                    {
                        panel_NavigationControls.Controls.Add(currCtrl);
                    }
                    this._displayedNavPanelControls.Add(currCtrl);
                }
            }

            // add additional controls
            if (_additionalUserSuppliedControls.Count > 0)
            {
                // Caller controls start 6 px after the last built-in control, or at x = 3 when
                // none is shown.
                if (_displayedNavPanelControls.Count > 0)
                {
                    currXCordForPrevCtrl =
                        _displayedNavPanelControls[_displayedNavPanelControls.Count - 1].Right +
                        2 * distBetwCtrls;
                }
                for (int ctrlInd = 0;
                     ctrlInd < _additionalUserSuppliedControls.Count;
                     ctrlInd++)
                {
                    Control currCtrl = _additionalUserSuppliedControls[ctrlInd];
                    if (ctrlInd > 0)
                    {
                        currXCordForPrevCtrl =
                            _additionalUserSuppliedControls[ctrlInd - 1].Right +
                            distBetwCtrls;
                    }
                    // Caller controls take the combobox's height and top so the row lines up, even
                    // when the combobox itself is hidden.
                    currCtrl.Height =
                        comboBox_Pages.Height;
                    currCtrl.Location = new Point(currXCordForPrevCtrl, comboBox_Pages.Location.Y);
                    if (currCtrl.Parent != panel_NavigationControls)
                    {
                        panel_NavigationControls.Controls.Add(currCtrl);
                    }
                }
            }
        }

        /// <summary>
        /// Remove/add nav panel from the control
        /// </summary>
        /// <param name="addNavPanel"></param>
        protected void AddRemoveNavigationPanel(bool addNavPanel)
        {
            // The top is read before the panel is removed, because the grid panel takes over that
            // space.
            int navigationPanelTop = panel_NavigationControls.Top;
            // Membership in Controls, not Visible, decides whether the panel counts as displayed.
            bool navPanelDisplayed = this.Controls.
                Contains(panel_NavigationControls);

            if (addNavPanel)
            {
                if (!navPanelDisplayed)
                {
                    // The grid panel moves to 5 px below the navigation panel and keeps its bottom
                    // edge. Example: top 3 and height 31 give a grid top of 39.
                    int gridViewTop = navigationPanelTop + panel_NavigationControls.Height + 5;
                    panel_GridView.Bounds =
                        new Rectangle(
                            panel_GridView.Bounds.X,
                            gridViewTop,
                            panel_GridView.Bounds.Width,
                            panel_GridView.Bounds.Bottom - gridViewTop);
                    this.Controls.Add(panel_NavigationControls);
                }
            }
            else
            {
                if (navPanelDisplayed)
                {
                    this.Controls.Remove(panel_NavigationControls);
                    // The grid panel grows upward to the old panel top. Its bottom edge stays
                    // fixed.
                    panel_GridView.Bounds =
                        new Rectangle(
                            panel_GridView.Bounds.X,
                            navigationPanelTop,
                            panel_GridView.Bounds.Width,
                            panel_GridView.Bounds.Bottom - navigationPanelTop);
                }
            }
        }

        ///  <summary>
        /// Set the ds to the gridview and perform any necessary updates to the UI.
        ///  </summary>        
        public void DataBind()
        {
            DataBind(CurrentPageNum);
        }

        /// <summary>
        /// This recounts the pages from DataSource, rebuilds the panel and loads pageToSelect.
        /// Values past the last page select the last page.
        /// </summary>
        public void DataBind(int pageToSelect)
        {
            // The flag stays false while the page is rebuilt. It is set back to true only after
            // the page has been loaded.
            _gridViewDataSoureSet = false;
            if (this.DataSource == null)
            {
                _totalNumOfRecords = 0;
                _numOfPages = 1;
            }
            else
            {
                _totalNumOfRecords =
                    this.DataSource.Count;
                // Example: 1001 records at 500 per page gives ceiling(2.002) = 3 pages. A non-null
                // but empty source gives 0 pages.
                _numOfPages =
                    (int)Math.Ceiling(((double)TotalNumOfRecords) / NumOfRecordsPerPage);
            }

            // Only the upper bound is clamped. With 0 pages this yields -1, which the
            // CurrentPageNum setter maps to 0, as it does any negative value.
            if (pageToSelect >= this.NumOfPages)
            {
                pageToSelect = this.NumOfPages - 1;
            }

            this.SuspendLayout();
            panel_NavigationControls.SuspendLayout();
            panel_GridView.SuspendLayout();
            bool displayNavPanel = false;


            // Paging controls are dropped when there are fewer than 2 pages. The panel is shown
            // only if some built-in or caller control is left, whatever was passed to Init.
            ConfigureNavPanelOnDataBound();
            if (_displayedNavPanelControls.Count > 0 ||
                _additionalUserSuppliedControls.Count > 0)
            {
                displayNavPanel = true;
            }
            AddRemoveNavigationPanel(displayNavPanel);

            panel_GridView.ResumeLayout();
            panel_NavigationControls.ResumeLayout();
            this.ResumeLayout();

            // this property sets the datagrivew's datasource
            this.CurrentPageNum = pageToSelect;
            _gridViewDataSoureSet = true;
        }

        /// <summary>
        /// Set the selected item in the grdiview
        /// </summary>
        /// <param name="selectedRowInd"></param>
        public void SelectRow(int selectedRowInd)
        {
            // Indices outside the records counted at the last DataBind are ignored.
            if (selectedRowInd < 0 || selectedRowInd >= this.TotalNumOfRecords)
            {
                return;
            }

            // Changing the page reloads it. Example: row 1234 at 500 per page selects page 2,
            // local row 234.
            CurrentPageNum = GetPageOfRow(selectedRowInd);
            int rowIndOnCurrPage = selectedRowInd -
                                   this.GetFirstRecordIndOnPage(CurrentPageNum);
            // ok, now this row is the grid view
            GridView.SelectRow(rowIndOnCurrPage);
        }

        #region Properties

        /// <summary>
        /// All the bound data
        /// </summary>        
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IBindingList DataSource
        {
            get
            {
                return _dataSource;

            }
            set
            {
                // Assigning the same reference again does nothing. The grid is not refreshed here;
                // DataBind must follow.
                if (!ReferenceEquals(value, _dataSource))
                {
                    if (value == null)
                    {
                        // Null empties the grid's current-page list but leaves the page count
                        // until the next DataBind.
                        if (_gridView != null && _gridView.DataSource != null)
                        {
                            _gridView.DataSource.Clear();
                        }
                    }
                    else
                    {
                        // The type is recorded by Init, so a non-null source can only be assigned
                        // after Init. The source must be assignable to the list type the grid
                        // creates.
                        if (!_dataSourceType.IsAssignableFrom(value.GetType()))
                        {
                            throw new Exception(
                                String.Format("Datasource type should be: {0}!",
                                _dataSourceType.ToString())
                                );
                        }
                    }
                    _dataSource = value;
                }
            }
        }

        /// <summary>
        /// Note that this property is set based on the CurrentPageNum property.
        /// </summary>       
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public IBindingList DataSource_CurrPageRecords
        {
            get
            {
                // This requires Init to have set the grid.
                return _gridView.DataSource;
            }
            protected set
            {
                // The flag is true exactly when the grid holds a non-null list. The invalidate
                // happens only when the reference changes.
                if (!ReferenceEquals(value, _gridView.DataSource))
                {
                    if (value == null)
                    {
                        _gridViewDataSoureSet = false;
                    }
                    _gridView.DataSource = value;
                    if (value != null)
                    {
                        _gridViewDataSoureSet = true;
                    }
                    _gridView.Invalidate();
                }
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public int CurrentPageNum
        {
            get
            {
                return _currentPageNum;
            }
            set
            {
                // Out-of-range values are clamped, not rejected. Every assignment reloads the
                // page, even when the value is unchanged.
                if (this.NumOfPages == 0 || value < 0)
                {
                    _currentPageNum = 0;
                }
                else if (value >= this.NumOfPages)
                {
                    _currentPageNum = this.NumOfPages - 1;
                }
                else
                {
                    _currentPageNum = value;
                }

                // The navigation controls are touched only when at least one built-in control is
                // shown.
                if (_displayedNavPanelControls.Count > 0)
                {
                    // Setting SelectedIndex raises SelectedIndexChanged. The flag makes the
                    // handler ignore it, so the setter is not re-entered.
                    _tempDisableEvents = true;

                    // The combobox is in the panel only when there are 2 or more pages, which is
                    // also the only case in which its items are rebuilt. This check keeps
                    // SelectedIndex within the item count.
                    if (comboBox_Pages.Parent == panel_NavigationControls &&
                        comboBox_Pages.SelectedIndex != this.CurrentPageNum)
                    {
                        comboBox_Pages.SelectedIndex = this.CurrentPageNum;
                    }

                    _tempDisableEvents = false;

                    // enable/disable naviagion buttons
                    button_GoPrevPage.Enabled =
                        (this.CurrentPageNum <= 0 ? false : true);
                    button_GoNextPage.Enabled =
                        (this.CurrentPageNum >= this.NumOfPages - 1 ? false : true);
                }

                // update the data source on this page
                IBindingList dsCurrPage = this.DataSource_CurrPageRecords;
                // The list is detached before it is refilled and then assigned again. The setter
                // ignores an assignment of the same reference, so without the detach the grid
                // would not be rebound to the refilled list.
                this.DataSource_CurrPageRecords = null;
                // This clears the grid's own list that Init created. Setting CurrentPageNum before
                // Init therefore fails here.
                dsCurrPage.Clear();
                int numOfRecordsOnCurrPage =
                    this.GetNumOfRecordsOnPage(CurrentPageNum);
                // NOTE: firstRecordIndOnPageIfSet will only
                // contain a value if there are >0 records on this page
                int firstRecordIndOnPageIfSet = -1;
                if (numOfRecordsOnCurrPage > 0)
                {
                    firstRecordIndOnPageIfSet = this.GetFirstRecordIndOnPage(this.CurrentPageNum);
                    int lastRecordIndOnPage = firstRecordIndOnPageIfSet +
                                              numOfRecordsOnCurrPage - 1;
                    for (int i = firstRecordIndOnPageIfSet; i <= lastRecordIndOnPage; i++)
                    {
                        Object currItemCloned = _dataSource[i];                        
                        dsCurrPage.Add(currItemCloned);
                    }
                }

                // The grid gets the absolute index of its first row, or -1 when the page is empty.
                // Example: page 2 with 500 records per page gives 1000.
                _gridView.FirstRowIndex = firstRecordIndOnPageIfSet;
                this.DataSource_CurrPageRecords = dsCurrPage;                
            }
        }

        public int NumOfRecordsPerPage
        {
            get
            {
                return _numOfRecordsPerPage;
            }
            set
            {
                // Values below 3 are ignored silently and the previous value is kept. The page
                // count changes only on the next DataBind.
                if (value >= 3)
                {
                    _numOfRecordsPerPage = value;
                }
            }
        }

        /// <summary>
        /// This counts DataSource as of the last DataBind.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public int TotalNumOfRecords
        {
            get
            {
                return _totalNumOfRecords;
            }
        }

        /// <summary>
        /// This is the value from the last DataBind. It can be 0 for an empty source.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int NumOfPages
        {
            get
            {
                return _numOfPages;
            }
        }

        /// <summary>
        /// At any given time, alaways 1 page num is known. 
        /// </summary>
        /// <param name="rowInd"></param>
        /// <returns></returns>
        public int GetPageOfRow(int rowInd)
        {
            // This uses integer division. Example: row 1234 at 500 per page is on page 2.
            return rowInd / _numOfRecordsPerPage;
        }

        /// <summary>
        /// Returns index of the first record on page, based on _numOfRecordsPerPage.
        /// This function always returns a correct value because it does not depen
        /// on any other variable.
        /// </summary>
        /// <param name="pageNum"></param>
        /// <returns></returns>
        public int GetFirstRecordIndOnPage(int pageNum)
        {
            // Example: page 3 at 500 per page starts at record 1500.
            return NumOfRecordsPerPage * pageNum;
        }

        /// <summary>
        /// Returns number of records on page, depending on _numOfRecordsPerPage and NumOfPages.
        /// The number of records depends on NumOfPages because the last page may contain
        /// a non-default num of freecords.
        /// </summary>
        /// <param name="pageNum"></param>
        /// <returns></returns>
        public int GetNumOfRecordsOnPage(int pageNum)
        {
            // This also covers 0 pages: all records, possibly none, count as one page.
            if (NumOfPages <= 1)
            {
                return TotalNumOfRecords;
            }
            
            // Note in the case of divison, the last element should be included
            if (pageNum < NumOfPages - 1)
                return NumOfRecordsPerPage;

            // Only the last page can be short. Example: 1001 records at 500 per page, page 2 gives
            // 1001 - 1000 = 1.
            return TotalNumOfRecords - (NumOfRecordsPerPage * pageNum);
        }

        /// <summary>
        /// Can be 0.
        /// </summary>
        /// <returns></returns>
        public int GetNumOfRecordsOnLastPage()
        {
            // With 0 pages this passes -1, which falls into the single-page case and returns
            // TotalNumOfRecords.
            return this.GetNumOfRecordsOnPage(NumOfPages - 1);            
        }

        /// <summary>
        /// Return the absolute rec number based on rec number on current page
        /// </summary>
        /// <param name="recordNumOnCurrPage"></param>
        /// <returns></returns>
        public int GetAbsoluteRecornNum(int recordNumOnCurrPage)
        {
            // Example: row 7 on page 2 at 500 per page is record 1007.
            return NumOfRecordsPerPage * CurrentPageNum + recordNumOnCurrPage;
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public NorvovikAdvancedDataGridView GridView
        {
            get
            {
                return _gridView;
            }
        }

        /// <summary>
        /// This is the union of the flags accepted by Init.
        /// </summary>
        public PagedGridViewControls ControlsToDisplay
        {
            get
            {
                return _controlsToDisplay;
            }            
        }

        #endregion

        #region Event Handlers for Navigation Controls

        private void button_GoPrevPage_Click(object sender, EventArgs e)
        {
            // The button is also disabled on the first page. This guard only avoids a pointless
            // reload.
            if (CurrentPageNum == 0)
            {
                return;
            }
            CurrentPageNum--;
        }

        private void button_GoNextPage_Click(object sender, EventArgs e)
        {
            // This avoids reloading the last page again.
            if (CurrentPageNum == this.NumOfPages - 1)
            {
                return;
            }
            CurrentPageNum++;
        }

        private void comboBox_Pages_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Programmatic changes to the selection are not page requests.
            if (_tempDisableEvents)
                return;

            int pageNum = comboBox_Pages.SelectedIndex;
            // Reselecting the current page does not reload it.
            if (pageNum == CurrentPageNum)
            {
                return;
            }
            CurrentPageNum = pageNum;
        }
        
        #endregion
    }
}
