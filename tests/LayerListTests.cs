/*
 * Checks the layer list through the data side: binding CurrentView to a LayerGrid, NewLayer's
 * naming and viewport freezing, DeleteLayers' refusals with their messages, MakeCurrent, and
 * renaming through a record's Name setter.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.LayerManager;
using Xunit;

namespace LayerManager.Tests
{
    /// <summary>
    /// The layer list and the ribbon's layer buttons, through the data side.
    /// </summary>
    public class LayerListTests
    {
        [Fact]
        public void GridListsTheLayersSortedWithTheirStateAndTheCurrentLayer()
        {
            Database db = Drawing.WithLayers("Walls", "Doors");
            Drawing.Layer(db, "Doors").IsOff = true;
            Drawing.Layer(db, "Doors").IsLocked = true;
            Drawing.Layer(db, "Walls").IsFrozen = true;
            db.Clayer = Drawing.Layer(db, "Doors").ObjectId;
            LayerViewManager mgr = Drawing.Manager(db);
            LayerGrid grid = new LayerGrid();
            // A grid not placed on a form has no BindingContext, and without one setting
            // DataSource creates no rows.
            grid.BindingContext = new BindingContext();
            grid.Flavorize(false);

            grid.DataSource = mgr.CurrentView;

            Assert.Equal(new[] { "0", "Doors", "Walls" }, grid.Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells["Name"].Value));
            DataGridViewRow doors = grid.Rows[1];
            // Doors is off and locked, so On reads false, Freeze false and Lock true.
            Assert.Equal(new object[] { false, false, true }, new[] { doors.Cells["On"].Value, doors.Cells["Freeze"].Value, doors.Cells["Lock"].Value });
            Assert.Equal(true, grid.Rows[2].Cells["Freeze"].Value);
            // Doors sorts to index 1, and it is the drawing's current layer.
            Assert.Same(grid.ListManager.List[1], mgr.CurrentLayer);
        }

        [Fact]
        public void NewLayerTakesTheFirstFreeDefaultName()
        {
            // Layer2 is the gap between Layer1 and Layer3, so the first free default name is
            // Layer2, not Layer4.
            Database db = Drawing.WithLayers("Layer1", "Layer3");
            LayerViewManager mgr = Drawing.Manager(db);

            string name = mgr.NewLayer(false);
            // The lookup below reads CurrentView, which is refreshed here after the layer is
            // added.
            mgr.RefreshView();

            Assert.Equal("Layer2", name);
            Assert.NotNull(Drawing.Record(mgr, "Layer2"));
            // NewLayer(false) leaves ViewportVisibilityDefault off; the test below shows that
            // NewLayer(true) sets it.
            Assert.False(Drawing.Layer(db, "Layer2").ViewportVisibilityDefault);
        }

        [Fact]
        public void NewLayerFrozenInAllViewportsIsFrozenInEachViewportAndInNewOnes()
        {
            Database db = Drawing.WithLayers();
            Viewport vp1 = new Viewport(), vp2 = new Viewport();
            db.AppendEntity(vp1);
            db.AppendEntity(vp2);
            LayerViewManager mgr = Drawing.Manager(db);

            LayerTableRecord layer = Drawing.Layer(db, mgr.NewLayer(true));

            Assert.True(vp1.IsLayerFrozenInViewport(layer.ObjectId));
            Assert.True(vp2.IsLayerFrozenInViewport(layer.ObjectId));
            Assert.True(layer.ViewportVisibilityDefault);
        }

        [Fact]
        public void DeleteRefusesLayer0TheCurrentLayerAndLayersInUseEachForItsReason()
        {
            Database db = Drawing.WithLayers("Current", "Used", "Free");
            db.Clayer = Drawing.Layer(db, "Current").ObjectId;
            // An entity on Used puts that layer in use, one of the three reasons to refuse a
            // delete.
            db.AppendEntity(new Entity { LayerId = Drawing.Layer(db, "Used").ObjectId });
            LayerViewManager mgr = Drawing.Manager(db);

            // Every row is passed (0, Current, Free, Used); only Free is deleted. The result holds
            // one formatted line per refused layer, joined by NewLine, in view order.
            string refused = mgr.DeleteLayers(mgr.CurrentView.ToList());

            Assert.Equal(new[] { "0", "Current", "Used" }, db.Layers.Select(l => l.Name));
            Assert.Equal(new[]
                         {
                             string.Format(LocalResources.GetString("CannotDeleteLayer0"), "0"),
                             string.Format(LocalResources.GetString("CannotDeleteCurrentLayer"), "Current"),
                             string.Format(LocalResources.GetString("CannotDeleteUsedLayer"), "Used")
                         },
                         refused.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries));
        }

        [Fact]
        public void SetCurrentMakesTheLayerCurrent()
        {
            Database db = Drawing.WithLayers("Walls");
            LayerViewManager mgr = Drawing.Manager(db);

            mgr.MakeCurrent(Drawing.Record(mgr, "Walls"));

            Assert.Equal(Drawing.Layer(db, "Walls").ObjectId, db.Clayer);
        }

        [Fact]
        public void RenameToAnEmptiedOrARefusedNameIsReportedAndTheOldNameStays()
        {
            Database db = Drawing.WithLayers("Walls", "Doors");
            LayerViewManager mgr = Drawing.Manager(db);
            LayerRecordImmediate walls = Drawing.Record(mgr, "Walls");

            // An emptied name cell comes from the grid as DBNull.Value.
            foreach (object refused in new object[] { DBNull.Value, "doors" })
            {
                // The setter throws with the InvalidLayerName message for both an emptied cell and
                // a name that another layer has ignoring case, and leaves both the record and the
                // drawing's layer unchanged.
                ArgumentException e = Assert.Throws<ArgumentException>(() => walls.Name = refused);
                Assert.Equal(LocalResources.GetString("InvalidLayerName"), e.Message);
                Assert.Equal("Walls", walls.Name);
                Assert.Equal("Walls", Drawing.Layer(db, "Walls").Name);
            }

            // A rename that is accepted changes the record and the drawing's layer alike.
            walls.Name = "Windows";

            Assert.Equal("Windows", walls.Name);
            Assert.NotNull(Drawing.Layer(db, "Windows"));
        }
    }
}
