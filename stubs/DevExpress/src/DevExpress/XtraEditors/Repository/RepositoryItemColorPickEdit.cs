// Stand-in for DevExpress XtraEditors Repository (not served by any registry): only the members the program's files call.
namespace DevExpress.XtraEditors.Repository;

public class RepositoryItemColorPickEdit : RepositoryItemButtonEdit { }
