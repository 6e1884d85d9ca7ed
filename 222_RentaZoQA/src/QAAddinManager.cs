using System.Threading;
using System.Threading.Tasks;
using RentaZo.Common.Async;
using RentaZo.QA.QAAddins;

namespace RentaZo.QA
{
	/// <summary>
	/// The program's one QA add-in manager: Init gives it the program's context at start, and it is made once the
	/// modules are loaded (EnsureCreatedAsync) or on first use.
	/// </summary>
	public static class QAAddinManager
	{
		private static IQAAddinManagerContext context;

		private static readonly LazyEx<QAAddinManagerLogic> lazyInstance = new LazyEx<QAAddinManagerLogic>(
			() => new QAAddinManagerLogic(context), LazyThreadSafetyMode.ExecutionAndPublication);

		public static QAAddinManagerLogic Instance => lazyInstance.Value;

		public static void Init(IQAAddinManagerContext addinManagerContext)
		{
			context = addinManagerContext;
		}

		public static Task EnsureCreatedAsync()
		{
			return lazyInstance.EnsureCreatedSafeAsync();
		}
	}
}
