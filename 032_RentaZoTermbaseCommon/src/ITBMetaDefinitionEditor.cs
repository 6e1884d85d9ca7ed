namespace RentaZo.Termbase.Common
{
	/// <summary>
	/// Editor of a termbase metadata definition, as each definition hands it out.
	/// </summary>
	public interface ITBMetaDefinitionEditor
	{
	}
}
