/*
 * Bundles a common ancestor node with the content paths collected while that ancestor was being
 * found.
 */
namespace RentaZo.DocConverters.MuLiXML.IncompleteFileHandling
{
  internal class LowestCommonAncestor
  {
    public readonly ContentNode Ancestor;
    public readonly RelativeContentPaths ContentPaths;

    public LowestCommonAncestor(ContentNode ancestor, RelativeContentPaths contentPaths)
    {
      Ancestor = ancestor;
      ContentPaths = contentPaths;
    }
  }
}
