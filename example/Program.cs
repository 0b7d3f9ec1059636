// The shortest program that does the CAD host's part for the layer manager, with the host's
// stand-in: one drawing with a few layers as the active document, the ribbon's six creators called
// as the ribbon would, and their items put into a Form. It needs .NET Framework 4.8 with WPF.
using System;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.LayerManager;
using Autodesk.Windows;
using Application = Autodesk.AutoCAD.ApplicationServices.Application;

namespace Example
{
    internal static class Program
    {
        [STAThread]
        private static void Main()
        {
            Database db = new Database();
            foreach (string name in new[] { "Walls", "Doors", "Windows" })
                db.AddLayer(new LayerTableRecord { Name = name });
            db.AppendEntity(new Entity { LayerId = db.Layers[1].ObjectId });  // on Walls
            Application.DocumentManager.Add(db);

            Form form = new Form { Text = "Layers", Width = 520, Height = 420 };
            FlowLayoutPanel ribbon = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true };
            foreach (MethodInfo creator in typeof(RibbonLayerManagerControl).GetMethods(BindingFlags.Public | BindingFlags.Static))
            {
                if (creator.GetCustomAttribute<CreateRibbonItemAttribute>() == null)
                    continue;
                RibbonItem item = (RibbonItem)creator.Invoke(null, new object[] { new RibbonItemMetaData() });
                RibbonToolBarButton button = item as RibbonToolBarButton;
                if (button != null)
                {
                    Button b = new Button { Text = button.Text, Image = button.Image, AutoSize = true };
                    b.Click += delegate { button.PerformClick(); };
                    ribbon.Controls.Add(b);
                }
                else if (item is RibbonLayerManagerControl)
                {
                    form.Controls.Add(new ElementHost { Child = ((RibbonForm)item).Host, Dock = DockStyle.Fill });
                }
                else
                {
                    ribbon.Controls.Add(new ElementHost { Child = ((RibbonForm)item).Host, Width = 200, Height = 24 });
                }
            }
            form.Controls.Add(ribbon);
            form.FormClosing += delegate { Application.Quit(); };
            System.Windows.Forms.Application.Run(form);
        }
    }
}
