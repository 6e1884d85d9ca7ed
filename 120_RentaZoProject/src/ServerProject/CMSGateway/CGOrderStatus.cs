/*
 * Order states with explicit values 0 to 5, so the numbers stay fixed even if members are
 * reordered.
 */
namespace RentaZo.Project.ServerProject.CMSGateway
{
    internal enum CGOrderStatus
    {
        New = 0,

        InProgress = 1,

        Warning = 2,

        Cancelled = 3,

        Completed = 4,

        Delivered = 5
    }
}
