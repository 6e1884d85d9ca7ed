/*
 * Per-user profile flag, with DBKey holding the storage key as a constant.
 */
namespace RentaZo.Networking.Common.ServerConfig
{
    public class CommonProfileSettings
	{
		public const string DBKey = "User.CommonProfileSettings";
        
		public bool EnableDiscussionRelatedEmailNofitications;
        
        /// <summary>
        /// Leaves the flag false, unlike CreateDefault, which returns an instance with the flag set
        /// to true.
        /// </summary>
        public CommonProfileSettings()
        {
        }
        
        public CommonProfileSettings(bool enableDiscussionRelatedEmailNofitications)
        {
            EnableDiscussionRelatedEmailNofitications = enableDiscussionRelatedEmailNofitications;
        }
        
        public static CommonProfileSettings CreateDefault()
        {
			return new CommonProfileSettings(true);
        }
	}
}
