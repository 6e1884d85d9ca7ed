/*
 * Message filter that raises a static flag whenever a key press, a left or right click, or real
 * mouse movement passes through. Messages are only observed and are never consumed.
 */
namespace RentaZo.Networking.Client.ChatForum;
using System.Windows.Forms;

internal class UserActionFilter : IMessageFilter {
  public static bool UserEventRecieved;
  private int LastMousePos;


  public bool PreFilterMessage(ref Message msg) {
    switch ((WinMsg) msg.Msg) {
      case WinMsg.WM_KEYDOWN:
        case WinMsg.WM_CHAR:
        case WinMsg.WM_LBUTTONDOWN:
        case WinMsg.WM_RBUTTONDOWN:
        UserActionFilter.UserEventRecieved = true;
        break;
      case WinMsg.WM_MOUSEMOVE:
        // WM_MOUSEMOVE's LParam packs the cursor coordinates, so an unchanged value means the
        // position has not changed.
        int num = unchecked((int) msg.LParam.ToInt64());
        if (this.LastMousePos != num) {
          this.LastMousePos = num;
          UserActionFilter.UserEventRecieved = true;
        }

        break;
    }

    bool result = false;
    return result;
  }
}
