/*
 * Holds program-wide settings on top of the base library's settings class: constant keys and
 * names, the default printed page geometry, the start parameters that decide the start mode, and
 * helpers that build request folder paths next to the admin database. CurrSettings exposes the
 * base class's current settings object as this type and caches it once the cast succeeds. The
 * folder helpers chain together: GetSpirolaFolderForRequests first asks
 * GetSpirolaFolderForSendReceivedRequests for the sent or received root folder, then appends a
 * subfolder for the request type.
 */
using System.IO;

using System.Drawing.Printing;
using System.Windows.Forms;

using PdfSharp;

using BelviVex.Worksite;
using BelviVex.Intervention.BOL.Session;

using BelviVex.Participant.BOL;

using SpirolaDataProviderBase.DB;


namespace BelviVex.Settings
{
    public class Settings : Base_Lib.Settings.Settings
    {   
        /// <summary>
        /// Extension for request files, given without a leading dot, unlike
        /// DEFAULT_MSACCESS_FILE_EXT below.
        /// </summary>
        public const string SPIROLA_REQUEST_FILES_EXTENSION = "spreq";
        public const string SPIROLA_WEBSITE = "www.healthagency.example/topics/spirometry/spirola.html"; 
        public const string DEFAULT_MSACCESS_FILE_EXT = ".mdb";

        /// <summary>
        /// String keys under which individual settings are stored and looked up; changing a value
        /// changes which stored entry is read.
        /// </summary>
        public class KEYS
        {
            public const string ADMIN_DB_FILE_PATH_KEY = "AdminDBPath";
            public const string DISPLAYED_US_EUROPEAN_DATE_FORMAT_KEY = "DISPLAYED_US_EUROPEAN_DATE_FORMAT";
            public const string DISPLAYED_HEIGHT_FORMAT_KEY = "DISPLAYED_HEIGHT_FORMAT";
            public const string DISPLAYED_WEIGHT_FORMAT_KEY = "DISPLAYED_WEIGHT_FORMAT";
        }

        /// <summary>
        /// Read-only description of a printed page: its format, its size in inches, the same size
        /// in whole hundredths of an inch, and margins that stay at 50 because nothing sets them.
        /// </summary>
        public class PrintedPageSettings
        {
            protected float _pageWidthInches;
            protected float _pageHeightInches;

            protected int _pageWidthHandredthsOfInches;
            protected int _pageHeightHandredthsOfInches;

            protected PageSize _pageFormat = PageSize.Undefined;
            protected int _leftRightMargins = 50;
            protected int _topBottomMargins = 50;
 
            /// <summary>
            /// Hundredths are derived by multiplying inches by 100 and truncating toward zero, so
            /// 8.5 x 11 inches gives 850 x 1100.
            /// </summary>
            public PrintedPageSettings(PageSize pageFormat, float pageWidthInches, float pageHeightInches)
            {
                _pageFormat = pageFormat;
                _pageWidthInches = pageWidthInches;
                _pageHeightInches = pageHeightInches;
                _pageWidthHandredthsOfInches = (int) (PageWidthInches * 100);
                _pageHeightHandredthsOfInches = (int) (PageHeightInches * 100);
            }

            public PageSize PageFormat
            {
                get { return _pageFormat; }
            }

            public float PageWidthInches
            {
                get { return _pageWidthInches; }
            }

            public float PageHeightInches
            {
                get { return _pageHeightInches; }
            }

            public int PageWidthHandredthsOfInches
            {
                get { return _pageWidthHandredthsOfInches; }
            }

            public int PageHeightHandredthsOfInches
            {
                get { return _pageHeightHandredthsOfInches; }
            }

            public int LeftRightMargins
            {
                get { return _leftRightMargins; }
            }

            public int TopBottomMargins
            {
                get { return _topBottomMargins; }
            }

        }
    

        /// <summary>
        /// Lower bound for printed page margins, 25 unless changed through PrintedPageMarginsMin.
        /// </summary>
        protected int _printedPageMarginsMin = 25;
        /// <summary>
        /// US Letter, 8.5 by 11 inches, which the constructor turns into 850 by 1100 hundredths.
        /// </summary>
        protected PrintedPageSettings _defaultPageSettings = new PrintedPageSettings(PageSize.Letter, 8.5f, 11f);
    
        public PrintedPageSettings DefaultPageSettings
        {
            get { return _defaultPageSettings; }
        }


        /// <summary>
        /// Shared by every instance; StartMode reads its ParticipantId on each access, so later
        /// changes to the parameters change the reported mode.
        /// </summary>
        protected static SpirolaStartParameters _startParameters = new SpirolaStartParameters();
        public static SpirolaStartParameters StartParameters 
        {
            get { return _startParameters; }
        }

        /// <summary>
        /// Only an exactly empty ParticipantId means a normal start; any other value, null
        /// included, selects single-participant mode.
        /// </summary>
        public static SpirolaStartMode StartMode
        {
            get
            {
                if (_startParameters.ParticipantId == string.Empty)
                    return SpirolaStartMode.Normal;
                else
                    return SpirolaStartMode.SingleParticipant;
            }
        }


        public Settings()
        { 
        }


        #region AsynchronousTasks

        /// <summary>
        /// String identifiers for the named asynchronous tasks; each value equals its constant's
        /// name, so tasks can be matched by text.
        /// </summary>
        public class AsynchronousTasks
        {
            public const string OPEN_SPIROLA_DB = "OPEN_SPIROLA_DB";
            public const string LOAD_QUESTIONNAIRES_FROM_PDF = "LOAD_QUESTIONNAIRES_FROM_PDF";
            public const string TRANSFER_QUEST_FROM_PDF_TO_ADMIN = "TRANSFER_QUEST_FROM_PDF_TO_ADMIN";
            public const string LOAD_RECEIVED_REQUESTS_TO_ADMIN_DB = "LOAD_RECEIVED_REQUESTS_TO_ADMIN_DB";
            public const string SAVE_REQUESTS_FOR_SENDING = "SAVE_REQUESTS_FOR_SENDING";
            public const string SAVE_DOCUMENT_TO_PDF = "SAVE_DOCUMENT_TO_PDF";
            public const string SAVE_PLAN_QUEST_SCHEMA = "SAVE_PLAN_QUEST_SCHEMA";

        }


        #endregion


        /// <summary>
        /// Casts the base class's current settings to this type and caches the result. If the cast
        /// gives null, because there are no current settings or they are of another type, it is
        /// retried on the next access. Once the result is non-null, that cached object is returned
        /// even if the base value is replaced later.
        /// </summary>
        public static Settings CurrSettings
        {
            get
            {
                if (_currSettingsCust == null)
                    _currSettingsCust = _currSettings as Settings;
                
                return _currSettingsCust;
            }
        }
        private static Settings _currSettingsCust = null;


        /// <summary>
        /// Returns the ReceivedRequests or SentRequests folder beside the admin database, or an
        /// empty string when no path is given. For example, C:\Data\admin.mdb with
        /// getFolderForReceivedRequests true gives C:\Data\ReceivedRequests. The path is only
        /// computed; no folder is created.
        /// </summary>
        public string GetSpirolaFolderForSendReceivedRequests(string spirolaAdminDBPath, bool getFolderForReceivedRequests)
        {
            if (string.IsNullOrEmpty(spirolaAdminDBPath))
                return string.Empty;

            string foldeName;
            string spirolaAdminDBFolder = Path.GetDirectoryName(spirolaAdminDBPath);
            if (getFolderForReceivedRequests)
            {
                foldeName = "ReceivedRequests";
            }
            else
            {
                foldeName = "SentRequests";
            }

            return Path.Combine(spirolaAdminDBFolder, foldeName);
        }

        /// <summary>
        /// Extends the sent or received root with a per-type subfolder, so C:\Data\admin.mdb,
        /// SafetyAssessmentRequests and false give C:\Data\SentRequests\SafetyRequests. An empty
        /// database path, or any request type other than the three handled here, yields an empty
        /// string, which callers must treat as meaning no folder.
        /// </summary>
        public string GetSpirolaFolderForRequests(string spirolaAdminDBPath, Intervention.BOL.Session.SessionRequestsType sessionRequestsType, bool getFolderForReceievedRequests)
        {
            string receivedSpreqFolder = GetSpirolaFolderForSendReceivedRequests(spirolaAdminDBPath, getFolderForReceievedRequests);
            if (string.IsNullOrEmpty(receivedSpreqFolder))
                return string.Empty;

            string foldeName;
            if (sessionRequestsType == Intervention.BOL.Session.SessionRequestsType.SafetyAssessmentRequests)
            {
                foldeName = "SafetyRequests";
            }
            else if (sessionRequestsType == Intervention.BOL.Session.SessionRequestsType.HealthyLifestyleRequests)
            {
                foldeName = "HealthyLifestyleRequests";
            }
            else if (sessionRequestsType == Intervention.BOL.Session.SessionRequestsType.QuestionnaireRequests)
            {
                foldeName = "Questionnaires";
            }
            else
                return string.Empty;

            return Path.Combine(receivedSpreqFolder, foldeName);
        }


        /// <summary>
        /// A null generated name is printed as N/A; an empty name is passed through unchanged.
        /// </summary>
        public static string GenerateParticipantNameForInterForms(ParticipantInfoBasic participantInfo)
        {
            string participantName = participantInfo.GenerateParticipantName();

            return participantName == null ? "N/A" : participantName;
        }

    
        public int PrintedPageMarginsMin
        {
            get { return _printedPageMarginsMin; }
            set { _printedPageMarginsMin = value; }
        }
    }
}
