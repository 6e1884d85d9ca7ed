/*
 * Registers protobuf-net field layouts for framework and shared types on a given RuntimeTypeModel,
 * so those types can be serialized without contract attributes. Each method records a marker
 * string in a per-model list and returns early if it is already there, so repeated calls on one
 * model add fields once, while separate models each get their own registration. Field numbers are
 * fixed per type and must match on both ends of the wire.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Security.Cryptography;
using RentaZo.Activator.Common;
using RentaZo.Common.WCFCommunication;
using RentaZo.Common.ResFx;
using ProtoBuf.Meta;

namespace RentaZo.Common.WCFCommunication
{
	public static class ProtobufExtensions
	{
		/// <summary>
		/// Maps each model to the markers of the registrations done on it; entries are never
		/// removed, so every model passed in stays referenced for the life of the process.
		/// </summary>
		private static ConcurrentDictionary<RuntimeTypeModel, List<string>> AddedParameters =
			new ConcurrentDictionary<RuntimeTypeModel, List<string>>();

		private static void AddModelToDictionaryIfNeeded(RuntimeTypeModel model)
		{
			// TryAdd keeps the first list if two threads race, so both later lock the same list
			// object.
			AddedParameters.TryAdd(model, new List<string>());
		}

		private const string RsaParametersAdded = nameof(RsaParametersAdded);
		public static void AddRSAParameters(this RuntimeTypeModel model)
		{
			AddModelToDictionaryIfNeeded(model);
			// The check-then-add runs under a lock on the per-model List, so concurrent first
			// calls on one model register only once.
			lock (AddedParameters[model])
			{
				if (AddedParameters[model].Contains(RsaParametersAdded))
				{
					return;
				}

				// Add with applyDefaultBehaviour false returns the existing MetaType once
				// RSAParameters is known, so fields are appended to one type; numbers 1 to 8
				// follow alphabetical member order.
				model.Add(typeof(RSAParameters), false)
					.AddField(1, "D");
				model.Add(typeof(RSAParameters), false)
					.AddField(2, "DQ");
				model.Add(typeof(RSAParameters), false)
					.AddField(3, "DP");
				model.Add(typeof(RSAParameters), false)
					.AddField(4, "Exponent");
				model.Add(typeof(RSAParameters), false)
					.AddField(5, "InverseQ");
				model.Add(typeof(RSAParameters), false)
					.AddField(6, "Modulus");
				model.Add(typeof(RSAParameters), false)
					.AddField(7, "P");
				model.Add(typeof(RSAParameters), false)
					.AddField(8, "Q");

				// The marker is recorded inside the lock, so a caller waiting on the lock sees it
				// and returns without adding fields again.
				AddedParameters[model].Add(RsaParametersAdded);
			}
		}

		private const string RentaZoVersionAdded = nameof(RentaZoVersionAdded);
		public static void AddRentaZoVersion(this RuntimeTypeModel model)
		{
			AddModelToDictionaryIfNeeded(model);
			lock (AddedParameters[model])
			{
				if (AddedParameters[model].Contains(RentaZoVersionAdded))
				{
					return;
				}

				// Numbering is alphabetical, Build 1, Major 2, Minor 3, not version order;
				// changing these numbers breaks data exchanged with peers using the current
				// layout.
				model.Add(typeof(RentaZoVersion), false)
					.AddField(1, "Build");
				model.Add(typeof(RentaZoVersion), false)
					.AddField(2, "Major");
				model.Add(typeof(RentaZoVersion), false)
					.AddField(3, "Minor");

				AddedParameters[model].Add(RentaZoVersionAdded);
			}
		}

		private const string HeavyResourceFilterInfoAdded = nameof(HeavyResourceFilterInfoAdded);
		public static void AddHeavyResourceFilterInfo(this RuntimeTypeModel model)
		{
			AddModelToDictionaryIfNeeded(model);
			lock (AddedParameters[model])
			{
				if (AddedParameters[model].Contains(HeavyResourceFilterInfoAdded))
				{
					return;
				}

				model.Add(typeof(HeavyResourceFilterInfo), false)
					.AddField(1, "DoNotCheckLookupRights");
				model.Add(typeof(HeavyResourceFilterInfo), false)
					.AddField(2, "SourceLangCode");
				model.Add(typeof(HeavyResourceFilterInfo), false)
					.AddField(3, "TargetLangCode");
				model.Add(typeof(HeavyResourceFilterInfo), false)
					.AddField(4, "LazyLanguageCheck");
				model.Add(typeof(HeavyResourceFilterInfo), false)
					.AddField(5, "OnlyPublished");

				AddedParameters[model].Add(HeavyResourceFilterInfoAdded);
			}
		}

		private const string AccountTypeInfoAdded = nameof(AccountTypeInfoAdded);
		public static void AddAccountTypeInfo(this RuntimeTypeModel model)
		{
			AddModelToDictionaryIfNeeded(model);
			lock (AddedParameters[model])
			{
				if (AddedParameters[model].Contains(AccountTypeInfoAdded))
				{
					return;
				}

				model.Add(typeof(AccountTypeInfo), false)
					.AddField(1, "DisplayName");
				model.Add(typeof(AccountTypeInfo), false)
					.AddField(2, "IsOriginType");
				model.Add(typeof(AccountTypeInfo), false)
					.AddField(3, "Key");

				AddedParameters[model].Add(AccountTypeInfoAdded);
			}
		}

		private const string ExceptionAdded = nameof(ExceptionAdded);
		public static void AddException(this RuntimeTypeModel model)
		{
			AddModelToDictionaryIfNeeded(model);
			lock (AddedParameters[model])
			{
				if (AddedParameters[model].Contains(ExceptionAdded))
				{
					return;
				}

				// Numbering starts at 3 and maps only Source, HelpLink, HResult and
				// InnerException; InnerException refers back to Exception, so nested exceptions
				// reuse this same mapping.
				model.Add(typeof(Exception), false)
					.AddField(3, "Source");
				model.Add(typeof(Exception), false)
					.AddField(4, "HelpLink");
				model.Add(typeof(Exception), false)
					.AddField(5, "HResult");
				model.Add(typeof(Exception), false)
					.AddField(6, "InnerException");

				AddedParameters[model].Add(ExceptionAdded);
			}
		}
	}
}
