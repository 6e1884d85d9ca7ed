using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using RentaZo.CP.Common.ContentInterface.Faults;
using RentaZo.CP.Common.MgtInterface;
using Xunit;

namespace RentaZo.Tests
{
    public class CPCommonTests
    {
        [Fact]
        public void MgtContractObjectsRoundTripAsWcfSendsThem()
        {
            var op = ContractDescription.GetContract(typeof(IMgtService)).Operations.Find("UpdateConnection");
            Assert.Equal(new[] { "ConnectionNotFoundFault", "GenericFault" }, op.Faults.Select(f => f.DetailType.Name).OrderBy(n => n));

            var info = new ConnectionInfo { ConnectionGuid = Guid.NewGuid(), Name = "c", UpdateMethod = UpdateMethod.PushChanges,
                ConnectionParams = new[] { new ConnectionParam { Key = "ServerUrl", Value = "http://127.0.0.1/" } } };
            var ser = new DataContractSerializer(typeof(ConnectionInfo));
            var ms = new MemoryStream();
            ser.WriteObject(ms, info);
            ms.Position = 0;
            var back = (ConnectionInfo)ser.ReadObject(ms);
            Assert.Equal(info.ConnectionGuid, back.ConnectionGuid);
            Assert.Equal(UpdateMethod.PushChanges, back.UpdateMethod);
            Assert.Equal("http://127.0.0.1/", back.ConnectionParams.Single().Value);

            var fault = MessageFault.CreateFault(FaultCode.CreateSenderFaultCode(null), new FaultReason("r"), new GenericFault { Expected = true });
            var msg = Message.CreateMessage(MessageVersion.Soap11, fault, "urn:a");
            Assert.True(MessageFault.CreateFault(msg, int.MaxValue).GetDetail<GenericFault>().Expected);
        }
    }
}
