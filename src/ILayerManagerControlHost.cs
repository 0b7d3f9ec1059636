namespace Autodesk.AutoCAD.LayerManager
{
    /// <summary>
    /// What hosts a LayerManagerControl: its visibility, its flavor and where its settings live.
    /// </summary>
    public interface ILayerManagerControlHost
    {
        bool Visible { get; set; }
        LayerManagerControl.Flavor Flavor { get; }
        string ConfigSectionName { get; }

        /// <summary>
        /// bSave true writes the control's settings, false reads them.
        /// </summary>
        void Persistence(bool bSave);
    }
}
