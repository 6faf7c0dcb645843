using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Globalization;
using Base_Lib;
using Base_Lib.DB;
using BelviVex.Intervention.BOL;
using BelviVex.Intervention.BOL.IntervPlans;
using BelviVex.Intervention.BOL.Questionnaires;
using BelviVex.Intervention.BOL.Session;
using BelviVex.Intervention.DAL;
using BelviVex.Intervention.DAL.Session;
using BelviVex.Intervention.Forms;
using BelviVex.Intervention.Forms.IntervPlans;
using BelviVex.Intervention.Forms.Questionnaires;
using BelviVex.Intervention.Forms.Session;
using BelviVex.Participant.BOL;
using BelviVex.Participant.DAL;
using BelviVex.Printing;
using BelviVex.Worksite;
using SpirolaDataProviderBase.DB;

namespace SpirolaHost
{
    /// <summary>
    /// Participants, a plan and a questionnaire for a participant, and a session sent to the worksite and
    /// back: the main application's part for each, then BelviVex's own code.
    /// </summary>
    public static partial class Program
    {
        private static void AddSessionCommands()
        {
            Commands.Add("participants", Participants);
            Commands.Add("plan", (options, printManager, a) => NewPlanQuest(true, options, printManager, a));
            Commands.Add("quest", (options, printManager, a) => NewPlanQuest(false, options, printManager, a));
            Commands.Add("send", Send);
            Commands.Add("receive", Receive);
        }

        /// <summary>
        /// participants [company id,first name,middle name,last name,yyyy-mm-dd ...]: adds the participants given
        /// into the admin database's Participants table, as the main application's participant screens do, then
        /// prints all of them as BelviVex's ParticipantInfoDao reads them.
        /// </summary>
        public static int Participants(DBConnectionOptions options, PrintManager printManager, string[] a)
        {
            SpirolaDBConnection connection = SpirolaDBConnection.OpenSpirolaDBConnection(options, SpirolaDBConnection.DatabaseType.SpirolaAdminDB);
            try
            {
                foreach (string participant in a)
                {
                    string[] v = participant.Split(',');
                    DbCommand command = connection.Connection.CreateCommand();
                    command.CommandText = "INSERT INTO Participants (ParticipantId_Spirola, ParticipantId_Company, FirstName, MiddleName, LastName, DateOfBirth) VALUES (?, ?, ?, ?, ?, ?)";
                    foreach (object value in new object[] { (decimal)HelperFunctions.GenerateID(), v[0], v[1], v[2] == "" ? null : v[2], v[3],
                        v.Length > 4 && v[4] != "" ? (object)DateTime.ParseExact(v[4], "yyyy-MM-dd", CultureInfo.InvariantCulture) : null })
                    {
                        DbParameter parameter = command.CreateParameter();
                        parameter.Value = value ?? DBNull.Value;
                        command.Parameters.Add(parameter);
                    }
                    command.ExecuteNonQuery();
                }
            }
            finally
            {
                SpirolaDBConnection.CloseConnection(connection);
            }

            List<ParticipantInfoBasic> found = new List<ParticipantInfoBasic>();
            if (!ParticipantInfoDao.FindParticipantInfosInAdminDB(options, SpirolaDBConnection.DatabaseType.SpirolaAdminDB,
                null, null, null, null, null, null, true, true, false, null, found, null))
                return 1;
            foreach (ParticipantInfoBasic p in found)
                Console.WriteLine("{0}\t{1}\t{2}\t{3:yyyy-MM-dd}", p.Id_Spirola, p.Id_Company, p.GenerateParticipantName(), p.DateOfBirth);
            return 0;
        }

        /// <summary>The participant of the admin database with the company id, as ParticipantInfoDao finds it.</summary>
        private static ParticipantInfoBasic FindParticipant(DBConnectionOptions options, string companyId)
        {
            List<ParticipantInfoBasic> found = new List<ParticipantInfoBasic>();
            ParticipantInfoDao.FindParticipantInfosInAdminDB(options, SpirolaDBConnection.DatabaseType.SpirolaAdminDB,
                null, companyId, null, null, null, null, true, true, false, null, found, null);
            if (found.Count == 0)
                Console.WriteLine("No participant '{0}' in the admin database.", companyId);
            return found.Count == 0 ? null : found[0];
        }

        /// <summary>
        /// plan|quest &lt;participant company id&gt;: a new plan (IntervPlanForm, its categories through
        /// IntervPlanDetailsForm) or questionnaire (QuestionnaireDetailsForm, then its to-be-completed date with
        /// DatePickerForQuestToBeCompletedDateForm) for the participant; once saved, it is opened again from the admin database. Print and preview are the forms' own buttons.
        /// </summary>
        public static int NewPlanQuest(bool isPlan, DBConnectionOptions options, PrintManager printManager, string[] a)
        {
            ParticipantInfoBasic participant = a.Length > 0 ? FindParticipant(options, a[0]) : null;
            if (participant == null)
                return 1;
            AdminDBOwner owner = new AdminDBOwner(options);
            IntervPlanQuest saved;
            if (isPlan)
            {
                IntervPlanFormsOptions formsOptions = new IntervPlanFormsOptions(owner, SpirolaDBConnection.DatabaseType.SpirolaAdminDB, printManager, true, true);
                IntervPlan plan = null;
                IntervPlanForm.OpenCreateIntervPlanForm(participant, ref plan, formsOptions, null);
                if (plan == null || !PrintSaved(options, true, plan.Id))
                    return 1;
                saved = new IntervPlan(plan.Id, participant);
                IntervPlanForm.OpenLoadIntervPlanForm(participant, (IntervPlan)saved, formsOptions);
            }
            else
            {
                QuestFormsOptions formsOptions = new QuestFormsOptions(owner, SpirolaDBConnection.DatabaseType.SpirolaAdminDB, printManager, true, true);
                // A questionnaire not in the database yet (a negative id): the form creates it.
                IntervQuestionnaire quest = new IntervQuestionnaire(-1, participant);
                QuestionnaireDetailsForm.OpenQuestionnaireDetailsFormForNewQuest(participant, ref quest, formsOptions);
                if (quest == null || !quest.RecordExistsInDB)
                    return 1;
                // The date by which it is to be completed, picked as the main application asks for it, and saved.
                DatePickerForQuestToBeCompletedDateForm picker = DatePickerForQuestToBeCompletedDateForm.OpenDatePickerForQuestToBeCompletedDateForm(
                    quest.DateToBeCompleted ?? DateTime.Today.AddDays(30));
                saved = new IntervQuestionnaire(quest.Id, participant);
                if (picker.DateIsPicked)
                {
                    IntervPlanQuestDao.LoadIntervPlanQuest(saved, options, SpirolaDBConnection.DatabaseType.SpirolaAdminDB, SessionRequestsType.QuestionnaireRequests);
                    saved.DateToBeCompleted = picker.PickedDate;
                    IntervPlanQuestDao.SaveIntervPlanQuest(saved, SpirolaDBConnection.DatabaseType.SpirolaAdminDB, null, null, false);
                    saved.ReleaseSchema();
                }
                if (!PrintSaved(options, false, quest.Id))
                    return 1;
                QuestionnaireDetailsForm.OpenQuestionnaireDetailsFormForExistingQuest((IntervQuestionnaire)saved, formsOptions);
            }
            return 0;
        }

        /// <summary>
        /// Prints the plan or questionnaire as the library loads it from the admin database: its dates,
        /// comments and the categories that have a value. False when it was not saved.
        /// </summary>
        private static bool PrintSaved(DBConnectionOptions options, bool isPlan, long id)
        {
            IntervPlanQuestSessionManager manager = new IntervPlanQuestSessionManager(isPlan ? SessionRequestsType.IntervPlanAllCategories
                : SessionRequestsType.QuestionnaireRequests, options, null);
            IntervPlanQuestSessionDao.LoadSessionIntervPlansQuest(manager, true, IntervPlanQuestSessionDao.IntervPlansQuestToLoad.AllPlansQuest);
            foreach (IntervPlanQuest planQuest in manager.IntervPlansQuestGridViewDataSource)
            {
                if (planQuest.Id != id)
                    continue;
                PrintPlanQuest(options, planQuest);
                return true;
            }
            Console.WriteLine("{0} {1} is not in the admin database.", isPlan ? "Plan" : "Questionnaire", id);
            return false;
        }

        private static void PrintPlanQuest(DBConnectionOptions options, IntervPlanQuest planQuest)
        {
            Console.WriteLine("{0} {1}\t{2}\tcreated {3:yyyy-MM-dd}\tto be completed {4:yyyy-MM-dd}\tcompleted {5:yyyy-MM-dd}\tcomments: {6}",
                planQuest is IntervPlan ? "Plan" : "Questionnaire", planQuest.Id, planQuest.ParticipantInfo.GenerateParticipantName(true),
                planQuest.DateCreated, planQuest.DateToBeCompleted, planQuest.DateCompleted, planQuest.Comments);
            IntervPlanQuestDao.LoadIntervPlanQuest(planQuest, options, SpirolaDBConnection.DatabaseType.SpirolaAdminDB,
                planQuest is IntervPlan ? SessionRequestsType.IntervPlanAllCategories : SessionRequestsType.QuestionnaireRequests);
            planQuest.IntervPlanQuestSchema.ProcessCategorySchemas_All((IntervPlanQuestCategorySchema category, ref bool stop, object[] p) =>
            {
                IntervPlanQuestCategory value = category.IntervPlanQuestCategoryValue;
                object shown = value == null ? null : value.ListItemValue != null && !value.ListItemValue.IsUnkwnown ? value.ListItemValue
                    : value.NumericValue ?? (object)value.TextValue;
                if (!string.IsNullOrEmpty(Convert.ToString(shown)))
                    Console.WriteLine("  {0}: {1}", category.Title, shown);
            }, true, null);
            planQuest.ReleaseSchema();
        }

        /// <summary>
        /// send plans|questionnaires &lt;created from yyyy-mm-dd&gt; &lt;created to yyyy-mm-dd&gt; &lt;worksite&gt; &lt;request file&gt;:
        /// a new session of that requests type with the two creation dates, for the worksite, stored in the admin database's sessions;
        /// the plans or questionnaires created between the dates are added with AddIntervPlansQuestToSessionForm,
        /// and the session is written into the request file for the worksite.
        /// </summary>
        public static int Send(DBConnectionOptions options, PrintManager printManager, string[] a)
        {
            IntervPlanQuestSessionManager manager = new IntervPlanQuestSessionManager(a[0] == "questionnaires"
                ? SessionRequestsType.QuestionnaireRequests : SessionRequestsType.IntervPlanAllCategories, options, printManager);
            IntervPlanQuestSessionInfo session = new IntervPlanQuestSessionInfo(manager);
            session.Description = "Requests of " + a[1] + " to " + a[2];
            session.IntervPlanQuestDateRangeStart = DateTime.ParseExact(a[1], "yyyy-MM-dd", CultureInfo.InvariantCulture);
            session.IntervPlanQuestDateRangeEnd = DateTime.ParseExact(a[2], "yyyy-MM-dd", CultureInfo.InvariantCulture);
            // The worksite the requests go to, added to the admin database's worksites when it is new.
            if (!WorksitesDAO.LoadWorksites(options))
                return 1;
            List<Worksite> worksites = Worksite.Worksites.FindWorksitesByName(a[3]);
            Worksite worksite = worksites != null && worksites.Count > 0 ? worksites[0] : new Worksite(-1, a[3], null);
            if ((worksites == null || worksites.Count == 0) && !WorksitesDAO.InsertModifyDeleteWorksite(options, worksite, WorksitesDAO.OperationType.InsertWorksite))
                return 1;
            session.WorksiteId = worksite.WorksiteId;
            manager.SessionInfo = session;
            // The new session row, then the session as the DAO reads it back (it exists in the database now).
            if (!IntervPlanQuestSessionDao.SaveIntervPlansQuestSessionInfoState(manager) || !manager.LoadSession(session.SessionId))
                return 1;

            AddIntervPlansQuestToSessionForm form = AddIntervPlansQuestToSessionForm.OpenAddIntervPlansQuestToSessionForm(manager);
            if (form == null || form.AddPlansOperationResult != AddIntervPlansQuestToSessionForm.OperationResult.PlansQuestWereAdded)
                return 1;
            // The library fills a database file that is there: the main application lays down an empty one (a new
            // database to the MS Access stand-in).
            if (!System.IO.File.Exists(a[4]))
                System.IO.File.WriteAllBytes(a[4], new byte[0]);
            if (!IntervPlanQuestSessionDao.LoadSessionIntervPlansQuest(manager, true, IntervPlanQuestSessionDao.IntervPlansQuestToLoad.PlansQuestInCurrSession)
                || !IntervPlanQuestSessionDao.TransferSessionIntervPlansQuestFromMainDBForSending(manager, System.IO.Path.GetFullPath(a[4])))
                return 1;
            Console.WriteLine("Session {0} ({1} requests) written to {2}", session.SessionId, manager.IntervPlansQuestGridViewDataSource.Count, a[4]);
            return 0;
        }

        /// <summary>
        /// receive plans|questionnaires &lt;session id&gt; &lt;request file&gt;: the request file back from the worksite
        /// is brought into the admin database; prints the session's plans or questionnaires as they are there now.
        /// </summary>
        public static int Receive(DBConnectionOptions options, PrintManager printManager, string[] a)
        {
            IntervPlanQuestSessionManager manager = new IntervPlanQuestSessionManager(a[0] == "questionnaires"
                ? SessionRequestsType.QuestionnaireRequests : SessionRequestsType.IntervPlanAllCategories, options, printManager);
            int transferred;
            if (!manager.LoadSession(long.Parse(a[1]))
                || !IntervPlanQuestSessionDao.LoadSessionIntervPlansQuest(manager, true, IntervPlanQuestSessionDao.IntervPlansQuestToLoad.PlansQuestInCurrSession)
                || !IntervPlanQuestSessionDao.TransferAllIntervPlansQuestToMainAdminDB(manager, manager.IntervPlansQuestGridViewDataSource, System.IO.Path.GetFullPath(a[2]), out transferred))
                return 1;
            Console.WriteLine("{0} brought back into the admin database; session status: {1}", transferred, manager.SessionInfo.Status);
            IntervPlanQuestSessionDao.LoadSessionIntervPlansQuest(manager, true, IntervPlanQuestSessionDao.IntervPlansQuestToLoad.PlansQuestInCurrSession);
            foreach (IntervPlanQuest planQuest in manager.IntervPlansQuestGridViewDataSource)
                PrintPlanQuest(options, planQuest);
            return 0;
        }

        /// <summary>The admin database as the forms' owner.</summary>
        private class AdminDBOwner : IntervPlanQuestFormsOptionsOwner
        {
            public AdminDBOwner(DBConnectionOptions options) { DbConnectionOptions = options; }
            public DBConnectionOptions DbConnectionOptions { get; private set; }
        }
    }

    /// <summary>
    /// The main application's session manager: its sessions are in the admin database. Only the members the
    /// library calls.
    /// </summary>
    public class IntervPlanQuestSessionManager : AbstrIntervPlanQuestSessionManager
    {
        private readonly PrintManager _printManager;

        public IntervPlanQuestSessionManager(SessionRequestsType sessionRequestsType, DBConnectionOptions adminDB, PrintManager printManager)
            : base(sessionRequestsType, adminDB)
        {
            _printManager = printManager;
        }

        public override bool IsPartOfSpirola { get { return true; } }

        public override PrintManager PrintManager { get { return _printManager; } }

        /// <summary>The session with the id, as IntervPlanQuestSessionDao reads it from the admin database.</summary>
        public bool LoadSession(long sessionId)
        {
            IntervPlansQuestSessionsGridViewDataSource sessions = IntervPlanQuestSessionDao.LoadSessionsInfos(true, this, sessionId);
            _sessionInfo = sessions != null && sessions.Count == 1 ? sessions[0] : null;
            return _sessionInfo != null;
        }
    }
}
