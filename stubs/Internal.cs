// Stand-in for the CAD host's internal helpers: the search box, the layer utilities, the help
// provider and the host's exception. Plain, with only the members that the layer manager calls,
// and the help provider's own handlers that play the host's part (F1, tooltips).
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Autodesk.AutoCAD.Runtime
{
    public class Exception : System.Exception
    {
        public Exception(string message)
            : base(message)
        {
        }
    }
}

namespace Autodesk.AutoCAD.Internal
{
    public static class LayerUtilities
    {
        /// <summary>
        /// When set, a layer list opened next starts on the drawing's current layer filter.
        /// </summary>
        public static bool UseCurrentLayerFilter { get; set; }
    }

    /// <summary>
    /// A text box with a prompt shown while it is empty.
    /// </summary>
    public class SearchBox : TextBox
    {
        public string Notification { get; set; }
        public string DefaultText { get; set; }
    }
}

namespace Autodesk.AutoCAD.Internal.Forms
{
    /// <summary>
    /// F1 on a registered control opens its topic in the help file; the owners it is given ask for
    /// their tooltips through NeedToolTip.
    /// </summary>
    public class HelpProvider
    {
        private readonly Dictionary<object, string> topics_ = new Dictionary<object, string>();
        private readonly Autodesk.Windows.HelpToolTip toolTip_ = new Autodesk.Windows.HelpToolTip();

        public string HelpFileName { get; set; }
        public string HelpTopic { get; set; }
        public string ContextHelpFileName { get { return HelpFileName; } }
        public Autodesk.Windows.HelpToolTip ToolTip { get { return toolTip_; } }

        public void Add(object target, string topic)
        {
            topics_[target] = topic;
            Control control = target as Control;
            if (control == null)
                return;
            control.HelpRequested += Control_HelpRequested;
            DataGridView grid = control as DataGridView;
            if (grid != null)
                grid.CellToolTipTextNeeded += Grid_CellToolTipTextNeeded;
        }

        /// <summary>
        /// A toolbar asks for the tooltip of the button under the mouse; a button's own tooltip is
        /// left to its toolbar.
        /// </summary>
        public void SetToolTip(object owner)
        {
            ToolBar toolBar = owner as ToolBar;
            if (toolBar == null)
                return;
            toolBar.ShowToolTips = false;
            toolBar.MouseHover += ToolBar_MouseHover;
        }

        private void Control_HelpRequested(object sender, HelpEventArgs e)
        {
            Help.ShowHelp((Control)sender, HelpFileName, HelpNavigator.KeywordIndex, topics_[sender]);
            e.Handled = true;
        }

        private void Grid_CellToolTipTextNeeded(object sender, DataGridViewCellToolTipTextNeededEventArgs e)
        {
            if (e.RowIndex >= 0 || e.ColumnIndex < 0)
                return;
            DataGridView grid = (DataGridView)sender;
            DataGridViewColumn column = grid.Columns[e.ColumnIndex];
            object content = toolTip_.Ask(grid, column, column.ToolTipText);
            if (content is System.Windows.UIElement)
            {
                toolTip_.Show(content);
                e.ToolTipText = string.Empty;
            }
            else
                e.ToolTipText = content as string;
        }

        private void ToolBar_MouseHover(object sender, EventArgs e)
        {
            ToolBar toolBar = (ToolBar)sender;
            System.Drawing.Point pt = toolBar.PointToClient(Cursor.Position);
            foreach (ToolBarButton button in toolBar.Buttons)
            {
                if (button.Rectangle.Contains(pt))
                {
                    toolTip_.Show(toolTip_.Ask(toolBar, button, button.ToolTipText));
                    return;
                }
            }
        }
    }
}

namespace Autodesk.Windows
{
    /// <summary>
    /// The help provider's tooltip: asks the owner's handlers what to show, and shows it.
    /// </summary>
    public class HelpToolTip
    {
        public event NeedToolTipEventHandler NeedToolTip;

        internal object Ask(object owner, object ownerItem, object content)
        {
            NeedToolTipEventArgs e = new NeedToolTipEventArgs(owner, ownerItem, content);
            if (NeedToolTip != null)
                NeedToolTip(this, e);
            return e.Content;
        }

        internal void Show(object content)
        {
            if (content == null)
                return;
            System.Windows.Controls.ToolTip tip = new System.Windows.Controls.ToolTip();
            tip.Content = content is System.Windows.UIElement ? content : content.ToString();
            tip.StaysOpen = false;
            tip.IsOpen = true;
        }
    }
}
