using System.Collections.Generic;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;

namespace Autodesk.AutoCAD.LayerManager
{
    /// <summary>
    /// The pending refresh of one layer manager control: requests are merged here and become due
    /// at idle time, once no command runs.
    /// </summary>
    public class CommandCatcher
    {
        #region Private Fields
        /// <summary>
        /// The layer that each control is changing itself, by control id.
        /// </summary>
        private static readonly Dictionary<int, ObjectId> layersInChange_ = new Dictionary<int, ObjectId>();

        private readonly int layerMgrCtrlId_;
        private readonly List<ObjectId> layers_ = new List<ObjectId>();
        private bool bUpdate_;
        private bool bForce_;
        private LayerManagerControl.RestoreType eRestore_;
        private int nCommands_;
        #endregion

        public CommandCatcher(int layerMgrCtrlId)
        {
            layerMgrCtrlId_ = layerMgrCtrlId;
        }

        #region Requests

        /// <summary>
        /// Asks for a full refresh; merged with one already pending, the stronger restore wins and
        /// a force stays.
        /// </summary>
        public void UpdateLayerManagerRequest(LayerManagerControl.RestoreType eRestore, bool bForce)
        {
            if (eRestore > eRestore_)
                eRestore_ = eRestore;
            bForce_ |= bForce;
            bUpdate_ = true;
        }

        /// <summary>
        /// Asks for the refresh of one layer's row.
        /// </summary>
        public void UpdateLayerManagerRequest(ObjectId layerId)
        {
            if (!layers_.Contains(layerId))
                layers_.Add(layerId);
        }

        /// <summary>
        /// Drops everything pending.
        /// </summary>
        public void ClearUpdate()
        {
            bUpdate_ = false;
            bForce_ = false;
            eRestore_ = LayerManagerControl.RestoreType.kNone;
            layers_.Clear();
        }

        /// <summary>
        /// True when a full refresh is pending already, so a change needs no request of its own;
        /// else false, with the layer that the control itself is changing, or ObjectId.Null.
        /// </summary>
        public bool SkipUpdate(out ObjectId layerId)
        {
            if (bUpdate_ || !layersInChange_.TryGetValue(layerMgrCtrlId_, out layerId))
                layerId = ObjectId.Null;
            return bUpdate_;
        }

        /// <summary>
        /// Marks the layer that a control is changing itself; ObjectId.Null ends the change.
        /// </summary>
        internal static void SetLayerInChange(int layerMgrCtrlId, ObjectId layerId)
        {
            if (layerId.IsNull)
                layersInChange_.Remove(layerMgrCtrlId);
            else
                layersInChange_[layerMgrCtrlId] = layerId;
        }

        #endregion

        #region Commands

        public void OnCommandWillStart(CommandEventArgs e)
        {
            nCommands_++;
        }

        public void OnCommandEnded(CommandEventArgs e)
        {
            if (nCommands_ > 0)
                nCommands_--;
        }

        /// <summary>
        /// Forgets the commands in progress, as after a document switch.
        /// </summary>
        public void ClearSynch()
        {
            nCommands_ = 0;
        }

        #endregion

        #region Due work

        /// <summary>
        /// True when a full refresh is pending and no command runs, with its restore and force.
        /// </summary>
        public bool IsUpdateDue(out LayerManagerControl.RestoreType eRestore, out bool bForce)
        {
            eRestore = eRestore_;
            bForce = bForce_;
            return bUpdate_ && nCommands_ == 0;
        }

        /// <summary>
        /// The layers whose rows are due, taken out of the requests; none while a command runs.
        /// </summary>
        public List<ObjectId> TakeDueLayers()
        {
            List<ObjectId> layers = new List<ObjectId>();
            if (nCommands_ == 0)
            {
                layers.AddRange(layers_);
                layers_.Clear();
            }
            return layers;
        }

        #endregion
    }
}
