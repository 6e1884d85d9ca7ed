/*
 * Lets a parsed message parameter report whether its content can be used.
 */
namespace RentaZo.Controls.Dictation.Messages
{
    public interface IInputParameter
    {
        bool IsValid();
    }
}
