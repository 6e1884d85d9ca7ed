/*
 * Processes one incoming dictation message whose parameters arrive as a JSON object.
 */
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace RentaZo.Controls.Dictation.Messages
{
    public interface IHeyRentaZoMessageHandler
    {
        Task ProcessMessageAsync(JObject messageParameter);
    }
}
