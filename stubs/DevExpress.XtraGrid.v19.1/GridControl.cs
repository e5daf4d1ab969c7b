// Stand-in for a DevExpress WinForms library that a user's project references: a few public
// types, the input that F1 in the Visual Studio stand-in (stubs/DevEnv) is pressed on.
using System.Collections.Generic;

namespace DevExpress.XtraGrid {
    public enum GridMultiSelectMode {
        RowSelect,
        CellSelect
    }

    public class GridControl {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public GridControl() {
            MultiSelectMode = GridMultiSelectMode.RowSelect;
        }
        public GridMultiSelectMode MultiSelectMode { get; set; }
        public void SetCellValue(int rowHandle, string fieldName, object value) {
            values[rowHandle + ":" + fieldName] = value;
        }
    }

    public class GridSplitContainer : GridControl {
        public bool Horizontal { get; set; }
    }
}
