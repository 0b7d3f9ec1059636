using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.LayerManager;
using Xunit;

namespace LayerManager.Tests
{
    /// <summary>
    /// Job 16: the grid's column widths, kept apart for model and paper space.
    /// </summary>
    public class SettingsTests
    {
        [Fact]
        public void ColumnWidthsAreSavedAndLoadedPerColumnSet()
        {
            IConfigurationSection cs = new ConfigurationSection();
            LayerGrid grid = new LayerGrid();
            grid.Flavorize(false);
            grid.Columns["Name"].AutoSizeMode = DataGridViewAutoSizeColumnMode.None;

            grid.Columns["Name"].Width = 150;
            grid.Persistence(true, cs, "GlobalColumnSets");
            grid.Columns["Name"].Width = 90;
            grid.Persistence(true, cs, "ViewportColumnSets");

            grid.Columns["Name"].Width = 40;
            grid.Columns["On"].Width = 33;
            grid.Persistence(false, cs, "GlobalColumnSets");
            Assert.Equal(150, grid.Columns["Name"].Width);
            grid.Persistence(false, cs, "ViewportColumnSets");
            Assert.Equal(90, grid.Columns["Name"].Width);
            Assert.NotEqual(33, grid.Columns["On"].Width);
        }
    }
}
