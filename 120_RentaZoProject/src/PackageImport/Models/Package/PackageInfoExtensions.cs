/*
 * Lets callers test a PackageInfo for the document, translation memory or term base package
 * interfaces. Each method is a plain as cast, so a package that does not implement the requested
 * interface gives null rather than an exception. The non-generic overloads ask for the base item
 * type, and callers must check the result for null.
 */
namespace RentaZo.Project.PackageImport.Models.Package
{
	internal static class PackageInfoExtensions
	{
		public static IDocumentPackage<TDocument> AsDocumentPackage<TDocument>(this PackageInfo info) where TDocument : PackageDocument
			=> info as IDocumentPackage<TDocument>;

		public static IDocumentPackage<PackageDocument> AsDocumentPackage(this PackageInfo info)
			=> AsDocumentPackage<PackageDocument>(info);

		public static ITranslationMemoryPackage<TTranslationMemory> AsTranslationMemoryPackage<TTranslationMemory>(this PackageInfo info) where TTranslationMemory : PackageTranslationMemory
			=> info as ITranslationMemoryPackage<TTranslationMemory>;

		public static ITranslationMemoryPackage<PackageTranslationMemory> AsTranslationMemoryPackage(this PackageInfo info)
			=> AsTranslationMemoryPackage<PackageTranslationMemory>(info);

		public static ITermBasePackage<TTermBase> AsTermBasePackage<TTermBase>(this PackageInfo info) where TTermBase : PackageTermBase
			=> info as ITermBasePackage<TTermBase>;

		public static ITermBasePackage<PackageTermBase> AsTermBasePackage(this PackageInfo info)
			=> AsTermBasePackage<PackageTermBase>(info);
	}
}
