/*
 * Derives a pass/fail criteria string from an LQA model.
 */
using RentaZo.CoreStructures;

namespace RentaZo.Project.ProjectOperations
{
    public interface ILqaCountInfoPerDocumentHelper
    {
        string GetPassFailCriteriaFromModel(LQAModel model);
    }
}
