using System.Collections.Generic;

namespace Base_Lib.UserControls
{
	/// <summary>
	/// Keeps the open forms in the order they were opened, so that a new form knows which form
	/// opened it.
	/// </summary>
	public static class OpenForms
	{
		private static List<FormBase> _openForms = new List<FormBase>(10);

		/// <summary>
		/// The last opened form that is still open, or null.
		/// </summary>
		public static FormBase MostRecentlyOpenedForm
		{
			get
			{
				lock (_openForms)
				{
					return _openForms.Count == 0 ? null : _openForms[_openForms.Count - 1];
				}
			}
		}

		public static void OnFormOpenedOrClosed(FormBase form, bool isOpened)
		{
			lock (_openForms)
			{
				_openForms.Remove(form);
				if (isOpened)
				{
					_openForms.Add(form);
				}
			}
		}
	}
}
