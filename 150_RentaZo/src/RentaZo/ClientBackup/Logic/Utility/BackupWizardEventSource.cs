/*
 * Sends one event to BackupWizardEventListener's pipe on the local machine. It waits with no
 * timeout for the server, serializes the mapped DTO with protobuf into memory and writes the bytes
 * in one call, so the message-mode server reads them as one message.
 */
using System.IO;
using System.IO.Pipes;
using System.Threading.Tasks;
using RentaZo.ClientBackup.Logic.Mappers;
using ProtoBuf;

namespace RentaZo.ClientBackup.Logic.Utility;

public static class BackupWizardEventSource
{
    public static async Task Send(BackupWizardEvent wizardEvent)
    {
        using var client = new NamedPipeClientStream(
            ".",
            BackupWizardEventListener.BackupWizardPipeName,
            PipeDirection.Out);

        await client.ConnectAsync();

        using var stream = new MemoryStream();
        Serializer.Serialize(stream, BackupWizardEventMapper.ToDto(wizardEvent));
        var bytes = stream.ToArray();
        await client.WriteAsync(bytes, 0, bytes.Length);
    }
}
