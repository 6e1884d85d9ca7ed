/*
 * A dense DP matrix of fixed m by n size that creates each cell on first access; cell (0,0) starts
 * at cost 0.
 */
namespace RentaZo.Alignment
{
    public class SmallDPMatrix : IDPMatrix
    {
        protected int m, n;
        protected DPMatrixElement[,] dpm;

        public SmallDPMatrix(int m, int n)
        {
            this.m = m;
            this.n = n;
            dpm = new DPMatrixElement[m, n];
            this[0, 0].Cost = 0;
        }

        public DPMatrixElement this[int i, int j]
        {
            // Indexes outside 0..m-1 or 0..n-1 throw, unlike the hash-based LargeDPMatrix.
            get {
                // inicializalas lecsek
                if (dpm[i, j] != null)
                    return dpm[i, j];
                else
                {
                    DPMatrixElement el;
                    dpm[i, j] = el = new DPMatrixElement();
                    return el;
                }
            }
        }
    }
}
