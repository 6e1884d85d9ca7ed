/*
 * Builds one lazily created shared instance holding a mirrored arrow cursor and a table of cursor
 * modes keyed by integer. Modes are added by key, stepped through cyclically, and looked up for
 * their cursor and type, with defaults for unknown keys.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace MouseSB
{
    public class Data
    {
        private static Data instance;
        public Cursor selCursor;

        public static Data Instance
        {
            get
            {
                if (instance == null)
                    instance = new Data();

                return instance;
            }
        }

        private Data()
        {
            _CreateSelCursor();

            CursorModes = new Dictionary<int, CursorMode>();
        }

        void _CreateSelCursor()
        {
            using (Bitmap bitmap = new Bitmap(Cursors.Arrow.Size.Width, Cursors.Arrow.Size.Height))
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                Rectangle rec = new Rectangle(new Point(0, 0), Cursors.Arrow.Size);
                Cursors.Arrow.Draw(g, rec);

                // Mirroring makes the arrow point the other way, so the hotspot must be mirrored
                // too below.
                bitmap.RotateFlip(RotateFlipType.RotateNoneFlipX);
                
                var handle = bitmap.GetHicon();
                User32.IconInfo newIconInfo = new User32.IconInfo();
                User32.GetIconInfo(handle, ref newIconInfo);

                // For an arrow 32 pixels wide with hotspot X 2, the new hotspot X is 30.
                newIconInfo.xHotspot = Cursors.Arrow.Size.Width - Cursors.Arrow.HotSpot.X;
                newIconInfo.yHotspot = Cursors.Arrow.HotSpot.Y;
                // False makes CreateIconIndirect produce a cursor that honours the hotspot rather
                // than an icon.
                newIconInfo.fIcon = false;

                handle = User32.CreateIconIndirect(ref newIconInfo);
                selCursor = new Cursor(handle);
            }
        }

        public Dictionary<int, CursorMode> CursorModes { get; private set; }

        public void AddCursorMode(int mode, int type, string text, RentaZo.Controls.EditBox.IAppearanceOptions options)
        {
            // Assigning through the indexer replaces an existing mode with the same key instead of
            // throwing.
            CursorModes[mode] = new CursorMode(type, text, options);
        }

        public int NextMarkMode(int m)
        {
            // Wrapping on Count treats the keys as 0 to Count-1; with 3 modes, 2 steps to 0.
            m++;
            if (m == CursorModes.Count)
                m = 0;

            return m;
        }

        public int PrevMarkMode(int m)
        {
            m--;
            // With 3 modes, 0 steps back to 2.
            if (m == -1)
                m = CursorModes.Count - 1;

            return m;
        }

        public Cursor HLCursor(int ix)
        {
            // Unknown keys fall back to the text I-beam cursor.
            if (CursorModes != null && CursorModes.ContainsKey(ix))
                return CursorModes[ix].Cursor;
            else
                return Cursors.IBeam;
        }

        public int HLType(int ix)
        {
            if (CursorModes != null && CursorModes.ContainsKey(ix))
                return CursorModes[ix].Type;
            else
                return 0;
        }
    }
}
