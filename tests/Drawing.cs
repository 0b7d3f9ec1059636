using System.Drawing;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.LayerManager;
using Xunit;

// The host's stand-in and the catcher keep static state.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LayerManager.Tests
{
    /// <summary>
    /// A stand-in drawing and the layer manager's data side on it, as the control builds it.
    /// </summary>
    internal static class Drawing
    {
        public static Database WithLayers(params string[] names)
        {
            Database db = new Database();
            foreach (string name in names)
                db.AddLayer(new LayerTableRecord { Name = name });
            return db;
        }

        public static LayerTableRecord Layer(Database db, string name)
        {
            // Linear search with ordinal, case-sensitive ==; returns null when no layer has the
            // name.
            foreach (LayerTableRecord layer in db.Layers)
            {
                if (layer.Name == name)
                    return layer;
            }
            return null;
        }

        public static LayerViewManager Manager(Database db)
        {
            ImageList images = new ImageList();
            // AddStrip cuts the bitmap into images of the list's ImageSize and throws if the
            // strip's width is not a multiple of that width.
            images.Images.AddStrip((Bitmap)GlobalResources.GetObject("ListView_Images"));
            return new LayerViewManager(db, images, false, null);
        }

        public static LayerRecordImmediate Record(LayerViewManager mgr, string name)
        {
            foreach (LayerRecordImmediate rec in mgr.CurrentView)
            {
                // Name is typed object, so this cast throws if a row's name is not a string.
                if ((string)rec.Name == name)
                    return rec;
            }
            return null;
        }
    }
}
