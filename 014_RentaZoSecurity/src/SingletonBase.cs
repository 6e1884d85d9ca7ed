namespace RentaZo.Security
{
	/// <summary>
	/// Base of a class with one process-wide instance: Instance is the instance last constructed
	/// (ClientSessionManagerLogic and ClientSessionStore take constructor arguments, so their owners make them).
	/// </summary>
	public abstract class SingletonBase<T> where T : SingletonBase<T>
	{
		protected SingletonBase()
		{
			Instance = (T)this;
		}

		public static T Instance { get; private set; }
	}
}
