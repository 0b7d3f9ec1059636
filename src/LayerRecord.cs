using System.Drawing;
using Autodesk.AutoCAD.DatabaseServices;

namespace Autodesk.AutoCAD.LayerManager
{
    /// <summary>
    /// A row of the layer list.
    /// </summary>
    public abstract class AbstractRecord
    {
        /// <summary>
        /// The row's name: a String, or DBNull.Value for a row without one.
        /// </summary>
        public abstract object Name { get; set; }
    }

    /// <summary>
    /// A layer's row: the columns that the grid shows of it.
    /// </summary>
    public abstract class LayerRecord : AbstractRecord
    {
        /// <summary>
        /// The current layer marker.
        /// </summary>
        public abstract Image Status { get; }
        public abstract bool On { get; set; }
        public abstract bool Freeze { get; set; }
        public abstract bool Lock { get; set; }
    }

    /// <summary>
    /// A layer's row that caches what it shows and writes a change through to the layer at once.
    /// </summary>
    public class LayerRecordImmediate : LayerRecord
    {
        #region Private Fields
        private readonly LayerViewManager manager_;
        private readonly LayerTableRecord layer_;
        private string name_;
        private bool bOn_;
        private bool bFrozen_;
        private bool bLocked_;
        #endregion

        internal LayerRecordImmediate(LayerViewManager manager, LayerTableRecord layer)
        {
            manager_ = manager;
            layer_ = layer;
            SynchCachedProperties();
        }

        public ObjectId ObjectId { get { return layer_.ObjectId; } }
        internal LayerTableRecord Layer { get { return layer_; } }

        public override Image Status { get { return manager_.GetStatusImage(this); } }

        /// <summary>
        /// Renames the layer; a name that the host refuses, or none (DBNull.Value, as the grid
        /// pushes an emptied cell), throws an ArgumentException that says why, and the old name
        /// stays.
        /// </summary>
        public override object Name
        {
            get { return name_; }
            set { manager_.ChangeLayer(this, delegate { layer_.Name = value as string; }); }
        }

        public override bool On
        {
            get { return bOn_; }
            set { manager_.ChangeLayer(this, delegate { layer_.IsOff = !value; }); }
        }

        public override bool Freeze
        {
            get { return bFrozen_; }
            set { manager_.ChangeLayer(this, delegate { layer_.IsFrozen = value; }); }
        }

        public override bool Lock
        {
            get { return bLocked_; }
            set { manager_.ChangeLayer(this, delegate { layer_.IsLocked = value; }); }
        }

        /// <summary>
        /// Re-reads what the record caches from its layer.
        /// </summary>
        public void SynchCachedProperties()
        {
            name_ = layer_.Name;
            bOn_ = !layer_.IsOff;
            bFrozen_ = layer_.IsFrozen;
            bLocked_ = layer_.IsLocked;
        }
    }
}
