/*
 * Checks CSGroupBox behaviour by putting one on a shown Form, calling its protected mouse handlers
 * through reflection, pumping the message loop so its animation timer can run, and reading pixels
 * from DrawToBitmap. Each fact builds its own form and box, so no state passes between tests. The
 * two designer facts instead create the box through a DesignSurface host. One of them registers
 * CSGroupBoxDesigner for the type only while it runs.
 */
namespace CSGroupBoxControl.Tests
{
	using System;
	using System.ComponentModel;
	using System.ComponentModel.Design;
	using System.Diagnostics;
	using System.Drawing;
	using System.Reflection;
	using System.Threading;
	using System.Windows.Forms;
	using System.Windows.Forms.Design;
	using Xunit;

	/// <summary>
	/// Drives a CSGroupBox on a shown Form through its own handlers, as the form's mouse
	/// messages reach it, and reads what it paints.
	/// </summary>
	public class CSGroupBoxTests
	{
		#region Helpers
		/// <summary>
		/// Caption text colour expected when the pointer is not over the caption; the hover test
		/// requires it absent while highlighted and present otherwise.
		/// </summary>
		static readonly Color NormalTextColor = Color.FromArgb(33, 93, 198);

		// The box sits at the form's origin, where DrawToBitmap paints it unclipped.
		static CSGroupBox Show(Form form)
		{
			CSGroupBox box = new CSGroupBox();
			box.Size = new Size(200, 150);
			form.Controls.Add(box);
			form.Show();
			// Processes the messages queued by Show before the test starts driving the box.
			Application.DoEvents();
			return box;
		}

		static void Send(CSGroupBox box, string handler, EventArgs e)
		{
			// Finds the handler by name among non-public instance methods and invokes it directly;
			// the tests count the public MouseDown, MouseMove and MouseLeave events, so these
			// handlers are expected to raise them.
			typeof(CSGroupBox).GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(box, new object[] {e});
		}

		static void Click(CSGroupBox box, MouseButtons button, int y)
		{
			// Only y varies; x stays at 50, inside the 200-wide box, so y alone decides whether
			// the press lands on the caption band.
			Send(box, "OnMouseDown", new MouseEventArgs(button, 1, 50, y, 0));
		}

		static void Move(CSGroupBox box, int y)
		{
			Send(box, "OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, 50, y, 0));
		}

		// Pumps messages, so that the animation timer ticks, until done or the time is up.
		static bool Pump(Func<bool> done, int milliseconds)
		{
			Stopwatch watch = Stopwatch.StartNew();
			// Checks done before each round, so a condition already true returns at once; when
			// time runs out the false result lets the caller's Assert fail instead of hanging.
			while(!done() && watch.ElapsedMilliseconds < milliseconds)
			{
				Application.DoEvents();
				Thread.Sleep(5);
			}
			// Evaluates done again so the result reflects the final state rather than which loop
			// condition stopped.
			return done();
		}

		static Bitmap Paint(Control control)
		{
			Bitmap bitmap = new Bitmap(control.Width, control.Height);
			// The tests read the result in the box's own coordinates, so caption rectangles start
			// at row 0.
			control.DrawToBitmap(bitmap, new Rectangle(0, 0, control.Width, control.Height));
			return bitmap;
		}

		static bool Contains(Bitmap bitmap, Rectangle area, Color color)
		{
			// Exact ARGB comparison that stops at the first match; an empty area returns false.
			for(int x = area.Left; x < area.Right; x++)
				for(int y = area.Top; y < area.Bottom; y++)
					if(bitmap.GetPixel(x, y).ToArgb() == color.ToArgb())
						return true;
			return false;
		}

		// True when every non-magenta pixel of the embedded bitmap stands at the point.
		static bool DrawnAt(Bitmap picture, string resource, Point at)
		{
			Bitmap image = new Bitmap(typeof(CSGroupBox), resource);
			for(int x = 0; x < image.Width; x++)
				for(int y = 0; y < image.Height; y++)
				{
					Color color = image.GetPixel(x, y);
					// Magenta pixels are skipped as transparent, and every other pixel must match
					// exactly at the offset, so an image drawn one pixel away fails.
					if(color.ToArgb() != Color.Magenta.ToArgb() && picture.GetPixel(at.X + x, at.Y + y).ToArgb() != color.ToArgb())
						return false;
				}
			return true;
		}
		#endregion

		[Fact]
		public void ClickOnCaptionCollapsesAndSecondClickExpands()
		{
			using(Form form = new Form())
			{
				CSGroupBox box = Show(form);
				TextBox text = new TextBox();
				text.Dock = DockStyle.Top;
				box.Controls.Add(text);
				int heights = 0;
				box.Resize += delegate { heights++; };

				// The second click comes before any message is pumped, so it lands during the
				// collapse; the assertion below expects the box to end collapsed, not reversed.
				Click(box, MouseButtons.Left, 10);
				Click(box, MouseButtons.Left, 10);
				Assert.True(Pump(() => !box.IsExpanded, 5000));
				Assert.Equal(box.CaptionHeight, box.Height);
				// More than two Resize events means the timer set intermediate heights.
				Assert.True(heights > 2, "the collapse is animated");

				Click(box, MouseButtons.Left, 10);
				Assert.True(Pump(() => box.IsExpanded, 5000));
				Assert.Equal(150, box.Height);
				// A second click while collapsing leaves the docked children laid out.
				box.Width = 300;
				// Widening to 300 must reach the Top-docked TextBox, showing that layout still
				// runs after the collapse and expand.
				Assert.Equal(300, text.Width);
			}
		}

		[Fact]
		public void ClicksThatMustNotToggle()
		{
			using(Form form = new Form())
			{
				CSGroupBox box = Show(form);
				int downs = 0;
				box.MouseDown += delegate { downs++; };
				// Right button, a left press one pixel below the caption, and a left press with
				// collapsing disabled: none may toggle, yet each raises MouseDown, hence downs
				// equals 3.
				Click(box, MouseButtons.Right, 10);
				Click(box, MouseButtons.Left, box.CaptionHeight + 1);
				box.AllowExpandingCollapse = false;
				Click(box, MouseButtons.Left, 10);

				// Half a second of pumping gives any wrongly started animation time to change the
				// height.
				Pump(() => false, 500);
				Assert.True(box.IsExpanded);
				Assert.Equal(150, box.Height);
				Assert.Equal(3, downs);
			}
		}

		[Fact]
		public void HoverOverCaptionHighlightsItsText()
		{
			using(Form form = new Form())
			{
				CSGroupBox box = Show(form);
				Rectangle caption = new Rectangle(0, 0, box.Width, box.CaptionHeight);
				int moves = 0, leaves = 0;
				box.MouseMove += delegate { moves++; };
				box.MouseLeave += delegate { leaves++; };

				Move(box, 10);
				Bitmap hovered = Paint(box);
				Assert.True(Contains(hovered, caption, box.CaptionTextHighlightColor));
				Assert.False(Contains(hovered, caption, NormalTextColor));

				// Ten pixels below the caption the highlight must be gone.
				Move(box, box.CaptionHeight + 10);
				Bitmap below = Paint(box);
				Assert.True(Contains(below, caption, NormalTextColor));
				Assert.False(Contains(below, caption, box.CaptionTextHighlightColor));

				Move(box, 10);
				// Leaving while hovered must clear the highlight too; moves counts all three Move
				// calls.
				Send(box, "OnMouseLeave", EventArgs.Empty);
				Assert.False(Contains(Paint(box), caption, box.CaptionTextHighlightColor));
				Assert.Equal(3, moves);
				Assert.Equal(1, leaves);
			}
		}

		[Fact]
		public void ChevronShowsTheStateAtTheCaptionsRightEdge()
		{
			using(Form form = new Form())
			{
				CSGroupBox box = Show(form);
				// Top-left of a 9-by-9 chevron placed ImageOffset from the right edge and centred
				// vertically; with width 200 that gives x = 191 - ImageOffset.
				Point at = new Point(box.Width - box.ImageOffset - 9, (box.CaptionHeight - 9) / 2);
				Bitmap expanded = Paint(box);
				Assert.True(DrawnAt(expanded, "collapse_h.bmp", at));
				Assert.False(DrawnAt(expanded, "expand_h.bmp", at));

				Click(box, MouseButtons.Left, 10);
				Assert.True(Pump(() => !box.IsExpanded, 5000));
				Bitmap collapsed = Paint(box);
				Assert.True(DrawnAt(collapsed, "expand_h.bmp", at));
				Assert.False(DrawnAt(collapsed, "collapse_h.bmp", at));

				// With collapsing disabled neither chevron is drawn, though the box stays
				// collapsed.
				box.AllowExpandingCollapse = false;
				Bitmap none = Paint(box);
				Assert.False(DrawnAt(none, "expand_h.bmp", at));
				Assert.False(DrawnAt(none, "collapse_h.bmp", at));
			}
		}

		[Fact]
		public void AppearancePropertiesTakeEffect()
		{
			using(Form form = new Form())
			{
				CSGroupBox box = Show(form);
				box.CaptionColor = Color.Red;
				Bitmap custom = new Bitmap(15, 15);
				using(Graphics g = Graphics.FromImage(custom))
					g.Clear(Color.Blue);
				box.CollapsedImage = custom;

				Bitmap picture = Paint(box);
				Assert.True(Contains(picture, new Rectangle(0, 0, box.Width / 2, box.CaptionHeight), Color.Red));
				// Drawn ImageOffset from the right edge and centred in the caption.
				Rectangle chevron = new Rectangle(box.Width - box.ImageOffset - 15, (box.CaptionHeight - 15) / 2, 15, 15);
				// Blue at both corners of the 15-by-15 image and none in the column to its right
				// means the custom image is drawn at its own size at the computed spot.
				Assert.Equal(Color.Blue.ToArgb(), picture.GetPixel(chevron.Left, chevron.Top).ToArgb());
				Assert.Equal(Color.Blue.ToArgb(), picture.GetPixel(chevron.Right - 1, chevron.Bottom - 1).ToArgb());
				Assert.False(Contains(picture, new Rectangle(chevron.Right, 0, 1, box.CaptionHeight), Color.Blue));

				TextBox text = new TextBox();
				text.Dock = DockStyle.Top;
				box.Controls.Add(text);
				box.CaptionHeight = 40;
				// Raising CaptionHeight to 40 must push a Top-docked child down to row 40.
				Assert.Equal(40, text.Top);
			}
		}

		[Fact]
		public void DesignerHostSitesTheBoxAsAParent()
		{
			using(DesignSurface surface = new DesignSurface(typeof(Form)))
			{
				IDesignerHost host = (IDesignerHost)surface.GetService(typeof(IDesignerHost));
				CSGroupBox box = (CSGroupBox)host.CreateComponent(typeof(CSGroupBox));

				// The default designer must be a ParentControlDesigner that accepts child
				// controls.
				ParentControlDesigner designer = Assert.IsType<ParentControlDesigner>(host.GetDesigner(box));
				Assert.True(designer.CanParent(new Button()));
			}
		}

		[Fact]
		public void CSGroupBoxDesignerOutlinesTheBounds()
		{
			// The finally block removes this provider, so later tests see the default designer
			// again.
			TypeDescriptionProvider provider = TypeDescriptor.AddAttributes(typeof(CSGroupBox), new DesignerAttribute(typeof(CSGroupBoxDesigner)));
			try
			{
				using(DesignSurface surface = new DesignSurface(typeof(Form)))
				{
					IDesignerHost host = (IDesignerHost)surface.GetService(typeof(IDesignerHost));
					CSGroupBox box = (CSGroupBox)host.CreateComponent(typeof(CSGroupBox));
					box.Size = new Size(120, 80);
					CSGroupBoxDesigner designer = Assert.IsType<CSGroupBoxDesigner>(host.GetDesigner(box));

					Bitmap bitmap = new Bitmap(box.Width, box.Height);
					// Calls the protected OnPaintAdornments directly onto a bitmap sized like the
					// box.
					using(Graphics g = Graphics.FromImage(bitmap))
						typeof(CSGroupBoxDesigner).GetMethod("OnPaintAdornments", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(designer, new object[] {new PaintEventArgs(g, new Rectangle(0, 0, box.Width, box.Height))});

					Color outline = SystemColors.ControlDarkDark;
					Rectangle top = new Rectangle(0, 0, box.Width - 1, 1);
					Assert.True(Contains(bitmap, top, outline));
					// The bitmap starts fully transparent, so transparent pixels left in the top
					// row show the pen left gaps.
					Assert.True(Contains(bitmap, top, Color.FromArgb(0, 0, 0, 0)), "the outline is dashed");
					// The right edge sits at column Width-2 and the bottom at row Height-2, so the
					// last column must stay free of the outline.
					Assert.True(Contains(bitmap, new Rectangle(box.Width - 2, 0, 1, box.Height - 1), outline));
					Assert.True(Contains(bitmap, new Rectangle(0, box.Height - 2, box.Width - 1, 1), outline));
					Assert.False(Contains(bitmap, new Rectangle(box.Width - 1, 0, 1, box.Height), outline));
				}
			}
			finally
			{
				TypeDescriptor.RemoveProvider(provider, typeof(CSGroupBox));
			}
		}
	}
}
