using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices;

namespace Autodesk.AutoCAD.LayerManager
{
    /// <summary>
    /// The layer list: one row a layer record, with the status, name, on, freeze and lock columns;
    /// the name is edited in place.
    /// </summary>
    public class LayerGrid : DataGridView
    {
        /// <summary>
        /// Builds the columns, anew each time.
        /// </summary>
        public void Flavorize(bool bModal)
        {
            AutoGenerateColumns = false;
            AllowUserToAddRows = false;
            AllowUserToDeleteRows = false;
            AllowUserToResizeRows = false;
            RowHeadersVisible = false;
            SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            Columns.Clear();
            AddColumn(new DataGridViewImageColumn(), "Status").ReadOnly = true;
            AddColumn(new DataGridViewTextBoxColumn(), "Name");
            AddColumn(new DataGridViewCheckBoxColumn(), "On");
            AddColumn(new DataGridViewCheckBoxColumn(), "Freeze");
            AddColumn(new DataGridViewCheckBoxColumn(), "Lock");
        }

        /// <summary>
        /// The CurrencyManager of the grid's data source.
        /// </summary>
        public CurrencyManager ListManager
        {
            get { return (CurrencyManager)BindingContext[DataSource]; }
        }

        public int CurrentColumnIndex { get { return CurrentCellAddress.X; } }
        public int CurrentRowIndex { get { return CurrentCellAddress.Y; } }
        public bool InEdit { get { return IsCurrentCellInEditMode; } }

        /// <summary>
        /// Makes a cell current without clearing the selection.
        /// </summary>
        public void CurrentCellNoClear(int ixRow, int ixColumn)
        {
            SetCurrentCellAddressCore(ixColumn, ixRow, false, false, false);
        }

        /// <summary>
        /// Saves or loads the column widths in the subsection columnSetName of cs.
        /// </summary>
        public void Persistence(bool bSave, IConfigurationSection cs, string columnSetName)
        {
            using (IConfigurationSection columnSet = cs.ContainsSubsection(columnSetName) ? cs.OpenSubsection(columnSetName)
                                                                                            : cs.CreateSubsection(columnSetName))
            {
                foreach (DataGridViewColumn column in Columns)
                {
                    if (bSave)
                        columnSet.WriteProperty(column.Name, column.Width);
                    else
                        column.Width = (int)columnSet.ReadProperty(column.Name, column.Width);
                }
            }
        }

        private DataGridViewColumn AddColumn(DataGridViewColumn column, string name)
        {
            column.Name = name;
            column.DataPropertyName = name;
            column.HeaderText = LocalResources.GetString(name + "Column");
            column.ToolTipText = LocalResources.GetString(name + "ColumnToolTip");
            Columns.Add(column);
            return column;
        }
    }
}
