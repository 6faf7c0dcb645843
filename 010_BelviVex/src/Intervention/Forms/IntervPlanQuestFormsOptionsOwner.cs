/*
 * Contract for an owner that exposes database connection options through one read-only property.
 */
using SpirolaDataProviderBase.DB;

namespace BelviVex.Intervention.Forms
{
    public interface IntervPlanQuestFormsOptionsOwner
    {
        DBConnectionOptions DbConnectionOptions { get; }
    }
}
