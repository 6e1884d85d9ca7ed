using System;
using System.Collections.Generic;
using System.Threading;
using Bridarix.Utils;

namespace RentaZo.Security
{
	/// <summary>
	/// This base class defines the protected abstract method user for creating
	/// <see cref="PermissionWithStringList" /> instances for each <see cref="Thread.CurrentUICulture" />.
	/// 
	/// This base class can be used by all concrete implementing class unless you think you know better.
	/// </summary>
	public abstract class PCRBase : IPCR
	{
		protected PermissionWithStringList permissionList;
		protected Dictionary<string, PermissionWithStringList> permissionListsByLocales;
		private readonly object syncRoot = new object();

		protected PCRBase()
		{ }

		protected abstract PermissionWithStringList getPermissionWithStringList();

		///<summary>
		///Lazy instantiates the permissions list to be up to date with the user interface language
		///</summary>
		public PermissionWithStringList PermissionList
		{
			get
			{
				// In fixed-language mode one list is built once and shared. Otherwise a list is
				// cached per UI culture name, so the display strings follow the calling thread's
				// culture.
				if (Bridarix.Utils.Application.ResourceMgr.IsFixedLangMode)
				{
					if (this.permissionList == null)
					{
						// Double-checked lock, so concurrent first callers build the list only
						// once.
						lock (syncRoot)
						{
							if (this.permissionList == null)
								this.permissionList = getPermissionWithStringList();
						}
					}

					return this.permissionList;
				}
				
				if (this.permissionListsByLocales == null)
				{
					lock (syncRoot)
					{
						if (this.permissionListsByLocales == null)
							this.permissionListsByLocales = new Dictionary<string, PermissionWithStringList>();
					}
				}

				string currentUiLocale = Thread.CurrentThread.CurrentUICulture.Name;
				PermissionWithStringList permissionListTmp;
				// Lookup and insert share one lock because Dictionary is not safe for concurrent
				// writes. Building inside the lock means each culture is built only once.
				lock (syncRoot)
				{
					if (!this.permissionListsByLocales.TryGetValue(currentUiLocale, out permissionListTmp))
					{
						permissionListTmp = getPermissionWithStringList();
						this.permissionListsByLocales.Add(currentUiLocale, permissionListTmp);
					}
				}
				
				return permissionListTmp;
			}
		}
	}
	
}
