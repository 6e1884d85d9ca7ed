using RentaZo.Common.ResFx;
using RentaZo.Termbase.Common;

namespace RentaZo.Project.HandoffDelivery.ResourceImporters.Termbase;

/// <summary>
/// Contains information about a TB in a handoff package.
/// </summary>
/// <param name="TargetLang">The TB's target language in this handoff package.</param>
/// <param name="IsPrimary">If true, the concept targets from this TB will arrive in 'TranslationStatus.ReferenceConfirmed'; otherwise, in 'TranslationStatus.ReferenceProposed' status.</param>
/// <param name="FilterGuid">Unique identifier of the termbase filter settings that is used to filter the "main" TB in the handoff package.</param>
/// <param name="ExcludeFromQA">If true, concepts from this TB should not be provided to QA.</param>
public record TBProjectAssignment(string TargetLang, bool IsPrimary, Guid FilterGuid, bool ExcludeFromQA);

/// <summary>
/// TB-specific part of contains information about a package. 
/// All the TB information from this package can be found here.
/// </summary>
/// <param name="TBInfo">Global information about the TB in this handoff package.</param>
/// <param name="TBProjectAssignments">TB assignments in this handoff package.</param>
public record PackageTBInfo(TBGlobalInfo TBInfo,
                            IReadOnlyCollection<TBProjectAssignment> TBProjectAssignments);

/// <summary>
/// Creates <see cref="PackageTBInfo"/>.
/// </summary>
public interface IPackageTBInfoFactory
{
    /// <summary>
    /// Creates a new <see cref="PackageTBInfo"/> that encompasses all the TB-specific information in the handoff package.
    /// </summary>
    /// <param name="packageInfo">Information about the handoff package.</param>
    /// <param name="tbInfo">The TB.</param>
    /// <returns>Information about the TB as they are used in the handoff package.</returns>
    PackageTBInfo Create(HandoffPackageInfo packageInfo, TBGlobalInfo tbInfo);
}

/// <summary>
/// Creates <see cref="PackageTBInfo"/>. 
/// </summary>
public class PackageTBInfoFactory : IPackageTBInfoFactory
{
    public PackageTBInfo Create(
        HandoffPackageInfo packageInfo,
        TBGlobalInfo tbInfo)
    {
        var assignments = GetTBProjectAssignments(packageInfo, tbInfo);

        return new PackageTBInfo(tbInfo, assignments);
    }

    private IReadOnlyCollection<TBProjectAssignment> GetTBProjectAssignments(
        HandoffPackageInfo packageInfo,
        TBGlobalInfo tbInfo)
    {
        // A package without TermBases yields an empty list, not null, so callers can enumerate
        // without a check.
        if (packageInfo.TermBases is null)
        {
            return Array.Empty<TBProjectAssignment>();
        }

        var assignments = new List<TBProjectAssignment>();

        // Each entry pairs one target language (ObjectId) with the TB references that serve it; a
        // TB serving three languages gives three assignments.
        foreach (ResourceListForObject targetLangWithTBRefs in packageInfo.TermBases)
        {
            // Only the first reference with this TB's Guid per language is used; a duplicate in
            // the same list is ignored.
            var tbRef = targetLangWithTBRefs.Resources.Find(res => res.Guid == tbInfo.Guid);
            if (tbRef is not null)
            {
                // Name looks like "DesiredTBName#FilterGuid"
                string[] splitName = tbRef.Name.Split('#');
                // Everything after the first '#' up to the next one must be a Guid; a name with no
                // '#' throws IndexOutOfRangeException and a malformed Guid throws FormatException,
                // aborting the whole TB.
                Guid filterGuid = Guid.Parse(splitName[1]);
                // ObjectId is taken as the target language code, and Primary and ExcludeFromQA are
                // copied from the reference unchanged.
                assignments.Add(new TBProjectAssignment(targetLangWithTBRefs.ObjectId, tbRef.Primary, filterGuid, tbRef.ExcludeFromQA));
            }
        }
        return assignments;
    }
}
