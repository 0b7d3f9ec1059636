/*
 * Places a LayerManagerControl on the ribbon. A single shared instance is created by RibbonContrl
 * the first time any ribbon creator method runs. Each creator method returns either that instance
 * or one of the toolbar items its constructor obtained. The first load initializes the control,
 * the help and the event subscriptions; every load re-reads TILEMODE and restores saved settings.
 * When the application begins quitting, settings are saved and the control is disposed.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using Autodesk.AutoCAD.ApplicationServices;
using Application = Autodesk.AutoCAD.ApplicationServices.Application;

namespace Autodesk.AutoCAD.LayerManager
{
    [ConfigurationSectionName("LayerManager")]
    public class RibbonLayerManagerControl : Autodesk.Windows.RibbonForm,
                                             ILayerManagerControlHost
    {
        #region Constructors And Destructors

        /// <summary>
        /// Private, so only RibbonContrl constructs it. The load handler runs directly before Load
        /// is subscribed, so first-time setup and the settings restore happen during construction.
        /// Later Load events skip FirstLoad because bNeverLoaded is then false.
        /// </summary>
        private RibbonLayerManagerControl()
        {
            // instantiate the real layer manager
            layerManagerControl_ = new LayerManagerControl(this);

            // Fills the five ribbon items that the creator methods hand out.
            layerManagerControl_.CreateRibbonToolBar(out rbSearchBox_, out rbNewLayer_, out rbNewLayerFrozenInAllVP_, out rbDelLayer_, out rbCurLayer_);
            Control = layerManagerControl_;
            LayeManagerControl_Load(null, null);
            Application.BeginQuit += new System.EventHandler(Application_BeginQuit);

            layerManagerControl_.Load += new EventHandler(LayeManagerControl_Load);
        }

        #endregion

        #region Private Methods

        // handle the first load
        private void FirstLoad()
        {
            layerManagerControl_.Initialize(false);
            InitHelpProvider();

            Host.IsVisibleChanged += new DependencyPropertyChangedEventHandler(Host_IsVisibleChanged);
            // Subscribed only here, which is why Application_BeginQuit unsubscribes only when
            // bNeverLoaded is false.
            Application.SystemVariableChanged += new SystemVariableChangedEventHandler(Application_SystemVariableChanged);
        }

        /// <summary>
        /// Only the change to visible triggers a refresh; hiding does nothing.
        /// </summary>
        void Host_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue)
            {
                this.UpdateLayerManager();
            }
        }

        // update the layer manager
        private void UpdateLayerManager()
        {
            layerManagerControl_.UpdateLayerManager(LayerManagerControl.RestoreType.kNone, true);
            layerManagerControl_.SelectDefaultLayer();
        }

        /// <summary>
        /// Notifications with Changed false are ignored. CVPORT and CLAYER both request a transient
        /// update and differ only in the second argument.
        /// </summary>
        private void Application_SystemVariableChanged(object sender, AutoCAD.ApplicationServices.SystemVariableChangedEventArgs e)
        {
            if (!e.Changed)
            {
                return;
            }

            switch (e.Name)
            {
                case "TILEMODE":
                    // True when TILEMODE reads as 1.
                    mTilemode_ = int.Parse(Application.GetSystemVariable("TILEMODE").ToString()) == 1;
                    break;

                case "CVPORT":
                    layerManagerControl_.UpdateLayerManagerRequest(LayerManagerControl.RestoreType.kTransient, false);
                    break;

                case "CLAYER":
                    layerManagerControl_.UpdateLayerManagerRequest(LayerManagerControl.RestoreType.kTransient, true);
                    break;
            }
        }

        private void LayeManagerControl_Load(object sender, EventArgs e)
        {
            if (bNeverLoaded)
            {
                FirstLoad();
                bNeverLoaded = false;
            }

            // Re-read on every load, not only from change events.
            mTilemode_ = int.Parse(Application.GetSystemVariable("TILEMODE").ToString()) == 1;

            // false means load: saved settings are restored into the control.
            Persistence(false);
        }

        /// <summary>
        /// Runs at most once: the handler removes itself at the end. Work on the control happens
        /// only if it still exists, and the save happens only if the first load ran.
        /// </summary>
        private void Application_BeginQuit(object sender, EventArgs e)
        {
            // make certain the form still exists and hasn't been disposed of already by the MDI parent closing
            if (layerManagerControl_ != null && !layerManagerControl_.IsDisposed)
            {
                if (!bNeverLoaded)
                {
                    Application.SystemVariableChanged -= Application_SystemVariableChanged;

                    Persistence(true);
                }
                if (rbSearchBox_ != null)
                {
                    // The search box's control is detached from the ribbon item inside the using
                    // block and disposed when the block ends. The as cast yields null for another
                    // type, which using accepts.
                    using (rbSearchBox_.Control as Internal.SearchBox)
                    {
                        rbSearchBox_.Control = null;
                    }
                }
                // QuitWillStart is called before Dispose, while the control is still usable.
                layerManagerControl_.QuitWillStart();
                layerManagerControl_.Dispose();
                Control = null;
                layerManagerControl_ = null;
            }

            Application.BeginQuit -= Application_BeginQuit;
        }


        /// <summary>
        /// Points help at MainForm.HelpFile with topic "LayerPropertiesManager", then lets the
        /// control register its own entries on the provider.
        /// </summary>
        private void InitHelpProvider()
        {
            if (layerManagerControl_ == null)
                return;
            
            helpProvider_ = new Autodesk.AutoCAD.Internal.Forms.HelpProvider();

            helpProvider_.HelpFileName = MainForm.HelpFile;

            helpProvider_.HelpTopic = "LayerPropertiesManager";

            layerManagerControl_.AddHelpsToProvider(helpProvider_);
        }

        #endregion

        #region Private Constants
        private const int RIBBON_LY_MGR_CTRL_WIDTH = 300;
        private const int RIBBON_LY_MGR_CTRL_HEIGHT = 300;
        /// <summary>
        /// Returned by ConfigSectionName.
        /// </summary>
        const string RIBBON_SECTION = "RibbonPrefs";
        #endregion

        #region Private Fields
        /// <summary>
        /// The shared instance behind RibbonContrl.
        /// </summary>
        private static RibbonLayerManagerControl mRibbonCtrl_;
        private bool mTilemode_;
        private LayerManagerControl layerManagerControl_;
        private Autodesk.Windows.RibbonToolBarButton rbNewLayer_;
        private Autodesk.Windows.RibbonToolBarButton rbDelLayer_;
        private Autodesk.Windows.RibbonToolBarButton rbNewLayerFrozenInAllVP_;
        private Autodesk.Windows.RibbonToolBarButton rbCurLayer_;
        private Autodesk.Windows.RibbonForm rbSearchBox_;
        Autodesk.AutoCAD.Internal.Forms.HelpProvider helpProvider_;
        #endregion

        #region Ribbon Creator Functions

        /// <summary>
        /// Every creator method goes through RibbonContrl, so whichever one the ribbon calls first
        /// builds the shared instance; metaData is not used.
        /// </summary>
        [Autodesk.Windows.CreateRibbonItem("LayerManagerControl")]
        public static Autodesk.Windows.RibbonItem CreateLayerManagerControl(Autodesk.Windows.RibbonItemMetaData metaData)
        {
            return RibbonContrl;
        }

        [Autodesk.Windows.CreateRibbonItem("SearchBox")]
        public static Autodesk.Windows.RibbonItem CreateSearchBox(Autodesk.Windows.RibbonItemMetaData metaData)
        {
            return RibbonContrl.rbSearchBox_;
        }

        [Autodesk.Windows.CreateRibbonItem("ButtonNewLayer")]
        public static Autodesk.Windows.RibbonItem CreateButtonNewLayer(Autodesk.Windows.RibbonItemMetaData metaData)
        {
            return RibbonContrl.rbNewLayer_;
        }

        [Autodesk.Windows.CreateRibbonItem("ButtonDeleteLayer")]
        public static Autodesk.Windows.RibbonItem CreateButtonDeleteLayer(Autodesk.Windows.RibbonItemMetaData metaData)
        {
            return RibbonContrl.rbDelLayer_;
        }

        [Autodesk.Windows.CreateRibbonItem("ButtonNewVpLayer")]
        public static Autodesk.Windows.RibbonItem CreateButtonNewVpLayer(Autodesk.Windows.RibbonItemMetaData metaData)
        {
            return RibbonContrl.rbNewLayerFrozenInAllVP_;
        }

        [Autodesk.Windows.CreateRibbonItem("ButtonCurrentLayer")]
        public static Autodesk.Windows.RibbonItem CreateButtonCurrentLayer(Autodesk.Windows.RibbonItemMetaData metaData)
        {
            return RibbonContrl.rbCurLayer_;
        }
        #endregion
        /// <summary>
        /// True until the first load completes, so FirstLoad runs once.
        /// </summary>
        bool bNeverLoaded = true;

        #region ILayerManagerControlHost

        /// <summary>
        /// Reports whether the ribbon host is visible; assignments are ignored.
        /// </summary>
        bool Autodesk.AutoCAD.LayerManager.ILayerManagerControlHost.Visible
        {
            get
            {
                return Host.IsVisible;
            }
            set
            {
            }
        }

        public LayerManagerControl.Flavor Flavor
        {
            get
            {
                return LayerManagerControl.Flavor.Modeless | LayerManagerControl.Flavor.Ribbon;
            }
        }

        /// <summary>
        /// Opens this form's dialog section, then the control's subsection within it, and disposes
        /// both after the control reads or writes its settings. Requires layerManagerControl_ to be
        /// non-null.
        /// </summary>
        public void Persistence(bool bSave)
        {
            using (var rootCS = Application.UserConfigurationManager.OpenDialogSection(this))
            {
                using (var cs = layerManagerControl_.GetConfigSection(rootCS))
                {
                    layerManagerControl_.Persistence(bSave, cs);
                }
            }
        }
        public string ConfigSectionName
        {
            get
            {
                return RIBBON_SECTION;
            }
        }
        #endregion
        /// <summary>
        /// Created on first access; later calls return the same instance.
        /// </summary>
        private static RibbonLayerManagerControl RibbonContrl {
            get
            {
                if (mRibbonCtrl_ == null)
                {
                    mRibbonCtrl_ = new RibbonLayerManagerControl();
                }
                return mRibbonCtrl_;
            }
        }
        /// <summary>
        /// Always false; assignments are ignored.
        /// </summary>
        public bool KeepFocus
        {
            get { return false; }
            set { }
        }
    }

}
