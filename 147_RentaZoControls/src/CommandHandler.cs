/*
 * Declares a callback signature that receives a command by name.
 */
namespace RentaZo.Controls
{
    public delegate void CommandHandler(string commandName);
}
