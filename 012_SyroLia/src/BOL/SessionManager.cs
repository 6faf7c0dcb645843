using Base_Lib.ExceptionHandling;

using BelviVex.Intervention.BOL.Session;

using SpirolaDataProviderBase.DB;
using BelviVex.Printing;
using SyroLia.Printing;


namespace SyroLia.BOL {
  /// <summary>
  /// Session manager for worksite assessment sessions; the requests DAL creates one for each loaded
  /// request database.
  /// </summary>
  public class SessionManager : AbstrIntervPlanQuestSessionManager {


    #region Variables

    protected IntervPlansQuestForm _intervPlansQuestForm;
    protected bool _isRunFromSpirola;
    

    #endregion Variables

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="sessionRequestsType">The type of session requests</param>
    /// <param name="sessionDBConnOptions">The session database connection options</param>
    public SessionManager(SessionRequestsType sessionRequestsType, DBConnectionOptions sessionDBConnOptions) : base(sessionRequestsType, sessionDBConnOptions) {
      // Empty
    }

    /// <summary>
    /// Initializes the class in non-zoned Spirola case
    /// </summary>
    /// <param name="intervPlansQuestForm">IntervPlansQuestForm</param>
    /// <param name="isRunFromSpirola">Indicates if the form is loaded from Spirola</param>
    /// <param name="sessionInfo">The session information</param>
    public void InitSessionManager(IntervPlansQuestForm intervPlansQuestForm, bool isRunFromSpirola, IntervPlanQuestSessionInfo sessionInfo) {
      // Until this is called, IsPartOfSpirola returns false and no form or session info is set.
      this._intervPlansQuestForm = intervPlansQuestForm;
      this._isRunFromSpirola = isRunFromSpirola;
      this._sessionInfo = sessionInfo;
    }

    #region Properties

    /// <summary>
    /// Gets a value indicating if this assessements part of Spirola
    /// </summary>
    public override bool IsPartOfSpirola {
      get {
        return this._isRunFromSpirola;
      }
    }

    public override PrintManager PrintManager {
      get {
        // Printing always goes through the worksite assessment print manager.
        return IntervPlansQuestForm.IntervPlansQuestPrintManager;
      }
    }

    #endregion Properties

  }
}
