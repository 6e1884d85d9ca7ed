using System.Drawing;

namespace RentaZo.CommonControls
{
    /// <summary>
    /// Per-user window placement that the program keeps between sessions.
    /// </summary>
    public interface IUserApplicationData
    {
        Size RegexAssistantSize { get; set; }

        Point? RegexAssistantLocation { get; set; }
    }
}
