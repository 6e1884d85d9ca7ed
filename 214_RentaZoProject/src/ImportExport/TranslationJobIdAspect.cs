/*
 * Wraps an optional translation job id that is fixed at construction; Clone returns a shallow
 * MemberwiseClone copy typed as object.
 */
using RentaZo.Common;
using RentaZo.CoreStructures;
using RentaZo.TranslationEnvironment.Common;
using RentaZo.Languages;

namespace RentaZo.Project.ImportExport
{
    public class TranslationJobIdAspect
    {
        public readonly int? TranslationJobId;

        public TranslationJobIdAspect(int? translationJobId)
        {
            this.TranslationJobId = translationJobId;
        }

        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
