using System;

namespace BelviVex.Intervention.BOL
{
    /// <summary>Helper methods related with the tag (participant category) concept.
    /// </summary>
    public static class TagTypeFunctions
    {
        public static TagType FindTagTypeById(int tagTypeId)
        {
            // This is a linear scan over the enum values. Any id that matches no member maps to
            // TagType.All rather than throwing an error.
            Array tagTypeValues = System.Enum.GetValues(typeof(TagType));
            foreach (TagType tagTypeValue in tagTypeValues)
            {
                if (tagTypeId == (int)tagTypeValue)
                    return tagTypeValue;
            }
            return TagType.All; // default: show all available tags for participants! 
        }

        public static string GetTagTypeDescription(TagType tagType)
        {
            return Base_Lib.HelperFunctions.EnumToString(tagType);
        }
    }
}
