/*
 * Draws a dictation marker beside the caret of one edit box: a filled blue circle while the
 * microphone is on and a rotating spinner image while input is processed. Activate binds the
 * decorator to a container and starts a 50 ms timer. Each tick advances the spinner angle and
 * invalidates the container, so the container repaints. Draw paints only for the active container.
 * Deactivate stops the timer, invalidates once so the marker is cleared, and unbinds.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Timers;

using RentaZo.Controls.EditBox;

using Timer = System.Timers.Timer;

namespace RentaZo.Translation
{
	internal class DictationCursorDecorator
	{
		private static readonly Color ellipseColor = Color.FromArgb(0xFF, 23, 140, 246);

		private Control container;
		private Image imageSpinner;
		private float rotationAngle;
		public enum States
		{
			NoDecoration,
			MicOn,
			MicProcessing
		}
		private States state;
		private Timer timer;

		public DictationCursorDecorator(Image imageProcessing)
		{
			imageSpinner = imageProcessing;
			timer = new Timer();
			timer.Interval = 50;
			// Activate makes the container the synchronizing object, so Elapsed is raised on its UI
			// thread; the handler only updates the angle and calls Invalidate.
			timer.Elapsed += onTimerTick;
		}

		public States State
		{
			get => state;
			set => state = value;
		}

		public void Activate(Control container)
		{
			this.container = container;
			timer.SynchronizingObject = container;
			timer.Start();
		}

		public void Deactivate()
		{
			timer.Stop();
			container?.Invalidate();
			container = null;
		}

		public void Draw(IEditBox editBox, Graphics graphics)
		{
			// Compares references through object, so only the control passed to Activate is
			// decorated; after Deactivate the container is null and nothing is drawn.
			if ((object)editBox != container) return;

			var control = editBox as Control;
			if (control == null) return;

			draw(control, graphics, editBox.GetCaretRectangle());
		}

		private void draw(Control ebControl, Graphics graphics, Rectangle caretBoundingRectangle)
		{
			// The circle diameter is half the caret height, and the marker sits a quarter of that
			// past the caret. For example, height 20 and X 95 give radius 10 and x 97; with client
			// width 100, x is pulled back by 7 to 90, so the marker ends at the right edge.
			int radius = caretBoundingRectangle.Height/2;
			int x = caretBoundingRectangle.X + radius/4;
			if (x + radius > ebControl.ClientRectangle.Width)
				x -= x + radius - ebControl.ClientRectangle.Width;

			switch (state)
			{
				case States.MicOn:
					drawEllipse(graphics, x, caretBoundingRectangle.Y, radius);
					break;
				case States.MicProcessing:
					// The spinner is always 10 pixels square, whatever the caret height;
					// NoDecoration falls through and draws nothing.
					drawSpinner(graphics, x, caretBoundingRectangle.Y, 10);
					break;
			}
		}

		private void drawEllipse(Graphics graphics, int x, int y, int s)
		{
			var rect = new Rectangle(x, y, s, s);
			using (var brush = new SolidBrush(ellipseColor))
				graphics.FillEllipse(brush, rect);
		}

		private void drawSpinner(Graphics graphics, int x, int y, int s)
		{
			var width = s == 0 ? imageSpinner.Width : s;
			var height = s == 0 ? imageSpinner.Height : s;

			var centerX = x + width/2f;
			var centerY = y + height/2f;
			// Moving the origin to the image centre before rotating and then moving it back turns
			// the image about its own centre rather than the control's corner.
			graphics.TranslateTransform(centerX, centerY);
			graphics.RotateTransform(rotationAngle);
			graphics.TranslateTransform(-centerX, -centerY);

			graphics.DrawImage(imageSpinner, x, y, s, s);
		}

		private void onTimerTick(object sender, ElapsedEventArgs e)
		{
			// 18 degrees per 50 ms tick gives 20 ticks, or one second, per full turn.
			rotationAngle += 18;
			if (rotationAngle >= 360) rotationAngle = 0;

			container?.Invalidate();
		}
	}
}
