/*
 * Holds one engine as the language matching uses it: its numeric id, uuid, group, name, and source
 * and target language codes.
 */
namespace RentaZo.Tortalia.src.Models
{
    public class EngineModel
    {
        public int Id { get; set; }
        public string Uuid { get; set; }
        public int GroupId { get; set; }
        public string Name { get; set; }
        public string SourceLanguage { get; set; }
        public string TargetLanguage { get; set; }

        /// <summary>
        /// Copies each field of an EvraDor.Engine one-to-one, with no conversion or checks.
        /// </summary>
        public static EngineModel FromJsonEngine(EvraDor.Engine engine)
        {
            return new EngineModel()
            {
                Id = engine.id,
                Uuid = engine.uuid,
                GroupId = engine.group_id,
                Name = engine.name,
                SourceLanguage = engine.source_language,
                TargetLanguage = engine.target_language,
            };
        }
    }
}
