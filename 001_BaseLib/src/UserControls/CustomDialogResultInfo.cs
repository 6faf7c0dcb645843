/*
 * Records which button of a custom dialog was chosen, by index and caption, read-only from
 * outside.
 */
namespace Base_Lib.UserControls
{
    public class CustomDialogResultInfo
    {
        public int SelectedButtonIndex
        {
            get { return _selectedButtonIndex; }
        }

        public string SelectedButtonCaption
        {
            get { return _selectedButtonCaption; }
        }

        /// <summary>
        /// These defaults are always overwritten by the constructor.
        /// </summary>
        protected int _selectedButtonIndex = -1;
        protected string _selectedButtonCaption = string.Empty;

        public CustomDialogResultInfo(int selectedButtonIndex, string selectedButtonCaption)
        {
            _selectedButtonIndex = selectedButtonIndex;
            _selectedButtonCaption = selectedButtonCaption;
        }

        public override string ToString()
        {
            // Caption comes first: caption OK at index 0 gives [OK, 0].
            return string.Format("[{0}, {1}]", _selectedButtonCaption, _selectedButtonIndex);
        }
    }
}
