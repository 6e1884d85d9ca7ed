/*
 * Declares one method that tells a host which segment index to preview.
 */
namespace RentaZo.CoreStructures
{
    public interface IPreviewPolicyHost
    {
        void SetToPreviewSegment(int ix);
    }
}
