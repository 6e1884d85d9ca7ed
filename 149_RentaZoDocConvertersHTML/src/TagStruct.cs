/*
 * Holds only public fields, initialised to an empty string, false, two empty ArrayLists and zero.
 */
using System.Collections;

namespace RentaZo.DocConverters.HTML
{
    public class TagStruct
    {
        public string FullTag = "";
        public bool Valid = false;
        public ArrayList BeginPoss = new ArrayList();
        public ArrayList EndPoss = new ArrayList();
        public int CurrentPos = 0;
    }
}
