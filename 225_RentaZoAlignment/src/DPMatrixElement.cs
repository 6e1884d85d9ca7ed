/*
 * A DP cell; its cost starts at half of double.MaxValue, so adding two such costs stays finite.
 */
namespace RentaZo.Alignment
{
    public class DPMatrixElement
    {
        public double Cost = double.MaxValue / 2;
        public CorrespondenceType CorrespType;
    }

}
