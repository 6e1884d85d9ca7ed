/*
 * Keeps a password only in DPAPI-encrypted form for the current user. Setting ClearText stores its
 * encrypted text and also sets Hash, whose encrypted copy is serialized while the decrypted hash
 * is cached in a non-serialized field.
 */
using System;
using System.Runtime.Serialization;
using Bridarix.Utils;
using Bridarix.Utils.Security;

namespace RentaZo.Security
{
	[Serializable]
	class Password
	{
		public string ClearText
		{
			get
			{
				if (passwordClearTextForStoring != null && !string.IsNullOrEmpty(passwordClearTextForStoring))
				{
					return DPAPIHelper.Decrypt(passwordClearTextForStoring, DPAPIHelper.Store.CurrentUser);
				}

				return null;
			}
			set
			{
				passwordClearTextForStoring = DPAPIHelper.Encrypt(value, DPAPIHelper.Store.CurrentUser);
				Hash = CryptoHelper.HashPassword(value);
			}
		}

		public string Hash
		{
			get
			{
				// After deserialization the cache is null, so the hash is decrypted from its
				// stored copy on first read.
				if (hash == null && !string.IsNullOrEmpty(passwordForStoring))
				{
					hash = DPAPIHelper.Decrypt(passwordForStoring, DPAPIHelper.Store.CurrentUser);
				}

				return hash;
			}
			set
			{
				hash = value;
				passwordForStoring = DPAPIHelper.Encrypt(hash, DPAPIHelper.Store.CurrentUser);
			}
		}

		public string ClearTextOrHash
		{
			get { return ClearText ?? Hash; }
		}

		public bool IsHashed
		{
			get
			{
				// True whenever no clear text is stored, for example when only Hash was set.
				return ClearText == null;
			}
		}

		/// <summary>
		/// It's needed when ServerInfo objects get cloned before serializing.  Need a clone that
		/// holds the DPAPI-encrypted password.
		/// </summary>
		public Password Clone()
		{
			return new Password() { hash = hash, passwordForStoring = passwordForStoring, passwordClearTextForStoring = passwordClearTextForStoring };
		}

		string passwordForStoring = string.Empty;

		[NonSerialized] private string hash;

		/// <summary>
		/// OptionalField lets data serialized without this field still deserialize, leaving it
		/// null.
		/// </summary>
		[OptionalField]
		private string passwordClearTextForStoring;
	}
}
