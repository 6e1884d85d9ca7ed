using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using Bridarix.Utils;
using Bridarix.Utils.Net;
using Bridarix.Utils.Serialization;
using Xunit;

namespace RentaZo.Tests
{
	public class SerializationAndNetTests
	{
		class CountingBinder : SerializationBinder
		{
			public int Calls;
			public override Type BindToType(string assemblyName, string typeName)
			{
				Calls++;
				return Type.GetType(typeName + ", " + assemblyName);
			}
		}

		[Fact]
		public void BinaryFormWithBinderRoundTrips()
		{
			var binder = new CountingBinder();
			var list = new List<string> { "a", "b" };
			MemoryStream ms = list.SerializeToMemory(binder);
			Assert.Equal(list, (List<string>)ms.DeserializeFromMemory(binder));
			Assert.True(binder.Calls > 0);
		}

		[Fact]
		public void NamedSaveFormsWriteTheSkipRegionTheLoaderExpects()
		{
			var buf = new ByteBuffer(64);
			var csh = new CompactSerializationHelper(buf, isExtensible: true);
			csh.SaveFlags();
			csh.StartSkipBytesRegion();
			buf.WriteString("x");
			csh.EndSkipBytesRegion();
			new CompactSerializationHelper(buf, saveByteCount: false, willSaveStructureSize: false).SaveFlags();
			buf.Reset();
			var load = new CompactSerializationHelper(buf);
			Assert.True(load.GetSkipBytes());
			Assert.Equal("x", buf.ReadString());
			Assert.False(new CompactSerializationHelper(buf).GetSkipBytes());
		}

		[Fact]
		public void LocalAddressesAndUrlsAreRecognised()
		{
			Assert.True(NetHelper.IsLocal("127.0.0.1"));
			Assert.True(NetHelper.IsLocal("http://localhost:8080/rentazo"));
			Assert.True(NetHelper.IsLocal("net.tcp://[::1]/x"));
			Assert.False(NetHelper.IsLocal("http://example.invalid/x"));
		}

		[Fact]
		public void LabelIsCutFromTheEndOfTheSegmentText()
		{
			var text = new BridarixStringBuilder("abcL12");
			int label = text.LastIndexOf("L", 0);
			Assert.Equal("abc", text.ToString(0, label));
			text.Remove(0, 1).Insert(0, "&amp;");
			Assert.Equal("&amp;bcL12", text.ToString());
			Assert.Equal(-1, text.LastIndexOf("L", 8));
		}
	}
}
