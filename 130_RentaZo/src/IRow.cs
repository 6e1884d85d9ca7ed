using System.Windows.Forms;

/// <summary>
/// These delegates are in the global namespace. Same-named ones also exist in
/// RentaZo.Controls.EditBox.
/// </summary>
public delegate void CaretRunOutAtBottomHandler(Control sender, int x);
public delegate void CaretRunOutAtTopHandler(Control sender, int x);
public delegate void ItemSizeChangedHandler();
public delegate void ItemGotFocusHandler(Control sender);

public interface IRow
{

    event ItemSizeChangedHandler ItemSizeChanged;
    event ItemGotFocusHandler ItemGotFocus;

    event CaretRunOutAtTopHandler CaretRunOutAtTop;

    event CaretRunOutAtBottomHandler CaretRunOutAtBottom;

    void SetSize(int width, int maxHeight);

    /// <summary>
    /// xp and yp give where the row should place its caret when it becomes active.
    /// </summary>
    void SetActive(int xp, int yp);

}
