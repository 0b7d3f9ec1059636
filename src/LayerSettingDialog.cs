/*
 * Edits the LAYERFILTERALERT system variable in a NumericUpDown limited to 0 to 3, writing each
 * change at once. The value read at construction is kept so that RecoverRegistry can put it back.
 */
using System;
using System.Windows.Forms;
using Application = Autodesk.AutoCAD.ApplicationServices.Application;

namespace Autodesk.AutoCAD.LayerManager
{
    /// <summary>
    /// The layer settings: the LAYERFILTERALERT system variable. RecoverRegistry puts the settings
    /// back as they were when the dialog opened.
    /// </summary>
    public class LayerSettingDialog : Form
    {
        #region Private Fields
        /// <summary>
        /// A field initializer runs before the constructor body, so this holds the value from
        /// before any edit.
        /// </summary>
        private readonly object layerFilterAlert_ = Application.GetSystemVariable("LAYERFILTERALERT");
        private readonly NumericUpDown numLayerFilterAlert_ = new NumericUpDown();
        #endregion

        public LayerSettingDialog()
        {
            Text = LocalResources.GetString("LayerSettingDialog.Text");
            numLayerFilterAlert_.Maximum = 3;
            numLayerFilterAlert_.Value = Convert.ToInt32(layerFilterAlert_);
            // The handler is attached after Value is set, so loading the initial value writes
            // nothing back.
            numLayerFilterAlert_.ValueChanged += new EventHandler(numLayerFilterAlert__ValueChanged);
            Controls.Add(numLayerFilterAlert_);
        }

        public void RecoverRegistry()
        {
            Application.SetSystemVariable("LAYERFILTERALERT", layerFilterAlert_);
        }

        private void numLayerFilterAlert__ValueChanged(object sender, EventArgs e)
        {
            // Value is a decimal, which is cast to short before it is written.
            Application.SetSystemVariable("LAYERFILTERALERT", (short)numLayerFilterAlert_.Value);
        }
    }
}
