namespace RentaZo.CoreStructures.Statistics
{
    public static class EditDistanceVerions
    {
        //INFO: only add when neccessary, in these cases you need to break the result cache compatibility

        public const short InsertedMatschesVsCurrentState = 0;
        public const short TrVsR1 = 1;
        public const short TrVsR2 = 2;
        public const short R1VsR2 = 3;
        public const short LastDeliveryVsCurrentText = 4;
    }
}
