/*
 * Reads and sets a prior covariance matrix as a two-dimensional array, along with its variable
 * count.
 */
namespace BRASATEC.Data.HierarchicalBayes
{
    public interface IPriorCovarianceMatrixInfo
    {
        int GetNumVariables();
        bool SetNumVariables(int iNumVariables);
        double[,] GetPriorCovarianceMatrix();
        bool SetPriorCovarianceMatrix(double[,] matrix);
    }
}
