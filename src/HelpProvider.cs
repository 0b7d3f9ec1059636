/*
 * Keeps a map from controls and toolbar buttons to numeric context-help ids, and answers their
 * help requests by opening AutoCAD context help for the mapped id. An object must be registered
 * with Add before its requests are handled, and Remove undoes that registration.
 */
using System;
using System.Collections;
using System.Windows.Forms;

using Autodesk.AutoCAD.ApplicationServices;
using AcAp = Autodesk.AutoCAD.ApplicationServices.Application;

namespace Autodesk.AutoCAD.LayerManager
{
 public class HelpProvider
 {
  Hashtable controlHelpMap_ = new Hashtable();
  
  internal void Add(object comp, int id)
  {
   Control  c = comp as Control;
   ToolBarButton  b;
   
   if (c != null)
    c.HelpRequested += new HelpEventHandler(ctrl_HelpRequested);
   else
   {
    b = comp as ToolBarButton;
    if (b != null)
     b.HelpRequested += new HelpEventHandler(ctrl_HelpRequested);
   }
   
   // An object that is neither type is still mapped but never triggers help. Adding an object
   // already present throws, because Hashtable.Add rejects duplicate keys.
   controlHelpMap_.Add(comp, id);
  }
  
  
  /// <summary>
  /// Detaches the HelpRequested handler that Add attached, so adding the control again attaches
  /// one handler only.
  /// </summary>
  internal void Remove(Object comp)
  {
   if (comp is Control)
    ((Control)comp).HelpRequested -= new HelpEventHandler(ctrl_HelpRequested);
   else if (comp is ToolBarButton)
    ((ToolBarButton)comp).HelpRequested -= new HelpEventHandler(ctrl_HelpRequested);
   // Removing an unmapped object leaves the table unchanged.
   controlHelpMap_.Remove(comp);
  }

 
  private void ctrl_HelpRequested(object sender, HelpEventArgs hlpevent)
  {
   // For unmapped senders, Handled stays false, so default help handling continues.
   if (controlHelpMap_.Contains(sender))
   {
    AcAp.InvokeContextHelp(Form.ActiveForm.Handle, (int)controlHelpMap_[sender]);
    hlpevent.Handled = true;
   }
  }
  
  
  internal void InvokeHelp(string topic)
  {
   AcAp.InvokeHelp(MainForm.HelpFile, topic);  
  }
  
 }
}
