/*
 * Models a user who can be assigned, identified by a Guid and shown by name, plus two special
 * entries: an empty item with Guid.Empty and an "add people" entry with a fixed Guid and a
 * localized label. Equality and hashing use only the Guid, so the name never affects comparisons,
 * lookups or duplicate detection.
 */
using System;
using System.Text;
using RentaZo.Common;

namespace RentaZo.Project
{
    class AssignableServerUser
    {
        public Guid UserGuid { get; private set; }
        public string UserName { get; private set; }

        private AssignableServerUser()
        {
        }

        public AssignableServerUser(Guid userGuid, string userName)
        {
            this.UserGuid = userGuid;
            this.UserName = userName;
        }

        public static AssignableServerUser CreateEmptyItem()
        {
            return new AssignableServerUser() { UserGuid = Guid.Empty, UserName = string.Empty };
        }

        /// <summary>
        /// Fixed marker Guid for the add-new entry; any instance carrying it is reported as add-new
        /// by IsAddNewItem.
        /// </summary>
        private static Guid NewItemGuid = new Guid("d9234cf6-9127-471e-a488-cd10a9d3f925");
        public static AssignableServerUser CreateAddNewItem()
        {
            return new AssignableServerUser() { UserGuid = NewItemGuid, UserName = RentaZoResourceManager.Instance.GetString("Project.ServerProject.AddPeople") };
        }

        /// <summary>
        /// The user argument must not be null, since its Guid is read directly.
        /// </summary>
        public static bool IsAddNewItem(AssignableServerUser user)
        {
            if (user.UserGuid.Equals(NewItemGuid))
                return true;

            return false;
        }

        /// <summary>
        /// Returns false for null or any object that is not an AssignableServerUser, and true
        /// whenever the Guids match, even if the names differ.
        /// </summary>
        public override bool Equals(object obj)
        {
            AssignableServerUser cast1 = obj as AssignableServerUser;
            if (cast1 == null)
                return false;

            return cast1.UserGuid.Equals(this.UserGuid);
        }

        public override int GetHashCode()
        {
            return this.UserGuid.GetHashCode();
        }
    }
}
