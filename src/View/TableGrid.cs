using System.Windows.Controls;
using System.Windows.Data;
using ItemPMT_Editor.ViewModel.Extra;

namespace ItemPMT_Editor.View
{
    /// <summary>
    /// The grid of every table: one column per row property. Flag fields are edited through their
    /// Value, and names and positions are shown read-only. Rows are neither added nor removed here.
    /// </summary>
    public class TableGrid : DataGrid
    {
        public TableGrid()
        {
            CanUserAddRows = false;
            CanUserDeleteRows = false;
        }

        protected override void OnAutoGeneratingColumn(DataGridAutoGeneratingColumnEventArgs e)
        {
            base.OnAutoGeneratingColumn(e);
            if (e.PropertyType == typeof(BitFlags) && e.Column is DataGridBoundColumn column)
                column.Binding = new Binding(e.PropertyName + ".Value");
            if (e.PropertyName == "Name" || e.PropertyName == "Index" || e.PropertyName.EndsWith("String"))
                e.Column.IsReadOnly = true;
        }
    }
}
