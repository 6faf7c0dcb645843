/*
 * A description attribute that also records which race format its text belongs to.
 */
using System;
using System.ComponentModel;
using Base_Lib.Settings;
using Base_Lib.ExceptionHandling;

namespace Base_Lib {
	/// <summary>
	/// AllowMultiple lets one enum field carry a separate label for each race format.
	/// </summary>
	[AttributeUsage(AttributeTargets.Enum | AttributeTargets.Field, AllowMultiple = true)]
	public class RaceDescriptionAttribute : DescriptionAttribute {
		protected Settings.Settings.RaceFormats _raceFormat;
		protected string _raceDescription;

		public RaceDescriptionAttribute(string raceDescription, Settings.Settings.RaceFormats raceFormat) : base(raceDescription) {
			_raceFormat = raceFormat;
			_raceDescription = raceDescription;
		}

		public override string Description {
			get { return _raceDescription; }
		}

		public Settings.Settings.RaceFormats RaceFormat {
			get { return _raceFormat; }
		}
	}
}
