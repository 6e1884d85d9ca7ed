using System;
using System.Linq;
using Roles = RentaZo.CoreStructures.DocumentAssignmentRoles;

namespace RentaZo.Translation.Progress
{
	/// <summary>
	/// The progress counts of a document and the calculations based on them.
	/// </summary>
	public partial class DocumentProgressCounts
	{
		/// <summary>
		/// Null marks a role that is not relevant to the document; the public counts read it as 0.
		/// </summary>
		private readonly int? translatorConfirmed;
		private readonly int? reviewer1Confirmed;
		private readonly int? reviewer2Confirmed;
		private readonly bool[] relevantRoles;

		public DocumentProgressCounts(int? translatorConfirmed, int? reviewer1Confirmed, int? reviewer2Confirmed, int all)
		{
			this.translatorConfirmed = translatorConfirmed;
			this.reviewer1Confirmed = reviewer1Confirmed;
			this.reviewer2Confirmed = reviewer2Confirmed;
			// Built once from the nullable counts; a role is relevant when its count was given.
			this.relevantRoles = new[] { IsTranslatorRelevant, IsReviewer1Relevant, IsReviewer2Relevant };
			this.All = all;
		}

		/// <summary>
		/// The translator confirmed count.
		/// </summary>
		public int TranslatorConfirmed => this.translatorConfirmed ?? 0;

		/// <summary>
		/// The reviewer 1 confirmed count.
		/// </summary>
		public int Reviewer1Confirmed => this.reviewer1Confirmed ?? 0;

		/// <summary>
		/// The reviewer 2 confirmed count.
		/// </summary>
		public int Reviewer2Confirmed => this.reviewer2Confirmed ?? 0;

		/// <summary>
		/// The total count.
		/// </summary>
		public int All { get; }

		/// <summary>
		/// Gets the completed amount for translator.
		/// </summary>
		/// <seealso cref="GetSumCompleted"/>
		public int TranslatorCompleted => this.TranslatorConfirmed + this.Reviewer1Confirmed + this.Reviewer2Confirmed;

		/// <summary>
		/// Gets the completed amount for reviewer 1.
		/// </summary>
		/// <seealso cref="GetSumCompleted"/>
		public int Reviewer1Completed => this.Reviewer1Confirmed + this.Reviewer2Confirmed;

		/// <summary>
		/// Gets the completed amount for reviewer 2.
		/// </summary>
		/// <seealso cref="GetSumCompleted"/>
		public int Reviewer2Completed => this.Reviewer2Confirmed;

		/// <summary>
		/// Gets the number of relevant roles.
		/// </summary>
		/// <returns>The number of relevant roles.</returns>
		public int GetRelevantRoleCount()
		{
			return relevantRoles.Count(isRelevant => isRelevant);
		}

		/// <summary>
		/// Gets the sum of completed amounts over all relevant roles.
		/// </summary>
		/// <returns>The sum of the completed amounts.</returns>
		public int GetSumCompleted()
		{
			// Only relevant roles add, which matches the role count used as the multiplier in the
			// calculator.
			int sum = 0;

			if (IsTranslatorRelevant)
			{
				sum += this.TranslatorCompleted;
			}

			if (IsReviewer1Relevant)
			{
				sum += this.Reviewer1Completed;
			}

			if (IsReviewer2Relevant)
			{
				sum += this.Reviewer2Completed;
			}

			return sum;
		}

		/// <summary>
		/// Gets the completed amount for the specified role.
		/// </summary>
		/// <param name="role">The <see cref="Roles"/>.</param>
		public int GetCompletedCountForRole(ushort role)
		{
			switch (role)
			{
				case Roles.Translator: return TranslatorCompleted;
				case Roles.Reviewer1: return Reviewer1Completed;
				case Roles.Reviewer2: return Reviewer2Completed;
				// Roles outside the three above throw rather than returning 0.
				default: throw new ArgumentOutOfRangeException(nameof(role), role.ToString());
			}
		}
	}
}
