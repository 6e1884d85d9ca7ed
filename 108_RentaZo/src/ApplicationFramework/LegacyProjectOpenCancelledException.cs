using System;

namespace RentaZo.ApplicationFramework.Legacy
{
    /// <summary>
    /// Thrown when the user cancels opening a project. No part holds it; written from the older DocTypeManager
    /// (this namespace), which lets it through to its caller while it turns other failures into a message.
    /// </summary>
    public class ProjectOpenCancelledException : Exception
    {
    }
}
