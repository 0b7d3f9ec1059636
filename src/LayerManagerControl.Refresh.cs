using System;
using System.Collections.Specialized;
using System.Security.Permissions;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.PlottingServices;
using Autodesk.AutoCAD.Publishing;
using Autodesk.AutoCAD.Runtime;
using Autodesk.Windows;

namespace Autodesk.AutoCAD.LayerManager
{
  public sealed partial class LayerManagerControl : UserControl
  {
    public void Initialize(bool bCheckExcessFilters)
    {
      // Modal dialogs are disposed, so we need need to re-create the control
      // Further, we do not display context always menu
      // And, we always want the "All Layers" layer filter to be visible
      gridLayers_.Flavorize(bModal_);

      // Modal instances skip document, layout, publish and plot tracking. Those events are wired
      // only for the modeless control.
      if (!bModal_)
      {
        // Track documents activate to check for excessive
        // layer filter usage
        DocHasBeenCheckedForExcess_ = new System.Collections.Specialized.HybridDictionary();
        // Documents already open are added as unchecked so their first activation triggers the
        // filter check.
        foreach (Document doc in Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager)
          DocHasBeenCheckedForExcess_.Add(doc, false);
        Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.DocumentActivated +=
          new DocumentCollectionEventHandler(this.DocumentActivated);
        Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.DocumentToBeDestroyed +=
          new DocumentCollectionEventHandler(this.DocumentToBeDestroyed);
        Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.DocumentCreated +=
          new DocumentCollectionEventHandler(this.DocumentCreated);

        // Command reactors for document routed to post palette closure nag (launches modal dialog)
        EdReactorActiveDoc_ = null;
        // Editor and database reactors start on the active document and move with it on
        // DocumentActivated.
        this.addEditorReactors(Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument);

        bTileMode_ = this.GetTilemodeSysVar() == 1;

        // Hook Layout notification in order to update layers
        // Ribbon panel is "live", always display the current list of layers
        LayoutManager lm = LayoutManager.Current;
        lm.LayoutSwitched += new LayoutEventHandler(this.LayoutSwitched);

        // Publishing events
        if (null == mPublisher_)
        {
          mPublisher_ = Autodesk.AutoCAD.ApplicationServices.Application.Publisher;

          mPublisher_.AboutToBeginPublishing += new AboutToBeginPublishingEventHandler(AboutToBeginPublishing);
          mPublisher_.EndPublish += new EndPublishEventHandler(EndPublish);
          mPublisher_.CancelledOrFailedPublishing += new CancelledOrFailedPublishingEventHandler(EndPublish);
        }

        // Plotting events
        if (null == prm_)
        {
          prm_ = new PlotReactorManager();
          prm_.BeginPlot += new BeginPlotEventHandler(BeginPlot);
          prm_.EndPlot += new EndPlotEventHandler(EndPlot);
          prm_.PlotCancelled += new PlotCancelledEventHandler(PlotCancelled);
        }

        // we can allow the palette to run during commands as long
        // as the document is not changed
        catcher_ = new CommandCatcher(layerMgrCtrlId_);
      }

      WireApplicationIdleEvents();

      // One-time UI construction after this point
      if( IsFlavor( Flavor.Ribbon ) ) 
      {
        RibbonFlavorInit();
      }
      if( IsFlavor( Flavor.Modeless ) ) 
      {
        ModelessFlavorInit();
      }

       InitializeLayerManager(bCheckExcessFilters);
    }

    public void QuitWillStart()
    {
      // we lose reference to the refresh point
      // Ribbon panel is "live", always display the current list of layers
      Autodesk.AutoCAD.DatabaseServices.LayoutManager lm = LayoutManager.Current;
      // Removal uses new delegates, which matches because delegate equality compares the target
      // and method.
      lm.LayoutSwitched -= new LayoutEventHandler(this.LayoutSwitched);

      Autodesk.AutoCAD.Publishing.Publisher publisher = Autodesk.AutoCAD.ApplicationServices.Application.Publisher;
      publisher.AboutToBeginPublishing -= new AboutToBeginPublishingEventHandler(AboutToBeginPublishing);
      publisher.EndPublish -= new EndPublishEventHandler(EndPublish);
      publisher.CancelledOrFailedPublishing -= new CancelledOrFailedPublishingEventHandler(EndPublish);

      // Document collection events and the editor reactors are detached in Dispose.
      if (null != prm_)
      {
        prm_.BeginPlot -= new BeginPlotEventHandler(BeginPlot);
        prm_.EndPlot -= new EndPlotEventHandler(EndPlot);
        prm_.PlotCancelled -= new PlotCancelledEventHandler(PlotCancelled);
      }
    }

    // Unwire when disposed
    //
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        // Publisher handlers are detached here, and mPublisher_ is nulled so they are never
        // detached twice.
        if (null != mPublisher_)
        {
          mPublisher_.AboutToBeginPublishing -= new AboutToBeginPublishingEventHandler(AboutToBeginPublishing);
          mPublisher_.EndPublish -= new EndPublishEventHandler(EndPublish);
          mPublisher_.CancelledOrFailedPublishing -= new CancelledOrFailedPublishingEventHandler(EndPublish);
          mPublisher_ = null;
        }

        // The document collection and the tracked document stop calling into the control.
        Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.DocumentActivated -=
          new DocumentCollectionEventHandler(this.DocumentActivated);
        Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.DocumentToBeDestroyed -=
          new DocumentCollectionEventHandler(this.DocumentToBeDestroyed);
        Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.DocumentCreated -=
          new DocumentCollectionEventHandler(this.DocumentCreated);
        this.removeEditorReactors(EdReactorActiveDoc_);

        if (null != dlgSettings_)
        {
          dlgSettings_.RecoverRegistry();
        }

        if (null != components)
        {
          components.Dispose();
        }

        if (null != mgr_)
        {
          ((IDisposable)mgr_).Dispose();
        }

        UnwireApplicationIdleEvents();
      }
      base.Dispose(disposing);
    }

    internal bool IsFullyVisible
    {
      get { return parent_.Visible && this.Visible; }
      set
      {
        // A change applies if either the control or the parent differs from the requested value,
        // so both are brought into agreement.
        if (value != parent_.Visible || value != this.Visible)
        {
          if (!value)
          {
            // turning off visibility
            catcher_.ClearSynch();

            // Necessary if some of your commands are Session and some are Transparent
            // We map the Transparent commands to a function and perform them synchronously
            // we cannot do that if we currently have a command in process
            // It really would depend on the TRANSPARENT command.
            if ((dropdownFilter_ != null) && dropdownFilter_.IsExpanded)
            {
              // Turning us off, get rid of the drop down panel if its open
              // and do any accumulated updates
              dropdownFilter_.IsExpanded = false;
            }
          }

          this.Visible = value;
          parent_.Visible = value;

          // Capture persistence setting
          PersistenceDirty = true;
        }
      }
    }

    /// <summary>
    /// How much of the grid's state a refresh brings back: nothing, the selection and scroll
    /// position, or the stored settings. The order matters: a stronger restore wins a merge.
    /// </summary>
    public enum RestoreType
    {
      kNone,
      kTransient,
      kPersistent
    }

    /// <summary>
    /// Non-UI requested refresh method
    /// Method to refresh the UI
    /// initial - Regenerate the tree and populate
    /// refresh - Regenerate the tree and maintain current selection
    /// simple - Do not regenerate the tree, just update the records
    /// Might consider a new call "RefreshSingleLayer ??"
    /// </summary>
    public void UpdateLayerManagerRequest(RestoreType eRestore, bool bForce)
    {
      // If there is anything to update
      // You must still "UpdateLayerManager" to do the work
      // This just makes the command synchronous
      // WARNING: If a command is active, they may not see Refresh responses
      if (null != catcher_)
        catcher_.UpdateLayerManagerRequest(eRestore, bForce);
    }

    /// <summary>
    /// Refresh the cache for a single layer
    /// Might consider a new call "RefreshSingleLayer ??"
    /// This would allow the editing of a single layer in a
    /// 2000 layer environment to not require a complete refresh.
    /// 
    /// WARNING: The size of this cache *MUST* match the size 
    /// of the LayerGrid.table
    /// list and the list must be of the exact same order.
    /// </summary>
    public void UpdateLayerManager_SingleLayer(ObjectId layerId)
    {
      // This walks the current view linearly and stops at the first record with a matching id. It
      // refreshes only cached properties; the redraw is left to idle processing.
      foreach (object o in mgr_.CurrentView)
      {
        LayerRecordImmediate layerRec = o as LayerRecordImmediate;
        if (layerRec != null && layerRec.ObjectId == layerId)
        { 
          // Performance Enhancement Only !!!
          // Only worry about locked documents
          layerRec.SynchCachedProperties();
          break;
        }
      }

      // Do all other UI work from the idle message
    }

    internal bool IsUpdating { get { return isUpdating_; } }

    /// <summary>
    /// Refresh entry point. Re-entry while a refresh runs returns at once, and the request is
    /// dropped rather than queued. Without bForce the refresh also needs CanUpdate.
    /// </summary>
    public void UpdateLayerManager(RestoreType eRestore, bool bForce)
    {
      // Guards against nested refreshes. Code run during the refresh, such as selection changes
      // and restores, can reach this method again.
      if (isUpdating_)
      {
        return;
      }

      // !bForce provides opportunity to skip the update but does not guaranty it will happen when "forced"
      // ?? This is a cost savings measure ??  We will optimize our save so that we don't actually 
      // restore anything if it is unnecessary.  Our goal therefore is to avoid the calls to the BegineUpdate and EndUpdate
      if (!bForce && !CanUpdate)
        return;

      isUpdating_ = true;

      // If the host API throws, the pending update is cleared and then queued again with the same
      // arguments, so the work is retried later instead of lost.
      try
      {
        Document doc = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
        // A different database, or no current view, means the cached rows no longer match the
        // grid, so the tree must be rebuilt. The restore is raised to kPersistent for that case.
        bool bTableChanged = ((doc.Database != mgr_.CurrentDatabase) || (null == mgr_.CurrentView));

        // Boost performance
        panSplitArea_.SuspendLayout();
        panelFilter_.SuspendLayout();
        this.SuspendLayout();

        // We swapped documents, we must do a full restore
        if (bTableChanged)
          eRestore = RestoreType.kPersistent;

        // Both of these routines only do work if they have something to do
        Restore(true, eRestore);
        // The save pass runs before the rebuild so that the selection is captured from the old
        // rows while they still exist.
        if (bTableChanged)
          InitializeLayerManager(false);  // Rebuilds current view

        // Don't do anything if there is no database
        if (null != mgr_.CurrentDatabase)
        {
          // If the table database changed, then we have already called UpdateLayerManager
          if (!bTableChanged)
            UpdateLayerManager();

          // Both of these routines only do work if they have something to do
          Restore(false, eRestore);

          // Force us to select Layer "0"
          if (bForce && RestoreType.kNone != eRestore)
            SelectDefaultLayer();

          if (null != catcher_)
            catcher_.ClearUpdate();
        }
      }
      catch (Autodesk.AutoCAD.Runtime.Exception)
      {
        if (null != catcher_)
        {
          catcher_.ClearUpdate();
          catcher_.UpdateLayerManagerRequest(eRestore, bForce);
        }
      }
      finally
      {
        // Boost performance
        panSplitArea_.ResumeLayout(false);
        panelFilter_.ResumeLayout(false);
        this.ResumeLayout(false);

        isUpdating_ = false;
      }
    }

    /// <summary>
    /// With bSave true this records state before a rebuild; with false it reapplies it afterwards.
    /// kTransient saves and restores the selection. kPersistent only restores, from the parent's
    /// persistence. kNone does nothing in either pass.
    /// </summary>
    private void Restore(bool bSave, RestoreType eRestore)
    {
      if (bSave)
      {
        switch (eRestore)
        {
          case RestoreType.kTransient:
            // Record "current" selection
            TransientRestore(true, eRestore);
            break;
          case RestoreType.kPersistent:
            // We don't need to record anything to restore
            break;
        }
      }
      else
      {
        switch (eRestore)
        {
          case RestoreType.kTransient:
            // Restore "selection"
            TransientRestore(false, eRestore);
            break;
          case RestoreType.kPersistent:
            // Restore
            parent_.Persistence(false);
            break;
        }
      }
    }

    public void SelectDefaultLayer()
    {
      // Selects only the row whose record is the current layer and makes its first visible cell
      // current. It walks every row.
      LayerRecord cachedCurrentLayer = mgr_.CurrentLayer;

      // Do not use with virtual mode (iterates entire set)
      foreach (DataGridViewRow row in gridLayers_.Rows)
      {
        AbstractRecord rec = (AbstractRecord)gridLayers_.ListManager.List[row.Index];
        row.Selected = (rec == cachedCurrentLayer);

        if (row.Selected)
        {
          for (int jx = 0; jx < row.Cells.Count; jx++)
          {
            if (row.Cells[jx].Visible)
            {
              gridLayers_.CurrentCell = row.Cells[jx];
              break;
            }
          }
        }
      }
    }

    // Subset of what we do for a full restore
    //
    private void TransientRestore(bool bSave, RestoreType eRestore)
    {
      // The saved state is keyed by layer name, not by row index, because row order and count can
      // change when the list is rebuilt.
      if (bSave)
      {
        restorer_.FirstDisplayScrollingColumnIndex_ = gridLayers_.FirstDisplayedScrollingColumnIndex;
        restorer_.FirstDisplayScrollingRowIndex_ = gridLayers_.FirstDisplayedScrollingRowIndex;

        restorer_.CurrentItem_ = null;
        restorer_.CurrentColX_ = gridLayers_.CurrentColumnIndex;
        restorer_.SelectedRows_.Clear();

        // Only do this if focus is not in the primary grid (there could still be keyboard input)
        // Temporary Reason: moving the mouse over the gridLayers_ (this.Hover) cancels an active command

        // First pass - After this get the selection rows
        foreach (DataGridViewRow row in gridLayers_.SelectedRows)
        {
          // We need to check that the row exists in our LayerGrid.table
          if ((row.Index < gridLayers_.ListManager.List.Count) &&
              (System.DBNull.Value != ((AbstractRecord)gridLayers_.ListManager.List[row.Index]).Name))
          {
            String sName = (String)((AbstractRecord)gridLayers_.ListManager.List[row.Index]).Name;

            restorer_.SelectedRows_.Add(sName);
            if (row.Index == gridLayers_.CurrentRowIndex)
            {
              restorer_.CurrentItem_ = sName;
              restorer_.CurrentColX_ = gridLayers_.CurrentCellAddress.X;
            }
          }
        }
      }
      else
      {
        // Be sure that as best we are within range
        // these numbers may have been modified when we rebuilt the virtual list
        if ((restorer_.FirstDisplayScrollingColumnIndex_ >= 0) &&
            (restorer_.FirstDisplayScrollingColumnIndex_ < gridLayers_.ColumnCount))
          gridLayers_.FirstDisplayedScrollingColumnIndex = restorer_.FirstDisplayScrollingColumnIndex_;
        // Saved scroll positions can be out of range once the rebuilt list is shorter or has fewer
        // columns, so each one is applied only when it is still in range.
        if ((restorer_.FirstDisplayScrollingRowIndex_ >= 0) &&
            (restorer_.FirstDisplayScrollingRowIndex_ < gridLayers_.RowCount))
          gridLayers_.FirstDisplayedScrollingRowIndex = restorer_.FirstDisplayScrollingRowIndex_;

        bool bFoundNewLayer = false;
        int ixNewLayerRow = -1;

        // A pending new-layer name takes priority over the saved selection. When it matches a row,
        // only that row is selected.
        if (SelectNewLayerName.Length > 0)
        {
          foreach (DataGridViewRow row in gridLayers_.Rows)
          {
            String sName = (String)((AbstractRecord)gridLayers_.ListManager.List[row.Index]).Name;

            // We need to only open the Tree Panel when we were successful in selecting the row
            // Open the Tree Panel to see the new layer we have selected
            bool bEqual = (0 == sName.CompareTo(SelectNewLayerName));
            if (bEqual)
            {
              bFoundNewLayer = true;
              ixNewLayerRow = row.Index;
              break;
            }
          }
        }

        foreach (DataGridViewRow row in gridLayers_.Rows)
        {
          String sName = (String)((AbstractRecord)gridLayers_.ListManager.List[row.Index]).Name;

          // We need to only open the Tree Panel when we were successful in selecting the row
          if (bFoundNewLayer)
            row.Selected = (0 == sName.CompareTo(SelectNewLayerName));
          else
            row.Selected = (restorer_.SelectedRows_.Contains(sName));

          if (((null != restorer_.CurrentItem_) && (0 == String.Compare(restorer_.CurrentItem_, sName))))
          {
            int colX = gridLayers_.CurrentColumnIndex;
            // The saved current column is used only if it exists in the row and is visible;
            // otherwise the grid keeps its present column.
            if ((restorer_.CurrentColX_ < row.Cells.Count) && row.Cells[restorer_.CurrentColX_].Visible)
              colX = restorer_.CurrentColX_;

            gridLayers_.CurrentCellNoClear(row.Index, colX);
          }
        }

        // If we have a new layer we want to be put in edit mode so they know the name of the layer
        // and can immediately start editing it.
        if (bFoundNewLayer)
        {
          // The name is cleared only after a match. If the new layer is not in the current view,
          // the name stays pending for a later restore.
          SelectNewLayerName = "";  // Reset
          BeginEditLayerName(ixNewLayerRow);
        }
        else    // Use what we were editing
        {
          // Select row zero if there is no current selection
          if ((gridLayers_.SelectedRows.Count <= 0) && (gridLayers_.RowCount > 0))
          {
            // Annoying - we lose cell selection
            gridLayers_.Rows[0].Selected = true;
          }
        }
      }
    }

    /// <summary>
    /// Puts the name cell of a row in edit.
    /// </summary>
    private void BeginEditLayerName(int ixRow)
    {
      gridLayers_.Focus();
      gridLayers_.CurrentCell = gridLayers_.Rows[ixRow].Cells["Name"];
      gridLayers_.BeginEdit(true);
    }

    private void InitializeLayerManager(bool bCheckExcessFilters)
    {
      // The old view is cleared before the manager is replaced so the previous database reference
      // is released.
      if (null != mgr_)
      {
        // need to release reference before recreating the manager below
        // - r12 doesn't capture reference to database in current view, but manager
        //   will hold onto it until something else is selected - may leak for a time
        mgr_.ClearCurrentView();
      }

      // This needs an active document. Its database becomes the manager's database.
      Database db = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Database;

      mgr_ = new LayerViewManager(db, imageList1_, bModal_, this);
      // A new manager follows the search box and the invert box, as the old one did.
      editQuickFilter__TextChanged(null, null);
      CheckBoxInvert_CheckedChanged(null, null);
      mgr_.ShowLayerUsageChanged += LayerViewManager_ShowLayerUsageChanged;
      mgr_.CurrentFilterChanged += mgr_CurrentFilterChanged;

      LoadConfiguration(bCheckExcessFilters);

      // We need to break out the ctx menu updating
      UpdateCTXMenu();
    }

    private void UpdateLayerManager()
    {
      UpdateConfiguration();

      // We need to break out the ctx menu updating
      UpdateCTXMenu();
    }

    /// <summary>
    /// Shows a new manager's drawing, after its excessive filters are checked when asked.
    /// </summary>
    private void LoadConfiguration(bool bCheckExcessFilters)
    {
      if (bCheckExcessFilters)
        CheckExcessiveFilters(false, Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument);
      UpdateConfiguration();
    }

    /// <summary>
    /// Rebuilds the view and shows it: the grid's rows, the filter tree and the status bars.
    /// </summary>
    private void UpdateConfiguration()
    {
      mgr_.RefreshView();
      gridLayers_.DataSource = mgr_.CurrentView;
      activeFiltersTree_.Fill(mgr_);
      if (dropdownFilter_ != null)
        dropdownFilter_.Tag = mgr_.CurrentFilter.Name;
      statusBarPanelCurrent_.Text = string.Format(LocalResources.GetString("CurrentLayerText"), mgr_.CurrentLayer.Name);
      statusBarPanelOverall_.Text = string.Format(overallStatusTextFormat_, mgr_.CurrentFilter.Name,
                                                  mgr_.CurrentView.Count, mgr_.CurrentDatabase.Layers.Count);
    }

    private void GenerateLayerUsageData()
    {
      Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Database.GenerateUsageData();
    }

    private int GetTilemodeSysVar()
    {
      return Convert.ToInt32(Autodesk.AutoCAD.ApplicationServices.Application.GetSystemVariable("TILEMODE"));
    }

    private void LayoutSwitched(object sender, LayoutEventArgs e)
    {
      // Tile mode is refreshed on every layout switch before the persistent refresh.
      bTileMode_ = this.GetTilemodeSysVar() == 1;

      UpdateLayerManager(RestoreType.kPersistent, false);
    }

    /// <summary>
    /// Reactors are attached to one document at a time. Attaching to a new document first detaches
    /// from the previous one, and a repeat call for the same document does nothing.
    /// </summary>
    internal void addEditorReactors(Document doc)
    {
      if ((null == doc) || (doc == EdReactorActiveDoc_))
        return;

      if (null != EdReactorActiveDoc_)
        this.removeEditorReactors(EdReactorActiveDoc_);

      // We wiill only respond to notifications for ONE document
      EdReactorActiveDoc_ = doc;

      doc.CommandEnded += new CommandEventHandler(this.CommandEnded);
      doc.CommandWillStart += new CommandEventHandler(this.CommandWillStart);
      // Cancelled and failed commands are routed to CommandEnded, so any temporary state begun at
      // command start is always undone.
      doc.CommandCancelled += new CommandEventHandler(this.CommandEnded);
      doc.CommandFailed += new CommandEventHandler(this.CommandEnded);

      doc.Database.ObjectAppended += new ObjectEventHandler(this.Database_Object);
      doc.Database.ObjectModified += new ObjectEventHandler(this.Database_Object);
      doc.Database.ObjectReappended += new ObjectEventHandler(this.Database_Object);
      doc.Database.ObjectUnappended += new ObjectEventHandler(this.Database_Object);
      doc.Database.ObjectErased += new ObjectErasedEventHandler(this.Database_ObjectErased);
    }

    internal void removeEditorReactors(Document doc)
    {
      // Only the tracked document is unhooked. Any other document, or null, is ignored.
      if ((null == doc) || (doc != EdReactorActiveDoc_))
        return;

      EdReactorActiveDoc_ = null;

      doc.CommandEnded -= new CommandEventHandler(this.CommandEnded);
      doc.CommandWillStart -= new CommandEventHandler(this.CommandWillStart);
      doc.CommandCancelled -= new CommandEventHandler(this.CommandEnded);
      doc.CommandFailed -= new CommandEventHandler(this.CommandEnded);

      doc.Database.ObjectAppended -= new ObjectEventHandler(this.Database_Object);
      doc.Database.ObjectModified -= new ObjectEventHandler(this.Database_Object);
      doc.Database.ObjectReappended -= new ObjectEventHandler(this.Database_Object);
      doc.Database.ObjectUnappended -= new ObjectEventHandler(this.Database_Object);
      doc.Database.ObjectErased -= new ObjectErasedEventHandler(this.Database_ObjectErased);
    }

    /// <summary>
    /// Only layer records, viewports and Xrecords tagged as layer groups or layer filters lead to a
    /// refresh request. All other object changes are ignored to keep the reactor cheap.
    /// </summary>
    private void Database_Object_Common(DBObject obj, ObjectId oid)
    {
      bool bPossiblyEffectsContent = false;

      // Quick Checks
      LayerTableRecord rec = obj as LayerTableRecord;

      if (null == rec)
      {
        Viewport vp = obj as Viewport;
        if (null == vp)
        {
          Autodesk.AutoCAD.DatabaseServices.Xrecord xrec = obj as Autodesk.AutoCAD.DatabaseServices.Xrecord;
          try
          {
            if ((null != xrec) && (null != xrec.Data))
            {
              Autodesk.AutoCAD.DatabaseServices.ResultBuffer rb = xrec.Data;

              TypedValue[] rgtv = rb.AsArray();

              // A group Xrecord starts with a type-1 string "AcLyLayerGroup". A filter Xrecord has
              // a type-290 value first, then a type-1 string "AcLyLayerFilter".
              if ((rgtv.Length > 0) && (rgtv[0].TypeCode == 1) && ((string)rgtv[0].Value == "AcLyLayerGroup"))
              {
                bPossiblyEffectsContent = true;
              }
              else if ((rgtv.Length > 1) && (rgtv[0].TypeCode == 290) && (rgtv[1].TypeCode == 1) &&
                       ((string)rgtv[1].Value == "AcLyLayerFilter"))
              {
                bPossiblyEffectsContent = true;
              }

              // Any exception while reading the Xrecord data is swallowed. The object is then
              // treated as not affecting the grid.
              rb.Dispose();
            }
          }
          catch (System.Exception) { }        // Don't care
        }
        else
          bPossiblyEffectsContent = true;
      }
      else
        bPossiblyEffectsContent = true;

      if (bPossiblyEffectsContent)
      {
        // Full check must be in idleloop to avoid doing work while objectreactor in library
        if (oid.IsNull)
          catcher_.UpdateLayerManagerRequest(RestoreType.kTransient, false);
        else
          catcher_.UpdateLayerManagerRequest(oid);
      }
    }

    private void Database_Object(object sender, ObjectEventArgs e)
    {
      // Ignore events when we master db is open for read, but not write
      // There are huge performance improvements see on 10 mb dwgs when
      // using eGroupSelect (due to model based group thumbnails??)
      // Adding a check for eTempState_ may also be beneficial??

      ObjectId oid;
      // Events are dropped when the reactor is blocked, when updates are not allowed, or when the
      // catcher says to skip. SkipUpdate also yields the id to refresh.
      if (blockObjectReactor_ || !CanUpdate || catcher_.SkipUpdate(out oid))
      {
        return;
      }

      Database_Object_Common(e.DBObject, oid);
    }

    private void Database_ObjectErased(object sender, ObjectErasedEventArgs e)
    {
      // Ignore events when we master db is open for read, but not write
      // There are huge performance improvements see on 10 mb dwgs when
      // using eGroupSelect (due to model based group thumbnails??)
      // Adding a check for eTempState_ may also be beneficial??

      ObjectId oid;
      if (blockObjectReactor_ || !CanUpdate || catcher_.SkipUpdate(out oid))
      {
        return;
      }

      Database_Object_Common(e.DBObject, oid);
    }

    private void CommandWillStart(object sender, CommandEventArgs e)
    {
      catcher_.OnCommandWillStart(e);

      TemporaryHideCommands(e, true);
    }

    private void TemporaryHideCommands(CommandEventArgs e, bool bStart)
    {
      // What's the final command that was kicked off??
      // I guess the functionality that should be in AssociateCommand
      // is exposed in the IsAppCommand

      // if 1) Temporarily hide, and, 2) we are not terminating, and, 3) command is visible
      if (bStart)
      {
        // Should you be able to leave this palette up during these commands??
        // You cannot change layers during a render or while in an
        // ActiveX command
        if (eTempState_ == TemporaryAppState.kNormal)
        {
          TemporaryAppState eState = TemporaryAppState.GetState(e.GlobalCommandName);
          if (eState != null)
          {
            TemporaryUpdate(true, eState);
          }
        }
      }
      // NO finally - we need to hide them if the document changes too!
      // we must also store current state information
      else
      {
        TemporaryAppState eState = TemporaryAppState.GetState(e.GlobalCommandName);

        // The state is left only when the ending command maps to the same state that was entered.
        if (eTempState_ == eState)
        {
          TemporaryUpdate(false, eState);
        }
      }
    }

    // CommandEnded also called for CommandFail/Cancelled
    private void CommandEnded(object sender, CommandEventArgs e)
    {
      catcher_.OnCommandEnded(e);

      TemporaryHideCommands(e, false);
    }

    private void DocumentActivated(object sender, DocumentCollectionEventArgs e)
    {
      // Previously "UpdateLayerManager" was processed
      // in a command and layer cache information could be destroyed.
      catcher_.ClearSynch();

      // This is ONLY for the modeless dialog
      addEditorReactors(e.Document);

      // We can safely perform a modeless (ie, very short)
      // message box to "Ask" the question is they want to
      // refresh excessive filters. However, we only want
      // to do this if we happen to be visible...

      // Do not use the MDIActiveDocument (could be Preview)
      this.CheckExcessiveFilters(eTempState_ != TemporaryAppState.k0Doc, e.Document);

      // Set our flag to "use current", could cause a performance
      // hit in some cases, but it will be correct
      Autodesk.AutoCAD.Internal.LayerUtilities.UseCurrentLayerFilter = true;

      // Check if the new document has been opened such that no documents remain.
      if (eTempState_ == TemporaryAppState.k0Doc)
      {
        // We could call TemporaryUpdate(true, TemporaryAppState.k0Doc)
        // but we are in THIS state anyway, so only do one call.
        TemporaryUpdate(false, TemporaryAppState.k0Doc);
      }
      else
      {
        // It is not necessary to update the layer manager if it is not visible since
        // the dialog will be updated when it is made visible and we know a 
        // document was around at some time before the dialog was hidden.
        // Ideally, when we hide the dialog we would hook the idle event
        // and update whenever CAD had an idle moment.
        if (this.Visible)
        {
          // Clearing the view makes the next refresh treat the new document's table as changed.
          if (null != mgr_)
            mgr_.ClearCurrentView();

          // We need to update since the render check may prevent a full update if they otherwise could see it happening.
          UpdateLayerManager(RestoreType.kTransient, false);
        }
      }
    }

    private void DocumentCreated(object sender, DocumentCollectionEventArgs e)
    {
      // Previously "UpdateLayerManager" was processed
      // in a command and layer cache information could be destroyed.
      catcher_.ClearSynch();

      // Track documents activate to check for excessive
      // layer filter usage
      if (null != DocHasBeenCheckedForExcess_)
        DocHasBeenCheckedForExcess_.Add(e.Document, false);
    }

    private void DocumentToBeDestroyed(object sender, DocumentCollectionEventArgs e)
    {
      // Remove documents activate to check for excessive
      // layer filter usage
      if (null != DocHasBeenCheckedForExcess_)
        DocHasBeenCheckedForExcess_.Remove(e.Document);

      // This is ONLY for the modeless dialog
      removeEditorReactors(e.Document);  // Lets see that the document exists

      // when the Document is destroyed the event is called twice
      // for the purpose of restoring the previous state we need to
      // ignore the second pass - this code does that
      // MdiActiveDocument is now null if this is the last document

      // Check if the last document has been destroyed.
      if (this.Visible && (1 >= Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.Count))
      {
        // This is the same as if someone explicitly forced visible = false (see explicity test)
        // so we want to get "back" to persistent state.  We know that no command is running at this
        // time, since if there was, one document would still remain ;-)
        TemporaryUpdate(true, TemporaryAppState.k0Doc);
      }
    }

    internal void CheckExcessiveFilters(bool bOnlyIfVisible, Document doc)
    {
      // Required in 0 Doc case and while switching apps (null == doc)
      if ((null == doc) ||
          (null == DocHasBeenCheckedForExcess_) ||
          (null == mgr_))
        return;

      // If we aren't going to be updated, come back later...
      // 1-doc-static "visible" will be true, but work pending
      if (bOnlyIfVisible && !this.Visible)
        return;

      // Each document is checked once. A document missing from the map, such as one opened before
      // tracking started, is never checked.
      if (!DocHasBeenCheckedForExcess_.Contains(doc) || ((bool)DocHasBeenCheckedForExcess_[doc]))
        return;

      // Make sure we don't try to use the layer manager until the check excessive filters operation is complete.
      int nAlert = 0;
      try
      {
        // Only LAYERFILTERALERT values 1 and 2 run the check. If the variable cannot be read, the
        // check is skipped.
        nAlert = (short)Autodesk.AutoCAD.ApplicationServices.Application.GetSystemVariable("LAYERFILTERALERT");
      }
      catch (System.Exception) { return; }

      // Check if the layer filter alert is enabled, if not we don't need to check.
      if (nAlert != 1 && nAlert != 2)
        return;

      // Prevent the command context from being changed while the check
      // for execessive filters is executing.

      // The thread-safe startup includes an initialization instance
      // of the LayerManager that is created prior to entry of the dwg into the DocumentManager.
      Autodesk.AutoCAD.ApplicationServices.DocumentLock l = null;
      try
      {
        // The document is locked during the check so the command context cannot change underneath
        // it. A failed lock ends the check without marking the document as checked.
        l = doc.LockDocument();
      }
      catch (NullReferenceException)
      {
        return;
      }

      if (null == l)
        return;
      
      mgr_.CheckExecessiveFilterUsage(doc.Database, nAlert, false);
      // Don't bother doing it again if we have checked it before
      DocHasBeenCheckedForExcess_[doc] = true;

      l.Dispose();
    } // CheckExcessiveFilters

    private void AboutToBeginPublishing(object sender, AboutToBeginPublishingEventArgs e)
    {
      TemporaryUpdate(true, TemporaryAppState.kPublish);
    }

    private void EndPublish(object sender, PublishEventArgs e)
    {
      TemporaryUpdate(false, TemporaryAppState.kPublish);
    }

    private void BeginPlot(object sender, BeginPlotEventArgs e)
    {
      TemporaryUpdate(true, TemporaryAppState.kPlot);
    }

    private void EndPlot(object sender, EndPlotEventArgs e)
    {
      TemporaryUpdate(false, TemporaryAppState.kPlot);
    }

    private void PlotCancelled(object sender, EventArgs e)
    {
      TemporaryUpdate(false, TemporaryAppState.kPlot);
    }

    /// <summary>
    /// bDuck true enters a temporary state and disables the control. This happens only when the
    /// control is visible, the current state is kNormal and eState is not kNormal. bDuck false
    /// undoes it only for the matching state, so mismatched or repeated end events do nothing.
    /// </summary>
    private void TemporaryUpdate(bool bDuck, TemporaryAppState eState)
    {
      if (bDuck)
      {
        // Not intended for internal dialog management, or
        // multiple state hiding...
        if (this.Visible && (eTempState_ == TemporaryAppState.kNormal) &&
            (eState != TemporaryAppState.kNormal))
        {
          if (eState == TemporaryAppState.k0Doc)     // HACK FOR FORM
          {
            // The k0Doc state also hides the panel, and any active cell edit is cancelled so no
            // edit box is left over a closed drawing.
            IsFullyVisible = false;

            // Cancel the editing on the grid
            // we must cancel here because: 
            // 1) they might explicitly close the dialog and still have
            //    an edit box active
            // 2) the form closes on the document closing ... but the
            //    edit box is still hanging around since we don't
            //    explicitly CANCEL on a document closing.
            if (gridLayers_.InEdit)
            {
              gridLayers_.CancelEdit();
            }
          }

          enabled_ = false;

          // Because of multiple statesmust track state carefully!!
          eTempState_ = eState;
        }
      }
      else
      {
        // Only restore if we are the same state
        if ((eState != TemporaryAppState.kNormal) && (eState == eTempState_))
        {
          // Only re-enable the control and restore state if we are the "last"
          RestoreType eRestore = RestoreType.kNone;

          // Commands run or while winking are "transient" and we must restore any selection
          if ((eTempState_ == TemporaryAppState.k3dOrbit) ||
              (eTempState_ == TemporaryAppState.kRender) ||
              (eTempState_ == TemporaryAppState.kPlot))
          {
            // 3D orbit, render and plot keep the same drawing, so the selection is restored. The
            // other states refresh with kNone.
            eRestore = RestoreType.kTransient;
          }

          // The cached view is cleared first so that UpdateLayerManager sees a changed table and
          // rebuilds fully.
          if (null != mgr_)
            mgr_.ClearCurrentView();

          UpdateLayerManager(eRestore, true);

          if (eState == TemporaryAppState.k0Doc)     // HACK FOR FORM
          {
            IsFullyVisible = true;
          }

          // Re-enable the dialog regardless
          enabled_ = true;

          // Because of multiple statesmust track state carefully
          eTempState_ = TemporaryAppState.kNormal;
        }
      }
    }

    /// <summary>
    /// Sync changes to the theme for XP Luna themeing.
    /// </summary>
    public void SyncTheme()
    {
      // Sync filter colors
      btnFilterHeader_.FlatAppearance.MouseDownBackColor = btnFilterHeader_.Parent.BackColor;
      btnFilterHeader_.FlatAppearance.MouseOverBackColor = btnFilterHeader_.Parent.BackColor;

      // Sync grid colors
      DataGridViewCellStyle columnHeaderStyle = gridLayers_.ColumnHeadersDefaultCellStyle;
      columnHeaderStyle.BackColor = gridLayers_.Parent.BackColor;
      columnHeaderStyle.ForeColor = gridLayers_.Parent.ForeColor;
      gridLayers_.ColumnHeadersDefaultCellStyle = columnHeaderStyle;
    }

  }
}
