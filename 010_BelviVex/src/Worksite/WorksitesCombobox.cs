/*
 * Provides a combo box and a grid column that both bind to a WorksitesDataSource, showing each
 * worksite's WorksiteName and using its WorksiteId as the selected value.
 */
using System.Windows.Forms;

using Base_Lib.UserControls;


namespace BelviVex.Worksite
{
    public class WorksitesCombobox : NorvovikComboBox
    {
        protected WorksitesDataSource _worksitesDataSource;

        public WorksitesCombobox()
        {
            // DropDownList limits the user to existing worksites and does not allow a typed name.
            DropDownStyle = ComboBoxStyle.DropDownList;
        }

        public void InitFromWorksitesDataSource(WorksitesDataSource worksitesDataSource)
        {
            _worksitesDataSource = worksitesDataSource;

            DataSource = _worksitesDataSource;
            DisplayMember = "WorksiteName";
            ValueMember = "WorksiteId";
        }

        /// <summary>
        /// Setting DataSource to null before assigning the same object again makes the control
        /// rebuild its items; call this after the data source has been modified.
        /// </summary>
        public void OnWorksitesDatasourceModified()
        {
            DataSource = null;
            DataSource = _worksitesDataSource;
        }
    }


    public class WorksitesGridViewCombobox : DataGridViewComboBoxColumn
    {
        protected WorksitesDataSource _worksitesDataSource;

        public WorksitesGridViewCombobox(WorksitesDataSource worksitesDataSource)
        {
            _worksitesDataSource = worksitesDataSource;

            DisplayMember = "WorksiteName";
            ValueMember = "WorksiteId";
            DataSource = _worksitesDataSource;
        }
    }

}
