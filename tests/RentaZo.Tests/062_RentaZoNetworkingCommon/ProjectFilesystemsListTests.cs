using System;
using Bridarix.Utils.Serialization;
using RentaZo.Networking.Common.ServerProject.OnlineProjectFilesystem;
using Xunit;

namespace RentaZo.Tests
{
	public class ProjectFilesystemsListTests
	{
		[Fact]
		public void FilesystemListSurvivesCompactSaveAndLoad()
		{
			Guid g = Guid.NewGuid();
			var buf = new ByteBuffer(64);
			new ProjectFilesystemsList(new[] { new ProjectFilesystemId(g), new ProjectFilesystemId("shared") }).CompactSave(buf);
			buf.Reset();
			ProjectFilesystemId[] back = new ProjectFilesystemsList(buf).Filesystems;
			Assert.Equal(g, back[0].ProjectGuid);
			Assert.Equal("shared", back[1].FolderName);
			Assert.Equal(2, back.Length);
		}
	}
}
