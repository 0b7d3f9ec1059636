/*
 * Checks how CommandCatcher collects Layer Manager refresh requests. It merges a restore type and
 * a force flag, holds requests while a command runs, and releases them when the command ends or
 * ClearSynch is called. It also checks how SkipUpdate reports a layer change made through a layer
 * record, and which commands map to a TemporaryAppState. Each test builds its own catchers and
 * drawings through the Drawing helpers, so no state carries between tests.
 */
using System.Collections.Generic;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.LayerManager;
using Xunit;
using RestoreType = Autodesk.AutoCAD.LayerManager.LayerManagerControl.RestoreType;

namespace LayerManager.Tests
{
    /// <summary>
    /// What the reactors hand the catcher, and when it becomes due.
    /// </summary>
    public class RefreshTests
    {
        /// <summary>
        /// Shared arguments, passed both when a LINE command starts and when it ends.
        /// </summary>
        private static readonly CommandEventArgs Line = new CommandEventArgs("LINE");

        [Fact]
        public void RequestsMergeTheStrongerRestoreWinsAndForceStays()
        {
            CommandCatcher catcher = new CommandCatcher(1);
            RestoreType eRestore;
            bool bForce;
            Assert.False(catcher.IsUpdateDue(out eRestore, out bForce));

            // A forced kPersistent request followed by an unforced kTransient one must still
            // report kPersistent and force, so a weaker or unforced request never downgrades a
            // pending one.
            catcher.UpdateLayerManagerRequest(RestoreType.kPersistent, true);
            catcher.UpdateLayerManagerRequest(RestoreType.kTransient, false);

            Assert.True(catcher.IsUpdateDue(out eRestore, out bForce));
            Assert.Equal(RestoreType.kPersistent, eRestore);
            Assert.True(bForce);

            // After ClearUpdate the merge starts over, so a lone kNone request comes back as kNone
            // with force cleared.
            catcher.ClearUpdate();
            catcher.UpdateLayerManagerRequest(RestoreType.kNone, false);
            Assert.True(catcher.IsUpdateDue(out eRestore, out bForce));
            Assert.Equal(RestoreType.kNone, eRestore);
            Assert.False(bForce);
        }

        [Fact]
        public void RequestsWaitWhileACommandRunsAndClearSynchForgetsCommands()
        {
            CommandCatcher catcher = new CommandCatcher(1);
            ObjectId layer = Drawing.WithLayers().Clayer;
            RestoreType eRestore;
            bool bForce;
            // The command starts before the requests, so both the full refresh and the single
            // layer are held back.
            catcher.OnCommandWillStart(Line);
            catcher.UpdateLayerManagerRequest(RestoreType.kTransient, false);
            catcher.UpdateLayerManagerRequest(layer);
            Assert.False(catcher.IsUpdateDue(out eRestore, out bForce));
            Assert.Empty(catcher.TakeDueLayers());

            catcher.OnCommandEnded(Line);
            Assert.True(catcher.IsUpdateDue(out eRestore, out bForce));
            Assert.Equal(new List<ObjectId> { layer }, catcher.TakeDueLayers());
            // A second take is empty, so TakeDueLayers drains the list it returns.
            Assert.Empty(catcher.TakeDueLayers());

            // An end with no command running leaves none running.
            catcher.OnCommandEnded(Line);
            catcher.OnCommandWillStart(Line);
            Assert.False(catcher.IsUpdateDue(out eRestore, out bForce));

            // ClearSynch drops the running command, so the held request becomes due without an
            // OnCommandEnded.
            catcher.ClearSynch();
            Assert.True(catcher.IsUpdateDue(out eRestore, out bForce));
        }

        [Fact]
        public void ReactorsGetTheControlsOwnLayerChangeForItsRowAloneAndSkipWhileAFullRefreshIsPending()
        {
            Database db = Drawing.WithLayers("Walls");
            LayerViewManager mgr = Drawing.Manager(db);
            // Only mine should see the change as its own; other must report a null id.
            CommandCatcher mine = new CommandCatcher(-1), other = new CommandCatcher(2);
            LayerRecordImmediate walls = Drawing.Record(mgr, "Walls");
            // seenByOther starts at the layer's id, so the later IsNull check proves SkipUpdate
            // overwrote it.
            ObjectId seen = ObjectId.Null, seenByOther = walls.ObjectId;
            // bSkipped starts true, so the false assertion proves the handler ran.
            bool bSkipped = true;
            db.ObjectModified += (s, e) =>
            {
                bSkipped = mine.SkipUpdate(out seen);
                other.SkipUpdate(out seenByOther);
            };

            walls.On = false;

            Assert.False(bSkipped);
            Assert.Equal(walls.ObjectId, seen);
            Assert.True(seenByOther.IsNull);
            Assert.True(Drawing.Layer(db, "Walls").IsOff);

            // A change made straight on the database, not through the record, gives mine a null
            // id.
            Drawing.Layer(db, "Walls").IsLocked = true;
            Assert.True(seen.IsNull);

            // With a full refresh pending, SkipUpdate returns true for the next change.
            mine.UpdateLayerManagerRequest(RestoreType.kTransient, false);
            walls.On = true;
            Assert.True(bSkipped);
        }

        [Fact]
        public void OrbitCommandsAndRenderHaveTheirStatesAndOtherCommandsNone()
        {
            // Assert.Same requires the same instance back, not just an equal one.
            Assert.Same(TemporaryAppState.k3dOrbit, TemporaryAppState.GetState("3DORBIT"));
            Assert.Same(TemporaryAppState.kRender, TemporaryAppState.GetState("RENDER"));
            Assert.Null(TemporaryAppState.GetState("LINE"));
        }
    }
}
