/// <summary>
/// Builds a string of the calling methods' names, innermost first, joined by " - ", skipping frame
/// 0 (this getter) and cutting the leading separator.
/// </summary>
public class CallStack
{
    public static string Trace
    {
        get
        {
            string ret = "";
            System.Diagnostics.StackTrace stackTrace = new System.Diagnostics.StackTrace();
            System.Diagnostics.StackFrame[] stackFrames = stackTrace.GetFrames();
            for (int i = 1; i < stackFrames.Length; i++)
            {
                ret += " - " + stackFrames[i].GetMethod().Name;
            }
            return ret.Substring(" - ".Length);
        }
    }
}
