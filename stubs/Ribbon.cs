// Stand-in for the CAD host's ribbon and tooltip types. Plain: a ribbon item holds what the host's
// ribbon would show, and a program that stands in for the ribbon puts it on screen.
using System;
using System.Windows.Forms.Integration;

namespace Autodesk.Windows
{
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class CreateRibbonItemAttribute : Attribute
    {
        public CreateRibbonItemAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }

    public class RibbonItemMetaData
    {
    }

    public class RibbonItem
    {
        public string Text { get; set; }
        public System.Drawing.Image Image { get; set; }
    }

    public class RibbonToolBarButton : RibbonItem
    {
        public event EventHandler Click;

        public void PerformClick()
        {
            if (Click != null)
                Click(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// A ribbon item that shows a Windows Forms control, hosted in a WPF element.
    /// </summary>
    public class RibbonForm : RibbonItem
    {
        private readonly WindowsFormsHost host_ = new WindowsFormsHost();

        public WindowsFormsHost Host { get { return host_; } }

        public System.Windows.Forms.Control Control
        {
            get { return host_.Child; }
            set { host_.Child = value; }
        }
    }

    public class ToolTip : System.Windows.Controls.ToolTip
    {
    }

    public delegate void NeedToolTipEventHandler(object sender, NeedToolTipEventArgs e);

    public class NeedToolTipEventArgs : EventArgs
    {
        public NeedToolTipEventArgs(object owner, object ownerItem, object content)
        {
            Owner = owner;
            OwnerItem = ownerItem;
            Content = content;
        }

        public object Owner { get; private set; }
        public object OwnerItem { get; private set; }
        public object Content { get; set; }
    }

    public class CommandToolTipContent
    {
        public CommandToolTipContent()
        {
        }

        public CommandToolTipContent(Uri helpSource, string helpTopic)
        {
            HelpSource = helpSource;
            HelpTopic = helpTopic;
        }

        public Uri HelpSource { get; private set; }
        public string HelpTopic { get; private set; }
    }

    /// <summary>
    /// A command's tooltip: its name and shortcut, with help behind F1.
    /// </summary>
    public class CommandToolTip
    {
        public bool ShowCLICommand { get; set; }
        public bool ShowUserTag { get; set; }
        public bool ShowExtendedContent { get; set; }
        public int ExtendedContentDelay { get; set; }
        public bool EnableHelp { get; set; }
        public CommandToolTipContent BasicContent { get; set; }
        public CommandToolTipContent ExtendedContent { get; set; }
        public string CommandName { get; set; }
        public string Shortcut { get; set; }

        public override string ToString()
        {
            return string.IsNullOrEmpty(Shortcut) ? CommandName : CommandName + " (" + Shortcut + ")";
        }
    }
}

namespace Autodesk.AutoCAD.Windows
{
    public class CommandToolTipSetting
    {
        private static readonly CommandToolTipSetting instance_ = new CommandToolTipSetting();

        private CommandToolTipSetting()
        {
            ShowToolTip = true;
        }

        public static CommandToolTipSetting Instance { get { return instance_; } }
        public bool ShowToolTip { get; set; }
    }
}
