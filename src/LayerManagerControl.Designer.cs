namespace Autodesk.AutoCAD.LayerManager
{
    public sealed partial class LayerManagerControl
    {
        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LayerManagerControl));
            this.panSplitArea_ = new System.Windows.Forms.Panel();
            this.gridLayers_ = new Autodesk.AutoCAD.LayerManager.LayerGrid();
            this.tbList_ = new System.Windows.Forms.ToolBar();
            this.tbbtnNewLayer_ = new System.Windows.Forms.ToolBarButton();
            this.tbbtnNewLayerFrozenInAllVP_ = new System.Windows.Forms.ToolBarButton();
            this.tbbtnDeleteLayer_ = new System.Windows.Forms.ToolBarButton();
            this.separator1_ = new System.Windows.Forms.ToolBarButton();
            this.tbbtnCurrentLayer_ = new System.Windows.Forms.ToolBarButton();
            this.splitter_ = new System.Windows.Forms.Splitter();
            this.panelFilter_ = new System.Windows.Forms.Panel();
            this.expandableFiltersTree_ = new Autodesk.AutoCAD.LayerManager.FilterTree();
            this.cmTreeView_ = new System.Windows.Forms.ContextMenu();
            this.ID_MENUITEM_TREECTX_RENAME = new System.Windows.Forms.MenuItem();
            this.ID_MENUITEM_TREECTX_DELETE = new System.Windows.Forms.MenuItem();
            this.checkBoxInvert_ = new System.Windows.Forms.CheckBox();
            this.tbTree_ = new System.Windows.Forms.ToolBar();
            this.tbbtnNewFilter_ = new System.Windows.Forms.ToolBarButton();
            this.tbbtnNewGroup_ = new System.Windows.Forms.ToolBarButton();
            this.tbbtnLayerStates_ = new System.Windows.Forms.ToolBarButton();
            this.btnFilterHeader_ = new System.Windows.Forms.Button();
            this.tbFilterHeader_ = new System.Windows.Forms.ToolBar();
            this.tbbtnHeaderExpand_ = new System.Windows.Forms.ToolBarButton();
            this.tbbtnHeaderCollapse_ = new System.Windows.Forms.ToolBarButton();
            this.tbFilterFooter_ = new System.Windows.Forms.ToolBar();
            this.tbbtnFooterExpand_ = new System.Windows.Forms.ToolBarButton();
            this.tbbtnFooterCollapse_ = new System.Windows.Forms.ToolBarButton();
            this.statusBar_ = new System.Windows.Forms.StatusBar();
            this.statusBarPanelCurrent_ = new System.Windows.Forms.StatusBarPanel();
            this.statusBarOverall_ = new System.Windows.Forms.StatusBar();
            this.statusBarPanelOverall_ = new System.Windows.Forms.StatusBarPanel();
            this.imageList1_ = new System.Windows.Forms.ImageList(this.components);
            this.imageList2_ = new System.Windows.Forms.ImageList(this.components);
            this.imageList3_ = new System.Windows.Forms.ImageList(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.gridLayers_)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.statusBarPanelCurrent_)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.statusBarPanelOverall_)).BeginInit();
            this.panSplitArea_.SuspendLayout();
            this.panelFilter_.SuspendLayout();
            this.SuspendLayout();
            // 
            // panSplitArea_
            // 
            this.panSplitArea_.Controls.Add(this.gridLayers_);
            this.panSplitArea_.Controls.Add(this.tbList_);
            this.panSplitArea_.Controls.Add(this.splitter_);
            this.panSplitArea_.Controls.Add(this.panelFilter_);
            this.panSplitArea_.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panSplitArea_.Name = "panSplitArea_";
            // 
            // gridLayers_
            // 
            this.gridLayers_.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridLayers_.Name = "gridLayers_";
            this.gridLayers_.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.gridLayers__DataError);
            // 
            // tbList_
            // 
            this.tbList_.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
            this.tbList_.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
            this.tbbtnNewLayer_,
            this.tbbtnNewLayerFrozenInAllVP_,
            this.tbbtnDeleteLayer_,
            this.separator1_,
            this.tbbtnCurrentLayer_});
            this.tbList_.Divider = false;
            this.tbList_.Name = "tbList_";
            this.tbList_.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.tbList__ButtonClick);
            resources.ApplyResources(this.tbbtnNewLayer_, "tbbtnNewLayer_");
            resources.ApplyResources(this.tbbtnNewLayerFrozenInAllVP_, "tbbtnNewLayerFrozenInAllVP_");
            resources.ApplyResources(this.tbbtnDeleteLayer_, "tbbtnDeleteLayer_");
            this.separator1_.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            resources.ApplyResources(this.tbbtnCurrentLayer_, "tbbtnCurrentLayer_");
            // 
            // splitter_
            // 
            this.splitter_.MinExtra = MinListWidth;
            this.splitter_.MinSize = MinPanelFilterWidth;
            this.splitter_.Name = "splitter_";
            // 
            // panelFilter_
            // 
            this.panelFilter_.Controls.Add(this.expandableFiltersTree_);
            this.panelFilter_.Controls.Add(this.checkBoxInvert_);
            this.panelFilter_.Controls.Add(this.tbTree_);
            this.panelFilter_.Controls.Add(this.btnFilterHeader_);
            this.panelFilter_.Controls.Add(this.tbFilterHeader_);
            this.panelFilter_.Controls.Add(this.tbFilterFooter_);
            this.panelFilter_.Dock = System.Windows.Forms.DockStyle.Left;
            this.panelFilter_.Name = "panelFilter_";
            this.panelFilter_.Width = 160;
            // 
            // expandableFiltersTree_
            // 
            this.expandableFiltersTree_.ContextMenu = this.cmTreeView_;
            this.expandableFiltersTree_.Dock = System.Windows.Forms.DockStyle.Fill;
            this.expandableFiltersTree_.HideSelection = false;
            this.expandableFiltersTree_.LabelEdit = true;
            this.expandableFiltersTree_.Name = "expandableFiltersTree_";
            this.expandableFiltersTree_.DoubleClick += new System.EventHandler(this.FilterTree_DoubleClick);
            // 
            // cmTreeView_
            // 
            this.cmTreeView_.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.ID_MENUITEM_TREECTX_RENAME,
            this.ID_MENUITEM_TREECTX_DELETE});
            this.cmTreeView_.Popup += new System.EventHandler(this.cmTreeView__Popup);
            resources.ApplyResources(this.ID_MENUITEM_TREECTX_RENAME, "ID_MENUITEM_TREECTX_RENAME");
            this.ID_MENUITEM_TREECTX_RENAME.Click += new System.EventHandler(this.ID_MENUITEM_TREECTX_RENAME_Click);
            resources.ApplyResources(this.ID_MENUITEM_TREECTX_DELETE, "ID_MENUITEM_TREECTX_DELETE");
            this.ID_MENUITEM_TREECTX_DELETE.Click += new System.EventHandler(this.ID_MENUITEM_TREECTX_DELETE_Click);
            // 
            // checkBoxInvert_
            // 
            resources.ApplyResources(this.checkBoxInvert_, "checkBoxInvert_");
            this.checkBoxInvert_.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.checkBoxInvert_.Name = "checkBoxInvert_";
            this.checkBoxInvert_.CheckedChanged += new System.EventHandler(this.CheckBoxInvert_CheckedChanged);
            // 
            // tbTree_
            // 
            this.tbTree_.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
            this.tbTree_.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
            this.tbbtnNewFilter_,
            this.tbbtnNewGroup_,
            this.tbbtnLayerStates_});
            this.tbTree_.Divider = false;
            this.tbTree_.Name = "tbTree_";
            resources.ApplyResources(this.tbbtnNewFilter_, "tbbtnNewFilter_");
            resources.ApplyResources(this.tbbtnNewGroup_, "tbbtnNewGroup_");
            resources.ApplyResources(this.tbbtnLayerStates_, "tbbtnLayerStates_");
            // 
            // btnFilterHeader_
            // 
            resources.ApplyResources(this.btnFilterHeader_, "btnFilterHeader_");
            this.btnFilterHeader_.Dock = System.Windows.Forms.DockStyle.Top;
            this.btnFilterHeader_.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnFilterHeader_.FlatAppearance.BorderSize = 0;
            this.btnFilterHeader_.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnFilterHeader_.Name = "btnFilterHeader_";
            // 
            // tbFilterHeader_
            // 
            this.tbFilterHeader_.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
            this.tbFilterHeader_.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
            this.tbbtnHeaderExpand_,
            this.tbbtnHeaderCollapse_});
            this.tbFilterHeader_.Divider = false;
            this.tbFilterHeader_.Name = "tbFilterHeader_";
            resources.ApplyResources(this.tbbtnHeaderExpand_, "tbbtnHeaderExpand_");
            resources.ApplyResources(this.tbbtnHeaderCollapse_, "tbbtnHeaderCollapse_");
            // 
            // tbFilterFooter_
            // 
            this.tbFilterFooter_.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
            this.tbFilterFooter_.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
            this.tbbtnFooterExpand_,
            this.tbbtnFooterCollapse_});
            this.tbFilterFooter_.Divider = false;
            this.tbFilterFooter_.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.tbFilterFooter_.Name = "tbFilterFooter_";
            resources.ApplyResources(this.tbbtnFooterExpand_, "tbbtnFooterExpand_");
            resources.ApplyResources(this.tbbtnFooterCollapse_, "tbbtnFooterCollapse_");
            // 
            // statusBar_
            // 
            this.statusBar_.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.statusBar_.Name = "statusBar_";
            this.statusBar_.Panels.AddRange(new System.Windows.Forms.StatusBarPanel[] {
            this.statusBarPanelCurrent_});
            this.statusBar_.ShowPanels = true;
            this.statusBar_.SizingGrip = false;
            this.statusBarPanelCurrent_.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Spring;
            // 
            // statusBarOverall_
            // 
            this.statusBarOverall_.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.statusBarOverall_.Name = "statusBarOverall_";
            this.statusBarOverall_.Panels.AddRange(new System.Windows.Forms.StatusBarPanel[] {
            this.statusBarPanelOverall_});
            this.statusBarOverall_.ShowPanels = true;
            this.statusBarOverall_.SizingGrip = false;
            this.statusBarPanelOverall_.Alignment = System.Windows.Forms.HorizontalAlignment.Right;
            this.statusBarPanelOverall_.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Spring;
            // 
            // imageList1_
            // 
            this.imageList1_.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.imageList1_.ImageSize = new System.Drawing.Size(16, 16);
            // 
            // imageList2_
            // 
            this.imageList2_.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.imageList2_.ImageSize = new System.Drawing.Size(16, 16);
            // 
            // imageList3_
            // 
            this.imageList3_.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.imageList3_.ImageSize = new System.Drawing.Size(16, 16);
            // 
            // LayerManagerControl
            // 
            this.Controls.Add(this.panSplitArea_);
            this.Controls.Add(this.statusBar_);
            this.Controls.Add(this.statusBarOverall_);
            this.Name = "LayerManagerControl";
            this.Size = new System.Drawing.Size(300, 300);
            ((System.ComponentModel.ISupportInitialize)(this.gridLayers_)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.statusBarPanelCurrent_)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.statusBarPanelOverall_)).EndInit();
            this.panSplitArea_.ResumeLayout(false);
            this.panelFilter_.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
