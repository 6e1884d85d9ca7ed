using System;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;
using RentaZo.Activator.Common;

namespace RentaZo.Activator
{
    /// <summary>
    /// The program's activator, which the programs install into ActivationHandler. It keeps the serial in
    /// Serial.xml (a serialized SerialNumber) and the licence file in License.dat under the program's common data
    /// folder. Licences, credentials and CAL licences only come from licence-server responses, and no response
    /// is taken: there is no server key here to verify one, so every response is refused. Hence nothing is ever
    /// activated: GetAuthCode never gives 1 and GetStrongestEdition gives null (no active licence, as its callers read it).
    /// </summary>
    public class Activator : IActivator
    {
        private readonly ProductGroups productGroup;
        private readonly string dataFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "RentaZo");
        private string activationHash;

        public Activator(ProductGroups productGroup)
        {
            this.productGroup = productGroup;
        }

        private string SerialFile => Path.Combine(dataFolder, "Serial.xml");
        private string LicenseFile => Path.Combine(dataFolder, "License.dat");

        /// <summary>The stored serial, or null if none is stored or the file can't be read.</summary>
        private SerialNumber readSerial()
        {
            if (!File.Exists(SerialFile))
                return null;
            try
            {
                using (FileStream fs = File.OpenRead(SerialFile))
                    return (SerialNumber)new XmlSerializer(typeof(SerialNumber)).Deserialize(fs);
            }
            catch (Exception)
            {
                return null;
            }
        }

        private static Exception refused()
        {
            return new InvalidOperationException("The licence server's response could not be verified and was refused.");
        }

        public string GetLicenseFile()
        {
            return File.Exists(LicenseFile) ? File.ReadAllText(LicenseFile) : null;
        }

        /// <summary>A licence file holds server-signed licences, which can't be verified here: refused.</summary>
        public bool TryResetLicenseFile(string newFileContent)
        {
            return false;
        }

        public bool IsLastSeenCorrupt()
        {
            return File.Exists(SerialFile) && readSerial() == null;
        }

        public bool IsSerialStored()
        {
            SerialNumber serial = readSerial();
            return serial != null && !string.IsNullOrEmpty(serial.Part1) && !string.IsNullOrEmpty(serial.Part2)
                && !string.IsNullOrEmpty(serial.Part3) && !string.IsNullOrEmpty(serial.Part4);
        }

        /// <summary>Only the licence server can vouch for a serial; offline none counts as valid.</summary>
        public bool IsSerialValid(SerialNumber serialNumber)
        {
            return false;
        }

        public RentaZoVersion GetActivatorVersion()
        {
            return new RentaZoVersion(typeof(Activator).Assembly.GetName().Version);
        }

        public RentaZoVersion GetMainProductVersion()
        {
            // Hosted without an entry assembly (e.g. in another process's domain), the product is
            // the build this activator belongs to.
            Assembly main = Assembly.GetEntryAssembly() ?? typeof(Activator).Assembly;
            return new RentaZoVersion(main.GetName().Version);
        }

        public string GetMainProductName()
        {
            return productGroup.ToString();
        }

        public string GetPcIdStr()
        {
            uint value = 0;
            foreach (char ch in Environment.MachineName.ToUpperInvariant())
                value = value * 31 + ch;
            return value.ToString("X8");
        }

        public void GetSerialInfo(SerialNumber serial)
        {
            SerialNumber stored = readSerial();
            if (stored != null)
            {
                serial.SetData(stored.LicensedTo, stored.CompanyName, stored.Part1, stored.Part2, stored.Part3, stored.Part4, stored.SubLicense);
                serial.Email = stored.Email;
            }
        }

        public void SetSerialInfo(SerialNumber serial)
        {
            Directory.CreateDirectory(dataFolder);
            using (FileStream fs = File.Create(SerialFile))
                new XmlSerializer(typeof(SerialNumber)).Serialize(fs, serial);
        }

        public Edition GetStrongestEdition(Product product)
        {
            return null;
        }

        /// <summary>1 means licensed; no licence is held, so never.</summary>
        public int GetAuthCode(int functionNumber)
        {
            return 0;
        }

        public LicenseInfo[] GetValidLicenses()
        {
            return new LicenseInfo[0];
        }

        public LicenseInfo[] GetInvalidLicenses()
        {
            return new LicenseInfo[0];
        }

        public StringAndCrc GetLocalData()
        {
            return GetLocalDataAsIf(null, null, null, null);
        }

        public void UpdateLicenses(string serverResponse, int crc, string elmUrl)
        {
            throw refused();
        }

        public void ProcessCALResponse(string serverResponse, int crc, string calUrl)
        {
            throw refused();
        }

        public CALLicenseInfo GetCALInfo()
        {
            return null;
        }

        /// <summary>Serials are issued by the licence server only.</summary>
        public void GenerateAutoSerial(out string part1, out string part2, out string part3, out string part4)
        {
            throw new NotSupportedException("Serial numbers are issued by the licence server.");
        }

        /// <summary>
        /// The request data for the licence server: product group, PC id and the serial (the given parts, or the
        /// stored ones where a part is null), with a checksum.
        /// </summary>
        public StringAndCrc GetLocalDataAsIf(string serialPart1, string serialPart2, string serialPart3, string serialPart4)
        {
            SerialNumber serial = new SerialNumber();
            GetSerialInfo(serial);
            string str = string.Join("|", productGroup, GetPcIdStr(), serialPart1 ?? serial.Part1, serialPart2 ?? serial.Part2,
                serialPart3 ?? serial.Part3, serialPart4 ?? serial.Part4, serial.SubLicense);
            int crc = 0;
            foreach (char ch in str)
                crc = unchecked(crc * 31 + ch);
            return new StringAndCrc(str, crc);
        }

        public string StoreServerCredential(string serverResponse, int crc)
        {
            throw refused();
        }

        public Credential[] GetValidCredentials()
        {
            return new Credential[0];
        }

        public Credential[] GetInvalidCredentials()
        {
            return new Credential[0];
        }

        public StringAndCrc GetSerializedCredentialForClient(RentaZoVersion clientActivatorVersion)
        {
            return null;
        }

        public Credential GetCredentialForClient()
        {
            return null;
        }

        public StringAndCrc GetCredentialRequest(string serverUrl, string secondaryUrl, string miroNexUsageDescriptor, bool isCAL)
        {
            StringAndCrc local = GetLocalData();
            return new StringAndCrc(string.Join("|", local.str, serverUrl, secondaryUrl, miroNexUsageDescriptor, isCAL), local.crc);
        }

        public void ProcessCredentialResponse(string serverResponse, int crc)
        {
            throw refused();
        }

        /// <summary>No licence is stored, so there is none to delete.</summary>
        public void DeleteLicense(string elmGuid)
        {
        }

        public void SetActivationHash(string hashString)
        {
            activationHash = hashString;
        }

        public string GetActivationHash()
        {
            return activationHash;
        }

        public bool CompareActivationHash(string hashString)
        {
            return activationHash != null && activationHash == hashString;
        }

        public string GetELMPrivKey()
        {
            return null;
        }

        public void Dispose()
        {
        }

        /// <summary>A site licence comes from a licence-server response like any other: none is taken, so none is held.</summary>
        public static bool IsSiteLicensing()
        {
            return false;
        }

        /// <summary>The configuration flags of the held licences (120's news feed sends them): no licence is held, so none.</summary>
        public static uint GetConfiguration()
        {
            return 0;
        }
    }
}
