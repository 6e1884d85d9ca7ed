namespace RentaZo.TranslationEnvironment
{
    /// <summary>
    /// Stored per project. The default constructor sets Master, and the full-argument constructor
    /// sets Remote.
    /// </summary>
    public enum ProjectType
    {
        Master,
        Handoff,
        LocalCopy,
        Remote,
        // Read from a registry entry whose type name this version does not know.
        Unknown,
        // A project listed from the server (not a local one).
        ServerProject,
        // Names the main chain's files (120's ProjectDocument parts, RentaZoApp) and 150 test a project's type against:
        // own values for a translation (Translation, OfflineTranslation, Managed) or online (OnlineLSP) project, a try-out
        // project and a local copy of a handoff package; the newer names of the kinds above are aliases (a local project
        // is a master project, an imported one came in a handoff package).
        Translation,
        OfflineTranslation,
        Managed,
        OnlineLSP,
        TryOut,
        HandoffPackageLocalCopy,
        Local = Master,
        Imported = Handoff,
        LocalCopyOfTeamProject = LocalCopy,
        // The main chain's name of a local project, the same kind as Master: a read-only checkout becomes Standalone in one
        // copy of 120's checkout job (Synchronization) and Local in the other (LogicAndData/LocalCopyProject).
        Standalone = Master,
        // A kind that 120 ProjectDocument.6 tests for (saved by name: an own value, numbered after HandoffPackageLocalCopy).
        OnlineFreelance = 13,
        // A monolingual review project (120's project overview); a registry entry that is never a local copy (120's
        // server project checkout) and a server project's handoff (120's project list).
        MonolingualReview = 14,
        InProject = 15,
        ServerHandoff = 16,
        // The other kind of local copy 120's document list names beside LocalCopy.
        MTMono = 17,
        // 120's local translations tab (document list and rows): a local copy of an online project (the newer LocalCopy).
        OnlineProject = LocalCopy,
        // Kinds that 120's local translations tab tests for (own values, numbered after MTMono): an outsourced project,
        // a crossboard project and its package.
        Outsource = 18,
        CrossboardProject = 19,
        CrossboardProjectPackage = 20,
        // The handoff kinds 120's local document rows show the handoff role and delivery deadline columns for.
        Split = 21,
        WordCount = 22,
        // The retyping kinds whose documents 120's local views list cannot remove.
        MonolingualRetyping = 23,
        AdvancedMonolingualRetyping = 24,
        // The kinds 120's project reports page (POVReportsCtrl) lets a perpetual Pro licence run post-translation analysis on:
        // a local revision project and an automated machine translation editing project (own values, numbered after the last).
        Revision = 25,
        AutomatedMTE = 26,
        // 120's project list sorts a template-based project (by its core type) apart from one that only carries the
        // template flag: an own value, numbered after the last.
        TemplateBased = 27,
        // The kind 120's manage projects details panel shows no offline details for (own value, numbered after the last).
        MSoffline = 28,
        // A meta project (a project grouping others), which 120's older dashboard functions list leaves out of its counts (own value, numbered after the last).
        Meta = 29,
        // A raw project (no documents imported yet), which 120's project list row shows with its own icon (own value, numbered after the last).
        Raw = 30,
        // A translation memory project, which 120's older BackupProjectController leaves out of a backup (own value, numbered after the last).
        TranslationMemoryProject = 31,
        // 120's older project list (ManageProjectsControl): a local project made from a TM export, which may be published like
        // a local one, and a server project from an incompatible older server, which cannot be opened (own values, numbered after the last).
        TmJson = 32,
        OldServerBadVersion = 33,
        // 120's older translations page (ProjectTranslationsControl): a freelance project, whose delivered handoff documents
        // it asks about before sending to the content source (own value, numbered after the last).
        Freelance = 34
    }
}
