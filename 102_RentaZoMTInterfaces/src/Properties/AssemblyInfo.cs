using System.Runtime.CompilerServices;

// ISessionWithChangeTracking and TranslationResultWithChangeTracking are internal, yet the translation
// environment (183, 074) and the pseudo-MT plug-in (116) use them.
[assembly: InternalsVisibleTo("RentaZo.TranslationEnvironment.Common")]
[assembly: InternalsVisibleTo("RentaZo.TranslationEnvironment")]
[assembly: InternalsVisibleTo("RentaZo.PseudoMT")]
