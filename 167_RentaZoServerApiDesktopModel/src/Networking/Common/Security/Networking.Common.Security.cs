/*
 * Defines immutable request and response messages: one response carrying a status code, a byte
 * payload and a file size, plus requests for listing groups, object permissions and filtered users
 * and for creating groups and users. Each record implements value equality, hashing, a text form,
 * a copy constructor and deconstruction explicitly. All of these read the fields in the same
 * declaration order. Values enter through the positional constructor or the init accessors and are
 * never changed afterwards. The records share no state with one another, and no call order is
 * required beyond constructing before reading.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text;
using RentaZo.Networking.Common.Security;
using RentaZo.Security;
namespace RentaZo.Server.Api.Desktop.Model.Networking.Common.Security
{
    /// <summary>
    /// Response holding a numeric RETURN code, the file bytes and a separate fileSize; nothing here
    /// ties fileSize to data.Length, so the two can disagree.
    /// </summary>
    public record GetCsvFileBytes_RESPONSE : IEquatable<GetCsvFileBytes_RESPONSE>
    {
		private readonly int _return;

		/// <summary>
		/// Holds the array reference itself, so equality, hashing and copying all act on that
		/// reference and never on the bytes inside it.
		/// </summary>
		private readonly byte[] _data;

		private readonly long _fileSize;

		public GetCsvFileBytes_RESPONSE(int RETURN, byte[] data, long fileSize)
		{
			_return = RETURN;
			_data = data;
			_fileSize = fileSize;
		}

		/// <summary>
		/// Equals compares this exact runtime type, so an instance of a derived record that
		/// overrides it never equals a base instance with the same field values.
		/// </summary>
		protected virtual Type EqualityContract => typeof(GetCsvFileBytes_RESPONSE);

		public int RETURN
		{
			get
			{
				return _return;
			}
			// An init accessor may assign a readonly field because it runs only during
			// construction or in an object initializer.
			init
			{
				_return = value;
			}
		}
		public byte[] data
		{
			get
			{
				return _data;
			}
			init
			{
				_data = value;
			}
		}
		public long fileSize
		{
			get
			{
				return _fileSize;
			}
			init
			{
				_fileSize = value;
			}
		}

		/// <summary>
		/// Defaults are RETURN 0, data null and fileSize 0; with data null, PrintMembers writes
		/// nothing after "data = ", because StringBuilder.Append(object) appends nothing for null.
		/// </summary>
		public GetCsvFileBytes_RESPONSE() : this(0, null, 0L) {}

		/// <summary>
		/// Produces text such as "GetCsvFileBytes_RESPONSE { RETURN = 0, data = System.Byte[],
		/// fileSize = 12 }"; the space before the closing brace is added only because PrintMembers
		/// returns true.
		/// </summary>
		public override string ToString()
		{
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.Append("GetCsvFileBytes_RESPONSE");
			stringBuilder.Append(" { ");
			if (PrintMembers(stringBuilder))
			{
				stringBuilder.Append(' ');
			}
			stringBuilder.Append('}');
			return stringBuilder.ToString();
		}

		protected virtual bool PrintMembers(StringBuilder builder)
		{
			// Throws InsufficientExecutionStackException when the stack is nearly exhausted, so
			// deeply nested printing ends with that exception instead of a process-ending stack
			// overflow.
			RuntimeHelpers.EnsureSufficientExecutionStack();
			builder.Append("RETURN = ");
			builder.Append(RETURN.ToString());
			builder.Append(", data = ");
			// Appending the array as an object calls the array's ToString, which gives its type
			// name and none of its bytes.
			builder.Append((object)data);
			builder.Append(", fileSize = ");
			builder.Append(fileSize.ToString());
			return true;
		}

		public override int GetHashCode()
		{
			// Starts from the type's hash, then for each field in declaration order computes h = h
			// * -1521134295 + fieldHash, wrapping on overflow. An int hashes to itself, so RETURN
			// = 5 adds 5 at the second step. The array term is a reference hash, so equal bytes
			// held in different arrays usually give different hashes.
			return (((EqualityComparer<Type>.Default.GetHashCode(EqualityContract) * -1521134295) + EqualityComparer<int>.Default.GetHashCode(_return)) * -1521134295 + EqualityComparer<byte[]>.Default.GetHashCode(_data)) * -1521134295 + EqualityComparer<long>.Default.GetHashCode(_fileSize);
		}

		/// <summary>
		/// Checks in order: same reference, non-null, same EqualityContract, then each field left
		/// to right, stopping at the first mismatch.
		/// </summary>
		public virtual bool Equals(GetCsvFileBytes_RESPONSE? other)
		{
			if ((object)this == other)
			{
				return true;
			}
			// Arrays are compared by reference, so two responses whose separate arrays hold
			// identical bytes are not equal.
			if ((object)other != null && EqualityContract == other.EqualityContract && EqualityComparer<int>.Default.Equals(_return, other._return) && EqualityComparer<byte[]>.Default.Equals(_data, other._data))
			{
				return EqualityComparer<long>.Default.Equals(_fileSize, other._fileSize);
			}
			return false;
		}

		/// <summary>
		/// Used by with-expressions; the new instance shares the same byte array, so writing into
		/// one copy's data changes what the other copy sees.
		/// </summary>
		protected GetCsvFileBytes_RESPONSE(GetCsvFileBytes_RESPONSE original)
		{
			_return = original._return;
			_data = original._data;
			_fileSize = original._fileSize;
		}

		/// <summary>
		/// Allows var (code, bytes, size) = response; the out parameters come in the same order as
		/// the positional constructor's parameters.
		/// </summary>
		public void Deconstruct(out int RETURN, out byte[] data, out long fileSize)
		{
			RETURN = this.RETURN;
			data = this.data;
			fileSize = this.fileSize;
		}
    }
	/// <summary>
	/// Request naming a user by Sid, with an optional project Guid; a null Guid is a distinct value
	/// for equality and hashing, never equal to any real Guid.
	/// </summary>
	public record ListGroupsOfUser_REQUEST : IEquatable<ListGroupsOfUser_REQUEST>
	{
		private readonly Sid _userSid;

		private readonly Guid? _serverProjectGuid;

		public ListGroupsOfUser_REQUEST(Sid userSid, Guid? serverProjectGuid)
		{
			_userSid = userSid;
			_serverProjectGuid = serverProjectGuid;
		}

		protected virtual Type EqualityContract => typeof(ListGroupsOfUser_REQUEST);

		public Sid userSid
		{
			get
			{
				return _userSid;
			}
			init
			{
				_userSid = value;
			}
		}
		public Guid? serverProjectGuid
		{
			get
			{
				return _serverProjectGuid;
			}
			init
			{
				_serverProjectGuid = value;
			}
		}

		/// <summary>
		/// Parameterless form uses default(Sid) and a null project Guid.
		/// </summary>
		public ListGroupsOfUser_REQUEST() : this(default(Sid), default(Guid?)) {}

		public override string ToString()
		{
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.Append("ListGroupsOfUser_REQUEST");
			stringBuilder.Append(" { ");
			if (PrintMembers(stringBuilder))
			{
				stringBuilder.Append(' ');
			}
			stringBuilder.Append('}');
			return stringBuilder.ToString();
		}

		protected virtual bool PrintMembers(StringBuilder builder)
		{
			RuntimeHelpers.EnsureSufficientExecutionStack();
			builder.Append("userSid = ");
			builder.Append(userSid.ToString());
			builder.Append(", serverProjectGuid = ");
			// A Guid? without a value prints as nothing, so an absent project shows as
			// "serverProjectGuid = " followed directly by the closing part.
			builder.Append(serverProjectGuid.ToString());
			return true;
		}

		public override int GetHashCode()
		{
			// The Sid term comes from EqualityComparer<Sid>.Default, which defers to Sid's own
			// equality and hashing, so this hash is only as consistent as that type's.
			return (EqualityComparer<Type>.Default.GetHashCode(EqualityContract) * -1521134295 + EqualityComparer<Sid>.Default.GetHashCode(_userSid)) * -1521134295 + EqualityComparer<Guid?>.Default.GetHashCode(_serverProjectGuid);
		}

		public virtual bool Equals(ListGroupsOfUser_REQUEST? other)
		{
			if ((object)this == other)
			{
				return true;
			}
			// Two requests with null project Guids can still be equal here; Guid? values match
			// when both are null or both hold the same Guid.
			if ((object)other != null && EqualityContract == other.EqualityContract && EqualityComparer<Sid>.Default.Equals(_userSid, other._userSid))
			{
				return EqualityComparer<Guid?>.Default.Equals(_serverProjectGuid, other._serverProjectGuid);
			}
			return false;
		}

		protected ListGroupsOfUser_REQUEST(ListGroupsOfUser_REQUEST original)
		{
			_userSid = original._userSid;
			_serverProjectGuid = original._serverProjectGuid;
		}

		public void Deconstruct(out Sid userSid, out Guid? serverProjectGuid)
		{
			userSid = this.userSid;
			serverProjectGuid = this.serverProjectGuid;
		}
	}
	/// <summary>
	/// Request with an optional project Guid and two flags, includeDeactivated and localOnly, both
	/// false in the parameterless form.
	/// </summary>
	public record ListGroups_REQUEST : IEquatable<ListGroups_REQUEST>
	{
		private readonly Guid? _serverProjectGuid;

		private readonly bool _includeDeactivated;

		private readonly bool _localOnly;

		public ListGroups_REQUEST(Guid? serverProjectGuid, bool includeDeactivated, bool localOnly)
		{
			_serverProjectGuid = serverProjectGuid;
			_includeDeactivated = includeDeactivated;
			_localOnly = localOnly;
		}

		protected virtual Type EqualityContract => typeof(ListGroups_REQUEST);

		public Guid? serverProjectGuid
		{
			get
			{
				return _serverProjectGuid;
			}
			init
			{
				_serverProjectGuid = value;
			}
		}
		public bool includeDeactivated
		{
			get
			{
				return _includeDeactivated;
			}
			init
			{
				_includeDeactivated = value;
			}
		}
		public bool localOnly
		{
			get
			{
				return _localOnly;
			}
			init
			{
				_localOnly = value;
			}
		}

		public ListGroups_REQUEST() : this(default(Guid?), false, false) {}

		public override string ToString()
		{
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.Append("ListGroups_REQUEST");
			stringBuilder.Append(" { ");
			if (PrintMembers(stringBuilder))
			{
				stringBuilder.Append(' ');
			}
			stringBuilder.Append('}');
			return stringBuilder.ToString();
		}

		protected virtual bool PrintMembers(StringBuilder builder)
		{
			RuntimeHelpers.EnsureSufficientExecutionStack();
			builder.Append("serverProjectGuid = ");
			builder.Append(serverProjectGuid.ToString());
			builder.Append(", includeDeactivated = ");
			builder.Append(includeDeactivated.ToString());
			builder.Append(", localOnly = ");
			builder.Append(localOnly.ToString());
			return true;
		}

		public override int GetHashCode()
		{
			// A bool hashes to 1 for true and 0 for false. With includeDeactivated true and
			// localOnly false, the last two steps are (h * -1521134295 + 1) * -1521134295 + 0.
			// Swapping the two flags generally changes the result, so the field order must stay
			// fixed.
			return ((EqualityComparer<Type>.Default.GetHashCode(EqualityContract) * -1521134295 + EqualityComparer<Guid?>.Default.GetHashCode(_serverProjectGuid)) * -1521134295 + EqualityComparer<bool>.Default.GetHashCode(_includeDeactivated)) * -1521134295 + EqualityComparer<bool>.Default.GetHashCode(_localOnly);
		}

		public virtual bool Equals(ListGroups_REQUEST? other)
		{
			if ((object)this == other)
			{
				return true;
			}
			// The project Guid and includeDeactivated are compared first; localOnly is compared
			// only when both match.
			if ((object)other != null && EqualityContract == other.EqualityContract && EqualityComparer<Guid?>.Default.Equals(_serverProjectGuid, other._serverProjectGuid) && EqualityComparer<bool>.Default.Equals(_includeDeactivated, other._includeDeactivated))
			{
				return EqualityComparer<bool>.Default.Equals(_localOnly, other._localOnly);
			}
			return false;
		}

		/// <summary>
		/// Every field is a value type, so a with-expression gives a copy that shares nothing
		/// mutable with the original.
		/// </summary>
		protected ListGroups_REQUEST(ListGroups_REQUEST original)
		{
			_serverProjectGuid = original._serverProjectGuid;
			_includeDeactivated = original._includeDeactivated;
			_localOnly = original._localOnly;
		}

		public void Deconstruct(out Guid? serverProjectGuid, out bool includeDeactivated, out bool localOnly)
		{
			serverProjectGuid = this.serverProjectGuid;
			includeDeactivated = this.includeDeactivated;
			localOnly = this.localOnly;
		}
	}
	/// <summary>
	/// Request for the permission details of one object Guid, qualified by a PCREnum value; the
	/// parameterless form uses default values for both.
	/// </summary>
	public record ListObjectPermissionsDetails_REQUEST : IEquatable<ListObjectPermissionsDetails_REQUEST>
	{
		private readonly Guid _objectGuid;

		private readonly PCREnum _pcrEnum;

		public ListObjectPermissionsDetails_REQUEST(Guid objectGuid, PCREnum pcrEnum)
		{
			_objectGuid = objectGuid;
			_pcrEnum = pcrEnum;
		}

		protected virtual Type EqualityContract => typeof(ListObjectPermissionsDetails_REQUEST);

		public Guid objectGuid
		{
			get
			{
				return _objectGuid;
			}
			init
			{
				_objectGuid = value;
			}
		}
		public PCREnum pcrEnum
		{
			get
			{
				return _pcrEnum;
			}
			init
			{
				_pcrEnum = value;
			}
		}

		public ListObjectPermissionsDetails_REQUEST() : this(default(Guid), default(PCREnum)) {}

		public override string ToString()
		{
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.Append("ListObjectPermissionsDetails_REQUEST");
			stringBuilder.Append(" { ");
			if (PrintMembers(stringBuilder))
			{
				stringBuilder.Append(' ');
			}
			stringBuilder.Append('}');
			return stringBuilder.ToString();
		}

		protected virtual bool PrintMembers(StringBuilder builder)
		{
			RuntimeHelpers.EnsureSufficientExecutionStack();
			builder.Append("objectGuid = ");
			builder.Append(objectGuid.ToString());
			builder.Append(", pcrEnum = ");
			// The text for pcrEnum comes from that type's own ToString.
			builder.Append(pcrEnum.ToString());
			return true;
		}

		public override int GetHashCode()
		{
			// Same combining scheme as the other records, with the object Guid term added before
			// the PCREnum term.
			return (EqualityComparer<Type>.Default.GetHashCode(EqualityContract) * -1521134295 + EqualityComparer<Guid>.Default.GetHashCode(_objectGuid)) * -1521134295 + EqualityComparer<PCREnum>.Default.GetHashCode(_pcrEnum);
		}

		public virtual bool Equals(ListObjectPermissionsDetails_REQUEST? other)
		{
			if ((object)this == other)
			{
				return true;
			}
			// The PCREnum value is compared only after the object Guids match.
			if ((object)other != null && EqualityContract == other.EqualityContract && EqualityComparer<Guid>.Default.Equals(_objectGuid, other._objectGuid))
			{
				return EqualityComparer<PCREnum>.Default.Equals(_pcrEnum, other._pcrEnum);
			}
			return false;
		}

		protected ListObjectPermissionsDetails_REQUEST(ListObjectPermissionsDetails_REQUEST original)
		{
			_objectGuid = original._objectGuid;
			_pcrEnum = original._pcrEnum;
		}

		public void Deconstruct(out Guid objectGuid, out PCREnum pcrEnum)
		{
			objectGuid = this.objectGuid;
			pcrEnum = this.pcrEnum;
		}
	}
	/// <summary>
	/// Request for permission details of several objects at once; the list is held by reference and
	/// can be null, which the parameterless form uses.
	/// </summary>
	public record ListObjectsPermissionsDetails_REQUEST : IEquatable<ListObjectsPermissionsDetails_REQUEST>
	{
		private readonly List<Guid> _objectGuid;

		private readonly PCREnum _pcrEnum;

		public ListObjectsPermissionsDetails_REQUEST(List<Guid> objectGuid, PCREnum pcrEnum)
		{
			_objectGuid = objectGuid;
			_pcrEnum = pcrEnum;
		}

		protected virtual Type EqualityContract => typeof(ListObjectsPermissionsDetails_REQUEST);

		public List<Guid> objectGuid
		{
			get
			{
				return _objectGuid;
			}
			init
			{
				_objectGuid = value;
			}
		}
		public PCREnum pcrEnum
		{
			get
			{
				return _pcrEnum;
			}
			init
			{
				_pcrEnum = value;
			}
		}

		public ListObjectsPermissionsDetails_REQUEST() : this(null, default(PCREnum)) {}

		public override string ToString()
		{
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.Append("ListObjectsPermissionsDetails_REQUEST");
			stringBuilder.Append(" { ");
			if (PrintMembers(stringBuilder))
			{
				stringBuilder.Append(' ');
			}
			stringBuilder.Append('}');
			return stringBuilder.ToString();
		}

		protected virtual bool PrintMembers(StringBuilder builder)
		{
			RuntimeHelpers.EnsureSufficientExecutionStack();
			builder.Append("objectGuid = ");
			// Appending the list as an object prints the list's type name, not the Guids it
			// contains.
			builder.Append((object)objectGuid);
			builder.Append(", pcrEnum = ");
			builder.Append(pcrEnum.ToString());
			return true;
		}

		public override int GetHashCode()
		{
			// EqualityComparer<List<Guid>>.Default gives a reference-based hash, so two lists with
			// the same Guids generally hash differently.
			return (EqualityComparer<Type>.Default.GetHashCode(EqualityContract) * -1521134295 + EqualityComparer<List<Guid>>.Default.GetHashCode(_objectGuid)) * -1521134295 + EqualityComparer<PCREnum>.Default.GetHashCode(_pcrEnum);
		}

		public virtual bool Equals(ListObjectsPermissionsDetails_REQUEST? other)
		{
			if ((object)this == other)
			{
				return true;
			}
			// Lists are compared by reference: requests built from separate lists holding the same
			// Guids are unequal, while two requests sharing one list are equal.
			if ((object)other != null && EqualityContract == other.EqualityContract && EqualityComparer<List<Guid>>.Default.Equals(_objectGuid, other._objectGuid))
			{
				return EqualityComparer<PCREnum>.Default.Equals(_pcrEnum, other._pcrEnum);
			}
			return false;
		}

		/// <summary>
		/// The copy shares the list, so adding to or removing from objectGuid through either
		/// instance changes both.
		/// </summary>
		protected ListObjectsPermissionsDetails_REQUEST(ListObjectsPermissionsDetails_REQUEST original)
		{
			_objectGuid = original._objectGuid;
			_pcrEnum = original._pcrEnum;
		}

		public void Deconstruct(out List<Guid> objectGuid, out PCREnum pcrEnum)
		{
			objectGuid = this.objectGuid;
			pcrEnum = this.pcrEnum;
		}
	}
	/// <summary>
	/// Request to list users matching a UserFilterOptions value, with includeDeleted deciding
	/// whether deleted users are asked for.
	/// </summary>
	public record ListUsersFiltered_REQUEST : IEquatable<ListUsersFiltered_REQUEST>
	{
		private readonly UserFilterOptions _filterOptions;

		private readonly bool _includeDeleted;

		public ListUsersFiltered_REQUEST(UserFilterOptions filterOptions, bool includeDeleted)
		{
			_filterOptions = filterOptions;
			_includeDeleted = includeDeleted;
		}

		protected virtual Type EqualityContract => typeof(ListUsersFiltered_REQUEST);

		public UserFilterOptions filterOptions
		{
			get
			{
				return _filterOptions;
			}
			init
			{
				_filterOptions = value;
			}
		}
		public bool includeDeleted
		{
			get
			{
				return _includeDeleted;
			}
			init
			{
				_includeDeleted = value;
			}
		}

		/// <summary>
		/// The parameterless form leaves filterOptions null and includeDeleted false.
		/// </summary>
		public ListUsersFiltered_REQUEST() : this(null, false) {}

		public override string ToString()
		{
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.Append("ListUsersFiltered_REQUEST");
			stringBuilder.Append(" { ");
			if (PrintMembers(stringBuilder))
			{
				stringBuilder.Append(' ');
			}
			stringBuilder.Append('}');
			return stringBuilder.ToString();
		}

		protected virtual bool PrintMembers(StringBuilder builder)
		{
			RuntimeHelpers.EnsureSufficientExecutionStack();
			builder.Append("filterOptions = ");
			// If filterOptions is null nothing is printed for it; otherwise its own ToString
			// supplies the text.
			builder.Append((object)filterOptions);
			builder.Append(", includeDeleted = ");
			builder.Append(includeDeleted.ToString());
			return true;
		}

		public override int GetHashCode()
		{
			// Whether two filters with equal settings hash alike depends on UserFilterOptions
			// overriding GetHashCode; without such an override the hash is reference-based.
			return (EqualityComparer<Type>.Default.GetHashCode(EqualityContract) * -1521134295 + EqualityComparer<UserFilterOptions>.Default.GetHashCode(_filterOptions)) * -1521134295 + EqualityComparer<bool>.Default.GetHashCode(_includeDeleted);
		}

		public virtual bool Equals(ListUsersFiltered_REQUEST? other)
		{
			if ((object)this == other)
			{
				return true;
			}
			// Filter equality likewise follows UserFilterOptions' own Equals; includeDeleted is
			// compared only after the filters match.
			if ((object)other != null && EqualityContract == other.EqualityContract && EqualityComparer<UserFilterOptions>.Default.Equals(_filterOptions, other._filterOptions))
			{
				return EqualityComparer<bool>.Default.Equals(_includeDeleted, other._includeDeleted);
			}
			return false;
		}

		protected ListUsersFiltered_REQUEST(ListUsersFiltered_REQUEST original)
		{
			// The copy keeps the same filterOptions reference, so any change made inside that
			// object is seen by both instances.
			_filterOptions = original._filterOptions;
			_includeDeleted = original._includeDeleted;
		}

		public void Deconstruct(out UserFilterOptions filterOptions, out bool includeDeleted)
		{
			filterOptions = this.filterOptions;
			includeDeleted = this.includeDeleted;
		}
	}
	/// <summary>
	/// Request to create a group: the userInfo member holds the GroupInfo and the groupInfos member
	/// holds a UserInfoCollection.
	/// </summary>
	public record NewGroup_REQUEST : IEquatable<NewGroup_REQUEST>
	{
		private readonly GroupInfo _userInfo;

		private readonly UserInfoCollection _groupInfos;

		public NewGroup_REQUEST(GroupInfo userInfo, UserInfoCollection groupInfos)
		{
			_userInfo = userInfo;
			_groupInfos = groupInfos;
		}

		protected virtual Type EqualityContract => typeof(NewGroup_REQUEST);

		public GroupInfo userInfo
		{
			get
			{
				return _userInfo;
			}
			init
			{
				_userInfo = value;
			}
		}
		public UserInfoCollection groupInfos
		{
			get
			{
				return _groupInfos;
			}
			init
			{
				_groupInfos = value;
			}
		}

		/// <summary>
		/// Both members are null in the parameterless form.
		/// </summary>
		public NewGroup_REQUEST() : this(null, null) {}
		public override string ToString()
		{
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.Append("NewGroup_REQUEST");
			stringBuilder.Append(" { ");
			if (PrintMembers(stringBuilder))
			{
				stringBuilder.Append(' ');
			}
			stringBuilder.Append('}');
			return stringBuilder.ToString();
		}

		protected virtual bool PrintMembers(StringBuilder builder)
		{
			RuntimeHelpers.EnsureSufficientExecutionStack();
			builder.Append("userInfo = ");
			builder.Append((object)userInfo);
			builder.Append(", groupInfos = ");
			builder.Append((object)groupInfos);
			return true;
		}

		public override int GetHashCode()
		{
			// The GroupInfo and UserInfoCollection terms come from their types' default comparers,
			// so the combined hash follows however those types define hashing.
			return (EqualityComparer<Type>.Default.GetHashCode(EqualityContract) * -1521134295 + EqualityComparer<GroupInfo>.Default.GetHashCode(_userInfo)) * -1521134295 + EqualityComparer<UserInfoCollection>.Default.GetHashCode(_groupInfos);
		}

		public virtual bool Equals(NewGroup_REQUEST? other)
		{
			if ((object)this == other)
			{
				return true;
			}
			// The UserInfoCollection is compared only after the GroupInfo values match.
			if ((object)other != null && EqualityContract == other.EqualityContract && EqualityComparer<GroupInfo>.Default.Equals(_userInfo, other._userInfo))
			{
				return EqualityComparer<UserInfoCollection>.Default.Equals(_groupInfos, other._groupInfos);
			}
			return false;
		}

		/// <summary>
		/// Both references are shared with the copy; neither object is duplicated.
		/// </summary>
		protected NewGroup_REQUEST(NewGroup_REQUEST original)
		{
			_userInfo = original._userInfo;
			_groupInfos = original._groupInfos;
		}

		public void Deconstruct(out GroupInfo userInfo, out UserInfoCollection groupInfos)
		{
			userInfo = this.userInfo;
			groupInfos = this.groupInfos;
		}
	}
	/// <summary>
	/// Request to create a user: a UserInfo together with a GroupInfoCollection, both null in the
	/// parameterless form.
	/// </summary>
	public record NewUser_REQUEST : IEquatable<NewUser_REQUEST>
	{
		private readonly UserInfo _userInfo;

		private readonly GroupInfoCollection _groupInfos;

		public NewUser_REQUEST(UserInfo userInfo, GroupInfoCollection groupInfos)
		{
			_userInfo = userInfo;
			_groupInfos = groupInfos;
		}

		protected virtual Type EqualityContract => typeof(NewUser_REQUEST);

		public UserInfo userInfo
		{
			get
			{
				return _userInfo;
			}
			init
			{
				_userInfo = value;
			}
		}
		public GroupInfoCollection groupInfos
		{
			get
			{
				return _groupInfos;
			}
			init
			{
				_groupInfos = value;
			}
		}

		public NewUser_REQUEST() : this(null, null) {}

		public override string ToString()
		{
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.Append("NewUser_REQUEST");
			stringBuilder.Append(" { ");
			if (PrintMembers(stringBuilder))
			{
				stringBuilder.Append(' ');
			}
			stringBuilder.Append('}');
			return stringBuilder.ToString();
		}

		protected virtual bool PrintMembers(StringBuilder builder)
		{
			RuntimeHelpers.EnsureSufficientExecutionStack();
			builder.Append("userInfo = ");
			builder.Append((object)userInfo);
			builder.Append(", groupInfos = ");
			builder.Append((object)groupInfos);
			return true;
		}

		public override int GetHashCode()
		{
			// Mixes the UserInfo term before the GroupInfoCollection term, following declaration
			// order.
			return (EqualityComparer<Type>.Default.GetHashCode(EqualityContract) * -1521134295 + EqualityComparer<UserInfo>.Default.GetHashCode(_userInfo)) * -1521134295 + EqualityComparer<GroupInfoCollection>.Default.GetHashCode(_groupInfos);
		}

		public virtual bool Equals(NewUser_REQUEST? other)
		{
			if ((object)this == other)
			{
				return true;
			}
			// The GroupInfoCollection is compared only after the UserInfo values match, using each
			// type's default equality.
			if ((object)other != null && EqualityContract == other.EqualityContract && EqualityComparer<UserInfo>.Default.Equals(_userInfo, other._userInfo))
			{
				return EqualityComparer<GroupInfoCollection>.Default.Equals(_groupInfos, other._groupInfos);
			}
			return false;
		}

		/// <summary>
		/// The copy shares both references, so changes inside either object show through every
		/// copy.
		/// </summary>
		protected NewUser_REQUEST(NewUser_REQUEST original)
		{
			_userInfo = original._userInfo;
			_groupInfos = original._groupInfos;
		}

		/// <summary>
		/// Allows var (user, groups) = request; the out parameters come in the same order as the
		/// positional constructor's parameters.
		/// </summary>
		public void Deconstruct(out UserInfo userInfo, out GroupInfoCollection groupInfos)
		{
			userInfo = this.userInfo;
			groupInfos = this.groupInfos;
		}
	}
}
