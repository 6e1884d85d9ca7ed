namespace RentaZo.Networking.DAL
{
	/// <summary>
	/// (In no part of the first commit; written from its caller, ServerProjectDAL, which turns a project's communication off when
	/// ActivationHandler.GetAuthCode gives 0 for it.) The licensed feature numbers the server's data access asks the activator about:
	/// the communication feature is the number 237's ChatManager and ForumManager ask for (4000).
	/// </summary>
	public static class QAFFeatures
	{
		public const int Communications = 4000;
	}
}
