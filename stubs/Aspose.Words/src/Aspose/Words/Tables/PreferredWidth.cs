// Stand-in for Aspose.Words (not used: its package needs a paid licence key): only the members the program's files call.
namespace Aspose.Words.Tables
{
    /// <summary>A cell's preferred width: a number of points, or automatic.</summary>
    public class PreferredWidth
    {
        /// <summary>Points, or null for automatic.</summary>
        internal readonly double? Points;

        private PreferredWidth(double? points)
        {
            Points = points;
        }

        public static readonly PreferredWidth Auto = new PreferredWidth(null);

        public static PreferredWidth FromPoints(double points) => new PreferredWidth(points);
    }
}
