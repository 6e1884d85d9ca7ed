using System;

namespace RentaZo.DocConverters.MSG
{
  internal class FileMakerFactory
  {
    /// <summary>
    /// Gets the file maker.
    /// </summary>
    /// <param name="tree">The tree.</param>
    /// <returns></returns>
    /// <exception cref="System.NotImplementedException">Unknown tree type!</exception>
    internal static IFileMaker GetFileMaker(IEmailDomTree tree)
    {
      // Must stay aligned with the tree types produced by EmailDomFactory; an unknown tree type
      // throws.
      if (tree is HtmlDomTree)
      {
        return new HtmlFileMaker();
      }
      else if (tree is PlainTextDomTree)
      {
        return new PlainTextFileMaker();
      }

      throw new NotImplementedException("Unknown tree type!");
    }
  }
}
