namespace RentaZo.PelteTor
{
    public class PelteTorSettingsGeneral
    {
        /// <summary>
        /// Unlike Login, these three start as null, not empty strings.
        /// </summary>
        public string Profile;
        public string SMTSystemID;
        public string SMTSystemName;
        public string Login = "";
        public double Confidence = 0.75;
    }

    public class PelteTorSettingsSecure
    {
        public string Password = "";
    }
}
