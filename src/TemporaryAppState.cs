namespace Autodesk.AutoCAD.LayerManager
{
    /// <summary>
    /// A state in which the host keeps the layer manager disabled for a while: no document, a
    /// publish, a plot, a 3D orbit or a render.
    /// </summary>
    public sealed class TemporaryAppState
    {
        #region States
        public static readonly TemporaryAppState kNormal = new TemporaryAppState();
        public static readonly TemporaryAppState k0Doc = new TemporaryAppState();
        public static readonly TemporaryAppState kPublish = new TemporaryAppState();
        public static readonly TemporaryAppState kPlot = new TemporaryAppState();
        public static readonly TemporaryAppState k3dOrbit = new TemporaryAppState();
        public static readonly TemporaryAppState kRender = new TemporaryAppState();
        #endregion

        private TemporaryAppState()
        {
        }

        /// <summary>
        /// The state that a command puts the layer manager in, or null for a command that leaves it
        /// alone.
        /// </summary>
        public static TemporaryAppState GetState(string globalCommandName)
        {
            switch (globalCommandName)
            {
                case "3DORBIT":
                case "3DFORBIT":
                case "3DCORBIT":
                    return k3dOrbit;
                case "RENDER":
                    return kRender;
                default:
                    return null;
            }
        }
    }
}
