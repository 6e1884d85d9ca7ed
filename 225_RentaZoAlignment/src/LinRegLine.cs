/*
 * The line from CalculateLinRegLine: slope M, intercept B, count N, mean X_bar and Sxx.
 */
namespace RentaZo.Alignment
{
    public class LinRegLine
    {
        public double B;
        public double N;
        public double M;
        public double X_bar;
        public double Sxx;
    }
}
