// Stand-in for ObjSel._DSOP_INIT_INFO of the object picker interop assembly (Interop.ObjSel):
// the dialog's start-up settings. No caller reads its fields, so none are declared.
namespace ObjSel
{
	public struct _DSOP_INIT_INFO
	{
	}
}
