namespace RentaZo.Common
{
    /// <summary>
    /// The program's own function delegates (a result with no argument, or from one argument).
    /// </summary>
    public delegate TResult MQFunc<out TResult>();

    public delegate TResult MQFunc<in T, out TResult>(T arg);
}
