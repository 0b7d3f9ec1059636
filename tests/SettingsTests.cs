/*
 * Checks that LayerGrid.Persistence saves and loads every column's width under a named section, so
 * two sets kept in one configuration section don't overwrite each other.
 */
using System.Linq;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.LayerManager;
using Xunit;

namespace LayerManager.Tests
{
    /// <summary>
    /// The grid's column widths, kept apart for model and paper space.
    /// </summary>
    public class SettingsTests
    {
        [Fact]
        public void EveryColumnsWidthIsSavedAndLoadedPerColumnSet()
        {
            IConfigurationSection cs = new ConfigurationSection();
            LayerGrid grid = new LayerGrid();
            grid.Flavorize(false);
            DataGridViewColumn[] columns = grid.Columns.Cast<DataGridViewColumn>().ToArray();

            foreach (DataGridViewColumn column in columns)
                column.Width = 50 + column.Index;
            grid.Persistence(true, cs, "GlobalColumnSets");
            foreach (DataGridViewColumn column in columns)
                column.Width = 80 + column.Index;
            grid.Persistence(true, cs, "ViewportColumnSets");

            // Loading the first set after the second was saved shows that saving one set left the
            // other intact.
            grid.Persistence(false, cs, "GlobalColumnSets");
            Assert.All(columns, c => Assert.Equal(50 + c.Index, c.Width));
            grid.Persistence(false, cs, "ViewportColumnSets");
            Assert.All(columns, c => Assert.Equal(80 + c.Index, c.Width));
        }
    }
}
