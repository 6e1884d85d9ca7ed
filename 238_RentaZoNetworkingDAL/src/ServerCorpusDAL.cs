using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Linq;

namespace RentaZo.Networking.DAL
{
	/// <summary>
	/// In no part of the first commit: written from 237's ServerCorpusManager (the older server's corpus service), which
	/// keeps the published state of its corpora in the database, not in the corpus files: one PublishedCorpus row a
	/// published corpus (as dbo.TranslationMemory and dbo.Termbase hold the registered TMs and termbases; ServerProjectRD
	/// rows name corpora by their guid). The callers run SetPublished/SetUnpublished inside their transaction scope.
	/// </summary>
	public static class ServerCorpusDAL
	{
		/// <summary>The guids of the published corpora (an empty list when there are none).</summary>
		public static List<Guid> ListPublishedCorpora()
		{
			using (RentaZoServerDtx dtx = RentaZoServerDtx.CreateForSelect())
			{
				return dtx.PublishedCorpora.Select(c => c.Guid).ToList();
			}
		}

		/// <summary>Marks the corpus published (nothing changes when it is already).</summary>
		public static void SetPublished(Guid corpusGuid)
		{
			using (RentaZoServerDtx dtx = RentaZoServerDtx.CreateTracked())
			{
				if (!dtx.PublishedCorpora.Any(c => c.Guid == corpusGuid))
				{
					dtx.PublishedCorpora.InsertOnSubmit(new PublishedCorpus { Guid = corpusGuid });
					dtx.SubmitChanges();
				}
			}
		}

		/// <summary>Marks the corpus not published (nothing changes when it is not).</summary>
		public static void SetUnpublished(Guid corpusGuid)
		{
			using (RentaZoServerDtx dtx = RentaZoServerDtx.CreateTracked())
			{
				PublishedCorpus row = dtx.PublishedCorpora.SingleOrDefault(c => c.Guid == corpusGuid);
				if (row != null)
				{
					dtx.PublishedCorpora.DeleteOnSubmit(row);
					dtx.SubmitChanges();
				}
			}
		}
	}

	/// <summary>A published corpus of the server (ServerCorpusDAL's rows).</summary>
	[Table(Name = "dbo.PublishedCorpus")]
	public class PublishedCorpus
	{
		[Column(IsPrimaryKey = true)]
		public Guid Guid { get; set; }
	}

	public partial class RentaZoServerDtx
	{
		public Table<PublishedCorpus> PublishedCorpora
		{
			get { return this.GetTable<PublishedCorpus>(); }
		}
	}
}
