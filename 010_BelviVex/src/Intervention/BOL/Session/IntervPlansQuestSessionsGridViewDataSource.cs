/*
 * Binds session rows for a grid. Each new row is built with the session manager given to the
 * constructor, and that manager's request type tells whether the sessions belong to intervention
 * plans.
 */
using System.ComponentModel;
using BelviVex.Intervention.DAL;

namespace BelviVex.Intervention.BOL.Session
{
	public class IntervPlansQuestSessionsGridViewDataSource : BindingList<IntervPlanQuestSessionInfo>
	{

		protected AbstrIntervPlanQuestSessionManager _sessionManager ;

		public IntervPlansQuestSessionsGridViewDataSource(
								AbstrIntervPlanQuestSessionManager sessionManager )
		{
			_sessionManager = sessionManager ;
		}


		protected override object AddNewCore()
		{
			IntervPlanQuestSessionInfo sessionPlanQuestInfo
				 = base.AddNewCore() as IntervPlanQuestSessionInfo;

			return sessionPlanQuestInfo;
		}


		/// <summary>
		/// Runs the base commit for a new row.
		/// </summary>
		public override void EndNew( int itemIndex )
		{
			base.EndNew( itemIndex );
		}

		public override void CancelNew( int itemIndex )
		{
			base.CancelNew( itemIndex );
		}


		/// <summary>
		/// Supplies the object that AddNewCore adds. Base is not called, so AddingNew subscribers
		/// are not notified.
		/// </summary>
		protected override void OnAddingNew( AddingNewEventArgs e )
		{
			e.NewObject = new IntervPlanQuestSessionInfo( _sessionManager );
		}


		/// <summary>
		/// True for every request type except QuestionnaireRequests.
		/// </summary>
		public bool IsIntervPlansSessionsDataSource
		{
			get { return _sessionManager.SessionRequestsType
				 						!= SessionRequestsType.QuestionnaireRequests ; }
		}

	}
}
