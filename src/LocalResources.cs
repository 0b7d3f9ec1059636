using System.Drawing;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Windows;

[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]

namespace Autodesk.AutoCAD.LayerManager
{
    /// <summary>
    /// The layer manager's texts, from LocalResources.resx. They are read straight from the
    /// manifest: a ResourceManager reads the assembly's attributes first, and ThemeInfo's can't
    /// load where WPF is missing, as under Mono.
    /// </summary>
    public static class LocalResources
    {
        private static readonly ResourceSet resources_ = new ResourceSet(
            typeof(LocalResources).Assembly.GetManifestResourceStream("Autodesk.AutoCAD.LayerManager.LocalResources.resources"));

        public static string GetString(string name)
        {
            return resources_.GetString(name);
        }
    }

    /// <summary>
    /// The layer manager's images: Resources/NAME.png as a Bitmap, or Resources/NAME.ico as an Icon.
    /// </summary>
    public static class GlobalResources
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
