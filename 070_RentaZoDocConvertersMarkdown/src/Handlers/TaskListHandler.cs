/*
 * Writes a task list item's checkbox marker, to the skeleton on import and to the output writer on
 * export, and on import also passes the item to the preview creator.
 */
using Markdig.Extensions.TaskLists;
using System.IO;

namespace RentaZo.DocConverters.Markdown.Handlers
{
    internal static class TaskListHandler
    {
        public static void ImportTaskList(TaskList taskList, ImportContext importContext)

        {
            importContext.SkeletonParameters.SkeletonStreamWriter.Write(GetTaskListMarker(taskList.Checked));
            // The preview creator is optional; when it is null the preview step is skipped.
            importContext.PreviewCreator?.AddTaskListItemPreviewInfo(taskList);
        }

        public static void ExportTaskList(TaskList taskList, StreamWriter writer)
        {
            writer.Write(GetTaskListMarker(taskList.Checked, false));
        }

        /// <summary>
        /// Returns "[x]" when checked and "[ ]" otherwise, adding a trailing space at import time.
        /// For example, a checked item gives "[x] " on import but "[x]" on export.
        /// </summary>
        private static string GetTaskListMarker(bool taskListChecked, bool importTime = true)
        {
            return "[" + ((taskListChecked) ? "x" : " ") + "]" + ((importTime) ? " " : "");
        }
    }
}
