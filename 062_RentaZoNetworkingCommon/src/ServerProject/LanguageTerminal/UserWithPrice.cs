/*
 * Abstract serializable base for a user with pricing data. It holds an id, user Guid, name, target
 * language, optional LT vendor id, vendor type, activity and status. Three subclasses add nothing,
 * a PricingStrategy, or a flat fee amount with a currency. The KnownType attributes let a
 * DataContractSerializer accept these subclasses wherever the base type is declared. Empty,
 * StrategyBased and FlatFeeBased test the runtime type, so an object's price kind is fixed by the
 * constructor that created it.
 */
using System;
using System.Runtime.Serialization;
using RentaZo.Networking.Common.LanguageTerminal.UC3;
using RentaZo.Networking.Common.LanguageTerminal.Data;
using RentaZo.Security.LT;


namespace RentaZo.Networking.Common.ServerProject.LanguageTerminal
{
	[Serializable]
	[KnownType(typeof(UserWithoutPrice))]
	[KnownType(typeof(UserWithStrategyBasedPrice))]
	[KnownType(typeof(UserWithFlatFeeBasedPrice))]
	public abstract class UserWithPrice
	{
		public readonly int Id;
		public readonly Guid UserSid;
		public readonly string UserName;
		public readonly string TargetLanguage;
		/// <summary>
		/// Nullable, so a user can have no LT vendor id while VendorLTType still holds a value.
		/// </summary>
		public readonly Guid? VendorLTId;
		public readonly LTUserType VendorLTType;
		public readonly UC3ProjectActivities Activity;
		public readonly int Status;

		public UserWithPrice(
			int id, 
			Guid userSid, 
			string userName, 
			string targetLanguage, 
			Guid? vendorLTId, 
			LTUserType vendorLTType,
			UC3ProjectActivities activity, 
			int status)
		{
			this.Id = id;
			this.UserSid = userSid;
			this.UserName = userName;
			this.TargetLanguage = targetLanguage;
			this.VendorLTId = vendorLTId;
			this.VendorLTType = vendorLTType;
			this.Activity = activity;
			this.Status = status;
		}

		/// <summary>
		/// Uses an `is` check, so this is also true for any class derived from UserWithoutPrice.
		/// For any other subclass, all three type properties are false.
		/// </summary>
		public bool Empty
		{
			get { return this is UserWithoutPrice; }
		}

		public bool StrategyBased
		{
			get { return this is UserWithStrategyBasedPrice; }
		}

		public bool FlatFeeBased
		{
			get { return this is UserWithFlatFeeBasedPrice; }
		}
	}
	[Serializable]
	public class UserWithoutPrice : UserWithPrice
	{
		public UserWithoutPrice(
			int id, 
			Guid userSid, 
			string userName, 
			string targetLanguage, 
			Guid? vendorLTId,			
			LTUserType vendorLTType,
			UC3ProjectActivities activity, 
			int status)
			: base(id, userSid, userName, targetLanguage, vendorLTId, vendorLTType, activity, status)
		{

		}
	}
	[Serializable]
	public class UserWithStrategyBasedPrice : UserWithPrice
	{
		/// <summary>
		/// The strategy object stored as given. The constructor does not check it for null.
		/// </summary>
		public readonly PricingStrategy PricingStrategy;

		public UserWithStrategyBasedPrice(
			int id, 
			Guid userSid, 
			string userName, 
			string targetLanguage,
			Guid? vendorLTId,
			LTUserType vendorLTType,
			UC3ProjectActivities activity, 
			int status, 
			PricingStrategy pricingStrategy)
			: base(id, userSid, userName, targetLanguage, vendorLTId, vendorLTType, activity, status)
		{
			this.PricingStrategy = pricingStrategy;
		}
	}
	[Serializable]
	public class UserWithFlatFeeBasedPrice : UserWithPrice
	{
		public readonly decimal Amount;
		public readonly string Currency;

		/// <summary>
		/// Amount and Currency are stored without validation. Nothing here ties the amount to a
		/// currency format.
		/// </summary>
		public UserWithFlatFeeBasedPrice(
			int id, 
			Guid userSid, 
			string userName, 
			string targetLanguage, 
			Guid? vendorLTId,
			LTUserType vendorLTType,
			UC3ProjectActivities activity, 
			int status, 
			decimal amount, string currency)
			: base(id, userSid, userName, targetLanguage, vendorLTId, vendorLTType, activity, status)
		{
			this.Amount = amount;
			this.Currency = currency;
		}
	}
}
