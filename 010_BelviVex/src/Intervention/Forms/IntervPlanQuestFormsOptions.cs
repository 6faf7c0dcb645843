/*
 * Base options object for intervention plan and questionnaire forms. The owner, database type,
 * print manager and two flags are fixed by the constructor and exposed read-only, and both flags
 * default to false. DBConnectionOptions alone is not stored here; it is read from the owner on
 * each access, so it always reflects the owner's current value and needs a non-null owner.
 */
using BelviVex.Printing;

namespace BelviVex.Intervention.Forms {
    public abstract class IntervPlanQuestFormsOptions {
        protected IntervPlanQuestFormsOptionsOwner _planQuestFormsOptionsOwner;
        protected PrintManager _printManager;

        public IntervPlanQuestFormsOptionsOwner PlanQuestFormsOptionsOwner {
            get {
                return _planQuestFormsOptionsOwner;
            }
        }
        protected bool _isCalledFromSprola = false;
        protected bool _allowModifyingPlanQuest = false;
        protected Base_Lib.DB.SpirolaDBConnection.DatabaseType _databaseType;

        /// <summary>
        /// Optional parameters let callers omit either flag, which then stays false.
        /// </summary>
        public IntervPlanQuestFormsOptions(IntervPlanQuestFormsOptionsOwner planQuestFormsOptionsOwner, Base_Lib.DB.SpirolaDBConnection.DatabaseType databaseType,
            PrintManager printManager, bool isCalledFromSprola = false, bool allowModifyingPlanQuest = false) {
            _planQuestFormsOptionsOwner = planQuestFormsOptionsOwner;
            _databaseType = databaseType;
            _printManager = printManager;
            _isCalledFromSprola = isCalledFromSprola;
            _allowModifyingPlanQuest = allowModifyingPlanQuest;
        }

        public bool IsCalledFromSprola {
            get {
                return _isCalledFromSprola;
            }
        }
        public bool AllowModifyingPlanQuest {
            get {
                return _allowModifyingPlanQuest;
            }
        }

        public SpirolaDataProviderBase.DB.DBConnectionOptions DBConnectionOptions {
            get {
                return _planQuestFormsOptionsOwner.DbConnectionOptions;
            }
        }
        public Base_Lib.DB.SpirolaDBConnection.DatabaseType DatabaseType {
            get {
                return _databaseType;
            }
        }
        public PrintManager PrintManager {
            get {
                return _printManager;
            }
        }
    }
}
