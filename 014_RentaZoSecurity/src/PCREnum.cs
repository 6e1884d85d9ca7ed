/*
 * Resource kinds such as translation memories, termbases and forums, numbered from zero in order.
 */
namespace RentaZo.Security
{
    public enum PCREnum
    {
        TranslationMemory,
        Termbase,
        ServerProject,
        Forum,
        License,
        Resource,
        Corpus,
        DiscussionTopic,
        Muse,
        ServerToServerConnection
    }
}
