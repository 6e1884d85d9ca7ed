using System;
using System.Collections.Generic;
using System.Linq;

using RentaZo.Common;
using RentaZo.Common.ResFx;

namespace RentaZo.TranslationEnvironment.ProjectTemplate
{
	/// <summary>
	/// Resource information for project templates.
	/// </summary>
	[Serializable()]
	[System.Diagnostics.DebuggerDisplay("Guid = {Guid}, Name = {Name}, FileName = {FileName}, Status = {Status}")]
	public class ProjectTemplateResourceInfo : ResourceInfo
	{
		/// <summary>
		/// Tag under which source language is registered in addin-specific metadata
		/// </summary>
		public const string Tag_SourceLanguage = "SourceLanguage";
		/// <summary>
		/// Tag under which target languages are registered in addin-specific metadata
		/// </summary>
		public const string Tag_TargetLanguages = "TargetLanguages";

		/// <summary>
		/// The source language code related to the project template. This is an IETF language tag.
		/// </summary>
		public string SourceLanguage;
		
		/// <summary>
		/// The target language codes related to the project template (list of IETF language tags).
		/// </summary>
		public List<string> TargetLanguages;

		/// <summary>
		/// Empty constructor for serialization.
		/// </summary>
		public ProjectTemplateResourceInfo()
		{
			// Start with no source language and an empty, non-null target list, so callers can add
			// to TargetLanguages without a null check.
			this.SourceLanguage = null;
			this.TargetLanguages = new List<string> ();
		}

		/// <summary>
		/// Constructs a new project template resource info without remote information.
		/// Package delivery may be handled later.
		/// </summary>
		/// <param name="guid">The guid of the resource.</param>
		/// <param name="name">The name of the resource.</param>
		/// <param name="description">The description of the resource.</param>
		/// <param name="isReadonly">Whether the user of this API has the right to change the resource.</param>
		/// <param name="isDefault">Whether this resource is a default one. They can't be removed or edited in any way</param>
		public ProjectTemplateResourceInfo(Guid guid, string name, string description, bool isReadonly, bool isDefault)
			: base(guid, name, description, isReadonly, isDefault)
		{
			// Same defaults as the serialization constructor: the source language is set later and
			// the target list starts empty.
			this.SourceLanguage = null;
			this.TargetLanguages = new List<string> ();
		}

		/// <summary>
		/// Constructs a new project template resource info with full information.
		/// </summary>
		/// <param name="guid">The guid of the resource.</param>
		/// <param name="name">The name of the resource.</param>
		/// <param name="description">The description of the resource.</param>
		/// <param name="isReadonly">Whether the user of this API has the right to change the resource.</param>
		/// <param name="isDefault">Whether this resource is a default one. They can't be removed or edited in any way</param>
		/// <param name="directory">The directory name of your resource, where you should store all your files.</param>
		/// <param name="fileName">The file name which points to the most important file of your resource.</param>
		/// <param name="operationState">The operation state of the last operation RentaZo performed on your resource.</param>
		/// <param name="lastOperationResultInfo">Result of your last operation, including error messages and exception details.</param>
		/// <param name="remoteInfo">Remote information about this resource.</param>
		/// <param name="isPublished">Whether this resource is the published version.</param>
		/// <param name="timeStamp">When the resource was created, changed or imported.</param>
		/// <param name="sourceLanguage">Source language of the project template (IETF language tag).</param>
		/// <param name="targetLanguages">Target languages of the project template (list of IETF language tags).</param>
		public ProjectTemplateResourceInfo(Guid guid, string name, string description, bool isReadonly, bool isDefault, 
						string directory, string fileName, OperationState operationState, 
						ResultInfo lastOperationResultInfo, RemoteResourceInfo remoteInfo, bool isPublished, DateTime timeStamp,
						string sourceLanguage, List<string> targetLanguages)
			: base(guid, name, description, isReadonly, isDefault, directory, fileName, operationState, 
			       lastOperationResultInfo, remoteInfo, isPublished, timeStamp)
		{
			// The target list is stored as given, not copied, so the caller and this object share
			// one list.
			this.SourceLanguage = sourceLanguage;
			// A null argument leaves TargetLanguages null, which CopyUpdatablePropsTo would later
			// fail on.
			this.TargetLanguages = targetLanguages;
		}

		/// <summary>
		/// Creates a new ResourceInfo object bearing all the information this ResourceInfo object does.
		/// </summary>
		/// <returns>Returns a copy of your resource info.</returns>
		public override ResourceInfo Clone()
		{
			// This copy passes the same TargetLanguages list instance, so adding to or removing
			// from the clone's list also changes this object's list.
			return new ProjectTemplateResourceInfo(Guid, Name, Description, IsReadonly, IsDefault, Directory, FileName, OperationState, LastOperationResult, RemoteInfo, IsPublished, TimeStamp,
				this.SourceLanguage, this.TargetLanguages);
		}

		/// <summary>
		/// Copies all the <b>updatable</b> properties of this info to another ResourceInfo.
		/// </summary>
		/// <remarks>
		/// <para>Some properties of the resource info are only writable in one case:<br />
		/// If you've just issued <see cref="IResourceManager.LoadResourceInfo"/>, you can modify all
		/// the selected resource info members. The result of the operation is returned by 
		/// <see cref="IResourceManager.ApplyResourceInfo"/> which doesn't take updatable properties
		/// into account. It calls on this method to overwrite everything <b>included</b> in the list
		/// of updatable members at the time of its issuing. Any non-updatable property 
		/// remains unchanged.</para>
		/// </remarks>
		/// <param name="targetInfo">The target resource info object.</param>
		public override void CopyUpdatablePropsTo(ResourceInfo targetInfo)
		{
			// The base class copies its own updatable members first; this override then adds the
			// language fields.
			base.CopyUpdatablePropsTo(targetInfo);
			
			// The cast throws InvalidCastException if the target is a different ResourceInfo
			// subclass.
			ProjectTemplateResourceInfo pr = (ProjectTemplateResourceInfo)targetInfo;
			pr.SourceLanguage = this.SourceLanguage;
			// Unlike Clone, this gives the target its own copy of the list, so later edits on
			// either side stay separate.
			pr.TargetLanguages = this.TargetLanguages.Select (l => l).ToList ();
		}
	}
}
