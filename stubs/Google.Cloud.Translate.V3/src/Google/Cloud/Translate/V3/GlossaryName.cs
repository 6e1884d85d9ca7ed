// Stand-in for Google.Cloud.Translate.V3's GlossaryName: the resource name
// projects/{project}/locations/{location}/glossaries/{glossary}.
namespace Google.Cloud.Translate.V3
{
    public sealed class GlossaryName
    {
        private readonly string name;

        public GlossaryName(string projectId, string locationId, string glossaryId)
        {
            name = $"projects/{projectId}/locations/{locationId}/glossaries/{glossaryId}";
        }

        public override string ToString() => name;
    }
}
