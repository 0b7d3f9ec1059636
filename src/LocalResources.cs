using System.Drawing;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Windows;

[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]

namespace Autodesk.AutoCAD.LayerManager
{
    /// <summary>
    /// The layer manager's texts, from LocalResources.resx.
    /// </summary>
    internal static class LocalResources
    {
        private static readonly ResourceManager resources_ = new ResourceManager(typeof(LocalResources));

        public static string GetString(string name)
        {
            return resources_.GetString(name);
        }
    }

    /// <summary>
    /// The layer manager's images: Resources/NAME.png as a Bitmap, or Resources/NAME.ico as an Icon.
    /// </summary>
    internal static class GlobalResources
    {
        public static object GetObject(string name)
        {
            Assembly assembly = typeof(GlobalResources).Assembly;
            Stream png = assembly.GetManifestResourceStream(name + ".png");
            if (png != null)
                return new Bitmap(png);
            return new Icon(assembly.GetManifestResourceStream(name + ".ico"));
        }
    }
}
