using System;
using System.Windows;
using System.Runtime.InteropServices;
using System.Collections.ObjectModel;
using System.Windows.Interop;

namespace Autodesk.AutoCAD.LayerManager
{
    internal class WPFItem : DependencyObject
    {
        public WPFItem()
        { }
    }

    /// <summary>
    /// Wraps an existing Win32 window so WPF can host it; the window is created elsewhere.
    /// </summary>
    internal class WPFHwndItem : WPFItem
    {
        #region Private Fields
        IntPtr mItemHwnd;
        #endregion

        #region External Functions
        [DllImport("user32.dll",
        CharSet = CharSet.Auto, CallingConvention = CallingConvention.Winapi)]
        protected static extern IntPtr SetParent(IntPtr hwnd, IntPtr hwndNew);

        [DllImport("user32.dll",
        CharSet = CharSet.Auto, CallingConvention = CallingConvention.Winapi)]
        protected static extern bool DestroyWindow(IntPtr hwnd);
        #endregion

        #region Internal Methods
        internal WPFHwndItem(IntPtr handle)
        {
            mItemHwnd = handle;
        }
        #endregion

        #region Protected Methods
        /// <summary>
        /// Reparents the wrapped window under the host's window and returns it as the hosted child.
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
        #region Internal Methods
        internal WPFHwndHost()
        { }
        #endregion

        #region Protected Methods
        /// <summary>
        /// The item is found through the templated parent: a ContentPresenter's content, or the
        /// parent itself.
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

            // An empty HandleRef means nothing is hosted when the template is not bound to a
            // WPFHwndItem.
            if (item == null)
                return new HandleRef();

            HandleRef res = item.BuildWindowCore(hwndParent);

            // Set only after a window is really hosted, so the host can take keyboard focus.
            Focusable = true;

            return res;
        }

        /// <summary>
        /// Left empty: the hosted window is not destroyed here when the host goes away.
        /// </summary>
        protected override void DestroyWindowCore(HandleRef hwnd)
        {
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
    /// One row of the popup; each row holds the hosted items shown in it.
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
