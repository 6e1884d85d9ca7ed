/*
 * Four writing states, declared in the order UnInitialized, Header, Content, Done, so their
 * numeric values run from 0 to 3.
 */
namespace RentaZo.Termbase.Common.CellBased;

public enum WriteStates
{
	UnInitialized,
	Header,
	Content,
	Done
}
