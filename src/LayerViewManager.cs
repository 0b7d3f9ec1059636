using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Internal;

namespace Autodesk.AutoCAD.LayerManager
{
    /// <summary>
    /// The data side of the layer manager: the layers of one drawing that pass the current filter,
    /// its invert and the quick filter, and the layer and filter work on them.
    /// </summary>
    public class LayerViewManager : IDisposable
    {
        #region Private Fields
        /// <summary>
        /// From this many property filters on, and more filters than layers, a drawing's filters
        /// are excessive.
        /// </summary>
        private const int ExcessiveFilterCount = 100;

        private readonly ImageList images_;
        private readonly IWin32Window owner_;
        private readonly int layerMgrCtrlId_;
        private Database db_;
        private List<LayerRecordImmediate> view_;
        private LayerFilter currentFilter_;
        private bool bInvertFilter_;
        private string quickFilter_ = "*";
        #endregion

        /// <summary>
        /// Starts on the drawing's current filter when LayerUtilities.UseCurrentLayerFilter is set,
        /// else on "All".
        /// </summary>
        public LayerViewManager(Database db, ImageList images, bool bModal, LayerManagerControl owner)
        {
            db_ = db;
            images_ = images;
            owner_ = owner;
            layerMgrCtrlId_ = owner != null ? GetLayerMgrCtrlId(owner) : -1;
            currentFilter_ = LayerUtilities.UseCurrentLayerFilter ? db.LayerFilters.Current : db.LayerFilters.Root;
            RefreshView();
        }

        /// <summary>
        /// Kept apart and never inlined, so that a manager without a control never loads the
        /// control's class, which needs WPF.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static int GetLayerMgrCtrlId(LayerManagerControl owner)
        {
            return owner.LayerMgrCtrlId;
        }

        public event EventHandler ShowLayerUsageChanged;
        public event EventHandler CurrentFilterChanged;

        #region View

        public Database CurrentDatabase { get { return db_; } }

        /// <summary>
        /// The records the grid binds to, sorted by name; null once cleared.
        /// </summary>
        public IList<LayerRecordImmediate> CurrentView { get { return view_; } }

        /// <summary>
        /// The current layer's record: the one in the view, or a record of its own when the
        /// filters leave it out.
        /// </summary>
        public LayerRecord CurrentLayer
        {
            get
            {
                foreach (LayerRecordImmediate rec in view_)
                {
                    if (rec.ObjectId == db_.Clayer)
                        return rec;
                }
                foreach (LayerTableRecord layer in db_.Layers)
                {
                    if (layer.ObjectId == db_.Clayer)
                        return new LayerRecordImmediate(this, layer);
                }
                return null;
            }
        }

        public void ClearCurrentView()
        {
            view_ = null;
        }

        /// <summary>
        /// Rebuilds the view from the drawing.
        /// </summary>
        public void RefreshView()
        {
            view_ = new List<LayerRecordImmediate>();
            foreach (LayerTableRecord layer in db_.Layers)
            {
                if (currentFilter_.Filter(layer) != bInvertFilter_ && Utils.WcMatch(layer.Name, quickFilter_))
                    view_.Add(new LayerRecordImmediate(this, layer));
            }
            view_.Sort(delegate(LayerRecordImmediate a, LayerRecordImmediate b)
            {
                return string.Compare((string)a.Name, (string)b.Name, StringComparison.CurrentCultureIgnoreCase);
            });
        }

        internal Image GetStatusImage(LayerRecordImmediate rec)
        {
            return images_.Images[rec.ObjectId == db_.Clayer ? 0 : 1];
        }

        #endregion

        #region Filters

        public LayerFilter CurrentFilter
        {
            get { return currentFilter_; }
            set
            {
                if (value == currentFilter_)
                    return;
                currentFilter_ = value;
                db_.LayerFilters.Current = value;
                OnFilterChanged();
            }
        }

        public bool InvertFilter
        {
            get { return bInvertFilter_; }
            set
            {
                if (value == bInvertFilter_)
                    return;
                bInvertFilter_ = value;
                OnFilterChanged();
            }
        }

        /// <summary>
        /// A wildcard on layer names; "*" shows all.
        /// </summary>
        public string QuickFilter
        {
            get { return quickFilter_; }
            set
            {
                if (value == quickFilter_)
                    return;
                quickFilter_ = value;
                OnFilterChanged();
            }
        }

        /// <summary>
        /// Renames a filter or group; returns why it is refused ("All", an empty or a taken name),
        /// or null.
        /// </summary>
        public string RenameFilter(LayerFilter filter, string name)
        {
            if (filter == db_.LayerFilters.Root)
                return LocalResources.GetString("CannotChangeAllFilter");
            List<LayerFilter> filters = GetFilters(db_);
            filters.Add(db_.LayerFilters.Root);
            if (string.IsNullOrEmpty(name) || filters.Exists(f => f != filter && string.Equals(f.Name, name, StringComparison.CurrentCultureIgnoreCase)))
                return string.Format(LocalResources.GetString("InvalidFilterName"), name);
            filter.Name = name;
            return null;
        }

        /// <summary>
        /// Deletes a filter or group with what nests in it; returns why it is refused ("All"), or
        /// null. When the current filter goes, "All" becomes current.
        /// </summary>
        public string DeleteFilter(LayerFilter filter)
        {
            if (filter == db_.LayerFilters.Root)
                return LocalResources.GetString("CannotChangeAllFilter");
            db_.EraseLayerFilter(filter);
            if (!GetFilters(db_).Contains(currentFilter_))
                CurrentFilter = db_.LayerFilters.Root;
            return null;
        }

        /// <summary>
        /// Deletes the property filters of a drawing that has excessive ones (bForce: whatever their
        /// number): nAlert 1 deletes them, 2 asks first.
        /// </summary>
        public void CheckExecessiveFilterUsage(Database db, int nAlert, bool bForce)
        {
            List<LayerFilter> filters = GetFilters(db);
            filters.RemoveAll(f => f is LayerGroup);
            if (!bForce && (filters.Count < ExcessiveFilterCount || filters.Count <= db.Layers.Count))
                return;
            if (nAlert == 2 &&
                MessageBox.Show(owner_, string.Format(LocalResources.GetString("ExcessiveFiltersQuestion"), filters.Count),
                                LocalResources.GetString("Caption"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                return;
            foreach (LayerFilter filter in filters)
                db.EraseLayerFilter(filter);
            if (filters.Contains(currentFilter_))
                CurrentFilter = db_.LayerFilters.Root;
        }

        /// <summary>
        /// Every filter and group of a drawing, nested ones included; "All" left out.
        /// </summary>
        private static List<LayerFilter> GetFilters(Database db)
        {
            List<LayerFilter> filters = new List<LayerFilter>();
            for (int ix = -1; ix < filters.Count; ix++)
                filters.AddRange((ix < 0 ? db.LayerFilters.Root : filters[ix]).NestedFilters);
            return filters;
        }

        private void OnFilterChanged()
        {
            RefreshView();
            if (CurrentFilterChanged != null)
                CurrentFilterChanged(this, EventArgs.Empty);
        }

        #endregion

        #region Layers

        /// <summary>
        /// Adds a layer with the first free default name and returns that name; bFrozenInAllViewports
        /// freezes it in every viewport, and in the ones made later.
        /// </summary>
        public string NewLayer(bool bFrozenInAllViewports)
        {
            string name;
            int n = 1;
            do
            {
                name = string.Format(LocalResources.GetString("NewLayerName"), n++);
            }
            while (FindLayer(name) != null);

            LayerTableRecord layer = new LayerTableRecord();
            layer.Name = name;
            layer.ViewportVisibilityDefault = bFrozenInAllViewports;
            ObjectId id = db_.AddLayer(layer);
            if (bFrozenInAllViewports)
            {
                foreach (Entity entity in db_.Entities)
                {
                    Viewport vp = entity as Viewport;
                    if (vp != null)
                        vp.FreezeLayersInViewport(new ObjectId[] { id });
                }
            }
            return name;
        }

        /// <summary>
        /// Deletes the layers of the records; returns what was refused and why (layer 0, the
        /// current layer, a layer in use), or null.
        /// </summary>
        public string DeleteLayers(IEnumerable<LayerRecordImmediate> records)
        {
            db_.GenerateUsageData();
            StringBuilder refused = new StringBuilder();
            foreach (LayerRecordImmediate rec in records)
            {
                LayerTableRecord layer = rec.Layer;
                string reason = layer.Name == "0" ? "CannotDeleteLayer0"
                              : layer.ObjectId == db_.Clayer ? "CannotDeleteCurrentLayer"
                              : layer.IsUsed ? "CannotDeleteUsedLayer" : null;
                if (reason == null)
                    db_.Erase(layer);
                else
                    refused.AppendLine(string.Format(LocalResources.GetString(reason), layer.Name));
            }
            return refused.Length > 0 ? refused.ToString() : null;
        }

        public void MakeCurrent(LayerRecordImmediate rec)
        {
            db_.Clayer = rec.ObjectId;
        }

        /// <summary>
        /// Runs a change of a record's layer, marked as the control's own so that its refresh
        /// takes that row alone. A name that the host refuses becomes an ArgumentException.
        /// </summary>
        internal void ChangeLayer(LayerRecordImmediate rec, Action change)
        {
            CommandCatcher.SetLayerInChange(layerMgrCtrlId_, rec.ObjectId);
            try
            {
                change();
            }
            catch (Runtime.Exception)
            {
                throw new ArgumentException(LocalResources.GetString("InvalidLayerName"));
            }
            finally
            {
                CommandCatcher.SetLayerInChange(layerMgrCtrlId_, ObjectId.Null);
                rec.SynchCachedProperties();
            }
        }

        private LayerTableRecord FindLayer(string name)
        {
            foreach (LayerTableRecord layer in db_.Layers)
            {
                if (string.Equals(layer.Name, name, StringComparison.OrdinalIgnoreCase))
                    return layer;
            }
            return null;
        }

        #endregion

        public void Dispose()
        {
            view_ = null;
            db_ = null;
        }
    }
}
