using System;
using System.Security.Cryptography.X509Certificates;
using RentaZo.Activator.Common.ELM;

namespace RentaZo.Activator.Common
{
    /// <summary>
    /// Disposable, so callers own the instance and must dispose it.
    /// </summary>
    public interface IActivator : IDisposable
    {
        
        /* License file access */
        string GetLicenseFile();

        bool TryResetLicenseFile(string newFileContent);
        
        /* Serial info */
        
        bool IsLastSeenCorrupt();
        bool IsSerialStored();
        // Local serial.
        bool IsSerialValid(SerialNumber serialNumber);

        /// <summary>
        /// Returns the version of the actual activator.
        /// </summary>
        RentaZoVersion GetActivatorVersion();

        /// <summary>
        /// Gest the main product version if any.
        /// </summary>
        /// <returns>Null if failed, RentaZoVersion otherwise.</returns>
        RentaZoVersion GetMainProductVersion();

        /// <summary>
        /// Returns the internal id name of the main product.
        /// E.g: MTC, MQC, MQS
        /// </summary>
        string GetMainProductName();

        // PCid calculation. Just the PC Id, not the CPU Id.
        string GetPcIdStr();
        /// <summary>
        /// Fills the given object rather than returning a new one.
        /// </summary>
        void GetSerialInfo(SerialNumber serial);
        void SetSerialInfo(SerialNumber serial);
        
        /* License info */
        
        Edition GetStrongestEdition(Product product);
        int GetAuthCode(int functionNumber);
        LicenseInfo[] GetValidLicenses();
        LicenseInfo[] GetInvalidLicenses();
        // Get the data to send to the activator server.
        StringAndCrc GetLocalData();

        // Process the server response and store the data if valid.
        void UpdateLicenses(string serverResponse, int crc, string elmUrl);
        // Process the server response for a CAL license
        void ProcessCALResponse(string serverResponse, int crc, string calUrl);
        
        /// <summary>
        /// Gets the information about the held permanent CAL license.
        /// </summary>
        /// <returns>Null if none.</returns>
        CALLicenseInfo GetCALInfo();

        // Serial gen
        void GenerateAutoSerial(out string part1, out string part2, out string part3, out string part4);
        StringAndCrc GetLocalDataAsIf(string serialPart1, string serialPart2, string serialPart3, string serialPart4);
        
        /* Credential stuff */
        string StoreServerCredential(string serverResponse, int crc);
        Credential[] GetValidCredentials();
        Credential[] GetInvalidCredentials();
        StringAndCrc GetSerializedCredentialForClient(RentaZoVersion clientActivatorVersion);

        /// <summary>
        /// This is the new alternative to GetSerializedCredentialForClient(). This one doesn't use the
        /// backward compatible way and always uses the latest format introduced in activator 1.1.300.
        ///
        /// If no credentials are available, returns null. Doesn't throw an error!
        /// </summary>
        Credential GetCredentialForClient();
        StringAndCrc GetCredentialRequest(string serverUrl, string secondaryUrl, string miroNexUsageDescriptor, bool isCAL);
        void ProcessCredentialResponse(string serverResponse, int crc);
        /// <summary>
        /// Deletes the data associated with a rentaZo ELM server "GUID".
        /// </summary>
        void DeleteLicense(string elmGuid);
        
        // Used by CAT to Server.
        void SetActivationHash(string hashString);
        string GetActivationHash();
        bool CompareActivationHash(string hashString);
        string GetELMPrivKey();
    }
}
