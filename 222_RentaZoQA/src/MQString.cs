namespace RentaZo.QA
{
    /// <summary>
    /// Category ids under which checkers record problems (the XmlCheckers record tag problems as 8).
    /// </summary>
    public static class MQString
    {
        public enum ProblemContext
        {
            Tag = 8
        }
    }
}
