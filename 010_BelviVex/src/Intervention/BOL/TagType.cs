/*
 * Tag filter values with display text in Description attributes. All is -1, and no member has the
 * value 2.
 */
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;

namespace BelviVex.Intervention.BOL
{
    public enum TagType
    {
        [Description("All")] All = -1,
        [Description("Quality Control")] QualityControl = 1,
        [Description("Re-Testing")] Retesting = 3
    }
}
