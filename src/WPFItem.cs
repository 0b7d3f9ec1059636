/*
 * Lets a WPF template show existing Win32 windows as rows of items. WPFHwndItem holds a window
 * handle, WPFRow holds an observable list of items, and WPFRowCollection holds rows, so bound item
 * controls follow additions. WPFHwndHost, placed in a template, finds its item through its
 * templated parent and reparents that item's window under the host's parent. If no item is found,
 * it hosts an empty STATIC child window, and on teardown it destroys only a window it made itself.
 */
using System;
using System.Windows;
using System.Runtime.InteropServices;
using System.Collections.ObjectModel;
using System.Windows.Interop;

namespace Autodesk.AutoCAD.LayerManager
{
    /// <summary>
    /// Common base for row items; it carries no data of its own.
    /// </summary>
    internal class WPFItem : DependencyObject
    {
        public WPFItem()
        { }
    }

    internal class WPFHwndItem : WPFItem
    {
        #region Private Fields
        /// <summary>
        /// Handle passed in by the creator; this class neither creates nor destroys it.
        /// </summary>
        IntPtr mItemHwnd;
        #endregion

        #region External Functions
        [DllImport("user32.dll",
        CharSet = CharSet.Auto, CallingConvention = CallingConvention.Winapi)]
        protected static extern IntPtr SetParent(IntPtr hwnd, IntPtr hwndNew);

        [DllImport("user32.dll",
        CharSet = CharSet.Auto, CallingConvention = CallingConvention.Winapi)]
        protected internal static extern bool DestroyWindow(IntPtr hwnd);
        #endregion

        #region Internal Methods
        /// <summary>
        /// The window must already exist; the handle is only stored here.
        /// </summary>
        internal WPFHwndItem(IntPtr handle)
        {
            mItemHwnd = handle;
        }
        #endregion

        #region Protected Methods
        /// <summary>
        /// Moves the existing window under the host-supplied parent. The returned HandleRef wraps
        /// the item, not the host, which lets DestroyWindowCore tell the two cases apart.
        /// </summary>
        protected internal virtual HandleRef BuildWindowCore(HandleRef hwndParent)
        {
            SetParent(mItemHwnd, hwndParent.Handle);

            return new HandleRef(this, mItemHwnd);
        }
        #endregion
    }

    internal class WPFHwndHost : System.Windows.Interop.HwndHost
    {
        #region External Functions
        /// <summary>
        /// Child window style required for a window hosted by HwndHost.
        /// </summary>
        private const int WS_CHILD = 0x40000000;

        [DllImport("user32.dll",
        CharSet = CharSet.Auto, CallingConvention = CallingConvention.Winapi)]
        private static extern IntPtr CreateWindowEx(int exStyle, string className, string windowName, int style,
            int x, int y, int width, int height, IntPtr hwndParent, IntPtr menu, IntPtr instance, IntPtr param);
        #endregion

        #region Internal Methods
        internal WPFHwndHost()
        { }
        #endregion

        #region Protected Methods
        /// <summary>
        /// The item is taken from a ContentPresenter's content when the templated parent is one;
        /// otherwise the templated parent itself is used.
        /// </summary>
        protected override HandleRef BuildWindowCore(HandleRef hwndParent)
        {
            WPFHwndItem item = null;

            System.Windows.Controls.ContentPresenter cp = TemplatedParent as System.Windows.Controls.ContentPresenter;
            if(cp != null)
            {
            item = cp.Content as WPFHwndItem;
            }
            else
            {
                item = TemplatedParent as WPFHwndItem;
            }

            // The host refuses a zero handle, so when the template is not bound to a WPFHwndItem
            // an empty child window of its own is hosted: nothing shows.
            if (item == null)
                return new HandleRef(this, CreateWindowEx(0, "STATIC", null, WS_CHILD, 0, 0, 0, 0,
                                                          hwndParent.Handle, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero));

            HandleRef res = item.BuildWindowCore(hwndParent);

            // Only a host showing a real item becomes focusable.
            Focusable = true;

            return res;
        }

        /// <summary>
        /// Only the empty window that the host made itself (its HandleRef wraps the host) is
        /// destroyed here; a hosted item's window belongs to whoever created it.
        /// </summary>
        protected override void DestroyWindowCore(HandleRef hwnd)
        {
            if (hwnd.Wrapper == this)
                WPFHwndItem.DestroyWindow(hwnd.Handle);
        }
        #endregion
    }

    internal class WPFItemCollection : ObservableCollection<WPFItem>
    {
        public WPFItemCollection()
        {
        }
    }

    internal class WPFRowCollection : ObservableCollection<WPFRow>
    {
        public WPFRowCollection()
        {
        }
    }

    /// <summary>
    /// One row of items; its collection is created in the constructor and never replaced.
    /// </summary>
    internal class WPFRow : DependencyObject
    {
        #region Private Fields
        private WPFItemCollection mRowItems;
        #endregion

        #region Internal Constructors
        internal WPFRow()
        {
            mRowItems = new WPFItemCollection();
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Read-only, so bindings keep seeing the same collection instance.
        /// </summary>
        public WPFItemCollection RowItems
        {
            get
            {
                return mRowItems;
            }
        }
#endregion
    }
}
