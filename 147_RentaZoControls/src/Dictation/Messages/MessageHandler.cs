/*
 * Turns a JSON message parameter into a typed argument, validates it through
 * IInputParameter.IsValid and only then runs the supplied async action. Any bad input surfaces as
 * InvalidMessageParameterException.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Threading.Tasks;

namespace RentaZo.Controls.Dictation.Messages
{
    public class MessageHandler<TArg> : IHeyRentaZoMessageHandler where TArg : IInputParameter
    {
        private readonly Func<TArg, Task> action;
        public MessageHandler(Func<TArg, Task> action)
        {
            this.action = action ?? throw new ArgumentNullException(nameof(action));
        }
        public Task ProcessMessageAsync(JObject messageParameter)
        {
            TArg argument;
            try
            {
                // Any conversion failure, including a null JObject, becomes
                // InvalidMessageParameterException, and the original exception is dropped.
                argument = (TArg)messageParameter.ToObject(typeof(TArg));
            }
            catch
            {
                throw new InvalidMessageParameterException();
            }
            if (!argument.IsValid())
            {
                throw new InvalidMessageParameterException();
            }
            return action(argument);
        }
    }
}
