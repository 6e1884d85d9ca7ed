/*
 * Declares JobSessionMode as an internal class with no members.
 */
namespace RentaZo.Common.Job
{
   internal class JobSessionMode
   {
   }
}
