using System.Linq;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Internal;
using Autodesk.AutoCAD.LayerManager;
using Xunit;

namespace LayerManager.Tests
{
    /// <summary>
    /// Jobs 7, 8 and 12: the quick filter, the filter tree with its filters and groups, the invert
    /// box, and excessive filters.
    /// </summary>
    public class FilterTests
    {
        private static string[] Names(LayerViewManager mgr)
        {
            return mgr.CurrentView.Select(r => (string)r.Name).ToArray();
        }

        [Fact]
        public void QuickFilterMatchesNamesByWildcardAndStarShowsAll()
        {
            LayerViewManager mgr = Drawing.Manager(Drawing.WithLayers("Wall-1", "wall-2", "Door"));

            mgr.QuickFilter = "WALL-#";
            Assert.Equal(new[] { "Wall-1", "wall-2" }, Names(mgr));

            mgr.QuickFilter = "D?or,0";
            Assert.Equal(new[] { "0", "Door" }, Names(mgr));

            mgr.QuickFilter = "*";
            Assert.Equal(new[] { "0", "Door", "Wall-1", "wall-2" }, Names(mgr));
        }

        [Fact]
        public void CurrentFilterGroupAndInvertChooseTheLayersAndTellTheControl()
        {
            Database db = Drawing.WithLayers("Wall", "Door", "Roof");
            LayerFilter walls = new LayerFilter("Walls", "W*");
            LayerGroup group = new LayerGroup("Mine");
            group.LayerIds.Add(Drawing.Layer(db, "Door").ObjectId);
            db.AddLayerFilter(db.LayerFilters.Root, walls);
            db.AddLayerFilter(walls, group);
            LayerViewManager mgr = Drawing.Manager(db);
            int changes = 0;
            mgr.CurrentFilterChanged += (s, e) => changes++;

            mgr.CurrentFilter = walls;
            Assert.Equal(new[] { "Wall" }, Names(mgr));
            mgr.InvertFilter = true;
            Assert.Equal(new[] { "0", "Door", "Roof" }, Names(mgr));
            mgr.CurrentFilter = group;
            Assert.Equal(new[] { "0", "Roof", "Wall" }, Names(mgr));
            mgr.InvertFilter = true;

            Assert.Equal(3, changes);
            Assert.Same(group, db.LayerFilters.Current);
        }

        [Fact]
        public void NewManagerStartsOnTheDrawingsCurrentFilterOnlyWhenAskedTo()
        {
            Database db = Drawing.WithLayers("Wall", "Door");
            LayerFilter walls = new LayerFilter("Walls", "W*");
            db.AddLayerFilter(db.LayerFilters.Root, walls);
            db.LayerFilters.Current = walls;
            try
            {
                LayerUtilities.UseCurrentLayerFilter = false;
                Assert.Same(db.LayerFilters.Root, Drawing.Manager(db).CurrentFilter);

                LayerUtilities.UseCurrentLayerFilter = true;
                Assert.Equal(new[] { "Wall" }, Names(Drawing.Manager(db)));
            }
            finally
            {
                LayerUtilities.UseCurrentLayerFilter = false;
            }
        }

        [Fact]
        public void TreeShowsAllWithTheNestedFiltersAndHighlightsTheCurrentOne()
        {
            Database db = Drawing.WithLayers();
            LayerFilter walls = new LayerFilter("Walls", "W*");
            db.AddLayerFilter(db.LayerFilters.Root, walls);
            db.AddLayerFilter(walls, new LayerGroup("Mine"));
            db.AddLayerFilter(db.LayerFilters.Root, new LayerFilter("Doors", "D*"));
            LayerViewManager mgr = Drawing.Manager(db);
            mgr.CurrentFilter = walls;
            FilterTree tree = new FilterTree();

            tree.Fill(mgr);

            TreeNode all = tree.Nodes.Cast<TreeNode>().Single();
            Assert.Equal("All", all.Text);
            Assert.Equal(new[] { "Walls", "Doors" }, all.Nodes.Cast<TreeNode>().Select(n => n.Text));
            Assert.Equal("Mine", all.Nodes[0].Nodes.Cast<TreeNode>().Single().Text);
            Assert.Same(walls, tree.HighlightedNode.Tag);
            Assert.Same(tree.HighlightedNode, tree.SelectedNode);
        }

        [Fact]
        public void RenameRefusesAllAnEmptyAndATakenName()
        {
            Database db = Drawing.WithLayers();
            LayerFilter walls = new LayerFilter("Walls", "W*");
            db.AddLayerFilter(db.LayerFilters.Root, walls);
            db.AddLayerFilter(walls, new LayerGroup("Mine"));
            LayerViewManager mgr = Drawing.Manager(db);

            Assert.NotNull(mgr.RenameFilter(db.LayerFilters.Root, "Everything"));
            Assert.NotNull(mgr.RenameFilter(walls, ""));
            Assert.NotNull(mgr.RenameFilter(walls, "MINE"));
            Assert.Equal("All", db.LayerFilters.Root.Name);
            Assert.Equal("Walls", walls.Name);

            Assert.Null(mgr.RenameFilter(walls, "Outer walls"));
            Assert.Equal("Outer walls", walls.Name);
        }

        [Fact]
        public void DeleteRefusesAllAndMovesFromADeletedCurrentFilterToAll()
        {
            Database db = Drawing.WithLayers("Wall", "Door");
            LayerFilter walls = new LayerFilter("Walls", "W*");
            LayerGroup group = new LayerGroup("Mine");
            db.AddLayerFilter(db.LayerFilters.Root, walls);
            db.AddLayerFilter(walls, group);
            LayerViewManager mgr = Drawing.Manager(db);
            mgr.CurrentFilter = group;

            Assert.NotNull(mgr.DeleteFilter(db.LayerFilters.Root));
            Assert.Null(mgr.DeleteFilter(walls));

            Assert.Empty(db.LayerFilters.Root.NestedFilters);
            Assert.Same(db.LayerFilters.Root, mgr.CurrentFilter);
            Assert.Equal(new[] { "0", "Door", "Wall" }, Names(mgr));
        }

        [Fact]
        public void ExcessiveFiltersAreDeletedAndFewAreLeftAlone()
        {
            Database db = Drawing.WithLayers("Wall");
            LayerGroup group = new LayerGroup("Mine");
            db.AddLayerFilter(db.LayerFilters.Root, group);
            for (int ix = 0; ix < 99; ix++)
                db.AddLayerFilter(db.LayerFilters.Root, new LayerFilter("F" + ix, "*"));
            LayerViewManager mgr = Drawing.Manager(db);

            mgr.CheckExecessiveFilterUsage(db, 1, false);
            Assert.Equal(100, db.LayerFilters.Root.NestedFilters.Count);

            LayerFilter last = new LayerFilter("F99", "*");
            db.AddLayerFilter(group, last);
            mgr.CurrentFilter = last;
            mgr.CheckExecessiveFilterUsage(db, 1, false);

            Assert.Same(group, db.LayerFilters.Root.NestedFilters.Single());
            Assert.Empty(group.NestedFilters);
            Assert.Same(db.LayerFilters.Root, mgr.CurrentFilter);
        }
    }
}
