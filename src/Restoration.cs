using System.Collections.Specialized;

namespace Autodesk.AutoCAD.LayerManager
{
    /// <summary>
    /// What a transient restore keeps of the grid while its rows are rebuilt: the scroll position,
    /// the current cell and the selected layers, by name.
    /// </summary>
    internal class Restoration
    {
        public int FirstDisplayScrollingColumnIndex_ = -1;
        public int FirstDisplayScrollingRowIndex_ = -1;
        public string CurrentItem_;
        public int CurrentColX_;
        public readonly StringCollection SelectedRows_ = new StringCollection();
    }
}
