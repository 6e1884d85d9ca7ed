/*
 * Declares two request formatting choices, HTML and XML.
 */
namespace RentaZo.SymeTia
{
    public enum RequestFormattingOption 
    {
       
        HTML,
       
        XML
    }
}
