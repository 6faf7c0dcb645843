using BelviVex.Intervention.BOL;

namespace BelviVex.Intervention.Forms
{
    /// <summary>
    /// Where a copied or moved category schema goes: the parent it is added to and its index among
    /// that parent's subcategories.
    /// </summary>
    public class CategorySchemaNewLocationInfo
    {
        public IntervPlanQuestCategorySchema CategorySchema_ParentToWhichToAdd { get; private set; }
        public int IndexInParent { get; private set; }

        public CategorySchemaNewLocationInfo(IntervPlanQuestCategorySchema categorySchema_ParentToWhichToAdd, int indexInParent)
        {
            CategorySchema_ParentToWhichToAdd = categorySchema_ParentToWhichToAdd;
            IndexInParent = indexInParent;
        }
    }
}
