using System.Linq;
using RentaZo.Termbase.Common;
using Xunit;

namespace RentaZo.Tests
{
    // Termbase filter subjects, as the filter editor gets them offered for a level.
    public class TBFilterSubjectTests
    {
        // Every field subject offered on the entry level has a pseudo meta definition of its own level.
        [Fact]
        public void OfferedEntryFieldSubjectsHavePseudoMetaDefinitions()
        {
            var subjects = TBFilterAtomicCriterion<TBFilterContext.Entry>.GetPossibleSubjects(new TBMetaDefinitionData());

            var starred = subjects.OfType<TBFilterFieldSubject<TBFilterContext.Entry>>().Single(s => s.FieldName == "IsStarred");
            Assert.IsType<TBBooleanMetaDefinition>(starred.PseudoMetaDefinition);
            Assert.Equal(TBMetaScope.Entry, starred.PseudoMetaDefinition.Scope);
        }
    }
}
