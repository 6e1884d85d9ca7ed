/*
 * Declares autocorrect contracts: a controller with options, a look-back count and two
 * string-to-pair lookups, and an environment that exposes one.
 */
using Bridarix.Utils;

namespace EditBox
{
    //AUTOCORRECT
    public interface IAutoCorrectController
    {
        ExternalAutoCorrectOptions ExternalOptions { get; }

        int LookBack { get; }

        StringPair LongestRightSideMatch(string source);

        StringPair AlgorithmicAutoCorrect(string source);
    }

    public interface IAutoCorrectEnvironment
    {
        IAutoCorrectController IAutoCorrectController { get; }
    }
}
