/*
 * A drop-down-list combo box whose items are the values of an enum. Each item's text sits at the
 * same index as its value in _enumValues, so a selected index maps back to its value.
 * InitItemsFromEnum builds that list and must run before the other methods. It may put a
 * caller-titled entry for an "unknown" value first and then skip that value in its normal place.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;

namespace Base_Lib.UserControls {
	public class EnumComboBox : NorvovikComboBox {
		protected List<System.Enum>		_enumValues;
		protected System.Enum			_enumValueForUnknown;
		protected bool					_showEnumValueForUnknown;

		public EnumComboBox() {
			base.DropDownStyle = ComboBoxStyle.DropDownList;			
		}

		/// <summary>
		/// Hidden from the designer and read-only, so the style set in the constructor cannot be
		/// changed through this property.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new ComboBoxStyle DropDownStyle {
			get { return ComboBoxStyle.DropDownList; }
		}

		public void InitItemsFromEnum(System.Enum enumValue) {
			InitItemsFromEnum(enumValue, false, null, null);
		}

		public void InitItemsFromEnum(System.Enum enumValue, bool showEnumValueForUnknown, System.Enum enumValueForUnknown, string enumValueForUnknownTitle) {
			SuspendLayout();
			System.Type enumValuesType = enumValue.GetType();
			System.Array enumVals = System.Enum.GetValues(enumValue.GetType());
			_enumValues = new List<System.Enum>(enumVals.Length);
			_enumValueForUnknown = null;
			_enumValueForUnknown = enumValueForUnknown;
			// The unknown entry is shown only if both the flag is set and a value is given; with a
			// null value the flag is ignored.
			_showEnumValueForUnknown = _enumValueForUnknown == null ? false : showEnumValueForUnknown;
			Items.Clear();
			int added = 0;
			if (_showEnumValueForUnknown) {
				Items.Add(enumValueForUnknownTitle == null ? string.Empty : enumValueForUnknownTitle);
				_enumValues.Add(_enumValueForUnknown);
			}
			for (int i = 0; i < enumVals.Length; i++) {
				System.Enum currValue = (System.Enum)enumVals.GetValue(i);
				if (_enumValueForUnknown != null && currValue.CompareTo(_enumValueForUnknown) == 0) {
					continue;
				}
				Items.Add(HelperFunctions.EnumToString(currValue));
				_enumValues.Add(currValue);
				// added becomes the list index of enumValue. If enumValue is not found, or is the
				// skipped unknown value, it stays 0, which selects the first item.
				if (enumValue.CompareTo(currValue) == 0) {
					added = _enumValues.Count - 1;
				}
			}
			ResumeLayout();
			SelectedIndex = added;
		}

		/// <summary>
		/// Leaves the selection unchanged when no stored value matches.
		/// </summary>
		public void SetSelectedItemFromEnum(System.Enum enumValue) {
			for (int i = 0; i < _enumValues.Count; i++) {
				object currEnumVal = _enumValues[i];
				if (enumValue.CompareTo(currEnumVal) == 0) {
					SelectedIndex = i;
					break;
				}
			}
		}

		public object GetSelectedEnumValue() {
			return _enumValues[SelectedIndex];
		}
	}
}
