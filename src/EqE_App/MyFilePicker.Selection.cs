namespace EqE_App
{
    public partial class MyFilePicker
    {
        /// <summary>
        /// The row indexes selected in the picker list (none, or the one selected row).
        /// </summary>
        public MyArrayList<int> getSelectedRows(string indent)
        {
            MyArrayList<int> rows = new MyArrayList<int>();
            int row = _myFilePickerList?.List_SelectedRow ?? -1;
            if (row >= 0) rows.Add(row);
            return rows;
        }

        /// <summary>
        /// Selects the rows again by index (after the list was reloaded).
        /// </summary>
        public void setSelectionRows(string indent, MyArrayList<int> rows)
        {
            if (_myFilePickerList == null || rows == null || rows.Count == 0) return;
            _myFilePickerList.setList_SelectedRow(indent, rows[0]);
        }
    }
}
