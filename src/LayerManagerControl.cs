/*
 * Shows the drawing's layers in a grid beside a tree of layer filters, and hands layer and filter
 * work (new, delete, make current, current filter, invert, quick filter) to the LayerViewManager
 * held in mgr_, redrawing through UpdateLayerManager. Refreshes are batched: a CommandCatcher
 * records pending work, and the idle handler runs either a full update or one row update per
 * queued layer. The host passed to the constructor supplies flavor bits that choose between a
 * palette with toolbars and a splitter-bounded filter panel, and a ribbon layout whose dropdown
 * tree and invert box become the active ones. Toolbar tooltips get their help keys from a
 * dictionary filled in AddHelpsToProvider, and persistence stores the split position and per-space
 * column widths in a configuration section.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Text;
using System.Collections.Specialized;
using System.Resources;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.LayerManager;
using Autodesk.AutoCAD.Runtime;
using layerScale = Autodesk.AutoCAD.DatabaseServices;
using System.Collections.Generic;
using Autodesk.AutoCAD.Internal.Forms;
using Autodesk.AutoCAD.PlottingServices;
using Autodesk.Windows;
using System.Windows.Controls;
using Autodesk.AutoCAD.Windows;
using ToolBar = System.Windows.Forms.ToolBar;
using ContextMenu = System.Windows.Forms.ContextMenu;
using MenuItem = System.Windows.Forms.MenuItem;

namespace Autodesk.AutoCAD.LayerManager
{
	/// <summary>
	/// UserControl responsible for layer management in AutoCAD 2007
	/// </summary>
	public sealed partial class LayerManagerControl : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Help context keys. Each string equals its constant's name and is handed to the help
		/// provider to link a control or toolbar button to a help topic.
		/// </summary>
		private const string HIDC_LAYERMANAGER_INVERTFILTER_CHECKBOX = 
			"HIDC_LAYERMANAGER_INVERTFILTER_CHECKBOX";
		private const string HIDC_LAYERMANAGER_FILTER_TREE = 
			"HIDC_LAYERMANAGER_FILTER_TREE";
		private const string HIDC_LAYERMANAGER_CURRENTLAYER_STATUSBAR = 
			"HIDC_LAYERMANAGER_CURRENTLAYER_STATUSBAR";
		private const string HIDC_LAYERMANAGER_TOTAL_STATUSBAR = 
			"HIDC_LAYERMANAGER_TOTAL_STATUSBAR";
		private const string HIDC_LAYERMANAGER_LAYERS_LISTVIEW = 
			"HIDC_LAYERMANAGER_LAYERS_LISTVIEW";
		private const string HIDC_LAYERMANAGER_SETCURRENT_TBBTN = 
			"HIDC_LAYERMANAGER_SETCURRENT_TBBTN";
		private const string HIDC_LAYERMANAGER_NEWLAYER_TBBTN =
			"HIDC_LAYERMANAGER_NEWLAYER_TBBTN";
		private const string HIDC_LAYERMANAGER_NEWLAYERFROZENINALLVP_TBBTN = 
			"HIDC_LAYERMANAGER_NEWLAYERFROZENINALLVP_TBBTN";
		private const string HIDC_LAYERMANAGER_DELETELAYER_TBBTN = 
			"HIDC_LAYERMANAGER_DELETELAYER_TBBTN";
		private const string HIDC_LAYERMANAGER_LAYERSTATEMANAGER_TBBTN = 
			"HIDC_LAYERMANAGER_LAYERSTATEMANAGER_TBBTN";
		private const string HIDC_LAYERMANAGER_NEWFILTER_TBBTN = 
			"HIDC_LAYERMANAGER_NEWFILTER_TBBTN";
		private const string HIDC_LAYERMANAGER_NEWGROUP_TBBTN = 
			"HIDC_LAYERMANAGER_NEWGROUP_TBBTN";
		private const string HIDC_LAYERMANAGER_SETTINGS_BUTTON =
			"HIDC_LAYERMANAGER_SETTINGS_BUTTON";
		private const string HIDC_LAYERMANAGER_REFRESH_BUTTON =
			"HIDC_LAYERMANAGER_REFRESH_BUTTON";
		private const string HIDC_LAYERMANAGER_QUICKFILTER_TEXTBOX =
			"HIDC_LAYERMANAGER_QUICKFILTER_TEXTBOX";

		/// <summary>
		/// Subsection names under which gridLayers_.Persistence keeps column settings: tile mode
		/// (model space) uses the global set, otherwise the viewport set.
		/// </summary>
		private const string globalColumnSets_ = "GlobalColumnSets";
		private const string viewportColumnSets_ = "ViewportColumnSets";
		private const string modalPrefs = "ModalPrefs";
		private const string modelessPrefs = "ModelessPrefs";
		private const int MinPanelFilterWidth = 20;
		private const int MinListWidth = 200;

		private TemporaryAppState eTempState_;
		/// <summary>
		/// Per-instance number taken from the static counter, which the constructor
		/// post-increments: the first control gets 0, the next 1, and so on.
		/// </summary>
		private int layerMgrCtrlId_;
		private static int nextLayerMgrCtrlId_;
		private bool blockObjectReactor_;
		private ILayerManagerControlHost parent_;
		private LayerViewManager mgr_;
		private Flavor bFlavor_;
		private bool bModal_;
		private PlotReactorManager prm_;
		/// <summary>
		/// Pending-refresh tracker polled by Application_Idle; while it is null the idle handler
		/// returns at once and no batched refresh runs.
		/// </summary>
		private CommandCatcher catcher_;
		/// <summary>
		/// CanUpdate is true only when this is true and IsFullyVisible is true; the constructor
		/// sets it to true.
		/// </summary>
		private bool enabled_;
		private System.Collections.Specialized.HybridDictionary DocHasBeenCheckedForExcess_;
		private string nameOfJustCreatedLayerForEco276_;
		private string selectNewLayerName_;
		private Document EdReactorActiveDoc_;
		private Autodesk.AutoCAD.Publishing.Publisher mPublisher_;
		private bool bIsSettingsChanged_;
		/// <summary>
		/// Backing delegate for LayerSettingsChanged. Subscribers are added and removed under a
		/// lock on this control, and the IsSettingsChanged setter invokes it.
		/// </summary>
		private EventHandler<EventArgs> layerSettingsChangedHandlers;

		private System.Windows.Forms.Panel panSplitArea_;
		private System.Windows.Forms.StatusBar statusBar_;
		private System.Windows.Forms.Splitter splitter_;
		private ToolBar tbTree_;
		private ToolBar tbList_;
		private ToolBar tbSettings_;
		private LayerGrid gridLayers_;
		private System.Windows.Controls.StackPanel gridHeaderStackPanel_;
		private ContextMenu cmLayerView_;
		private ContextMenu cmTreeView_;
		private MenuItem menuItem10;
		private System.Windows.Forms.StatusBar statusBarOverall_;
		private ToolBarButton tbbtnNewFilter_;
		private ToolBarButton tbbtnNewGroup_;
		private ToolBarButton separator1_;
		private ToolBarButton tbbtnNewLayer_;
		private ToolBarButton tbbtnNewLayerFrozenInAllVP_;
		private ToolBarButton tbbtnDeleteLayer_;
		private ToolBarButton tbbtnCurrentLayer_;
		private ToolBarButton tbbtnLayerStates_;
		private ToolBarButton tbbtnSettings_;
		private ToolBarButton tbbtnRefresh_;
		/// <summary>
		/// Split position that SplitPosition reports while the filter tree is collapsed; it is also
		/// the only thing the SplitPosition setter writes.
		/// </summary>
		private int defaultSplitPosition_;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.StatusBarPanel statusBarPanelOverall_;
		private System.Windows.Forms.StatusBarPanel statusBarPanelCurrent_;
		private System.Windows.Forms.ImageList imageList1_;
		private System.Windows.Forms.ImageList imageList2_;
		private System.Windows.Forms.ImageList imageList3_;
		private Autodesk.AutoCAD.Internal.SearchBox editQuickFilter_;
		private System.Windows.Forms.Panel panelFilter_;
		private System.Windows.Forms.Button btnFilterHeader_;
		private System.Windows.Forms.ToolBar tbFilterHeader_;
		private System.Windows.Forms.ToolBar tbFilterFooter_;
		private System.Windows.Forms.ToolBarButton tbbtnHeaderExpand_;
		private System.Windows.Forms.ToolBarButton tbbtnHeaderCollapse_;
		private System.Windows.Forms.ToolBarButton tbbtnFooterExpand_;
		private System.Windows.Forms.ToolBarButton tbbtnFooterCollapse_;
		private MenuItem ID_MENUITEM_TREECTX_VISIBILITY;
		private MenuItem ID_MENUITEM_TREECTX_VISIBILITY_ON;
		private MenuItem ID_MENUITEM_TREECTX_VISIBILITY_OFF;
		private MenuItem ID_MENUITEM_TREECTX_VISIBILITY_THAWED;
		private MenuItem ID_MENUITEM_TREECTX_VISIBILITY_FROZEN;
		private MenuItem ID_MENUITEM_TREECTX_LOCK;
		private MenuItem ID_MENUITEM_TREECTX_LOCK_LOCK;
		private MenuItem ID_MENUITEM_TREECTX_LOCK_UNLOCK;
		private MenuItem ID_MENUITEM_TREECTX_VIEWPORT;
		private MenuItem ID_MENUITEM_TREECTX_VIEWPORT_FREEZE;
		private MenuItem ID_MENUITEM_TREECTX_VIEWPORT_THAW;
		private MenuItem ID_MENUITEM_TREECTX_ISOLATEGROUP;
		private MenuItem ID_MENUITEM_TREECTX_ISOLATEGROUP_ALLVIEWPORTS;
		private MenuItem ID_MENUITEM_TREECTX_ISOLATEGROUP_ACTIVEVIEWPORTONLY;
		private MenuItem menuItem13;
		private MenuItem ID_MENUITEM_TREECTX_NEWFILTER;
		private MenuItem ID_MENUITEM_TREECTX_NEWGROUP;
		private MenuItem ID_MENUITEM_TREECTX_CONVERTFILTERTOGROUP;
		private MenuItem menuItem11;
		private MenuItem ID_MENUITEM_TREECTX_RENAME;
		internal MenuItem ID_MENUITEM_TREECTX_DELETE;
		private MenuItem menuItem12;
		private MenuItem ID_MENUITEM_TREECTX_PROPERTIES;
		private MenuItem ID_MENUITEM_TREECTX_SELECTLAYERS;
		private MenuItem ID_MENUITEM_TREECTX_SELECTLAYERS_ADD;
		private MenuItem ID_MENUITEM_TREECTX_SELECTLAYERS_REPLACE;
		private MenuItem ID_LISTHEADERCTX_STATUS;
		private MenuItem ID_LISTHEADERCTX_NAME;
		private MenuItem ID_LISTHEADERCTX_ON;
		private MenuItem ID_LISTHEADERCTX_FREEZE;
		private MenuItem ID_LISTHEADERCTX_LOCK;
		private MenuItem ID_LISTHEADERCTX_COLOR;
		private MenuItem ID_LISTHEADERCTX_LINETYPE;
		private MenuItem ID_LISTHEADERCTX_LINEWEIGHT;
		private MenuItem ID_LISTHEADERCTX_PLOTSTYLE;
		private MenuItem ID_LISTHEADERCTX_PLOT;
		internal MenuItem ID_LISTHEADERCTX_NEWVPFREEZE;
		internal MenuItem ID_LISTHEADERCTX_CURRENTVPFREEZE;
		internal MenuItem ID_LISTHEADERCTX_VPCOLOR;
		internal MenuItem ID_LISTHEADERCTX_VPLINETYPE;
		internal MenuItem ID_LISTHEADERCTX_VPLINEWEIGHT;
		internal MenuItem ID_LISTHEADERCTX_VPPLOTSTYLE;
		private MenuItem ID_LISTHEADERCTX_DESCRIPTION;
		internal MenuItem menuItem18;
		internal MenuItem menuItem19;
		internal MenuItem menuItem21;
		private MenuItem ID_LISTHEADERCTX_RESETCOLUMNSETTINGS;
		private MenuItem ID_LISTHEADERCTX_MAXIMIZEALLCOLUMNS;
		private MenuItem ID_LISTHEADERCTX_OPTIMIZEALLCOLUMNS;
		private MenuItem ID_LISTHEADERCTX_MAXIMIZECOLUMN;
		private MenuItem ID_LISTHEADERCTX_OPTIMIZECOLUMN;
		private MenuItem ID_LISTHEADERCTX_FREEZECOLUMN;
		private MenuItem ID_LISTHEADERCTX_CUSTOMIZE;
		internal MenuItem ID_MENUITEM_LISTCTX_COLOR;
		internal MenuItem ID_MENUITEM_LISTCTX_LINETYPE;
		internal MenuItem ID_MENUITEM_LISTCTX_LINEWEIGHT;
		internal MenuItem ID_MENUITEM_LISTCTX_PLOTSTYLE;
		internal MenuItem menuItem20;
		private MenuItem ID_MENUITEM_LISTCTX_SHOWFILTERTREE;
		private MenuItem ID_MENUITEM_LISTCTX_DISPLAYFILTERSINLAYERLIST;
		private MenuItem menuItem2;
		private MenuItem ID_MENUITEM_LISTCTX_MAKECURRENT;
		internal MenuItem ID_MENUITEM_LISTCTX_NEWLAYER;
		internal MenuItem ID_MENUITEM_LISTCTX_RENAMELAYER;
		internal MenuItem ID_MENUITEM_LISTCTX_DELETELAYER;
		internal MenuItem ID_MENUITEM_LISTCTX_RECONCILELAYER;
		private MenuItem ID_MENUITEM_LISTCTX_CHANGEDESCRIPTION;
		private MenuItem ID_MENUITEM_LISTCTX_REMOVEFROMGROUPFILTER;
		private MenuItem ID_MENUITEM_LISTCTX_RESETVPOVERRIDES;
		private MenuItem ID_MENUITEM_LISTCTX_RESETVPOVERRIDES_OVERRIDE;
		private MenuItem ID_MENUITEM_LISTCTX_RESETVPOVERRIDES_OVERRIDE_CURRENTVP;
		private MenuItem ID_MENUITEM_LISTCTX_RESETVPOVERRIDES_OVERRIDE_ALLVPS;
		private MenuItem ID_MENUITEM_LISTCTX_RESETVPOVERRIDES_LAYER;
		private MenuItem ID_MENUITEM_LISTCTX_RESETVPOVERRIDES_LAYER_CURRENTVP;
		private MenuItem ID_MENUITEM_LISTCTX_RESETVPOVERRIDES_LAYER_ALLVPS;
		internal MenuItem menuItem23;
		private MenuItem ID_MENUITEM_LISTCTX_RESETVPOVERRIDES_LAYERS;
		private MenuItem ID_MENUITEM_LISTCTX_RESETVPOVERRIDES_LAYERS_CURRENTVP;
		private MenuItem ID_MENUITEM_LISTCTX_RESETVPOVERRIDES_LAYERS_ALLVPS;
		internal MenuItem menuItem22;
		private MenuItem ID_MENUITEM_LISTCTX_NEWLAYERFROZENINALLVP;
		private MenuItem ID_MENUITEM_LISTCTX_FREEZELAYERINALLVP;
		private MenuItem ID_MENUITEM_LISTCTX_THAWLAYERINALLVP;
		internal MenuItem menuItem1;
		private MenuItem ID_MENUITEM_LISTCTX_ISOLATELAYERS;
		private MenuItem menuItem24;
		private MenuItem ID_MENUITEM_LISTCTX_SELECTALL;
		private MenuItem ID_MENUITEM_LISTCTX_CLEARALL;
		private MenuItem ID_MENUITEM_LISTCTX_SELECTALLBUTCURRENT;
		private MenuItem ID_MENUITEM_LISTCTX_INVERTSELECTION;
		private MenuItem menuItem3;
		private MenuItem ID_MENUITEM_LISTCTX_INVERTLAYERFILTER;
		private MenuItem ID_MENUITEM_LISTCTX_LAYERFILTERS;
		private MenuItem menuItem8;
		private MenuItem ID_MENUITEM_LISTCTX_SAVELAYERSTATES;
		private MenuItem ID_MENUITEM_LISTCTX_RESTORELAYERSTATE;
		private System.Windows.Forms.Integration.ElementHost filterControlHost_;
		private DropdownFilter dropdownFilter_;
		/// <summary>
		/// Whichever filter tree is in use: the panel's expandable tree from construction, the
		/// dropdown's tree after RibbonFlavorInit. The tree handlers and context menu code read the
		/// selection through this field.
		/// </summary>
		private FilterTree activeFiltersTree_;
		private FilterTree expandableFiltersTree_;
		/// <summary>
		/// Invert box paired with activeFiltersTree_, repointed to the dropdown's box in the ribbon
		/// flavor; CheckBoxInvert_CheckedChanged reads its state from here.
		/// </summary>
		private System.Windows.Forms.CheckBox activeInvertCheckbox_;
		private System.Windows.Forms.CheckBox checkBoxInvert_;
		private bool bIsDropdownInitialized_;
		private bool isUpdating_;
		private bool bTileMode_;
		private bool toolBarClick_;
		public LayerSettingDialog dlgSettings_;
		/// <summary>
		/// Set true at the start of a load in Persistence, and reset to false after the grid's
		/// columns are read or written.
		/// </summary>
		internal bool isConfiguringFromRegistry_;

		public int LayerMgrCtrlId { get { return layerMgrCtrlId_; } }

		public string NameOfJustCreatedLayerForEco276 {
            get { return nameOfJustCreatedLayerForEco276_; }
			set { nameOfJustCreatedLayerForEco276_ = value; }
		}

		/// <summary>
		/// The setter also writes NameOfJustCreatedLayerForEco276, so the two match whenever a name
		/// is set through here. Setting NameOfJustCreatedLayerForEco276 directly leaves this value
		/// unchanged.
		/// </summary>
		private string SelectNewLayerName {
            get { return selectNewLayerName_; }
			set { 
                selectNewLayerName_ = value; 
                NameOfJustCreatedLayerForEco276 = value; 
            }
		}

        public event EventHandler<EventArgs> LayerSettingsChanged
        {
            add { lock (this) { layerSettingsChangedHandlers += value; } }
            remove { lock (this) { layerSettingsChangedHandlers -= value; } }
        }

		/// <summary>
		/// True if a EventHandler has been registered to detect when a property
		/// of a layer setting changed and the LayerSettingsChanged has to been fired
		/// </summary>
		public bool IsSettingsChanged
		{
			get { return bIsSettingsChanged_; }
			set 
			{ 
				bIsSettingsChanged_ = value; 
				// Only assigning true raises LayerSettingsChanged, and it does so on every such
				// assignment, even if the flag was already true. Assigning false clears the flag
				// without raising anything. When nobody has subscribed, the null check skips the
				// call.
				if (bIsSettingsChanged_)
				{
                    if (layerSettingsChangedHandlers != null)
                        layerSettingsChangedHandlers(this, new EventArgs());
				}
			}
		}
	
		/// <summary>
		/// Determinates whether it is time to update the UI (which can be expensive).
		/// </summary>
		public bool CanUpdate
		{
			get { return enabled_ && IsFullyVisible; }
		}

		private EventHandler<EventArgs> showLayerUsageChangedHandlers;
		/// <summary>
		/// Get invoked when the settings of ShowLayerUsage changed
		/// </summary>
		public event EventHandler<EventArgs> ShowLayerUsageChanged
		{
			add{ lock( this ){ showLayerUsageChangedHandlers += value; } }
            remove { lock (this) { showLayerUsageChangedHandlers -= value; } }
		}

		/// <summary>
		/// Raises ShowLayerUsageChanged.
		/// </summary>
		/// <param name="sender">The sender of the event</param>
		/// <param name="e">event arguments</param>
		private void LayerViewManager_ShowLayerUsageChanged(object sender, EventArgs e)
		{
			// Forwards the manager's sender and arguments unchanged, so handlers see the
			// LayerViewManager as sender, not this control.
			if (showLayerUsageChangedHandlers != null)
                this.showLayerUsageChangedHandlers(sender, e);
		}

		private bool bPersistenceDirty_;
		public bool PersistenceDirty
		{
			get { return bPersistenceDirty_; }
			set { bPersistenceDirty_ = value; }
		}

		/// <summary>
		/// Starts true, so SplitPosition reads the live splitter until the tree is collapsed.
		/// </summary>
		private bool bExpandFilterTree_ = true;
		/// <summary>
		/// Restorer object that is responsible for restoring/saving state when
		/// switching layout tabs, etc.
		/// </summary>
		private Restoration restorer_ = null;

		public int SplitPosition
		{
			// While the filter tree is expanded, the live splitter position is returned; otherwise
			// the stored default. The setter only stores the default and never moves splitter_.
			get {return bExpandFilterTree_ ? 
					splitter_.SplitPosition : defaultSplitPosition_;}
			set {defaultSplitPosition_=value;}
		}

		public static ResourceManager GetResourceManager()
		{
			// Each call builds a new ResourceManager over this type's resources.
			return new ResourceManager(typeof(LayerManagerControl));
		}

		private string overallStatusTextFormat_;

		/// <summary>
		/// Initialize a UserControl instance.
		/// </summary>
		/// <param name="parent">Wrapper object that spawned this control.</param>
		public LayerManagerControl(ILayerManagerControlHost parent)
		{
			parent_ = parent;
			layerMgrCtrlId_ = nextLayerMgrCtrlId_++;
			// Flavor bits come from the host. bModal_ is set by a bit test, so a flavor that
			// includes Modal counts as modal even when other bits are also set.
			bFlavor_ = parent_.Flavor;
			bModal_ = IsFlavor(Flavor.Modal);
			eTempState_ = TemporaryAppState.kNormal;
			catcher_ = null;
			isUpdating_ = false;
			SelectNewLayerName = "";

			overallStatusTextFormat_ = LocalResources.GetString("OverallStatusText");

			// this call is ONLY initializing the components 
			// that were created in the Dialog Editor
			InitializeComponent();

			// Easy solution to attaching an image
			// strip containing several images to
			// an ImageList.
			LoadAllImages();

			// The palette's tree and invert box are active until RibbonFlavorInit repoints both
			// fields to the dropdown's controls.
			activeFiltersTree_ = expandableFiltersTree_;
			activeInvertCheckbox_ = checkBoxInvert_;
			InitializeQuickFilter();

			// Reactors blocker
			blockObjectReactor_ = false;

			restorer_ = new Restoration();
			isConfiguringFromRegistry_ = false;
			enabled_ = true;

			// Only the modal flavor builds the layer usage data while the control is being
			// constructed.
			if(bModal_)
				GenerateLayerUsageData();
		}

		private void InitializeQuickFilter()
		{
			// The search box is created here in code, not in the designer. Resources are applied
			// first, then its color, name, handler, prompt, and the default text "*" that an empty
			// box stands for.
			editQuickFilter_ = new Autodesk.AutoCAD.Internal.SearchBox(); 

			this.Controls.Add(editQuickFilter_); 
			// editQuickFilter_ 
            ComponentResourceManager resources = new ComponentResourceManager(typeof(LayerManagerControl));
			resources.ApplyResources(this.editQuickFilter_, "editQuickFilter_");
			this.editQuickFilter_.ForeColor = SystemColors.GrayText;
			this.editQuickFilter_.Name = "editQuickFilter_";
			this.editQuickFilter_.TextChanged += new System.EventHandler(this.editQuickFilter__TextChanged);
			this.editQuickFilter_.Notification = LocalResources.GetString("QuickFilterPrompt");
			this.editQuickFilter_.DefaultText = "*";
		}

		/// <summary>
		/// Each text change pushes the pattern to mgr_. For example, typing "A*" sets QuickFilter
		/// to "A*", and clearing the box sets it back to "*".
		/// </summary>
		private void editQuickFilter__TextChanged(object sender, EventArgs e)
		{
			// An empty box stands for its default text, the match-all pattern.
			mgr_.QuickFilter = editQuickFilter_.TextLength > 0 ? editQuickFilter_.Text : editQuickFilter_.DefaultText;
		}

		#region DropdownFilter

		/// <summary>
		/// Builds the WPF dropdown inside an ElementHost and wires its tree and invert box to the
		/// same context menu and handlers the palette uses. In the modeless flavor the host sits at
		/// the left edge, at the overall status bar's vertical position.
		/// </summary>
		private void InitializeDropdownFilter()
		{
			filterControlHost_ = new System.Windows.Forms.Integration.ElementHost();
			this.Controls.Add(filterControlHost_);
            ComponentResourceManager resources = new ComponentResourceManager(typeof(LayerManagerControl)); 
			resources.ApplyResources(filterControlHost_, "filterControlHost_");
			filterControlHost_.Name = "filterControlHost_";
			if(IsFlavor(Flavor.Modeless))
				filterControlHost_.Location = new Point(0, statusBarOverall_.Location.Y);

			dropdownFilter_ = new DropdownFilter(filterControlHost_);
			dropdownFilter_.FiltersTree.ContextMenu = cmTreeView_;
			dropdownFilter_.FiltersTree.DoubleClick += new EventHandler(this.FilterTree_DoubleClick);
			dropdownFilter_.InvertCheckBox.CheckedChanged += new EventHandler(this.CheckBoxInvert_CheckedChanged);
			dropdownFilter_.ToolTip = new Autodesk.Windows.ToolTip();
			((Autodesk.Windows.ToolTip)dropdownFilter_.ToolTip).Content = LocalResources.GetString("dropdownFilter_.ToolTip");

			filterControlHost_.Child = dropdownFilter_;
			// Set only after the host has its child, marking the dropdown as ready.
			bIsDropdownInitialized_ = true;
		}

		/// <summary>
		/// Double-click makes the filter of the selected node current and closes the dropdown.
		/// </summary>
		private void FilterTree_DoubleClick(object sender, EventArgs e)
		{
			TreeNode node = activeFiltersTree_.SelectedNode;
			if (node == null)
				return;
			// Each tree node's Tag holds its LayerFilter; setting CurrentFilter raises the change
			// that mgr_CurrentFilterChanged turns into a refresh.
			mgr_.CurrentFilter = (LayerFilter)node.Tag;
			if (dropdownFilter_ != null)
				dropdownFilter_.IsExpanded = false;
		}

		private void CheckBoxInvert_CheckedChanged(object sender, EventArgs e)
		{
			// Reads the active box rather than sender, so the result follows whichever invert box
			// is in use.
			mgr_.InvertFilter = activeInvertCheckbox_.Checked;
		}

		private void mgr_CurrentFilterChanged(object sender, EventArgs e)
		{
			// A filter change re-renders the list with a transient restore and a forced update.
			UpdateLayerManager(RestoreType.kTransient, true);
		}

		/// <summary>
		/// Rename and delete apply to the selected filter, never to "All".
		/// </summary>
		private void UpdateCTXMenu()
		{
			TreeNode node = activeFiltersTree_.SelectedNode;
			// The root node has no parent, so it is never editable. With no selection, both rename
			// and delete are disabled.
			bool bEditable = (node != null) && (node.Parent != null);
			ID_MENUITEM_TREECTX_RENAME.Enabled = bEditable;
			ID_MENUITEM_TREECTX_DELETE.Enabled = bEditable;
		}

		private void cmTreeView__Popup(object sender, EventArgs e)
		{
			// Item states are recomputed each time the menu opens, so they match the node selected
			// at that moment.
			UpdateCTXMenu();
		}

		private void ID_MENUITEM_TREECTX_RENAME_Click(object sender, EventArgs e)
		{
			// Relies on UpdateCTXMenu having disabled this item when no node, or only the root, is
			// selected.
			activeFiltersTree_.SelectedNode.BeginEdit();
		}

		private void ID_MENUITEM_TREECTX_DELETE_Click(object sender, EventArgs e)
		{
			// A non-null result from DeleteFilter is shown as a warning box; a null result shows
			// nothing.
			ShowMessage(mgr_.DeleteFilter((LayerFilter)activeFiltersTree_.SelectedNode.Tag));
		}
		#endregion

		#region ApplicationIdle

		/// <summary>
		/// The modal flavor subscribes to the WinForms Idle event, other flavors to the
		/// application's Idle. UnwireApplicationIdleEvents chooses by the same bModal_ test, so it
		/// removes from the event it was added to.
		/// </summary>
		private void WireApplicationIdleEvents()
		{
			if(bModal_)
			{
				System.Windows.Forms.Application.Idle += new EventHandler(
					this.Application_Idle);
			}
			else
			{
				Autodesk.AutoCAD.ApplicationServices.Application.Idle += new EventHandler(
					this.Application_Idle);
			}
		}

		private void UnwireApplicationIdleEvents()
		{
			if(bModal_)
			{
				// Removing a freshly created delegate works because delegates with the same target
				// and method compare equal.
				System.Windows.Forms.Application.Idle -= new EventHandler(
					this.Application_Idle);
			}
			else
			{
				Autodesk.AutoCAD.ApplicationServices.Application.Idle -= new EventHandler(
					this.Application_Idle);
			}
		}

		/// <summary>
		/// Runs what the catcher has due: a full refresh, or else the rows of single layers.
		/// </summary>
		private void Application_Idle(object sender, EventArgs e)
		{
			if (null == catcher_)
				return;

			RestoreType eRestore;
			bool bForce;
			// A due full update takes precedence and returns early. Queued single layers are not
			// taken on that pass; they are left for a later idle call.
			if (catcher_.IsUpdateDue(out eRestore, out bForce))
			{
				UpdateLayerManager(eRestore, bForce);
				return;
			}

			List<ObjectId> layers = catcher_.TakeDueLayers();
			foreach (ObjectId layerId in layers)
				UpdateLayerManager_SingleLayer(layerId);
			// The grid is invalidated once after all rows are updated, and not at all when no
			// layers were due.
			if (layers.Count > 0)
				gridLayers_.Invalidate();
		}
		#endregion

		#region  Help into Toolbar button

		//Used to link the HelpFile to all commandtooltips
		private CommandToolTip tbbtnCommandToolTip_;
		/// <summary>
		/// Maps each toolbar button object to its help key, plus the string key "HelpProvider" to
		/// the help file name. It is built in AddHelpsToProvider and stays null until then.
		/// </summary>
		private Dictionary<object, string> tbbtnUriKeyDictionary_;

        internal ContextMenu cmGridHeader_;
		/// <summary>
		/// Fills toolTip for btn and returns true. It returns false for a null button, a button
		/// without a help key, or a help file name that is not a valid URI.
		/// </summary>
		private bool GetCommandToolTip(CommandToolTip toolTip, ToolBarButton btn)
		{
			if(btn == null)
				return false;

			string key;
			if(tbbtnUriKeyDictionary_ == null || !tbbtnUriKeyDictionary_.TryGetValue(btn, out key))
				return false;

			Uri uri = null;
			try
			{
				// The help file name may be relative or absolute; a malformed name throws, and the
				// catch turns that into a false result.
				uri = new Uri(tbbtnUriKeyDictionary_["HelpProvider"], UriKind.RelativeOrAbsolute);
			}
			catch 
			{
				return false;
			}

			var name = string.Empty;
			var shortcut = string.Empty;
			if(!string.IsNullOrEmpty(btn.ToolTipText))
			{
				// Ampersands are dropped, then the text inside the outer parentheses becomes the
				// shortcut. For example, "New Layer (Alt+N)" gives name "New Layer " and shortcut
				// "Alt+N". Without a matching pair, the whole text is the name and the shortcut
				// stays empty.
				name = btn.ToolTipText.Replace(@"&", string.Empty); 
				int start = name.IndexOf('(');
				int end = name.LastIndexOf(')');
				if (start != -1 && end != -1 && start < end)
				{
					shortcut = name.Substring(start + 1, end - (start + 1));
					name = name.Substring(0, start);
				}
			}
			toolTip.ShowCLICommand = false;
			toolTip.ShowUserTag = false;
			toolTip.ShowExtendedContent = true;
			toolTip.ExtendedContentDelay = 0;	// Show Extended tooltip ASAP
			toolTip.EnableHelp = true;			// Allow the user to hit F1
			toolTip.BasicContent = new CommandToolTipContent();
			toolTip.CommandName = name;
			toolTip.Shortcut = shortcut;
			toolTip.ExtendedContent = new CommandToolTipContent(uri, key);
			return true;
		}

		/// <summary>
		/// Add ContextHelpStrings to specific controls
		/// </summary>
		/// <param name="helpProvider">Help Provider to attach to the controls.</param>
		public void AddHelpsToProvider(Autodesk.AutoCAD.Internal.Forms.HelpProvider helpProvider)
		{
			// With a null provider nothing is registered and the dictionary stays null, so
			// GetCommandToolTip returns false for every button.
			if(helpProvider != null)
			{   
				tbbtnUriKeyDictionary_ = new Dictionary<object, string>();

				// The help file name shares the dictionary under a string key; every other key is
				// a ToolBarButton instance.
				tbbtnUriKeyDictionary_["HelpProvider"]			= helpProvider.ContextHelpFileName;
				tbbtnUriKeyDictionary_[tbbtnNewLayer_]			= HIDC_LAYERMANAGER_NEWLAYER_TBBTN;
				tbbtnUriKeyDictionary_[tbbtnNewLayerFrozenInAllVP_] = HIDC_LAYERMANAGER_NEWLAYERFROZENINALLVP_TBBTN;
				tbbtnUriKeyDictionary_[tbbtnDeleteLayer_]		= HIDC_LAYERMANAGER_DELETELAYER_TBBTN;
				tbbtnUriKeyDictionary_[tbbtnLayerStates_]		= HIDC_LAYERMANAGER_LAYERSTATEMANAGER_TBBTN;
				tbbtnUriKeyDictionary_[tbbtnCurrentLayer_]		= HIDC_LAYERMANAGER_SETCURRENT_TBBTN;
				tbbtnUriKeyDictionary_[tbbtnNewFilter_]			= HIDC_LAYERMANAGER_NEWFILTER_TBBTN;
				tbbtnUriKeyDictionary_[tbbtnNewGroup_]			= HIDC_LAYERMANAGER_NEWGROUP_TBBTN;

				// Tooltip requests from the provider are routed to ToolTip_NeedToolTip, which
				// builds toolbar and grid header content.
				helpProvider.ToolTip.NeedToolTip += ToolTip_NeedToolTip;

				/*
				 * Attach a ContextHelpString to a control for all controls resiging in the user control.
				 */ 

				helpProvider.Add(this.activeInvertCheckbox_,	HIDC_LAYERMANAGER_INVERTFILTER_CHECKBOX);
				// Registers the tree and invert box that are active at the time of this call;
				// repointing the active fields later does not re-register the help keys.
				helpProvider.Add(this.activeFiltersTree_,	HIDC_LAYERMANAGER_FILTER_TREE);
				helpProvider.Add(this.gridLayers_, HIDC_LAYERMANAGER_LAYERS_LISTVIEW);
				helpProvider.Add(this.statusBar_, HIDC_LAYERMANAGER_CURRENTLAYER_STATUSBAR);
				helpProvider.Add(this.statusBarOverall_, HIDC_LAYERMANAGER_TOTAL_STATUSBAR);
				helpProvider.Add(this.editQuickFilter_, HIDC_LAYERMANAGER_QUICKFILTER_TEXTBOX);

				// Toolbar buttons doesn't show its own ToolTip
				helpProvider.SetToolTip(this.tbbtnNewLayer_);
				helpProvider.SetToolTip(this.tbbtnNewLayerFrozenInAllVP_);
				helpProvider.SetToolTip(this.tbbtnDeleteLayer_);
				helpProvider.SetToolTip(this.tbbtnLayerStates_);
				helpProvider.SetToolTip(this.tbbtnCurrentLayer_);
				helpProvider.SetToolTip(this.tbbtnNewFilter_);
				helpProvider.SetToolTip(this.tbbtnNewGroup_);
				helpProvider.SetToolTip(this.tbTree_);
				helpProvider.SetToolTip(this.tbList_);
				// The settings toolbar and the settings and refresh buttons are registered only
				// when they exist. The two buttons also get their help keys added to the
				// dictionary here.
				if(tbSettings_ != null)
					helpProvider.SetToolTip(this.tbSettings_);
				helpProvider.SetToolTip(this.tbFilterHeader_);
				helpProvider.SetToolTip(this.tbFilterFooter_);
				if(tbbtnSettings_ != null)
				{
					tbbtnUriKeyDictionary_[tbbtnSettings_] = HIDC_LAYERMANAGER_SETTINGS_BUTTON;
					helpProvider.SetToolTip(this.tbbtnSettings_);
				}
				if(tbbtnRefresh_ != null)
				{
					tbbtnUriKeyDictionary_[tbbtnRefresh_] = HIDC_LAYERMANAGER_REFRESH_BUTTON;
					helpProvider.SetToolTip(this.tbbtnRefresh_);
				}
			}
		}
		
		//Setup Datagrid headers tooltip
		private void ToolTip_NeedToolTip(object sender, Autodesk.Windows.NeedToolTipEventArgs e)
		{
			// Toolbar buttons get a command tooltip unless the user's tooltip setting is off, in
			// which case Content is cleared so no tooltip shows.
			if(e.Owner == tbTree_ || e.Owner == tbList_ || e.Owner == tbSettings_)
			{
				var btn = e.OwnerItem as ToolBarButton;
				if(btn != null)
				{
					if(!CommandToolTipSetting.Instance.ShowToolTip)
					{
						e.Content = null;
						return;
					}
					if(tbbtnCommandToolTip_ == null)
						tbbtnCommandToolTip_ = new CommandToolTip();
					// When no help key is found, the event's Content is left as it arrived.
					if(!GetCommandToolTip(tbbtnCommandToolTip_, e.OwnerItem as ToolBarButton))
						return;
					e.Content = tbbtnCommandToolTip_;
				}
			}
			else if(e.Owner == gridLayers_)
			{
				if(e.OwnerItem is DataGridViewColumn)
				{
					var str = e.Content as string;
					if(str == null)
						return;
					
					// [NameOfProperty\rDescriptionOfProperty]
					int nEnd = str.IndexOfAny(new char[] { '\r', '\n', ':' });
					if (nEnd == -1)
						return;

					string caption = str.Substring(0, nEnd).TrimEnd();
					string message = str.Substring(nEnd + 1).TrimStart();
					// One panel with a bold caption block and a message block is built on first
					// use. Later calls reuse it and only replace the two texts.
					if(gridHeaderStackPanel_ == null)
					{
						gridHeaderStackPanel_ = new System.Windows.Controls.StackPanel();
                        System.Windows.Controls.TextBlock tb1 = new System.Windows.Controls.TextBlock();
                        tb1.TextWrapping = System.Windows.TextWrapping.Wrap;
						tb1.Margin = new System.Windows.Thickness(5);
						tb1.FontWeight = System.Windows.FontWeights.Bold;
						tb1.Text = caption;
						gridHeaderStackPanel_.Children.Add(tb1);

                        System.Windows.Controls.TextBlock tb2 = new System.Windows.Controls.TextBlock();
                        tb2.TextWrapping = System.Windows.TextWrapping.Wrap;
						tb2.Margin = new System.Windows.Thickness(5, 0, 5, 5);
						tb2.Text = message;
						gridHeaderStackPanel_.Children.Add(tb2);
					}
					else
					{
						(gridHeaderStackPanel_.Children[0] as System.Windows.Controls.TextBlock).Text = caption;
						(gridHeaderStackPanel_.Children[1] as System.Windows.Controls.TextBlock).Text = message;
					}
					
					e.Content = gridHeaderStackPanel_;
				}
			}
		}

		#endregion

		#region Icon
		/// <summary>
		/// The order of adds fixes the indexes. imageList2_ holds the main bar strip followed by
		/// the refresh and settings images. imageList3_ holds the expand image at 0 and the
		/// collapse image at 1, which the header and footer buttons below use.
		/// </summary>
		private void LoadAllImages()
		{
			// imageList1_ contains the image for GridView
			imageList1_.Images.AddStrip((Bitmap)GlobalResources.GetObject("ListView_Images")); 
			// imageList2_ contains the images for all the toolbar button
			imageList2_.Images.AddStrip((Bitmap)GlobalResources.GetObject("MainBar_Images"));
			Icon refreshIcon = GlobalResources.GetObject("refresh_icon") as Icon;
			imageList2_.Images.Add(refreshIcon.ToBitmap());
			Icon settingsIcon = GlobalResources.GetObject("settigns_icon") as Icon;
			imageList2_.Images.Add(settingsIcon.ToBitmap());
			//imageList3_ contains images for left/right docking toolbar button
			imageList3_.Images.Add((Bitmap)GlobalResources.GetObject("RightExpand"));
			imageList3_.Images.Add((Bitmap)GlobalResources.GetObject("LeftCollapse"));

			tbTree_.ImageList = imageList2_;
			tbList_.ImageList = imageList2_;
			tbFilterHeader_.ImageList = imageList3_;
			tbFilterFooter_.ImageList = imageList3_;
			btnFilterHeader_.ImageList = imageList2_;

			// These indexes point into imageList2_; CreateRibbonButton reads the same ImageIndex
			// to pick the ribbon button's image.
			tbbtnNewFilter_.ImageIndex = 1;
			tbbtnNewGroup_.ImageIndex = 0;
			tbbtnLayerStates_.ImageIndex = 3;
			tbbtnNewLayer_.ImageIndex = 5;
			tbbtnNewLayerFrozenInAllVP_.ImageIndex = 9;
			tbbtnDeleteLayer_.ImageIndex = 4;
			tbbtnCurrentLayer_.ImageIndex = 7;
			tbbtnHeaderExpand_.ImageIndex = 0;
			tbbtnHeaderCollapse_.ImageIndex = 1;
			tbbtnFooterExpand_.ImageIndex = 0;
			tbbtnFooterCollapse_.ImageIndex = 1;
			btnFilterHeader_.ImageIndex = 1;
		}
		#endregion

		#region Ribbon

		/// <summary>
		/// The ribbon's items: the search box hosts the quick filter, and the four buttons do what
		/// their palette toolbar buttons do.
		/// </summary>
		public void CreateRibbonToolBar(out RibbonForm rbSearchBox, out RibbonToolBarButton rbNewLayer,
										out RibbonToolBarButton rbNewLayerFrozenInAllVP, out RibbonToolBarButton rbDelLayer,
										out RibbonToolBarButton rbCurLayer)
		{
			// The ribbon form hosts the same editQuickFilter_ instance, so typing there drives the
			// same quick filter through editQuickFilter__TextChanged.
			rbSearchBox = new RibbonForm();
			rbSearchBox.Control = editQuickFilter_;
			rbNewLayer = CreateRibbonButton(tbbtnNewLayer_);
			rbNewLayerFrozenInAllVP = CreateRibbonButton(tbbtnNewLayerFrozenInAllVP_);
			rbDelLayer = CreateRibbonButton(tbbtnDeleteLayer_);
			rbCurLayer = CreateRibbonButton(tbbtnCurrentLayer_);
		}

		/// <summary>
		/// Copies the tooltip text and image once, at creation. The Click delegate captures tbbtn,
		/// so a ribbon press takes the same branch in RunToolBarButton as the palette button.
		/// </summary>
		private RibbonToolBarButton CreateRibbonButton(ToolBarButton tbbtn)
		{
			RibbonToolBarButton button = new RibbonToolBarButton();
			button.Text = tbbtn.ToolTipText;
			button.Image = imageList2_.Images[tbbtn.ImageIndex];
			button.Click += delegate { RunToolBarButton(tbbtn); };
			return button;
		}

		/// <summary>
		/// Palette toolbar clicks and ribbon presses share RunToolBarButton.
		/// </summary>
		private void tbList__ButtonClick(object sender, ToolBarButtonClickEventArgs e)
		{
			RunToolBarButton(e.Button);
		}

		/// <summary>
		/// New layer (its name selected for editing), new layer frozen in all viewports, delete the
		/// selected layers, or make the current row's layer current.
		/// </summary>
		private void RunToolBarButton(ToolBarButton tbbtn)
		{
			if (tbbtn == tbbtnNewLayer_ || tbbtn == tbbtnNewLayerFrozenInAllVP_)
			{
				// The name NewLayer returns is stored in SelectNewLayerName, which also sets
				// NameOfJustCreatedLayerForEco276.
				SelectNewLayerName = mgr_.NewLayer(tbbtn == tbbtnNewLayerFrozenInAllVP_);
				// Not forced: a forced refresh would select the current layer instead.
				UpdateLayerManager(RestoreType.kTransient, false);
			}
			else if (tbbtn == tbbtnDeleteLayer_)
			{
				// Rows map to records through their index in the grid's list manager. With no rows
				// selected, an empty list is passed to DeleteLayers.
				List<LayerRecordImmediate> records = new List<LayerRecordImmediate>();
				foreach (DataGridViewRow row in gridLayers_.SelectedRows)
					records.Add((LayerRecordImmediate)gridLayers_.ListManager.List[row.Index]);
				ShowMessage(mgr_.DeleteLayers(records));
			}
			else if (tbbtn == tbbtnCurrentLayer_ && gridLayers_.CurrentRowIndex >= 0)
			{
				// The index guard skips the make-current call when no row is current, that is,
				// when the index is -1.
				mgr_.MakeCurrent((LayerRecordImmediate)gridLayers_.ListManager.List[gridLayers_.CurrentRowIndex]);
			}
		}

		/// <summary>
		/// A layer name that the host refused: the edit ends and the old name stays.
		/// </summary>
		private void gridLayers__DataError(object sender, DataGridViewDataErrorEventArgs e)
		{
			// GetBaseException walks to the innermost exception, so the message shown is the root
			// cause, not a wrapper's.
			ShowMessage(e.Exception.GetBaseException().Message);
			e.Cancel = false;
		}

		private void ShowMessage(string text)
		{
			// A null text means there is nothing to report, and no box is shown.
			if (text != null)
				MessageBox.Show(this, text, LocalResources.GetString("Caption"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
		}

		#endregion

		#region Persistence

		/// <summary>
		/// The host's section named by ConfigSectionName, created when missing.
		/// </summary>
		public IConfigurationSection GetConfigSection(IConfigurationSection rootCS)
		{
			// Opening an existing subsection keeps the settings saved earlier; a subsection is
			// created only when the name is absent.
			string name = parent_.ConfigSectionName;
			return rootCS.ContainsSubsection(name) ? rootCS.OpenSubsection(name) : rootCS.CreateSubsection(name);
		}

		/// <summary>
		/// Saves or loads the split position and the grid's column widths: those of model space
		/// under GlobalColumnSets, of paper space under ViewportColumnSets.
		/// </summary>
		public void Persistence(bool bSave, IConfigurationSection cs)
		{
			// On save, only the split position is written here. On load, the current SplitPosition
			// serves as the fallback when no value is stored.
			if (bSave)
			{
				cs.WriteProperty("SplitPosition", SplitPosition);
			}
			else
			{
				isConfiguringFromRegistry_ = true;
				// Loading goes through the SplitPosition setter, so only defaultSplitPosition_
				// changes; the splitter itself is not moved here.
				SplitPosition = (int)cs.ReadProperty("SplitPosition", SplitPosition);
			}
			// The grid's columns follow the same bSave direction. isConfiguringFromRegistry_ stays
			// true across a column load and is cleared after either a load or a save.
			gridLayers_.Persistence(bSave, cs, bTileMode_ ? globalColumnSets_ : viewportColumnSets_);
			isConfiguringFromRegistry_ = false;
		}

		#endregion

		#region Flavors
		/// <summary>
		/// Check to see if a given flavor is selected.
		/// </summary>
		/// <param name="flavor">The enumeration member to check.</param>
		/// <returns>True if the specified flavor is selected.</returns>
		private bool IsFlavor(Flavor flavor)
		{
			// Bit test. With bFlavor_ = Modeless | Ribbon (6), IsFlavor(Ribbon) gives 6 & 4 = 4,
			// true, and IsFlavor(Modal) gives 6 & 1 = 0, false.
			return ((bFlavor_ & flavor) == flavor); 
		}

		/// <summary>
		/// Each member is a distinct bit, so a host may combine flavors and IsFlavor tests each one
		/// separately.
		/// </summary>
		[Flags]
		public enum Flavor
		{
			Modal = 1,
			Modeless = 2,
			Ribbon = 4
		}

		/// <summary>
		/// The ribbon's items replace the palette's toolbars and filter panel; the filter tree and
		/// invert box of the dropdown become the active ones.
		/// </summary>
		private void RibbonFlavorInit()
		{
			// This call must come first: it creates dropdownFilter_ and filterControlHost_, which
			// the lines below read.
			InitializeDropdownFilter();
			activeFiltersTree_ = dropdownFilter_.FiltersTree;
			activeInvertCheckbox_ = dropdownFilter_.InvertCheckBox;
			// The host is as wide as the dropdown's popup and as tall as the overall status bar.
			// It is anchored bottom-left and brought to the front so it draws above its sibling
			// controls.
			filterControlHost_.Size = new Size((int)dropdownFilter_.PopupWidth, statusBarOverall_.Height);
			filterControlHost_.Anchor = AnchorStyles.Left | AnchorStyles.Bottom;
			filterControlHost_.BringToFront();

			// The palette's list toolbar, filter panel and splitter are hidden, leaving the
			// dropdown and the ribbon items in their place.
			tbList_.Visible = false;
			panelFilter_.Visible = false;
			splitter_.Visible = false;
		}

		/// <summary>
		/// The palette takes the colors of its theme once.
		/// </summary>
		private void ModelessFlavorInit()
		{
			SyncTheme();
		}
		#endregion
	}
}
