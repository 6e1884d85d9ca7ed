/*
 * Declares ShowTMDirectEdit, a void delegate that takes one DirectEditOpenParam.
 */
namespace RentaZo.TranslationMemory.GUI
{

    public delegate void ShowTMDirectEdit(DirectEditOpenParam par);
}
