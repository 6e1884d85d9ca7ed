using System;
using System.IO;
using ProtoBuf;
using RentaZo.Server.Api.Desktop.Model.Networking.Common.ServerProject;
using Xunit;

namespace RentaZo.Tests
{
    public class ServerProjectRequestTests
    {
        // The desktop client's proto API client writes requests with protobuf-net's Serializer.
        [Fact]
        public void FileBytesRequestRoundTripsWithCountUnderTag5()
        {
            var sent = new GetFileBytes_REQUEST(new Guid("11111111-2222-3333-4444-555555555555"), "Docs/a.docx", 4096, 512);
            var ms = new MemoryStream();
            Serializer.Serialize(ms, sent);

            var bytes = ms.ToArray();
            Assert.Equal(new byte[] { 5 << 3, 0x80, 0x04 }, new ArraySegment<byte>(bytes, bytes.Length - 3, 3));
            ms.Position = 0;
            Assert.Equal(sent, Serializer.Deserialize<GetFileBytes_REQUEST>(ms));
        }
    }
}
