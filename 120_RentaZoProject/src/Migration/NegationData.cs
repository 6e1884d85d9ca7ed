/*
 * Serializable, obsolete holder of three ArrayLists, which lets legacy negation data load through
 * the binder that maps the old type name onto this class. Each list starts empty, and the
 * properties expose the lists without copying them.
 */
using System;
using System.Collections;
using Bridarix.Utils;
using RentaZo.Common;

namespace RentaZo.Project.Migration
{
	#region Migration of NegationData

	[Serializable]
	[Obsolete]
	public class NegationData
	{
		#region Member variables

		private ArrayList negationData1;
		private ArrayList negationData2;
		private ArrayList negationData3;

		#endregion

		#region Constructor

		public NegationData()
		{
			this.negationData1 = new ArrayList();
			this.negationData2 = new ArrayList();
			this.negationData3 = new ArrayList();
		}

		#endregion

		#region Properties

		public ArrayList NegationData1
		{
			get
			{
				return this.negationData1;
			}
			set
			{
				this.negationData1 = value;
			}
		}

		public ArrayList NegationData2
		{
			get
			{
				return this.negationData2;
			}
			set
			{
				this.negationData2 = value;
			}
		}

		public ArrayList NegationData3
		{
			get
			{
				return this.negationData3;
			}
			set
			{
				this.negationData3 = value;
			}
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Does nothing: the language argument is ignored and all three lists are left as they are.
		/// </summary>
		public void CreateDefaultData(Language language)
		{
		}

		#endregion

	}
	#endregion
}
