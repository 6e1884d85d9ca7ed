/*
 * Serializable result types: DiagnosticResult, marked as a job result type, carries a KeyPlusIV
 * pair of key and IV byte arrays and two backup outcome flags. ChallangePacket holds challenge
 * bytes and a timestamp as raw bytes.
 */
using System;
using RentaZo.Common.Job;

namespace RentaZo.Networking.Common.ServerProject
{
    [Serializable]
    [JobResultType]
    public class DiagnosticResult
    {
        public KeyPlusIV KeyPlusIV;
        public bool CopyingBackupFileFailed;
        public bool BackupFinsihedSuccessfully;
    }

    [Serializable]
    public class ChallangePacket
    {
        public byte[] ChallangeData;
        public byte[] TimeStamp;
    }

    [Serializable]
    public class KeyPlusIV
    {
        public byte[] Key;
        public byte[] IV;
    }
}
