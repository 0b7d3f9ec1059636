using System.Drawing;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;

namespace Autodesk.AutoCAD.LayerManager
{
    /// <summary>
    /// The filter tree: "All", with the drawing's filters and groups nested under it; each node's
    /// Tag is its filter. Editing a label renames the filter.
    /// </summary>
    public class FilterTree : TreeView
    {
        #region Private Fields
        private TreeNode highlightedNode_;
        private LayerViewManager manager_;
        #endregion

        /// <summary>
        /// The current filter's node, shown in bold.
        /// </summary>
        public TreeNode HighlightedNode
        {
            get { return highlightedNode_; }
            set
            {
                if (highlightedNode_ != null)
                    highlightedNode_.NodeFont = null;
                highlightedNode_ = value;
                if (highlightedNode_ != null)
                    highlightedNode_.NodeFont = new Font(Font, FontStyle.Bold);
            }
        }

        /// <summary>
        /// Fills the tree from the manager's drawing; the current filter is highlighted and selected.
        /// </summary>
        public void Fill(LayerViewManager manager)
        {
            manager_ = manager;
            BeginUpdate();
            Nodes.Clear();
            highlightedNode_ = null;
            Nodes.Add(CreateNode(manager.CurrentDatabase.LayerFilters.Root, manager.CurrentFilter));
            ExpandAll();
            SelectedNode = highlightedNode_;
            EndUpdate();
        }

        protected override void OnAfterLabelEdit(NodeLabelEditEventArgs e)
        {
            base.OnAfterLabelEdit(e);
            // A null label is an edit left without change.
            if (e.Label == null)
                return;
            string error = manager_.RenameFilter((LayerFilter)e.Node.Tag, e.Label);
            if (error != null)
            {
                e.CancelEdit = true;
                MessageBox.Show(this, error, LocalResources.GetString("Caption"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        private TreeNode CreateNode(LayerFilter filter, LayerFilter current)
        {
            TreeNode node = new TreeNode(filter.Name);
            node.Tag = filter;
            if (filter == current)
                HighlightedNode = node;
            foreach (LayerFilter nested in filter.NestedFilters)
                node.Nodes.Add(CreateNode(nested, current));
            return node;
        }
    }
}
