/*
 * Named string constants for the two formality levels, formal and informal.
 */
namespace RentaZo.AmazonMT
{
    public static class FormalityOptions
    {
        public const string Formal = "FORMAL";
        public const string Informal = "INFORMAL";
    }
}
