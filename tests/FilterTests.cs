/*
 * Checks how the manager chooses the layers in CurrentView: the wildcard quick filter, the current
 * filter and invert, the static start-on-current flag, the FilterTree built from the filter
 * hierarchy, the rename and delete rules, and the excessive-filter cleanup. Each test adds filters
 * under db.LayerFilters.Root before creating the manager, then reads CurrentView's names in order,
 * so the assertions also check the sort.
 */
using System.Linq;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Internal;
using Autodesk.AutoCAD.LayerManager;
using Xunit;

namespace LayerManager.Tests
{
    /// <summary>
    /// The quick filter, the filter tree with its filters and groups, the invert box, and excessive
    /// filters.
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

            // "Wall*" also matches "wall-2", so matching ignores case; 0 and Door are left out.
            mgr.QuickFilter = "Wall*";
            Assert.Equal(new[] { "Wall-1", "wall-2" }, Names(mgr));

            mgr.QuickFilter = "*";
            Assert.Equal(new[] { "0", "Door", "Wall-1", "wall-2" }, Names(mgr));
        }

        [Fact]
        public void CurrentFilterGroupAndInvertChooseTheLayersAndTellTheControl()
        {
            Database db = Drawing.WithLayers("Wall", "Door", "Roof");
            LayerFilter walls = new LayerFilter("Walls", "W*");
            LayerGroup group = new LayerGroup("Mine");
            // A group holds layers by ObjectId, not by a name pattern.
            group.LayerIds.Add(Drawing.Layer(db, "Door").ObjectId);
            db.AddLayerFilter(db.LayerFilters.Root, walls);
            // The group is nested under walls, yet it still selects Door, which W* does not match,
            // so a nested group is not narrowed by its parent.
            db.AddLayerFilter(walls, group);
            LayerViewManager mgr = Drawing.Manager(db);
            int changes = 0;
            mgr.CurrentFilterChanged += (s, e) => changes++;

            mgr.CurrentFilter = walls;
            Assert.Equal(new[] { "Wall" }, Names(mgr));
            mgr.InvertFilter = true;
            // Invert gives the complement of walls: every layer but Wall.
            Assert.Equal(new[] { "0", "Door", "Roof" }, Names(mgr));
            mgr.CurrentFilter = group;
            // Invert stays on across the change of filter: the group's complement is all but Door.
            Assert.Equal(new[] { "0", "Roof", "Wall" }, Names(mgr));
            // Invert is already on, so this fourth assignment is expected to raise no event; the
            // count below holds three events for the four assignments.
            mgr.InvertFilter = true;

            Assert.Equal(3, changes);
            // Setting the manager's filter is expected to write it through to the drawing's
            // current filter.
            Assert.Same(group, db.LayerFilters.Current);
        }

        [Fact]
        public void NewManagerStartsOnTheDrawingsCurrentFilterOnlyWhenAskedTo()
        {
            Database db = Drawing.WithLayers("Wall", "Door");
            LayerFilter walls = new LayerFilter("Walls", "W*");
            db.AddLayerFilter(db.LayerFilters.Root, walls);
            db.LayerFilters.Current = walls;
            // UseCurrentLayerFilter is static and tests share it, so finally puts back false for
            // the others.
            try
            {
                LayerUtilities.UseCurrentLayerFilter = false;
                // With the flag off, the manager starts on Root even though the drawing's current
                // filter is walls.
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
            // Children keep the order they were added in (Walls before Doors); they are not
            // sorted.
            Assert.Equal(new[] { "Walls", "Doors" }, all.Nodes.Cast<TreeNode>().Select(n => n.Text));
            Assert.Equal("Mine", all.Nodes[0].Nodes.Cast<TreeNode>().Single().Text);
            Assert.Same(walls, tree.HighlightedNode.Tag);
            Assert.Same(tree.HighlightedNode, tree.SelectedNode);
        }

        [Fact]
        public void RenameRefusesAllAnEmptyAndATakenNameAndTheTreesLabelEditRenames()
        {
            Database db = Drawing.WithLayers();
            LayerFilter walls = new LayerFilter("Walls", "W*");
            db.AddLayerFilter(db.LayerFilters.Root, walls);
            db.AddLayerFilter(walls, new LayerGroup("Mine"));
            LayerViewManager mgr = Drawing.Manager(db);

            // A non-null result means refused; the four refusals are renaming All itself, an empty
            // name, "MINE", which a nested group already has, compared ignoring case and across
            // levels, and "all", the root's name in other case.
            Assert.NotNull(mgr.RenameFilter(db.LayerFilters.Root, "Everything"));
            Assert.NotNull(mgr.RenameFilter(walls, ""));
            Assert.NotNull(mgr.RenameFilter(walls, "MINE"));
            Assert.NotNull(mgr.RenameFilter(walls, "all"));
            Assert.Equal("All", db.LayerFilters.Root.Name);
            Assert.Equal("Walls", walls.Name);

            LabelEditTree tree = new LabelEditTree();
            tree.Fill(mgr);
            // The first child of All is Walls; ending its label edit is expected to rename it
            // through the manager.
            NodeLabelEditEventArgs e = new NodeLabelEditEventArgs(tree.Nodes[0].Nodes[0], "Outer walls");
            tree.EndLabelEdit(e);

            Assert.False(e.CancelEdit);
            Assert.Equal("Outer walls", walls.Name);
        }

        /// <summary>
        /// A filter tree whose label edit ends as the TreeView ends it.
        /// </summary>
        private class LabelEditTree : FilterTree
        {
            /// <summary>
            /// OnAfterLabelEdit is protected in TreeView, so this subclass exposes it to end an
            /// edit without a user.
            /// </summary>
            public void EndLabelEdit(NodeLabelEditEventArgs e)
            {
                OnAfterLabelEdit(e);
            }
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
            // The current filter is the group nested under walls, so deleting walls takes the
            // current filter with it.
            mgr.CurrentFilter = group;

            Assert.NotNull(mgr.DeleteFilter(db.LayerFilters.Root));
            // Delete returns null on success; the group inside walls goes too, leaving Root with
            // no children.
            Assert.Null(mgr.DeleteFilter(walls));

            Assert.Empty(db.LayerFilters.Root.NestedFilters);
            Assert.Same(db.LayerFilters.Root, mgr.CurrentFilter);
            Assert.Equal(new[] { "0", "Door", "Wall" }, Names(mgr));
        }

        [Fact]
        public void ExcessiveFiltersAreDeletedAndFewOrNoMoreThanTheLayersAreLeftAlone()
        {
            Database db = Drawing.WithLayers("Wall");
            LayerGroup group = new LayerGroup("Mine");
            db.AddLayerFilter(db.LayerFilters.Root, group);
            for (int ix = 0; ix < 99; ix++)
                db.AddLayerFilter(db.LayerFilters.Root, new LayerFilter("F" + ix, "*"));
            LayerViewManager mgr = Drawing.Manager(db);

            // 99 property filters, more than the layers: few.
            mgr.CheckExecessiveFilterUsage(db, 1, false);
            // 100 is the group plus the 99 property filters, none removed.
            Assert.Equal(100, db.LayerFilters.Root.NestedFilters.Count);

            // 100 property filters, as many as the layers.
            for (int ix = 0; ix < 98; ix++)
                db.AddLayer(new LayerTableRecord { Name = "L" + ix });
            LayerFilter last = new LayerFilter("F99", "*");
            db.AddLayerFilter(group, last);
            mgr.CheckExecessiveFilterUsage(db, 1, false);
            Assert.Same(last, group.NestedFilters.Single());

            // Erasing L0 leaves 99 layers (0, Wall, L1 to L97) against 100 property filters. This
            // third call therefore deletes every property filter, including F99 inside the group,
            // which is current. The group itself stays, and the view falls back to All.
            db.Erase(Drawing.Layer(db, "L0"));
            mgr.CurrentFilter = last;
            mgr.CheckExecessiveFilterUsage(db, 1, false);

            Assert.Same(group, db.LayerFilters.Root.NestedFilters.Single());
            Assert.Empty(group.NestedFilters);
            Assert.Same(db.LayerFilters.Root, mgr.CurrentFilter);
        }
    }
}
