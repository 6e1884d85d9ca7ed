/*
 * Collects diagnostic trace entries in a shared static list and shows them in a dialog.
 * DumpFunction walks the current call stack to record the nearest caller outside System and this
 * class, with its argument values and the callers above it. AddEntry records free text instead.
 * Both stamp the time through GetTime and do nothing when the app setting disables the checker or
 * the list already holds more than MAXENTRIES items. ShowFuncList renders every entry with
 * separators, and ClearFuncList empties the list and resets HasError.
 */
using RentaZo.Common;

using System;
using System.Collections.Generic;
using System.Text;
using System.Diagnostics;
using System.Reflection;
using System.Configuration;

namespace RentaZo.Controls.Diagnostics
{
    public class FunctionDumper
    {
        /// <summary>
        /// Collection of function
        /// </summary>
        public static List<string> FunctionList = new List<string>();

        public static bool HasError = false;

        /// <summary>
        /// The check uses &gt;, so adds still happen at 256 entries and the list can reach 257.
        /// </summary>
        private const int MAXENTRIES = 256;

        public static bool IsHealthCheckerEnabled = true;

        static FunctionDumper()
        {
            // A missing key leaves the default true; a value Convert.ToBoolean cannot parse
            // (anything but true or false, in any case) throws when the type is first used.
            string sEnabled = ConfigurationManager.AppSettings["HealthChecker.Enabled"];
            if (sEnabled != null)
            {
                IsHealthCheckerEnabled = Convert.ToBoolean(sEnabled);
            }
        }

        /// <summary>
        /// Writes one line: the declaring type name (or &lt;null&gt;), the method name and, when
        /// param is given, name=value pairs matched to the declared parameters by position; a null
        /// param prints no parentheses at all.
        /// </summary>
        private static void AddMethod(StringBuilder sb, MethodBase m, object[] param)
        {
            sb.Append((m.ReflectedType == null) ? "<null>" : m.ReflectedType.FullName);
            sb.Append(".");
            sb.Append(m.Name);

            if (param != null)
            {
                sb.Append("( ");
                ParameterInfo[] pi = m.GetParameters();
                for (int i = 0; i < pi.Length; i++)
                {
                    sb.Append(pi[i].Name);
                    sb.Append("=");
                    if (param[i] == null)
                    {
                        sb.Append("null");
                    }
                    else
                    {
                        sb.Append(param[i].ToString());
                    }

                    if (pi.Length - 1 != i)
                    {
                        sb.Append(", ");
                    }
                }
                sb.Append(" )");
            }
            sb.Append("\n");
        }

        public static string GetTime()
        {
            // TimeSpan text starts with hh:mm:ss, so the first 8 characters drop the fraction,
            // e.g. 14:05:09.1234567 becomes "14:05:09:" plus a newline.
            return (DateTime.Now.TimeOfDay.ToString().Substring(0, 8) + ":\n");
        }

        /// <summary>
        /// Dump function
        /// </summary>
        /// <param name="param">param name arrray</param>
        public static void DumpFunction(params object[] param)
        {
            //check is enable health checker
            if (!IsHealthCheckerEnabled)
                return;

            //check max entries
            if (FunctionList.Count > MAXENTRIES)
            {
                return;
            }

            //add method
            StringBuilder sb = new StringBuilder();
            StackTrace stackTrace = new StackTrace();
            StackFrame sf;
            MethodBase m;
            // Incremented before first use, so frame 0, DumpFunction itself, is never examined.
            int nIndex = 0;
            sb.Append(GetTime());

            //Find the first user-defined caller
            string fullName;
            // Skips framework frames and this class's own frames, such as when the call arrives
            // through another FunctionDumper method.
            do
            {
                nIndex++;
                sf = stackTrace.GetFrame(nIndex);
                m = sf.GetMethod();
                fullName = (m.ReflectedType == null) ? "<null>" : m.ReflectedType.FullName;
            }
            while (fullName.StartsWith("System") || fullName.EndsWith("FunctionDumper"));

            // Only this first user frame gets the argument values, since param belongs to it.
            AddMethod(sb, m, param);

            //Add the user-defined callers above it
            if ((nIndex+1) < stackTrace.FrameCount)
            do
            {
                // Walks outward adding each caller; the frame that ends the walk, the first System
                // one, is still written because AddMethod runs before the test.
                nIndex++;
                sf = stackTrace.GetFrame(nIndex);
                m = sf.GetMethod();
                AddMethod(sb, m, null);
                fullName = (m.ReflectedType == null) ? "<null>" : m.ReflectedType.FullName;
            }
            while (!fullName.StartsWith("System") && (nIndex+1) < stackTrace.FrameCount);

            //add to list
            FunctionList.Add(sb.ToString());
        }

        /// <summary>
        /// Clear all function dump
        /// </summary>
        public static void ClearFuncList()
        {
            // HasError is reset here together with the list.
            FunctionList.Clear();
            HasError = false;
        }

        public static void AddEntry(string str)
        {
            //check is enable health checker
            if (!IsHealthCheckerEnabled)
                return;

            //check max entries
            if (FunctionList.Count > MAXENTRIES)
            {
                return;
            }

            // The time prefix sits on its own line, followed by the given text.
            str = GetTime() + str;
            FunctionList.Add(str);
        }

        /// <summary>
        /// Show the funciton dump
        /// </summary>
        public static void ShowFuncList()
        {
            StringBuilder userErrorMsg = new StringBuilder();

            // Each entry is followed by a dashed separator line.
            foreach (string s in FunctionList)
            {
                userErrorMsg.Append(s);
                userErrorMsg.Append("---------------------------------\n");
            }

            // The form is shown modally and disposed by the using block once the dialog closes.
            using (FunctionDumperForm form = new FunctionDumperForm())
            {
                form.Text = RentaZoResourceManager.Instance.GetString("HealthChecker.HealthCheckerCaption");
                form.SetText(userErrorMsg.ToString());
                form.ShowDialog();
            }
        }

    }
}
