/*
 * Sets up free-text search over the project list. BuildRepo registers named, filterable elements
 * in an ElementRepository. ConfigureScopes then fetches each of those elements by name and
 * attaches keywords, operators and numeric ranks to the root scope and to each property's own
 * scope. Plain properties are lambdas over ProjectItemViewModel, while the nested IParse classes
 * read words themselves and write a finished predicate into the ParseState. Several properties are
 * made to share one Scope object, so keywords added through any of them reach all of them, and
 * ConfigureScopes relies on BuildRepo having already filled the same repository.
 */
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.Common.FreeTextSearchLogic.Language;
using RentaZo.Common.FreeTextSearchLogic.Parse;
using RentaZo.Common.Telemetry;
using RentaZo.CoreStructures;
using RentaZo.Languages;
using RentaZo.Licensing.Common;
using RentaZo.Project.ProjectList;
using RentaZo.Security;
using RentaZo.Security.Model;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.TranslationEnvironment;
using RentaZo.TranslationMemory.Common;
using RentaZo.DocConverterFramework.Sdk;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using Word = RentaZo.Common.FreeTextSearchLogic.Parse.Word;
using SearchScope = RentaZo.Common.FreeTextSearchLogic.Parse.Scope;

namespace RentaZo.Project
{
    /// <summary>
    /// Implements ICustomConfigurator for project search. It holds one parser instance and one
    /// analysis coordinator for its whole lifetime and hands out both through read-only properties.
    /// </summary>
    internal class ProjectSearchConfigurator : ICustomConfigurator
    {
        /// <summary>
        /// Created once per configurator and returned unchanged by Parser on every call.
        /// </summary>
        private IParser parser = new ParseByPropertiesAndTexts();
        public ProjectSearchConfigurator()
        {
            // The setter is private, so this constructor is the only place the coordinator is
            // assigned.
            this.AnalysisCoordinator = new LocalProjectSearchAnalysisCoordinator();
        }
        /// <summary>
        /// Each CreateProperty call pairs a display/lookup name with a lambda that reads the value
        /// from a ProjectItemViewModel. Name is the only entry passed true as its first flag. The
        /// nested classes added afterwards carry their own parsing logic.
        /// </summary>
        public void BuildRepo(ElementRepository repo)
        {
            repo.AddElement(Property.CreateProperty<ProjectItemViewModel, string>("Name", p => p.Name, true, true));
            repo.AddElement(Property.CreateProperty<ProjectItemViewModel, string>("Description", p => p.Description, false, true));
            // The operator is fetched from the repository by the name Equals, and this method
            // never adds it, so the repository must already hold that element when BuildRepo runs.
            repo.AddElement(Property.CreateProperty<ProjectItemViewModel, string>("Source", p => p.Model.CoreInfo.SourceLangCode, repo.GetElement<FilterOperator>("Equals"), false, true));
            // Falls back to the creation time when there is no deadline or it is the minimum
            // timestamp. A project with no deadline is therefore filtered as if it were due on the
            // day it was created. A real deadline is converted to local time.
            repo.AddElement(Property.CreateProperty<ProjectItemViewModel, DateTime>("Deadline", p => p.Deadline == null || p.Deadline.IsMinTimeStamp ? p.Created : p.Deadline.AsLocalDateTime(), false, true));
            repo.AddElement(Property.CreateProperty<ProjectItemViewModel, string>("CreatedBy", p => p.CreatedBy, false, true));
            repo.AddElement(Property.CreateProperty<ProjectItemViewModel, DateTime>("CreatedOn", p => p.Created, false, true));
            repo.AddElement(Property.CreateProperty<ProjectItemViewModel, DateTime>("LastAccessed", p => p.LastAccessed, false, true));
            // Filters on SortableSize unless a size qualifier below swaps in another measure.
            repo.AddElement(Property.CreateProperty<ProjectItemViewModel, int>("Size", p => p.SortableSize, false, true));
            repo.AddElement(Property.CreateProperty<ProjectItemViewModel, double>("Trprogress", p => p.ProgressTranslator, false, true));
            repo.AddElement(Property.CreateProperty<ProjectItemViewModel, double>("R1progress", p => p.ProgressReviewer1, false, true));
            repo.AddElement(Property.CreateProperty<ProjectItemViewModel, double>("R2progress", p => p.ProgressReviewer2, false, true));
            // True exactly when the project type is LocalCopy, which is the same test TypeProp
            // applies for CheckedOut.
            repo.AddElement(Property.CreateProperty<ProjectItemViewModel, bool>("Online", p => p.Model.CoreInfo.Type == ProjectType.LocalCopy, false, true));
            // Uses the same two project types that TypeProp matches for FromPackage.
            repo.AddElement(Property.CreateProperty<ProjectItemViewModel, bool>("Package", p => p.Model.CoreInfo.Type == ProjectType.Handoff || p.Model.CoreInfo.Type == ProjectType.HandoffPackageLocalCopy, false, true));
            // These elements implement IParse and build their predicates from the words that
            // follow them. The exception is SpecialText, which is a named marker that
            // ConfigureScopes exposes as a root keyword.
            repo.AddElement(new TargetProp());
            repo.AddElement(new TypeProp());
            repo.AddElement(new StatusProp());
            repo.AddElement(new SpecialText("NoDateRestriction"));
            repo.AddElement(new DomainProp());
            repo.AddElement(new ClientProp());
            repo.AddElement(new ProjectProp());
            repo.AddElement(new SubjectProp());

            // Each qualifier's callback assigns a stored expression to PropertyLambda on the
            // object it receives. Choosing, for example, WordQ after Size therefore compares
            // SizeInWords instead of SortableSize. The expressions are held in locals so that each
            // callback closes over its own one.
            Expression<Func<ProjectItemViewModel, int>> charExpr = p => p.SizeInCharacters;
            repo.AddElement(new Qualifier("CharacterQ", p => p.PropertyLambda = charExpr));

            Expression<Func<ProjectItemViewModel, int>> weightedCharExpr = p => p.SizeInWeightedCharacters;
            repo.AddElement(new Qualifier("WeightedCharacterQ", p => p.PropertyLambda = weightedCharExpr));

            Expression<Func<ProjectItemViewModel, int>> wordsExpr = p => p.SizeInWords;
            repo.AddElement(new Qualifier("WordQ", p => p.PropertyLambda = wordsExpr));

            Expression<Func<ProjectItemViewModel, int>> weightedWordsExpr = p => p.SizeInWeightedWords;
            repo.AddElement(new Qualifier("WeightedWordQ", p => p.PropertyLambda = weightedWordsExpr));

            Expression<Func<ProjectItemViewModel, int>> segmentsExpr = p => p.SizeInSegments;
            repo.AddElement(new Qualifier("SegmentQ", p => p.PropertyLambda = segmentsExpr));
        }
        /// <summary>
        /// Runs after BuildRepo and fetches every element by the exact name it was registered
        /// under. The second argument of AddPropertyKeyword groups keywords by number: 100 for the
        /// text fields, 200 for metadata, target, type, status and yes/no fields, 300 for dates and
        /// 400 for size and progress.
        /// </summary>
        public void ConfigureScopes(SearchScope scope, ElementRepository repo)
        {
            // The logical connectives are allowed at any position in a query.
            scope.AddKeywords(new List<string>()
                                {
                                    "And"
                                    ,"Or"
                                    ,"Not"
                                }, KeywordContext.Anywhere);
            scope.AddKeyword("NoDateRestriction", "NoDateRestriction", KeywordContext.Anywhere);

            var nameProp = repo.GetElement<Property>("Name");
            var createdByProp = repo.GetElement<Property>("CreatedBy");

            // Name and CreatedBy become keywords in the root scope, and the operators that may
            // follow them are then added to Name's own scope.
            scope.AddPropertyKeyword(nameProp, 100, KeywordContext.Anywhere);
            scope.AddPropertyKeyword(createdByProp, 100, KeywordContext.Anywhere);
            nameProp.Scope.AddKeywords(new List<string>()
                                        {
                                            "Equals"
                                            ,"NotEquals"
                                            ,"BeginsWith"
                                            ,"EndsWith"
                                            ,"Contains"
                                            ,"NotContains"
                                        }, KeywordContext.Anywhere);
            // CreatedBy takes the very same scope object, so it gets these six operators, and
            // anything added later through either property is shared by both.
            createdByProp.Scope = nameProp.Scope;

            var sourceProp = repo.GetElement<Property>("Source");
            // Source allows only Equals and NotEquals, registered with KeywordContext.All rather
            // than Anywhere.
            sourceProp.Scope.AddKeywords(new List<string>()
                                {
                                    "Equals"
                                    ,"NotEquals"
                                }, KeywordContext.All);
            // The keyword returned for Source is set to offer languages in a combo cell when
            // edited in the grid.
            var k = scope.AddPropertyKeyword(sourceProp, 100, KeywordContext.Anywhere);
            k.ShowLanguagesInEditGrid = true;
            k.EditGridCellType = EditGridCellTypes.Combo;

            var projectProp = repo.GetElement<Property>("Project");
            var domainProp = repo.GetElement<Property>("Domain");
            var clientProp = repo.GetElement<Property>("Client");
            var subjectProp = repo.GetElement<Property>("Subject");
            // The four metadata properties use Append as their suggestion mode.
            scope.AddPropertyKeyword(projectProp, 200, KeywordContext.Anywhere).SuggestionProviderMode = SuggestionProviderModes.Append;
            scope.AddPropertyKeyword(domainProp, 200, KeywordContext.Anywhere).SuggestionProviderMode = SuggestionProviderModes.Append;
            scope.AddPropertyKeyword(clientProp, 200, KeywordContext.Anywhere).SuggestionProviderMode = SuggestionProviderModes.Append;
            scope.AddPropertyKeyword(subjectProp, 200, KeywordContext.Anywhere).SuggestionProviderMode = SuggestionProviderModes.Append;

            // Empty and NotEmpty are the IDs that the metadata parsers test for. Suggestion ranks
            // 0 and 1 put Empty first, and both suggestions are shown in italics.
            projectProp.Scope.AddKeywords(new List<KeywordCreationParams>()
                                {
                                    new KeywordCreationParams("Empty", "ProjectMetas.Empty",500, KeywordContext.Anywhere){SuggestionRank = 0, SuggestionDisplayStyleIsItalic = true},
                                    new KeywordCreationParams("NotEmpty", "ProjectMetas.NotEmpty",500, KeywordContext.Anywhere){SuggestionRank = 1, SuggestionDisplayStyleIsItalic = true}
                                }
                          );

            // The chained assignment gives Domain, Client and Subject the Project scope. That
            // scope already holds Empty and NotEmpty, and each of those parsers reads this.Scope
            // to find them.
            domainProp.Scope = clientProp.Scope = subjectProp.Scope = projectProp.Scope;

            var deadlineProp = repo.GetElement<Property>("Deadline");
            var createdOnProp = repo.GetElement<Property>("CreatedOn");
            var lastAccessedProp = repo.GetElement<Property>("LastAccessed");
            scope.AddPropertyKeyword(deadlineProp, 300, KeywordContext.Anywhere);
            scope.AddPropertyKeyword(createdOnProp, 300, KeywordContext.Anywhere);
            scope.AddPropertyKeyword(lastAccessedProp, 300, KeywordContext.Anywhere);
            // LastAccessed and CreatedOn take Deadline's scope, so the Before, After, OnDay and
            // Between keywords added through createdOnProp below land in the one scope shared by
            // all three dates.
            lastAccessedProp.Scope = createdOnProp.Scope = deadlineProp.Scope;
            createdOnProp.Scope.AddKeywords(new List<string>()
                                {
                                    "Before"
                                    ,"After"
                                    ,"OnDay"
                                }, KeywordContext.Anywhere);
            // Between is added as an operator keyword rather than a plain keyword, and its
            // returned keyword gets ArgumentCount 3.
            createdOnProp.Scope.AddOperatorKeyword("Between", "Between", KeywordContext.Anywhere).ArgumentCount = 3;

            var sizeProp = repo.GetElement<Property>("Size");
            // Each qualifier is listed twice with the same first argument and a singular or plural
            // second argument, so both spellings map to one qualifier. Equals is paired with the
            // symbol "=", while ">" and "<" stand as themselves.
            sizeProp.Scope.AddKeywords(new List<KeywordCreationParams>()
                                    {
                                        new KeywordCreationParams("CharacterQ", "CharacterQ",KeywordContext.Anywhere, false)
                                        ,new KeywordCreationParams("WeightedCharacterQ", "WeightedCharacterQ",KeywordContext.Anywhere, false)
                                        ,new KeywordCreationParams("WordQ", "WordQ",KeywordContext.Anywhere, false)
                                        ,new KeywordCreationParams("WeightedWordQ", "WeightedWordQ",KeywordContext.Anywhere, false)
                                        ,new KeywordCreationParams("SegmentQ", "SegmentQ",KeywordContext.Anywhere, false)
                                        ,new KeywordCreationParams("CharacterQ", "CharactersQ",KeywordContext.Anywhere, false)
                                        ,new KeywordCreationParams("WeightedCharacterQ", "WeightedCharactersQ",KeywordContext.Anywhere, false)
                                        ,new KeywordCreationParams("WordQ", "WordsQ",KeywordContext.Anywhere, false)
                                        ,new KeywordCreationParams("WeightedWordQ", "WeightedWordsQ",KeywordContext.Anywhere, false)
                                        ,new KeywordCreationParams("SegmentQ", "SegmentsQ",KeywordContext.Anywhere, false)
                                        ,new KeywordCreationParams(">", ">",KeywordContext.Anywhere, false)
                                        ,new KeywordCreationParams("<", "<",KeywordContext.Anywhere, false)
                                        ,new KeywordCreationParams("Equals", "=",KeywordContext.Anywhere, false)
                                    }
                                );
            scope.AddPropertyKeyword(sizeProp, 400, KeywordContext.Anywhere);

            var TrprogressProp = repo.GetElement<Property>("Trprogress");
            var R1progressProp = repo.GetElement<Property>("R1progress");
            var R2progressProp = repo.GetElement<Property>("R2progress");

            // The three progress properties share Size's scope, so they accept the same qualifiers
            // and the same comparison operators.
            TrprogressProp.Scope = R1progressProp.Scope = R2progressProp.Scope = sizeProp.Scope;
            scope.AddPropertyKeyword(TrprogressProp, 400, KeywordContext.Anywhere);
            scope.AddPropertyKeyword(R1progressProp, 400, KeywordContext.Anywhere);
            scope.AddPropertyKeyword(R2progressProp, 400, KeywordContext.Anywhere);

            var targetProp = repo.GetElement<Property>("Target");
            // Target is ranked with the metadata group and offers languages when edited in the
            // grid.
            scope.AddPropertyKeyword(targetProp, 200, KeywordContext.Anywhere).ShowLanguagesInEditGrid = true;
            // These four operator IDs are the only ones that TargetProp.Parse accepts in front of
            // the language codes.
            targetProp.Scope.AddKeywords(new List<KeywordCreationParams>()
                                        {
                                            new KeywordCreationParams("Equals",200 ,KeywordContext.Anywhere)
                                            ,new KeywordCreationParams("NotEquals",200 ,KeywordContext.Anywhere)
                                            ,new KeywordCreationParams("Contains",200 ,KeywordContext.Anywhere)
                                            ,new KeywordCreationParams("NotContains",200 ,KeywordContext.Anywhere)
                                        }
                                        );

            // A separate scope is built for the boolean properties, so Yes, No and Equals are not
            // offered to any other property.
            SearchScope yesNoScope = new SearchScope(repo);
            yesNoScope.AddKeywords(new List<string>()
                                {
                                    "Yes"
                                    ,"No"
                                }, KeywordContext.Anywhere);
            yesNoScope.AddKeyword("Equals", "Equals", KeywordContext.All);

            var onlineProp = repo.GetElement<Property>("Online");
            var packageProp = repo.GetElement<Property>("Package");
            scope.AddPropertyKeyword(onlineProp, 200, KeywordContext.Anywhere);
            scope.AddPropertyKeyword(packageProp, 200, KeywordContext.Anywhere);
            // Both boolean properties have their default scopes replaced by the shared yes/no
            // scope after they have been registered at the root.
            packageProp.Scope = onlineProp.Scope = yesNoScope; ;

            var typeProp = repo.GetElement<Property>("Type");
            scope.AddPropertyKeyword(typeProp, 200, KeywordContext.Anywhere);
            // CheckedOut and FromPackage are the two IDs that TypeProp.Parse switches on.
            typeProp.Scope.AddKeywords(new List<KeywordCreationParams>()
                        {
                            new KeywordCreationParams("CheckedOut", 500,KeywordContext.Anywhere)
                            , new KeywordCreationParams("FromPackage", 500,KeywordContext.Anywhere)
                        }
                        );

            var statusProp = repo.GetElement<Property>("Status");
            scope.AddPropertyKeyword(statusProp, 200, KeywordContext.Anywhere);
            // InProgress and WrappedUp pick the state. Equals and NotEquals are the optional
            // leading words that StatusProp.Parse reads as plain or negated matching.
            statusProp.Scope.AddKeywords(new List<KeywordCreationParams>()
                        {
                              new KeywordCreationParams("InProgress", 500,KeywordContext.Anywhere)
                            , new KeywordCreationParams("WrappedUp", 500,KeywordContext.Anywhere)
                            ,new KeywordCreationParams("Equals",200 ,KeywordContext.Anywhere)
                            ,new KeywordCreationParams("NotEquals",200 ,KeywordContext.Anywhere)
                        }
                        );

        }

        /// <summary>
        /// Delegates every lookup to the shared resource manager instance using the given culture.
        /// </summary>
        public string GetLocalizedText(string key, CultureInfo cultureInfo)
        {
            return RentaZoResourceManager.Instance.GetTrickyString(key, cultureInfo);
        }

        public bool EFCoreBasedSearch => false;

        public IParser Parser { get { return this.parser; } }
        public IAnalysisCoordinatorBase AnalysisCoordinator
        {
            get;
            private set;
        }

        public string ResourcePrefix
        {
            get { return "ProjectSearch"; }
        }
        public string ShortDatePattern { get; }

        /// <summary>
        /// Parses an optional operator followed by a run of language codes and builds a predicate
        /// over the project's TargetLangCodes. The codes it recognises are taken from the full
        /// language list.
        /// </summary>
        private class TargetProp : Property, IParse
        {
            /// <summary>
            /// Lower-cased codes of every known language, built once when the instance is
            /// constructed.
            /// </summary>
            private List<string> languageCodes;
            public TargetProp() : base("Target", typeof(object), false, false)
            {
                this.languageCodes = RentaZo.Languages.Language.Languages.Select(l => l.LangCode.ToLower()).ToList();
            }
            public bool Parse(ref int pos, List<Word> words, SearchScope scope, ParseState parseState)
            {
                if (words.Count <= pos)
                    return false;
                // With no operator word present, the filter means "contains all". For example, "de
                // fr" keeps only projects that target both languages.
                string op = "Contains";
                // Only these four IDs are taken from the keywords that match in the passed scope.
                // Any other matching keyword is treated as if no operator were given.
                Keyword keyword = scope.GetAllMatchingKeywords(words[pos].Text).FirstOrDefault(e => e.ID == "Equals" || e.ID == "NotEquals" || e.ID == "Contains" || e.ID == "NotContains");
                if (keyword != null)
                {
                    pos++;
                    op = keyword.ID;
                }
                // Returns false when an operator was the last word and nothing follows it.
                if (words.Count <= pos)
                    return false;
                List<string> strList = new List<string>();
                // Consumes consecutive words that are known language codes, compared
                // case-insensitively, and stops at the first word that is not one or at the end of
                // the list.
                while (isLanguage(words[pos].Text))
                {
                    strList.Add(words[pos].Text);
                    pos++;
                    if (words.Count <= pos)
                        break;
                }
                if (strList.Count == 0)
                {
                    return false;
                }

                // Steps back so pos points at the last consumed code rather than past it. For the
                // words [Contains, de, fr, Name] starting at 0, the loop ends at 3 and pos is left
                // at 2.
                pos--;
                LambdaExpression lambda = null;
                // Contains requires every listed code to be among the targets, compared with
                // OrdinalIgnoreCase. "de fr" matches targets {de, fr, it} but not {de, it}.
                // NotContains negates this, so it is true unless all the listed codes are present.
                if (op == "Contains")
                    lambda = (Expression<Func<ProjectItemViewModel, bool>>)(sp => strList.All(a => sp.Model.CoreInfo.TargetLangCodes.Contains(a, StringComparer.OrdinalIgnoreCase)));
                else if (op == "NotContains")
                    lambda = (Expression<Func<ProjectItemViewModel, bool>>)(sp => !strList.All(a => sp.Model.CoreInfo.TargetLangCodes.Contains(a, StringComparer.OrdinalIgnoreCase)));
                else
                {
                    if (op == "Equals")
                    {
                        // Matches only projects with exactly one target, and only the first listed
                        // code is compared. "Equals de fr" therefore matches a project whose
                        // single target is de.
                        lambda = (Expression<Func<ProjectItemViewModel, bool>>)(sp => sp.Model.CoreInfo.TargetLangCodes.Length == 1
                                                                                       && strList.First().ToLower() == sp.Model.CoreInfo.TargetLangCodes[0].ToLower());
                    }
                    else if (op == "NotEquals")
                    {
                        // Compares the first listed code with the project's first target code,
                        // ignoring case.
                        lambda = (Expression<Func<ProjectItemViewModel, bool>>)(sp => strList.First().ToLower() != sp.Model.CoreInfo.TargetLangCodes[0].ToLower());
                    }
                }

                // Publishes the result and marks parsing as finished, so no further words are read
                // for this property.
                parseState.Property = this;
                parseState.FullLambda = lambda;
                parseState.Phase = ParsePhase.Completed;
                return true;
            }
            /// <summary>
            /// Lower-cases the word before the lookup, so "DE" and "de" are treated the same.
            /// </summary>
            private bool isLanguage(string lang)
            {
                return this.languageCodes.Contains(lang.ToLower());
            }
        }
        /// <summary>
        /// Reads a single value word with no leading operator and maps it to a predicate on the
        /// project type.
        /// </summary>
        private class TypeProp : Property, IParse
        {
            public TypeProp() : base("Type", typeof(object), false, true)
            { }

            public bool Parse(ref int pos, List<Word> words, SearchScope scope, ParseState parseState)
            {
                if (words.Count <= pos)
                    return false;

                // Takes the first keyword of any ID that matches the word in the passed scope, and
                // returns false when none matches.
                Keyword op = scope.GetAllMatchingKeywords(words[pos].Text).FirstOrDefault();
                if (op == null)
                    return false;

                Expression<Func<ProjectItemViewModel, bool>> func = null;
                switch (op.ID)
                {
                    case "CheckedOut":
                        // CheckedOut tests the same LocalCopy condition as the Online property.
                        func = (Expression<Func<ProjectItemViewModel, bool>>)(p => p.Model.CoreInfo.Type == ProjectType.LocalCopy);
                        break;
                    case "FromPackage":
                        func = (Expression<Func<ProjectItemViewModel, bool>>)(p => p.Model.CoreInfo.Type == ProjectType.Handoff || p.Model.CoreInfo.Type == ProjectType.HandoffPackageLocalCopy);
                        break;
                }

                parseState.Property = this;
                parseState.FullLambda = func;
                parseState.Phase = ParsePhase.Completed;
                return true;
            }
        }

        /// <summary>
        /// Reads an optional Equals or NotEquals word followed by a state word, and turns the pair
        /// into a predicate on ProjectState.
        /// </summary>
        private class StatusProp : Property, IParse
        {
            public StatusProp() : base("Status", typeof(bool), false, true)
            { }

            public bool Parse(ref int pos, List<Word> words, SearchScope scope, ParseState parseState)
            {
                if (words.Count <= pos)
                    return false;

                // Despite its name, this variable holds either Equals or NotEquals, and only
                // NotEquals actually negates.
                Keyword negation = scope.GetAllMatchingKeywords(words[pos].Text).FirstOrDefault(e => e.ID == "Equals" || e.ID == "NotEquals");
                if (negation != null)
                    pos++;
                if (words.Count <= pos)
                    return false;
                Keyword op = scope.GetAllMatchingKeywords(words[pos].Text).FirstOrDefault();
                if (op == null)
                    return false;

                // This parameter is used only to build the negated wrapper lambda below.
                ParameterExpression pe = Expression.Parameter(typeof(ProjectItemViewModel), "p");
                LambdaExpression lambda;
                Expression<Func<ProjectItemViewModel, bool>> func = null;
                switch (op.ID)
                {
                    case "InProgress":
                        // InProgress means any state other than WrappedUp, so every other state
                        // counts as in progress.
                        func = (Expression<Func<ProjectItemViewModel, bool>>)(p => p.Model.CoreInfo.ProjectState != ProjectState.WrappedUp);
                        break;
                    case "WrappedUp":
                        func = (Expression<Func<ProjectItemViewModel, bool>>)(p => p.Model.CoreInfo.ProjectState == ProjectState.WrappedUp);
                        break;
                }
                // For NotEquals, the chosen predicate is invoked on a new parameter and wrapped in
                // Not. "NotEquals WrappedUp" thus becomes !(state == WrappedUp). With Equals or no
                // operator, the predicate is used as it is.
                if (negation != null && negation.ID == "NotEquals")
                    lambda = Expression.Lambda(Expression.Not(Expression.Invoke(func, new Expression[] { pe })), pe);
                else
                    lambda = func;

                parseState.Property = this;
                parseState.FullLambda = lambda;
                parseState.Phase = ParsePhase.Completed;
                return true;
            }
        }

        /// <summary>
        /// Matches a single word against MetaDomain, or applies Empty or NotEmpty. It looks
        /// keywords up in its own shared metadata scope rather than in the scope passed in.
        /// </summary>
        private class DomainProp : Property, IParse
        {
            public DomainProp() : base("Domain", typeof(object), false, true)
            { }

            public bool Parse(ref int pos, List<Word> words, SearchScope scope, ParseState parseState)
            {
                if (words.Count <= pos)
                    return false;

                Keyword keyword = this.Scope.GetAllMatchingKeywords(words[pos].Text).FirstOrDefault();

                Expression<Func<ProjectItemViewModel, bool>> lambda = null;
                // The position is copied because a lambda cannot capture a ref parameter. The
                // predicate reads words[fpos] each time it is evaluated.
                int fpos = pos;
                if (keyword == null)
                {
                    // A plain word is compared case-insensitively through ToLower, and a null
                    // MetaDomain never matches. "Domain Legal" matches a project whose domain is
                    // "legal".
                    lambda = (Expression<Func<ProjectItemViewModel, bool>>)(p => p.MetaDomain != null && p.MetaDomain.ToLower() == words[fpos].StringValue.ToLower());
                }
                else if (keyword.ID == "Empty")
                {
                    // Empty matches both null and the empty string, and NotEmpty below requires
                    // neither.
                    lambda = (Expression<Func<ProjectItemViewModel, bool>>)(p => p.MetaDomain == null || p.MetaDomain == "");
                }
                else if (keyword.ID == "NotEmpty")
                {
                    lambda = (Expression<Func<ProjectItemViewModel, bool>>)(p => p.MetaDomain != null && p.MetaDomain != "");
                }

                parseState.Property = this;
                parseState.FullLambda = lambda;
                parseState.Phase = ParsePhase.Completed;
                return true;
            }
        }
        /// <summary>
        /// Follows the same pattern as DomainProp, applied to MetaClient and using the same shared
        /// Empty/NotEmpty scope.
        /// </summary>
        private class ClientProp : Property, IParse
        {
            public ClientProp() : base("Client", typeof(object), false, true)
            { }

            public bool Parse(ref int pos, List<Word> words, SearchScope scope, ParseState parseState)
            {
                if (words.Count <= pos)
                    return false;

                Keyword keyword = this.Scope.GetAllMatchingKeywords(words[pos].Text).FirstOrDefault();

                Expression<Func<ProjectItemViewModel, bool>> lambda = null;
                // Copied for the same reason as in DomainProp: the lambda cannot capture the ref
                // parameter pos.
                int fpos = pos;
                if (keyword == null)
                {
                    // Compares case-insensitively and excludes projects whose MetaClient is null.
                    lambda = (Expression<Func<ProjectItemViewModel, bool>>)(p => p.MetaClient != null && p.MetaClient.ToLower() == words[fpos].StringValue.ToLower());
                }
                else if (keyword.ID == "Empty")
                {
                    lambda = (Expression<Func<ProjectItemViewModel, bool>>)(p => p.MetaClient == null || p.MetaClient == "");
                }
                else if (keyword.ID == "NotEmpty")
                {
                    lambda = (Expression<Func<ProjectItemViewModel, bool>>)(p => p.MetaClient != null && p.MetaClient != "");
                }

                parseState.Property = this;
                parseState.FullLambda = lambda;
                parseState.Phase = ParsePhase.Completed;
                return true;
            }
        }
        /// <summary>
        /// Follows the same pattern as DomainProp, applied to MetaProject. This property's scope is
        /// the one the other three metadata properties share.
        /// </summary>
        private class ProjectProp : Property, IParse
        {
            public ProjectProp() : base("Project", typeof(object), false, true)
            { }

            public bool Parse(ref int pos, List<Word> words, SearchScope scope, ParseState parseState)
            {
                if (words.Count <= pos)
                    return false;

                Keyword keyword = this.Scope.GetAllMatchingKeywords(words[pos].Text).FirstOrDefault();

                Expression<Func<ProjectItemViewModel, bool>> lambda = null;
                // The copy of pos lets the predicate capture a plain local instead of the ref
                // parameter.
                int fpos = pos;
                if (keyword == null)
                {
                    // Compares MetaProject with the word's StringValue, ignoring case. Null values
                    // never match.
                    lambda = (Expression<Func<ProjectItemViewModel, bool>>)(p => p.MetaProject != null && p.MetaProject.ToLower() == words[fpos].StringValue.ToLower());
                }
                else if (keyword.ID == "Empty")
                {
                    lambda = (Expression<Func<ProjectItemViewModel, bool>>)(p => p.MetaProject == null || p.MetaProject == "");
                }
                else if (keyword.ID == "NotEmpty")
                {
                    lambda = (Expression<Func<ProjectItemViewModel, bool>>)(p => p.MetaProject != null && p.MetaProject != "");
                }

                parseState.Property = this;
                parseState.FullLambda = lambda;
                parseState.Phase = ParsePhase.Completed;
                return true;
            }
        }
        /// <summary>
        /// Follows the same pattern as DomainProp, applied to MetaSubject and using the shared
        /// metadata scope.
        /// </summary>
        private class SubjectProp : Property, IParse
        {
            public SubjectProp() : base("Subject", typeof(object), false, true)
            { }

            public bool Parse(ref int pos, List<Word> words, SearchScope scope, ParseState parseState)
            {
                if (words.Count <= pos)
                    return false;

                Keyword keyword = this.Scope.GetAllMatchingKeywords(words[pos].Text).FirstOrDefault();

                Expression<Func<ProjectItemViewModel, bool>> lambda = null;
                // Copied so that the closure below can refer to the word position.
                int fpos = pos;
                if (keyword == null)
                {
                    // Compares case-insensitively, so "Subject Finance" matches a project whose
                    // subject is "FINANCE". A null MetaSubject never matches.
                    lambda = (Expression<Func<ProjectItemViewModel, bool>>)(p => p.MetaSubject != null && p.MetaSubject.ToLower() == words[fpos].StringValue.ToLower());
                }
                else if (keyword.ID == "Empty")
                {
                    lambda = (Expression<Func<ProjectItemViewModel, bool>>)(p => p.MetaSubject == null || p.MetaSubject == "");
                }
                else if (keyword.ID == "NotEmpty")
                {
                    lambda = (Expression<Func<ProjectItemViewModel, bool>>)(p => p.MetaSubject != null && p.MetaSubject != "");
                }


                // Stores the predicate and completes parsing after consuming only the word at pos.
                parseState.Property = this;
                parseState.FullLambda = lambda;
                parseState.Phase = ParsePhase.Completed;
                return true;
            }
        }
    }
}
