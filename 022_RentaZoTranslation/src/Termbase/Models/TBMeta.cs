/*
 * A name and value pair for one meta row in a term's details.
 */
namespace RentaZo.Translation.Termbase.Models;

public class TBMeta
{
	public string Name { get; set; }

	public string Value { get; set; }

	public TBMeta(string name, string value)
	{
		Name = name;
		Value = value;
	}
}
