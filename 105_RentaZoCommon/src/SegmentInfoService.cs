/*
 * Holds one shared ISegmentInfoProviderService in a static field; Instance returns null until a
 * caller assigns it, and each assignment replaces the last.
 */
namespace RentaZo.Common {
    public class SegmentInfoService {
        private static ISegmentInfoProviderService theService;

        public static ISegmentInfoProviderService Instance {
            get {
                return SegmentInfoService.theService;
            }
            set {
                SegmentInfoService.theService = value;
            }
        }
    }
}
