// Stand-in for the NGUI pop-up list with scrolling: the items offered and the one selected.
using System.Collections.Generic;

public partial class UIPopupScrollList : UIWidget
{
    public List<string> items = new List<string>();
    public string selection = string.Empty;
}
