using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Base_Lib.Charts;
using Base_Lib.DB;
using Base_Lib.Styles;
using Base_Lib.UserControls;
using BelviVex.Intervention.Forms.PlansQuestionnairesListControls;
using BelviVex.Participant.BOL;
using BelviVex.Participant.DAL;
using BelviVex.Printing;
using BelviVex.Printing.Charts;
using BelviVex.Worksite;
using SpirolaDataProviderBase.DB;
using FilterControl = BelviVex.Intervention.Forms.PlansQuestionnairesListControls.IntervPlansQuestFilterControl;

namespace SpirolaHost
{
    /// <summary>
    /// The filter control, worksites, charts and the overwrite confirmation: the main application's
    /// part for each (its window, its participants, its charts' points), then the library's own code.
    /// </summary>
    public static partial class Program
    {
        static Program()
        {
            AddSessionCommands();
            Commands.Add("filter", Filter);
            Commands.Add("worksites", Worksites);
            Commands.Add("blank-template", BlankTemplate);
            Commands.Add("charts", Charts);
            Commands.Add("confirm-overwrite", (options, printManager, a) =>
            {
                Console.WriteLine(ConfirmOverwritingItemForm.ShowConfirmOverwritingItemSialog(a[0], a[1], a[2]));
                return 0;
            });
        }

        /// <summary>
        /// filter plans|questionnaires [participant id]: the filter control in a window; with a participant, it
        /// starts on that participant alone. Each Filter click prints the options the control raised.
        /// </summary>
        private static int Filter(DBConnectionOptions options, PrintManager printManager, string[] a)
        {
            FilterControl.FilterControlOptions filterOptions = new FilterControl.FilterControlOptions();
            filterOptions.IsIntervPlansControl = a.Length == 0 || a[0] != "questionnaires";
            if (a.Length > 1)
            {
                filterOptions.CurrFilteredParticipantId = long.Parse(a[1]);
                filterOptions.IsSingleParticipantMode = true;
            }
            // As wide as the window, so the date range fits beside the choice once Mono has scaled the control's
            // own controls to its larger default font.
            FilterControl control = new FilterControl { Width = 900 };
            control.FilterButtonClickedEvent += (sender, e) =>
            {
                FilterControl.FilterControlOptions o = e.FilterControlOptions;
                Console.WriteLine("participant={0} select={1} created={2:yyyy-MM-dd}..{3:yyyy-MM-dd} toBeCompletedBy={4:yyyy-MM-dd} completed={5:yyyy-MM-dd}..{6:yyyy-MM-dd} singleParticipant={7}",
                    o.CurrFilteredParticipantId.HasValue ? o.CurrFilteredParticipantId.ToString() : "all", o.IntervPlansQuestFilterOptions,
                    o.PlansQuestDateCreatedFrom, o.PlansQuestDateCreatedTo, o.UncompletedPlansQuestToBeCompletedByDate,
                    o.PlansQuestCompletedDateFrom, o.PlansQuestCompletedDateTo, o.IsSingleParticipantMode);
            };
            control.InitIntervPlansQuesionnairesControl(new AdminDBParticipants(options), filterOptions);
            Form form = new Form { Text = "SpirolaHost: filter", ClientSize = new Size(900, 140) };
            form.Controls.Add(control);
            Application.Run(form);
            return 0;
        }

        /// <summary>The participants of the admin database, read by BelviVex's DAO, for the filter control.</summary>
        private class AdminDBParticipants : FilterControl.IntervPlansQuestFilterControlUser
        {
            private readonly DBConnectionOptions _options;
            public AdminDBParticipants(DBConnectionOptions options) { _options = options; }

            public ParticipantInfosList<ParticipantInfoBasic> GetParticipantsList(FilterControl.FilterControlOptions filterOptions)
            {
                List<ParticipantInfoBasic> found = new List<ParticipantInfoBasic>();
                ParticipantInfoDao.FindParticipantInfosInAdminDB(_options, SpirolaDBConnection.DatabaseType.SpirolaAdminDB,
                    filterOptions.IsSingleParticipantMode ? filterOptions.CurrFilteredParticipantId : null,
                    null, null, null, null, null, true, true, false, null, found, null);
                ParticipantInfosList<ParticipantInfoBasic> participants = new ParticipantInfosList<ParticipantInfoBasic>(true, found.Count, false);
                found.ForEach(participants.AddSorted);
                return participants;
            }
        }

        /// <summary>
        /// worksites [add NAME [DESCRIPTION] | change ID NAME [DESCRIPTION] | delete ID]: the change, then the
        /// worksites loaded and printed; with no change they are shown in a worksites combo box.
        /// </summary>
        private static int Worksites(DBConnectionOptions options, PrintManager printManager, string[] a)
        {
            if (a.Length > 0)
            {
                WorksitesDAO.OperationType operation = a[0] == "add" ? WorksitesDAO.OperationType.InsertWorksite
                    : a[0] == "change" ? WorksitesDAO.OperationType.ModifyWorksite : WorksitesDAO.OperationType.DeleteWorksite;
                // A deleted worksite is the loaded one, as picked from the list; the others are as typed.
                Worksite worksite = operation == WorksitesDAO.OperationType.InsertWorksite ? new Worksite(-1, a[1], a.ElementAtOrDefault(2))
                    : operation == WorksitesDAO.OperationType.ModifyWorksite ? new Worksite(long.Parse(a[1]), a[2], a.ElementAtOrDefault(3))
                    : WorksitesDAO.LoadWorksites(options) ? Worksite.Worksites.TryGetValue(long.Parse(a[1])) : null;
                if (worksite == null || !WorksitesDAO.InsertModifyDeleteWorksite(options, worksite, operation))
                    return 1;
            }
            if (!WorksitesDAO.LoadWorksites(options))
                return 1;
            foreach (Worksite worksite in Worksite.Worksites)
                Console.WriteLine("{0}\t{1}\t{2}", worksite.WorksiteId, worksite.WorksiteName, worksite.WorksiteDescription);
            if (a.Length == 0)
            {
                WorksitesCombobox combobox = new WorksitesCombobox { Left = 10, Top = 10, Width = 300 };
                Form form = new Form { Text = "SpirolaHost: worksites", ClientSize = new Size(320, 60) };
                form.Controls.Add(combobox);
                combobox.InitFromWorksitesDataSource(new WorksitesDataSource(false));
                Application.Run(form);
            }
            return 0;
        }

        /// <summary>
        /// blank-template plan|questionnaire preview|print|pdf FILE: the blank template of the admin database's schema,
        /// previewed or printed from a window of the host, or saved as a PDF file.
        /// </summary>
        private static int BlankTemplate(DBConnectionOptions options, PrintManager printManager, string[] a)
        {
            GeneralPrintHelper.DocumentType type = a[0] == "questionnaire" ? GeneralPrintHelper.DocumentType.Questionnaire : GeneralPrintHelper.DocumentType.Plan;
            if (a[1] == "pdf")
                return GeneralPrintHelper.PrintPlanQuestTemplateToDevice(printManager, type, PrintManager.PrintToDeviceOperationType.PrintToPDFFile,
                    System.IO.Path.GetFullPath(a[2]), null, null, options, SpirolaDBConnection.DatabaseType.SpirolaAdminDB, null, null) == null ? 1 : 0;
            Form form = new Form { Text = "SpirolaHost: blank " + a[0] };
            form.Shown += delegate
            {
                GeneralPrintHelper.PrintOrPrintPreviewPlanQuestTemplate(printManager, type, a[1] == "print" ? GeneralPrintHelper.PrintOperType.PrintToPrinter
                    : GeneralPrintHelper.PrintOperType.PrintToPreview, null, options, SpirolaDBConnection.DatabaseType.SpirolaAdminDB, null, form);
                form.Close();
            };
            Application.Run(form);
            return 0;
        }

        /// <summary>
        /// charts preview|print X:Y,X:Y,... X:Y,X:Y,...: a chart of the two curves in a window, previewed or printed
        /// through PrintDocument_Charts and the print manager.
        /// </summary>
        private static int Charts(DBConnectionOptions options, PrintManager printManager, string[] a)
        {
            Form form = new Form { Text = "SpirolaHost: charts", ClientSize = new Size(600, 450) };
            Panel panel = new Panel { Dock = DockStyle.Fill };
            form.Controls.Add(panel);
            HostChartsManager charts = new HostChartsManager(panel, a.Skip(1).Select(ParsePoints).ToArray());
            charts.InitializeChartsManager();
            panel.Paint += delegate { charts.DrawCharts(false, true); };
            form.Shown += delegate
            {
                PrintDocument_Charts document = new PrintDocument_Charts(printManager, charts);
                if (a[0] == "print")
                    printManager.PrintDocument(document, true, form);
                else
                    printManager.PrintPreviewDocument(document, form);
                form.Close();
            };
            Application.Run(form);
            return 0;
        }

        private static PointF[] ParsePoints(string points)
        {
            return points.Split(',').Select(p => p.Split(':'))
                .Select(p => new PointF(float.Parse(p[0], CultureInfo.InvariantCulture), float.Parse(p[1], CultureInfo.InvariantCulture))).ToArray();
        }

        /// <summary>The main application's charts manager: one coordinate system chart, always shown.</summary>
        private class HostChartsManager : ChartsManager
        {
            private readonly PointF[][] _curves;
            public HostChartsManager(Panel panel, PointF[][] curves) : base(new FontsFactory(), panel, new ToolTip()) { _curves = curves; }

            protected override void CreateCharts() { _charts_All = new ChartBase[] { new HostChart(this, _curves) }; }
            public override void InitializeDisplayedChartsList()
            {
                _charts_Displayed[0] = _charts_Printed[0] = _charts_All[0];
                _numberOfDisplayedCharts = 1;
            }
            protected override void ShowSingleMultipleCharts_EventHandler(object sender, EventArgs e) { }
            protected override void SelectChartsToShowInMultiMode_EventHandler(object sender, EventArgs e) { }
        }

        /// <summary>Two curves of the given points, round and square points, on axes that hold them.</summary>
        private class HostChart : CoordinateSystemChart
        {
            private static readonly Color[] Colors = { Color.Blue, Color.Red };
            private static readonly Curve.CurvePointPathGenerator[] Shapes = { Curve.CurvePointPathGenerator.RoundCurvePointGenerator, Curve.CurvePointPathGenerator.SquareCurvePointGenerator };
            private readonly PointF[][] _points;

            public HostChart(ChartsManager manager, PointF[][] points) : base(manager)
            {
                _points = points;
                _chartTitle.Text = "SpirolaHost";
                PointF[] all = points.SelectMany(p => p).ToArray();
                _firstVerticalGridlineXCoordinate = (float)Math.Floor(all.Min(p => p.X));
                _lastVerticalGridlineXCoordinate = (float)Math.Ceiling(all.Max(p => p.X));
                _firstHorizontalGridlineYCoordinate_CoordinateSystem1 = (float)Math.Floor(all.Min(p => p.Y));
                _lastHorizontalGridlineYCoordiante_CoordinateSystem1 = (float)Math.Ceiling(all.Max(p => p.Y));
                // As many fractional digits as the gridline step needs, so no two captions read alike (a step of 0.4 needs one).
                _XAxisNumberOfFractionalDigits = FractionalDigits(_lastVerticalGridlineXCoordinate - _firstVerticalGridlineXCoordinate, _numberOfVerticalGridlines);
                _Y1AxisTitleNumberOfFractionalDigits = FractionalDigits(_lastHorizontalGridlineYCoordiante_CoordinateSystem1 - _firstHorizontalGridlineYCoordinate_CoordinateSystem1, _numOfHorGridlines);
            }

            private static int FractionalDigits(float range, int gridlines)
            {
                return Math.Max(0, (int)Math.Ceiling(-Math.Log10(range / (gridlines - 1))));
            }

            public override bool ChartShouldBeVisible { get { return true; } }

            protected override void CreateChartCurves_Virtual()
            {
                _chartCurves = _points.Select((p, i) => new Curve(this, true, Curve.CurveOptions.DrawNonHallowCurvePointsAndLines,
                    new Curve.PenStyle(Colors[i], System.Drawing.Drawing2D.DashStyle.Solid), "Curve " + (i + 1), null, Shapes[i])).ToArray();
            }

            protected override void ConfigureChartCurvesPoints(int curveInd)
            {
                foreach (PointF point in _points[curveInd])
                    _chartCurves[curveInd].AddCurvePoint(point.X, point.Y, Curve.CurvePointStatus.PartOfCurvePathPoint);
            }
        }
    }
}
