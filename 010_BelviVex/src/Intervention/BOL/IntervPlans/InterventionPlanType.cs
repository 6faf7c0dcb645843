/*
 * Flag values for the sub-plans a plan covers; AllCategories equals SafetyPlan | LifestylePlan (1
 * | 2 = 3).
 */
using System;

namespace BelviVex.Intervention.BOL.IntervPlans
{
    [Flags]
    public enum InterventionPlanType
    {
        SafetyPlan = 1,
        LifestylePlan = 2,
        AllCategories = 3,
    }
}
