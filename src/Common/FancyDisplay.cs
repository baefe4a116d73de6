/*
 * Plays a looping sequence of painted actions, each shown for its own duration. A WinForms timer
 * ticks eight times a second and counts down the current action's time. When that time runs out it
 * moves to the next action, wrapping to the first, and it invalidates the control on each tick.
 * Each paint renders the current action off-screen into a bitmap with a 0 to 1 progress value and
 * copies it to the screen. Actions added with AddAction are kept in two parallel lists indexed
 * together.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using Timer = System.Windows.Forms.Timer;

namespace Ixronex.Common
{
	internal class FancyDisplay : UserControl
	{
		private const int FramesPerSecond = 8;

		private Timer _timer;
		private TimeSpan _timeRemaining;
		private int _currentIndex;
		private IList<FancyAction> _actionList;
		private IList<TimeSpan> _timeList;

		public FancyDisplay()
		{
			_actionList = new List<FancyAction>();
			_timeList = new List<TimeSpan>();
			_timeRemaining = new TimeSpan();
			// -1 means no action has started; the first tick after an action is added moves to
			// index 0.
			_currentIndex = -1;

			_timer = new Timer();
			// 1000 / 8 gives a 125 ms tick.
			_timer.Interval = 1000 / FramesPerSecond;
			_timer.Tick += Timer_Tick;
			_timer.Enabled = true;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				_timer.Dispose();
			}
			base.Dispose(disposing);
		}

		public void AddAction(FancyAction action, TimeSpan time)
		{
			_actionList.Add(action);
			_timeList.Add(time);
		}

		private FancyAction CurrentAction
		{
			get
			{
				if (_actionList == null || _actionList.Count == 0 || _currentIndex == -1)
				{
					return null;
				}
				return _actionList[_currentIndex];
			}
		}

		private TimeSpan TimeRemaining
		{
			get { return _timeRemaining; }
		}

		protected override void OnPaintBackground(PaintEventArgs e)
		{
			// While an action is current, OnPaint fills the whole area itself, so skipping the
			// background erase avoids painting it twice.
			if (CurrentAction == null)
			{
				base.OnPaintBackground(e);
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			if (CurrentAction == null) return;

			using (Image img = new Bitmap(ClientRectangle.Width, ClientRectangle.Height))
			using (Graphics g = Graphics.FromImage(img))
			using (Brush backBrush = new SolidBrush(BackColor))
			{
				Rectangle graphicsRect = new Rectangle(0, 0,
					ClientRectangle.Width, ClientRectangle.Height);

				g.FillRectangle(backBrush, graphicsRect);

				// Progress through the current action: with a 1 s duration and 0.5 s left this is
				// 1 - 0.5 = 0.5; it is 0 right after switching and 0.875 on the last frame of a 1
				// s action.
				double percent = 1.0 - (double)TimeRemaining.Ticks /
					_timeList[_currentIndex].Ticks;

				CurrentAction.OnPaint(g, graphicsRect, percent);

				e.Graphics.DrawImage(img, ClientRectangle.Left, ClientRectangle.Top);
			}
		}

		private void Timer_Tick(object sender, EventArgs e)
		{
			// TimeSpan ticks are 100 ns, so 10,000,000 / 8 = 1,250,000 ticks, the same 125 ms as
			// the timer interval.
			const long TimePerFrame = 10000000 / FramesPerSecond;

			// With no action added yet there is nothing to move to.
			if (_actionList.Count == 0)
			{
				return;
			}

			_timeRemaining -= new TimeSpan(TimePerFrame);
			// Remaining time starts at zero, so the first tick falls through here and loads the
			// first action's duration.
			if (_timeRemaining.Ticks <= 0)
			{
				_currentIndex++;
				if (_currentIndex >= _actionList.Count)
				{
					_currentIndex = 0;
				}
				_timeRemaining = _timeList[_currentIndex];
			}

			Invalidate();
		}
	}

	internal abstract class FancyAction
	{
		protected FancyAction()
		{
		}

		public abstract void OnPaint(Graphics graphics, Rectangle rectangle, double percent);
	}

	internal class FancyStaticText : FancyAction
	{
		private string _text;
		private Color _foreColor;
		private Font _font;

		public FancyStaticText(string text)
		{
			_text = text;
			_foreColor = Color.Black;
			_font = new Font("Arial", 10, FontStyle.Regular);
		}

		public Color ForeColor
		{
			get { return _foreColor; }
			set { _foreColor = value; }
		}

		public Font Font
		{
			get { return _font; }
			set { _font = value; }
		}

		public override void OnPaint(Graphics g, Rectangle r, double percent)
		{
			using (StringFormat fmt = new StringFormat())
			using (Brush textBrush = new SolidBrush(ForeColor))
			{
				fmt.Alignment = StringAlignment.Center;
				fmt.LineAlignment = StringAlignment.Center;

				g.DrawString(_text, Font, textBrush, r, fmt);
			}
		}
	}

	internal class FancyFadeText : FancyAction
	{
		private string _text;
		private double _startOpacity;
		private double _endOpacity;
		private Color _foreColor;
		private Font _font;

		public FancyFadeText(string text, double startOpacity, double endOpacity)
		{
			_text = text;
			_startOpacity = startOpacity;
			_endOpacity = endOpacity;
			_foreColor = Color.Black;
			_font = new Font("Arial", 10, FontStyle.Regular);
		}

		public Color ForeColor
		{
			get { return _foreColor; }
			set { _foreColor = value; }
		}

		public Font Font
		{
			get { return _font; }
			set { _font = value; }
		}

		public override void OnPaint(Graphics g, Rectangle r, double percent)
		{
			using (StringFormat fmt = new StringFormat())
			{
				fmt.Alignment = StringAlignment.Center;
				fmt.LineAlignment = StringAlignment.Center;

				// Alpha moves linearly from start to end opacity: start 0, end 1 and percent 0.5
				// give 0.5 * 255 = 127.5, truncated to 127. Opacities outside 0 to 1 give an alpha
				// that Color.FromArgb rejects with an exception.
				double opacityDiff = _endOpacity - _startOpacity;
				double opacityPercent = opacityDiff * percent;
				double opacity = (opacityPercent * 255) + (_startOpacity * 255);
				Color fadeColor = Color.FromArgb((int)opacity,
					ForeColor.R, ForeColor.G, ForeColor.B);
				using (Brush textBrush = new SolidBrush(fadeColor))
				{
					g.DrawString(_text, Font, textBrush, r, fmt);
				}
			}
		}
	}
}
