/*
 * Fixes the top-level category node to a yes/no combobox value with no unknown or empty entry, and
 * classifies it by its numeric ID. The static constructor builds the ID lists once. Safety holds
 * 9, 1, 2, 3, 4 and 8, lifestyle holds 5, 6 and 7, and the combined list joins them in that order.
 * An ID found in neither list keeps the inherited Any type. The lists are handed out by reference,
 * so any caller change to them affects how later instances are classified.
 */
using System;
using System.Collections.Generic;

namespace BelviVex.Intervention.BOL.IntervPlans
{
    public class Level1CategorySchema : IntervPlanCategorySchema
    {
        protected static List<long> _safetyCategorySchemaIds;
        protected static List<long> _healthyLifestyleCategorySchemaIds;
        protected static List<long> _allLevel1CategorySchemaIds;

        static Level1CategorySchema()
        {
            _safetyCategorySchemaIds = new List<long>(5);
            _healthyLifestyleCategorySchemaIds = new List<long>(3);

            // The capacity is the sum of the two initial capacities, 5 + 3 = 8, and serves only as
            // a size hint. The lists grow as needed.
            _allLevel1CategorySchemaIds = new List<long>(_safetyCategorySchemaIds.Capacity + _healthyLifestyleCategorySchemaIds.Capacity);

            // safety categories
            _safetyCategorySchemaIds.Add(9);
            _safetyCategorySchemaIds.Add(1);
            _safetyCategorySchemaIds.Add(2);
            _safetyCategorySchemaIds.Add(3);
            _safetyCategorySchemaIds.Add(4);
            _safetyCategorySchemaIds.Add(8);

            //  healthy lifestyles
            _healthyLifestyleCategorySchemaIds.Add(5);
            _healthyLifestyleCategorySchemaIds.Add(6);
            _healthyLifestyleCategorySchemaIds.Add(7);

            // This runs after both lists are filled, so the combined list holds the safety IDs
            // first and then the lifestyle IDs, nine entries in total.
            foreach (long id in _safetyCategorySchemaIds)
            {
                _allLevel1CategorySchemaIds.Add(id);
            }
            foreach (long id in _healthyLifestyleCategorySchemaIds)
            {
                _allLevel1CategorySchemaIds.Add(id);
            }
        }

        public Level1CategorySchema(long categorySchemaID, IntervPlanCategorySchema parentCategorySchema, String title)
            : base(categorySchemaID, parentCategorySchema, title, CustomDataTypes.YES_NO_LIST_DATATYPE, ListItemsDisplayMode.COMBOBOX, false)
        {
            // Set again after the base constructor. With both extra entries disabled, the combobox
            // offers only the yes/no list items.
            DisplayModeForListItems = ListItemsDisplayMode.COMBOBOX;
            HasListItemForUnknown = false;
            HasEmptyListItem = false;

            // Safety is checked first, so an ID in both lists would be classed as safety.
            if (SafetyCategorySchemaIds.Contains(categorySchemaID))
            {
                _categoryType = CategoryType.SafetyCategory;
            }
            else if (HealthyLifestyleCategorySchemaIds.Contains(categorySchemaID))
            {
                _categoryType = CategoryType.LifestyleCategory;
            }
        }

        /// <summary>
        /// Returns the live static list, not a copy.
        /// </summary>
        public static List<long> SafetyCategorySchemaIds
        {
            get 
            {
                return _safetyCategorySchemaIds;
            }
        }

        public static List<long> HealthyLifestyleCategorySchemaIds
        {
            get
            {
                return _healthyLifestyleCategorySchemaIds;
            }
        }

        public static List<long> AllLevel1CategorySchemaIds
        {
            get
            {
                return _allLevel1CategorySchemaIds;
            }
        }
    }
}
