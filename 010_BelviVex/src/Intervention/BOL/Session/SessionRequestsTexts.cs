/*
 * Builds display text for a session request type: the enum's string form, then " Request" if
 * asked, then "s" if plural, and finally the whole text passed through FormatText in the given
 * format.
 */
using System.Text;
using Base_Lib;

namespace BelviVex.Intervention.BOL.Session
{
    public static class SessionRequestsTexts
    {
		public static string GetText(SessionRequestsType sessionRequestsType,
											HelperFunctions.TextFormat textFormat,
											 bool appendRequestsPostfix,
											 bool isPlural)
		{
			StringBuilder txtBuilder  = new StringBuilder(500);
			txtBuilder.Append(HelperFunctions.EnumToString(sessionRequestsType));

			if(appendRequestsPostfix)
				txtBuilder.Append(" Request");

			if(isPlural)
				txtBuilder.Append("s");

            return HelperFunctions.FormatText(txtBuilder.ToString(), textFormat);
		}
       
    }
}
