using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;

namespace BelviVex.Intervention.BOL.Session
{
    /// <summary>
    /// Hold the different types of session requests that can be executed; this is required sometimes
    /// for the utility sub-programs
    /// </summary>
    public enum SessionRequestsType
    {
        /// <summary>
        /// The Description text is what users see, so renaming the member does not change what is
        /// shown.
        /// </summary>
        [Description("Interv Plan All Categories")]
        IntervPlanAllCategories,

        /// <summary>
        /// Safety assessment requests
        /// </summary>
        [Description("Safety Assessment")] SafetyAssessmentRequests,

        /// <summary>
        /// Healthy lifestyle assessment
        /// </summary>
        [Description("Healthy Lifestyle Assessment")] HealthyLifestyleRequests,

        /// <summary>
        /// Other questionnaire requests
        /// </summary>
        [Description("Questionnaire")] QuestionnaireRequests
    }
}
