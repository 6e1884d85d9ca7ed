/*
 * Holds the scope and find-where choices offered to the UI, plus the defaults to preselect. The
 * properties are get-only, but the lists are kept by reference, so later changes the caller makes
 * to them show through here. Nothing checks that the defaults appear in the offered lists.
 */
using System.Collections.Generic;
using RentaZo.Controls.FindReplace.Helpers;
using RentaZo.CoreStructures;
using RentaZo.Common;

namespace RentaZo.Controls.FindReplace.Model
{
    /// <summary>
    /// Collects the possible values of the scope and "find where" options. Doesn't change during the session.
    /// </summary>
    public class FindReplaceContext
    {
        public FindReplaceContext(List<UserFriendlyScopeNames> scopes, UserFriendlyScopeNames defaultScope, List<FindWhereScope> findWhereOptions, List<FindWhereScope> defaultFindWhereOptions)
        {
            Scopes = scopes;
            DefaultScope = defaultScope;
            FindWhereOptions = findWhereOptions;
            DefaultFindWhereOptions = defaultFindWhereOptions;
        }
        
        public List<UserFriendlyScopeNames> Scopes { get; }

        public UserFriendlyScopeNames DefaultScope { get; }

        public List<FindWhereScope> FindWhereOptions { get; }

        public List<FindWhereScope> DefaultFindWhereOptions { get; }
    }
}
