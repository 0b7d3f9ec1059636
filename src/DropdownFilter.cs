/*
 * Hosts Windows Forms controls (a filter tree and an invert check box) inside the drop-down of a
 * WPF combo box. The constructor builds both controls, wraps each window handle in a WPFHwndItem
 * inside its own WPFRow, and passes the rows to the template through PopupView. When the
 * template's popup opens, the control registers itself as a Windows Forms message filter and hooks
 * the popup's window. When the popup closes, both are removed. While the popup is open, a mouse
 * press outside the tree, the check box and the host area sets IsExpanded to false.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Forms;
using System.Windows.Markup;
using System.ComponentModel;

using Autodesk.AutoCAD.LayerManager;

namespace Autodesk.AutoCAD.LayerManager
{
    [ContentProperty("Source")]
    internal class DropdownFilter : System.Windows.Controls.ComboBox, IMessageFilter
    {
        #region Protected Methods
        /// <summary>
        /// Registers the three dependency properties. It also points the default style key at this
        /// type, so the themed template for DropdownFilter is used instead of the ComboBox one.
        /// </summary>
        static DropdownFilter()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(DropdownFilter),
                                                     new FrameworkPropertyMetadata(typeof(DropdownFilter)));

            // Defaults to null until InitializePopup assigns the row collection. Inherits lets
            // elements inside the template read the same value.
            PopupViewProperty = DependencyProperty.Register("PopupView",
                                                             typeof(System.Collections.IEnumerable),
                                                             typeof(DropdownFilter),
                                                             new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsMeasure |
                                                                                                 FrameworkPropertyMetadataOptions.AffectsArrange |
                                                                                                 FrameworkPropertyMetadataOptions.AffectsParentMeasure |
                                                                                                 FrameworkPropertyMetadataOptions.AffectsParentArrange |
                                                                                                 FrameworkPropertyMetadataOptions.AffectsRender |
                                                                                                 FrameworkPropertyMetadataOptions.Inherits));

            // Defaults to 100. InitializePopup replaces it with POPUP_WIDTH (200).
            PopupWidthProperty = DependencyProperty.Register("PopupWidth",
                                                             typeof(System.Double),
                                                             typeof(DropdownFilter),
                                                             new FrameworkPropertyMetadata((System.Double)100, FrameworkPropertyMetadataOptions.AffectsMeasure |
                                                                                                               FrameworkPropertyMetadataOptions.AffectsArrange |
                                                                                                               FrameworkPropertyMetadataOptions.AffectsParentMeasure |
                                                                                                               FrameworkPropertyMetadataOptions.AffectsParentArrange |
                                                                                                               FrameworkPropertyMetadataOptions.Inherits));
            // Defaults to false. PreFilterMessage writes false here when a press lands outside the
            // drop-down.
            IsExpandedProperty = DependencyProperty.Register("IsExpanded",
                                                             typeof(System.Boolean),
                                                             typeof(DropdownFilter),
                                                             new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsMeasure |
                                                                                                  FrameworkPropertyMetadataOptions.AffectsArrange |
                                                                                                  FrameworkPropertyMetadataOptions.AffectsParentMeasure |
                                                                                                  FrameworkPropertyMetadataOptions.AffectsParentArrange |
                                                                                                  FrameworkPropertyMetadataOptions.Inherits));
        }

        /// <summary>
        /// Handlers attach only if the template has an element named PART_Popup that is a Popup.
        /// Without it, no message filter or window hook is ever installed, so outside clicks never
        /// clear IsExpanded.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            System.Windows.Controls.Primitives.Popup popup = Template.FindName("PART_Popup", this) as System.Windows.Controls.Primitives.Popup;
            if (popup != null)
            {
                popup.Opened += popup_Opened;
                popup.Closed += popup_Closed;
            }
        }

        /// <summary>
        /// Reverses popup_Opened: removes the window hook, drops the HwndSource reference, then
        /// takes the control off the message filter list.
        /// </summary>
        private void popup_Closed(object sender, EventArgs e)
        {
            System.Windows.Controls.Primitives.Popup p = sender as System.Windows.Controls.Primitives.Popup;
            if (p != null && p.Child != null)
            {
                if (hwndSource_ != null)
                {
                    // RemoveHook is skipped once the source is disposed, but the reference is
                    // cleared either way, so the next open looks the source up again.
                    if (!hwndSource_.IsDisposed)
                        hwndSource_.RemoveHook(new HwndSourceHook(WndProc));
                    hwndSource_ = null;
                }
            }

            // Runs even when the popup has no child, matching popup_Opened, which adds the filter
            // unconditionally.
            System.Windows.Forms.Application.RemoveMessageFilter(this);
        }
        private void popup_Opened(object sender, EventArgs e)
        {
            // From here until Closed, every message the Windows Forms loop dispatches also passes
            // through PreFilterMessage.
            System.Windows.Forms.Application.AddMessageFilter(this);

            System.Windows.Controls.Primitives.Popup p = sender as System.Windows.Controls.Primitives.Popup;
            if (p != null && p.Child != null)
            {
                // The popup child is shown in its own presentation source. The cast yields null if
                // there is none, and throws if the source is of another kind.
                hwndSource_ = (HwndSource)PresentationSource.FromVisual(p.Child);
                if (hwndSource_ != null)
                {
                    hwndSource_.AddHook(new HwndSourceHook(WndProc));
                }
            }
        }
        // Process messages sent to the Hwnd received above
        IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam,
                       IntPtr lParam, ref bool handled)
        {
            // Answers WM_QUADATOR_KEEPFOCUS with 1 and marks it handled. Every other message
            // returns zero, unhandled, so the window's normal processing continues.
            if (msg == WM_QUADATOR_KEEPFOCUS)
            {
                handled = true;
                return new IntPtr(1);
            }

            return IntPtr.Zero;
        }
        /// <summary>
        /// Hands the tree to the owner, which fills and wires it. The same instance lives in the
        /// popup.
        /// </summary>
        internal FilterTree FiltersTree
        {
            get
            {
                return tvFilters_;
            }
        }

        internal System.Windows.Forms.CheckBox InvertCheckBox
        {
            get
            {
                return checkBoxInvert_;
            }
        }

        /// <summary>
        /// Order matters: InitializePopup reads the Handle of the tree and the check box, so both
        /// controls must be created first.
        /// </summary>
        internal DropdownFilter(System.Windows.Forms.Integration.ElementHost parent)
        {
            parentHost_ = parent;
            InitializeFilterTree();
            InitializeInvertChkBox();
            InitializePopup();
        }
        #endregion

        #region Private Fields
        /// <summary>
        /// Set in popup_Opened and cleared in popup_Closed. It is non-null only while the WndProc
        /// hook is installed.
        /// </summary>
        private HwndSource hwndSource_;

        /// <summary>
        /// Pixel width shared by the tree, the check box and PopupWidth.
        /// </summary>
        private const int POPUP_WIDTH = 200;
        private const int WM_USER = 0x400;
        /// <summary>
        /// Custom message id handled by WndProc.
        /// </summary>
        private const int WM_QUADATOR_KEEPFOCUS = 0x7101;

        #region mouse message
        /// <summary>
        /// Client-area button-press messages that PreFilterMessage treats as possible outside
        /// clicks.
        /// </summary>
        private const int WM_LBUTTONDOWN = 0x0201;
        private const int WM_RBUTTONDOWN = 0x0204;
        private const int WM_MBUTTONDOWN = 0x0207;
        private const int WM_MOUSEWHEEL = 0x020A;
        private const int WM_XBUTTONDOWN = 0x020B;

        /// <summary>
        /// Non-client counterparts, such as presses on a caption or border.
        /// </summary>
        private const int WM_NCLBUTTONDOWN = 0x00A1;
        private const int WM_NCRBUTTONDOWN = 0x00A4;
        private const int WM_NCMBUTTONDOWN = 0x00A7;
        private const int WM_NCXBUTTONDOWN = 0x00AB;
        #endregion

        #region key message
        private const int WM_KEYFIRST = 0x0100;
        private const int WM_KEYLAST = 0x0109;
        #endregion

        /// <summary>
        /// Rows bound to PopupView; each row holds one hosted window.
        /// </summary>
        private WPFRowCollection mRows;
        private FilterTree tvFilters_;
        private System.Windows.Forms.CheckBox checkBoxInvert_;
        private System.Windows.Forms.Integration.ElementHost parentHost_;
        #endregion

        #region Private Methods
        /// <summary>
        /// Editable, sorted labels with 16-pixel rows and no border. HideSelection false keeps the
        /// selected node highlighted after focus leaves the tree.
        /// </summary>
        private void InitializeFilterTree()
        {
            tvFilters_ = new FilterTree();
            tvFilters_.HideSelection = false;
            tvFilters_.HighlightedNode = null;
            tvFilters_.ItemHeight = 16;
            tvFilters_.LabelEdit = true;
            tvFilters_.Sorted = true;
            tvFilters_.BorderStyle = BorderStyle.None;
            tvFilters_.Width = POPUP_WIDTH;
        }

        private void InitializeInvertChkBox()
        {
            checkBoxInvert_ = new System.Windows.Forms.CheckBox();
            // Caption comes from the localized resources.
            checkBoxInvert_.Text = LocalResources.GetString("checkBoxInvert_.Text");
            checkBoxInvert_.Width = POPUP_WIDTH;
        }

        /// <summary>
        /// Reading Handle creates each Windows Forms window if it has none yet. The WPFHwndItem
        /// therefore holds a live handle, which WPFHwndHost later reparents under the popup. The
        /// tree row is added before the check box row.
        /// </summary>
        private void InitializePopup()
        {
            mRows = new WPFRowCollection();

            WPFRow row = new WPFRow();
            WPFHwndItem item = new WPFHwndItem(tvFilters_.Handle);
            row.RowItems.Add(item);
            mRows.Add(row);

            row = new WPFRow();
            item = new WPFHwndItem(checkBoxInvert_.Handle);
            row.RowItems.Add(item);
            mRows.Add(row);

            PopupView = mRows;
            PopupWidth = POPUP_WIDTH;
        }

        #endregion

        #region IMessageFilter
        /// <summary>
        /// Called for each message while the popup is open. It always returns false, so no message
        /// is swallowed; its only effect is clearing IsExpanded.
        /// </summary>
        public bool PreFilterMessage(ref Message m)
        {
            switch (m.Msg)
            {
                case WM_LBUTTONDOWN:
                case WM_RBUTTONDOWN:
                case WM_MBUTTONDOWN:
                case WM_XBUTTONDOWN:
                case WM_NCLBUTTONDOWN:
                case WM_NCRBUTTONDOWN:
                case WM_NCMBUTTONDOWN:
                case WM_NCXBUTTONDOWN:
                    {
                        // All four tests must hold for the drop-down to close. The target is not
                        // the tree window, not the check box window, and not a window whose owning
                        // control is the tree. The cursor is also outside the host. For example, a
                        // press in another window closes it, while a press on the combo's own host
                        // area leaves it to the combo.
                        if (m.HWnd != tvFilters_.Handle && m.HWnd != checkBoxInvert_.Handle &&
                            System.Windows.Forms.Control.FromChildHandle(m.HWnd) != tvFilters_ && !ContainsPoint(System.Windows.Forms.Cursor.Position))
                        {
                            this.IsExpanded = false;
                        }
                        break;
                    }
            }
            return false;
        }

        /// <summary>
        /// Converts the host's client rectangle to screen coordinates, the same space
        /// Cursor.Position uses, before testing containment.
        /// </summary>
        private bool ContainsPoint(System.Drawing.Point pt)
        {
            return parentHost_.RectangleToScreen(parentHost_.ClientRectangle).Contains(pt);
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Assigned once in the static constructor.
        /// </summary>
        internal static readonly DependencyProperty PopupViewProperty;
        internal static readonly DependencyProperty PopupWidthProperty;
        internal static readonly DependencyProperty IsExpandedProperty;

        public double PopupWidth
        {
            get
            {
                return (double)GetValue(PopupWidthProperty);
            }

            set
            {
                SetValue(PopupWidthProperty, value);
            }
        }

        public System.Collections.IEnumerable PopupView
        {
            get
            {
                return (System.Collections.IEnumerable)GetValue(PopupViewProperty);
            }

            set
            {
                SetValue(PopupViewProperty, value);
            }
        }

        /// <summary>
        /// Kept out of designer serialization; the value exists only at run time.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsExpanded
        {
            get
            {
                return (bool)GetValue(IsExpandedProperty);
            }

            set
            {
                SetValue(IsExpandedProperty, value);
            }
        }
        #endregion
    }
}
