/*
 * One selectable region: its id, URL and display name.
 */
namespace RentaZo.AGTPlugin.ApiEntities
{
    public class SettingRegion
    {
        public string Id { get; set; }
        public string Url { get; set; }
        public string DisplayName { get; set; }
    }
}
