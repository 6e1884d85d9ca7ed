/*
 * Holds back a single click until the system double-click interval has passed, so a double-click
 * does not also raise a click. OnMouseClick starts the timer, a second click or OnMouseDoubleClick
 * stops it, and only a timer tick passes the stored arguments on as a click.
 */
using System;
using System.Windows.Forms;

namespace RentaZo.Controls
{
    /// <summary>
    /// Alternativa para el picturebox estandar que soporte el evento doble click.
    /// </summary>
    public class RentaZoPictureBox : PictureBox
    {
        [System.Runtime.InteropServices.DllImport("user32")]
        static extern uint GetDoubleClickTime();

        private Timer timer;
        private MouseEventArgs e;

        public RentaZoPictureBox()
        {
            timer = new Timer();
            // GetDoubleClickTime returns milliseconds, the unit Timer.Interval expects.
            timer.Interval = (int)GetDoubleClickTime();
            timer.Tick += new EventHandler(timer_Tick);
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            timer.Stop();
            base.OnMouseClick(this.e);            
        }


        protected override void OnMouseClick(MouseEventArgs e)
        {
            // Only the latest arguments are kept; timer_Tick raises the click with them.
            this.e = e;
            
            if (timer.Enabled)
            {
                timer.Stop();
            }
            else
            {
                timer.Start();          
            }
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            if (timer.Enabled)
            {
                timer.Stop();
            }
            
            base.OnMouseDoubleClick(e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                timer.Dispose();
            }

            base.Dispose(disposing);
        }

       
    }
}
