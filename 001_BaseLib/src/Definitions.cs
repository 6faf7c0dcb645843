/*
 * Enumerations for a person's sex and race, units for weight, height and lung function, and
 * date-entry orders, with display text attached through description attributes.
 */
using System.ComponentModel;
using Base_Lib.Settings;

namespace Base_Lib {
	public enum Sex { 
		Male, 
		Female, 
		[Description("N/A")]Unknown 
	};

	public enum Race { 
		/// <summary>
		/// Each race value carries one RaceDescription per race format, so its label can differ by
		/// format; of these values, only the third has labels that differ.
		/// </summary>
		[RaceDescription("White", Settings.Settings.RaceFormats.European)]
		[RaceDescription("White", Settings.Settings.RaceFormats.US)]
		White, 

		[RaceDescription("Black", Settings.Settings.RaceFormats.European)]
		[RaceDescription("Black", Settings.Settings.RaceFormats.US)]
		Black, 

		[RaceDescription("Asian", Settings.Settings.RaceFormats.European)]
		[RaceDescription("Mexican-A", Settings.Settings.RaceFormats.US)]
		MexicanOrAsian, 
		
		/// <summary>
		/// Unknown is fixed at 50, apart from the implicit 0 to 2 of the values above.
		/// </summary>
		[Description("N/A")]
		Unknown = 50 
	};

	public enum WeightFormat {
		Kilograms,
		Pounds
	};
	public enum HeightFormat {
		Centimeters,
		Inches
	};
	public enum LungFunctionFormat {
		Milliliters,
		Liters
	};
	public enum US_European_DateFormat {
		[Description("US(MM/DD/YYYY or MM-DD-YYYY)")]
		US_MM_DD_YYYY,
		[Description("European(DD/MM/YYYY or DD-MM-YYYY or DD.MM.YYYY)")]
		EUROPEAN_DD_MM_YYYY,
		[Description("European(YYYY/MM/DD or YYYY-MM-DD or YYYY.MM.DD)")]
		EUROPEAN_YYYY_MM_DD
	}
}
