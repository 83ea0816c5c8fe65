namespace CSGroupBoxControl
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.ComponentModel.Design;
	using System.Windows.Forms;
	using System.Windows.Forms.Design;
	using Drawing2D = System.Drawing.Drawing2D;

	#region Control Designer

	/// <summary>
	/// Custom ControlDesigner used to show the bounds of the GroupBox control.
	/// </summary>
	public class CSGroupBoxDesigner : ControlDesigner
	{
		private Pen borderPen = new Pen(Color.FromKnownColor(KnownColor.ControlDarkDark));
		private CSGroupBox control;

		public CSGroupBoxDesigner()
		{
			borderPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
		}
            
		public override void Initialize(IComponent component)
		{
			base.Initialize (component);

			control = (CSGroupBox)Control;
		}
		protected override void OnPaintAdornments(PaintEventArgs pe)
		{
			base.OnPaintAdornments(pe);
			// The outline stops 2 pixels short of the width and height, which keeps the pen's
			// right and bottom edges inside the control.
			pe.Graphics.DrawRectangle (borderPen, 0, 0, control.Width-2, control.Height-2);
		}
	}

	#endregion --------------------

	#region Class CSGroupBox
	/// <summary>
	/// Enhanced GroupBox Control written in C#.
	/// 
	/// This was made as a user control because if it were sited from ContainerControl, 
	/// it wouldn't be possible to place Controls on it in design-time.
	/// </summary>
	/// 
	/// <example>
	///	This example shows how to use the CSGroupBox control.
	///	<code>
	///	// This code add the CSGroupBox control to the Windows Form.
	///	CSGroupBox grb = new CSGroupBox();
	///	grb.Parent = groupBox1;
	///	grb.Location = new Point (0, 0);
	///	grb.Size = new Size(200, 200);
	///	grb.CaptionText = "Test";
	///	</code>
	/// </example>
	// The [Designer] attribute below causes the control to be auto-sited to the ParentControlDesigner
	[ Designer("System.Windows.Forms.Design.ParentControlDesigner,System.Design", typeof(IDesigner))]	
	public class CSGroupBox : System.Windows.Forms.UserControl
	{
		#region Fields and Properties
		private System.ComponentModel.IContainer components = null;
		/// <summary>
		/// Standby means no height change is pending. The timer keeps ticking while the state is
		/// Expanding or Collapsing.
		/// </summary>
		enum GroupState {Expanding, Collapsing, Standby};

		/// <summary>
		/// Target height for expanding. It is set on Load and again each time a collapse starts
		/// from rest.
		/// </summary>
		private int _Height;

		private int _ImageOffset = 10;
		/// <summary>
		/// Gets or sets the offset of the image from the right bound of the CSGroupBox.
		/// Default is 10.
		/// </summary>
		public int ImageOffset{get {return _ImageOffset;} set {_ImageOffset = value;}}

		private int _CaptionHeight = 25;		// Caption Height
		/// <summary>
		/// Gets or sets the height of the caption. Default is 25.
		/// </summary>
		public int CaptionHeight{get {return _CaptionHeight;} set{_CaptionHeight = value; this.DockPadding.Top = value;}}

		private int _CaptionCurveRadius = 7;	// Radius of the upper curve
		/// <summary>
		/// Gets or sets the radius of the upper curve. Default is 7.
		/// </summary>
		public int CaptionCurveRadius{get {return _CaptionCurveRadius;} set{_CaptionCurveRadius = value;}}

		private string _CaptionText = "CSGroupBox";		// Text on the caption
		/// <summary>
		/// Gets or sets the text on the caption.
		/// </summary>
		public string CaptionText{get {return _CaptionText;} set {_CaptionText = value;}}

		private Font _CaptionFont = new Font("Microsoft Sans Serif", 8f, FontStyle.Bold);		// Font of the caption text
		/// <summary>
		/// Gets or sets the font and the style of the caption.
		/// </summary>
		public Font CaptionFont{get {return _CaptionFont;} set {_CaptionFont = value;}}

		private Color _CaptionTextColor = Color.FromArgb(33, 93, 198);		// Default caption text color
		/// <summary>
		/// Gets or sets the caption color.
		/// </summary>
		public Color CaptionColor{get {return _CaptionTextColor;} set {_CaptionTextColor = value;}}

		private Color _CaptionColor = Color.FromArgb(198, 210, 248);		// Caption color
		/// <summary>
		/// Gets or sets the color of the left side of the caption.
		/// </summary>
		public Color CaptionLeftColor{get {return _CaptionLeftColor;} set {_CaptionLeftColor = value;}}

		private Color _CaptionLeftColor = Color.White;		// Caption left color
		/// <summary>
		/// Gets or sets the color of the right side of the caption.
		/// </summary>
		public Color CaptionRightColor{get {return _CaptionRightColor;} set {_CaptionRightColor = value;}}

		private Color _CaptionRightColor = Color.FromArgb(198, 210, 248);	// Caption right color
		/// <summary>
		/// Gets or sets the highlit color of the caption text.
		/// </summary>
		public Color CaptionTextHighlightColor{get {return _CaptionTextHighlightColor;} set {_CaptionTextHighlightColor = value;}}

		private Color _CaptionTextHighlightColor = Color.FromArgb(66, 142, 255);	// The highlit color of the caption text
		/// <summary>
		/// Gets or sets the color of the pane outline.
		/// </summary>
		public Color PaneOutlineColor{get {return _PaneOutlineColor;} set {_PaneOutlineColor = value;}}

		private Color _PaneOutlineColor = Color.White;			// Pane Outline Color
		/// <summary>
		/// Gets or sets the color of the top left the pane.
		/// </summary>
		public Color PaneTopLeftColor{get {return _PaneTopLeftColor;} set {_PaneTopLeftColor = value;}}

		private Color _PaneTopLeftColor = Color.White;			// Pane upper left color
		/// <summary>
		/// Gets or sets the color of the bottom right of the pane.
		/// </summary>
		public Color PaneBottomRightColor{get {return _PaneBottomRightColor;} set {_PaneBottomRightColor = value;}}

		private Color _PaneBottomRightColor = Color.FromArgb(214, 223, 247);	// Pane lower right color

		/// <summary>
		/// Pixels added or removed per tick. Zero means no animation is in progress, and the first
		/// tick raises it to 1.
		/// </summary>
		private int _TransitionSizeDelta = 0;
		private int _TransitionAlphaChannel = 0;
		private int _AnimationTime = 100;
		/// <summary>
		/// Gets or sets the duration (in miliseconds) of the expanding/collapsing animation.
		/// Default is 100.
		/// </summary>
		public int AnimationTime{get {return _AnimationTime;} set {_AnimationTime = value;}}

		private bool _IsCaptionHighlighted = false;
		private bool _Expanded = true;
		/// <summary>
		/// Checks if the CSGroupBox is expanded.
		/// </summary>
		public bool IsExpanded {get {return _Expanded;}}

		/// <summary>
		/// The bitmap is looked up as an embedded resource in this type's assembly, under the
		/// CSGroupBox type's namespace.
		/// </summary>
		private Bitmap _CollapsedImage = new Bitmap(typeof(CSGroupBox), "collapse_h.bmp");
		/// <summary>
		/// Gets or sets the collapse image. This can be a 9x9 bitmap.
		/// </summary>
		public Bitmap CollapsedImage{get {return _CollapsedImage;} set {_CollapsedImage = value;}}
		private Bitmap _ExpandedImage = new Bitmap(typeof(CSGroupBox), "expand_h.bmp");
		/// <summary>
		/// Gets or sets the expand image. This can be a 9x9 bitmap.
		/// </summary>
		public Bitmap ExpandedImage{get {return _ExpandedImage;} set {_ExpandedImage = value;}}

		private bool allowExpandingCollapse = true;
		/// <summary>
		/// Enables or disabled expanding and collapsing of the CSGroupBox when caption is
		/// clicked.
		/// </summary>
		public bool AllowExpandingCollapse{get {return allowExpandingCollapse;} set {allowExpandingCollapse = value;}}

		private GroupState _GroupState = GroupState.Standby;	// The default state of the GroupBox
		private System.Windows.Forms.Timer tmrTick;
		#endregion

		#region Class Constructor
		// Class constructor
		public CSGroupBox()
		{
			InitializeComponent();	// Initialize some variables

			// Set Up Some Styles
			this.SetStyle(ControlStyles.ResizeRedraw, true);
			// SupportsTransparentBackColor must already be set when Load assigns
			// Color.Transparent, since Windows Forms rejects a transparent BackColor otherwise.
			this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			this.SetStyle(ControlStyles.UserPaint, true);
			this.SetStyle(ControlStyles.DoubleBuffer, true);
			this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
			this.SetStyle(ControlStyles.ContainerControl, true);

			// Set Some dockpanel values
			this.DockPadding.Top = _CaptionHeight;
			this.BackColor = Color.FromArgb(214, 223, 247);
		}
		#endregion

		#region Class Destructors
		/// <summary>
		/// Free the instance variables of this object.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
				if (components != null) 
					components.Dispose();
				// This call runs whether or not disposing is true, and only the components
				// disposal depends on it.
				base.Dispose( disposing );
		}
		#endregion

		#region COMPONENT CONTAINER
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.tmrTick = new System.Windows.Forms.Timer(this.components);
			// 
			// tmrTick
			// 
			this.tmrTick.Tick += new System.EventHandler(this.tmrTick_Tick);
			// 
			// CSGroupBox
			// 
			this.Name = "CSGroupBox";
			this.Load += new System.EventHandler(this.CSGroupBox_Load);
		}
		#endregion

		#region Control was loaded
		/// <summary>
		/// This is called when the CSGroupBox is loaded. This program sets up the
		/// styles of the CSGroupBox control, and then gets the height of the CSGroupBox.
		/// </summary>
		private void CSGroupBox_Load(object sender, System.EventArgs e)
		{
			// Sets control styles
			this.SetStyle(ControlStyles.ResizeRedraw, true);
			this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			this.SetStyle(ControlStyles.UserPaint, true);
			this.SetStyle(ControlStyles.DoubleBuffer, true);
			this.SetStyle(ControlStyles.ContainerControl, true);
			this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
			// Transparency lets the parent show through the rounded caption corners that the path
			// leaves unpainted.
			this.BackColor = Color.Transparent;

			_Height = this.Height;	// Store height value
		}
		#endregion

		#region Drawing CSGroupBox
		protected override void OnPaint(PaintEventArgs e)
		{
			// A zero-width rectangle makes the gradient brushes throw, so nothing is painted until
			// the control has a width.
			if(this.Width != 0)
			{
				e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;

				// Declares the caption colors
				Color captioncolor = new Color();

				// If YES, then the color equals _CaptionTextHighlightColor
				if(this._IsCaptionHighlighted == true)
					captioncolor = _CaptionTextHighlightColor;
				// If NO, then color equals normal color
				else
					captioncolor = _CaptionTextColor;

				// Draw the caption
				DrawCaption(e.Graphics, captioncolor);

				// Check if there is a pane to draw
				if(this.Height > this._CaptionHeight)
				{
					// Create the rectangle area of the Pane
					Rectangle rect = new Rectangle(0, _CaptionHeight, this.Width, this.Height - _CaptionHeight);
					// Create the brush for the pane
					Drawing2D.LinearGradientBrush paneFill = new Drawing2D.LinearGradientBrush(rect, _PaneTopLeftColor, _PaneBottomRightColor, Drawing2D.LinearGradientMode.ForwardDiagonal);

					// Draw the Pane
					e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
					e.Graphics.FillRectangle(paneFill, rect);
					Pen outline = new Pen(_PaneOutlineColor);
					e.Graphics.DrawLine(outline, 1, _CaptionHeight, 1, this.Height);
					e.Graphics.DrawLine(outline, this.Width-1, _CaptionHeight, this.Width-1, this.Height);
					e.Graphics.DrawLine(outline, 0, this.Height-1, this.Width-1, this.Height-1);
					outline.Dispose();
					paneFill.Dispose();
				}

				// Draw the chevron image
				if(this.allowExpandingCollapse == true)
					DrawChevronImage (e.Graphics);
			}
		}
		#endregion

		#region Drawing Methods
		/// <summary>
		/// This function is called to draw the caption.
		/// </summary>
		private void DrawCaption(Graphics g, Color captioncolor)
		{
			// Get caption rectangle
			Rectangle rect = new Rectangle(0, 0, this.Width, _CaptionHeight);
			// Get pane shape
			Drawing2D.GraphicsPath rec = new Drawing2D.GraphicsPath();
			// The path runs clockwise from the top edge and rounds only the two upper corners. The
			// 270-degree arc is the top-right corner and the 180-degree arc is the top-left one.
			rec.AddLine(_CaptionCurveRadius, 0, this.Width - _CaptionCurveRadius * 2, 0);
			rec.AddArc(this.Width - _CaptionCurveRadius * 2 - 1, 0, _CaptionCurveRadius * 2, _CaptionCurveRadius * 2, 270, 90);
			rec.AddLine(this.Width, _CaptionCurveRadius, this.Width, _CaptionHeight);
			rec.AddLine(this.Width, _CaptionHeight, 0, _CaptionHeight);
			rec.AddLine(0, _CaptionHeight, 0, _CaptionCurveRadius);
			rec.AddArc(0, 0, _CaptionCurveRadius * 2, _CaptionCurveRadius * 2, 180, 90);
			// Create linear brush
			Drawing2D.LinearGradientBrush linear = new Drawing2D.LinearGradientBrush(rect, this._CaptionLeftColor, this._CaptionRightColor, Drawing2D.LinearGradientMode.Vertical);

			// Fill the pane
			g.FillPath(linear, rec);
			linear.Dispose();
			rec.Dispose();

			// Draw caption text
			DrawCaptionText(g, new RectangleF(this._ImageOffset, 7, this.Width - _ImageOffset, this._CaptionHeight), captioncolor);
		}

		private void DrawChevronImage (Graphics g)
		{
			if(this._Expanded == true)
			{
				// If YES, then it draws the collapse chevron
				Point p = new Point(this.Width - this._ImageOffset - (this._CollapsedImage.Width), (this._CaptionHeight - this._CollapsedImage.Height) / 2);
				// Magenta pixels in the bitmap become transparent, so the caption gradient shows
				// around the chevron.
				_CollapsedImage.MakeTransparent(Color.Magenta);
				g.DrawImage(_CollapsedImage, p);
			}
			else
			{
				// If NO, then it draws the expand chevron
				Point p = new Point(this.Width - this._ImageOffset - (this._ExpandedImage.Width), (this._CaptionHeight - this._ExpandedImage.Height) / 2);
				_ExpandedImage.MakeTransparent(Color.Magenta);
				g.DrawImage(_ExpandedImage, p);
			}
		}
		#endregion

		#region Mouse Events
		/// <summary>
		/// This is called when the mouse cursor exits the CSGroupBox. This program then sets the cursor back to the
		/// default, and resets the highlight of the caption text depending on _IsCaptionHighlighted variable.
		/// </summary>
		protected override void OnMouseLeave(System.EventArgs e)
		{
			base.OnMouseLeave(e);
			// Set mouse cursor back to default arrow
			Cursor.Current = Cursors.Default;
			// Unlight caption text
			_IsCaptionHighlighted = false;
			// Update control
			Invalidate();
		}

		/// <summary>
		/// This is called when the mouse cursor moves inside the CSGroupBox.
		/// 
		/// This program checks if the mouse cursor is inside the _CaptionHeight - 1. If the y
		/// position of the cursor was inside the caption height, then the caption text becomes
		/// highlighted and the mouse cursor becomes the hand pointer.
		/// </summary>
		protected override void OnMouseMove(System.Windows.Forms.MouseEventArgs e)
		{
			base.OnMouseMove(e);
			// Check if cursor is hovering over the caption
			if(e.Y <= _CaptionHeight)
			{
				// Change mouse cursor to hand
				Cursor.Current = Cursors.Hand;
				// Highlight caption text
				_IsCaptionHighlighted = true;
			}
			else
			{
				// Change mouse cursor to arrow
				Cursor.Current = Cursors.Default;
				// Uunhighlight caption text
				_IsCaptionHighlighted = false;
			}

			// Update control
			Invalidate();
		}

		/// <summary>
		/// This is called when a mouse button click is called. This program gets the mouse button, and
		/// checks if it was clicked inside the caption. If YES, then he program calls the ChangeHeight
		/// function to begin re-sizing the CSGroupBox control.
		/// </summary>
		protected override void OnMouseDown(System.Windows.Forms.MouseEventArgs e)
		{
			base.OnMouseDown(e);
			// Check if the left mouse button was clicked
			if(e.Button != MouseButtons.Left)
				return;
			// Check if it was clicked inside the caption
			if(e.Y > this._CaptionHeight)
				return;
			// When collapsing is disabled, the chevron is not drawn and clicks on the caption do
			// nothing.
			if(this.allowExpandingCollapse == true)
				ChangeHeight();
		}
		#endregion

		#region ChangeHeight
		private void ChangeHeight ()
		{
			// If currently expanded
			if(this._Expanded == true)
			{
				// So collapse
				if(this._GroupState != GroupState.Collapsing)
					this.SuspendLayout();
				// Check if timer is on
				if(this.tmrTick.Enabled == false)
				{
					_Height = this.Height;
				}
				// Set GroupState to Collapsing
				_GroupState = GroupState.Collapsing;
			}
			else
			{
				// Resume layout
				this.ResumeLayout();
				// Set GroupState to Expanding
				_GroupState = GroupState.Expanding;
			}

			// Set transition timer
			tmrTick.Interval = _AnimationTime;

			// Run timer to start transition
			tmrTick.Enabled = true;
		}
		#endregion

		#region Drawing Caption Text
		private RectangleF DrawCaptionText(Graphics g, RectangleF rect, Color captioncolor)
		{
			// Keeps the caption on one line and trims overflowing text with an ellipsis. The
			// returned rectangle is only as wide as the measured text.
			StringFormat format = new StringFormat(StringFormatFlags.NoWrap);
			format.Trimming = StringTrimming.EllipsisCharacter;

			// Calculate position of the text on the caption
			SizeF size = g.MeasureString(_CaptionText, _CaptionFont, new SizeF(rect.Width, rect.Height), format);

			// Create rectangle area of the text on the caption
			RectangleF textRect = new RectangleF(rect.Left, rect.Top, size.Width, rect.Height);

			SolidBrush brush = new SolidBrush(captioncolor);
			g.DrawString(_CaptionText, _CaptionFont, brush, textRect, format);
			brush.Dispose();
			format.Dispose();
			return textRect;
		}

		#endregion

		#region Transition
		// Transition timer event
		private void tmrTick_Tick(object sender, System.EventArgs e)
		{
			// Stop the timer.
			tmrTick.Enabled = false;

			// Make sure that the transition will not skip value 1
			if(_TransitionSizeDelta == 0)  
			{
				// Set transition speed
				_TransitionSizeDelta = 1;
			}
			// Check tick for the first half time
			if(tmrTick.Interval > _AnimationTime / 2)
			{
				if(tmrTick.Interval - _AnimationTime / 2 <= 0)
				{
					tmrTick.Interval = 1;
				}
				else
				{
					tmrTick.Interval -= _AnimationTime / 2;
				}
			}	
			// Check tick for the second half
			else
			{
				// The step grows 1, 3, 5, 7, ..., so the distance moved so far is 1, 4, 9, 16
				// pixels, the square of the tick count, which gives an accelerating motion.
				_TransitionSizeDelta += 2;	// Increment rize transition speed
			}
        
			// Alpha runs 10, 20, ... 250 and then stays at 250, because 250 + 10 is not below 255.
			// The collapsing pane therefore never fades below alpha 5 until the final step sets it
			// to 0.
			if(_TransitionAlphaChannel == 0)
			{
				_TransitionAlphaChannel = 10;
			}
			else if(_TransitionAlphaChannel + 10 < 255)
			{
				_TransitionAlphaChannel += 10;
			}

			// check first if it is currently expanding
			if(_GroupState.Equals(GroupState.Expanding) == true)
			{
				// alpha channel increase

				if(this.Height + this._TransitionSizeDelta < _Height)
				{
					_PaneBottomRightColor = Color.FromArgb(255, _PaneBottomRightColor);
					_PaneTopLeftColor = Color.FromArgb(255, _PaneTopLeftColor);
					_PaneOutlineColor = Color.FromArgb(255, _PaneOutlineColor);
					this.Height += this._TransitionSizeDelta;
				}
				else
				{
					_PaneBottomRightColor = Color.FromArgb(255, _PaneBottomRightColor);
					_PaneTopLeftColor = Color.FromArgb(255, _PaneTopLeftColor);
					_PaneOutlineColor = Color.FromArgb(255, _PaneOutlineColor);
					_TransitionAlphaChannel = 0;
					// The remaining distance is stored because the height snaps straight to the
					// stored expanded height instead of overshooting it.
					this._TransitionSizeDelta = this._Height - this.Height;
					this.Height = _Height;
					_Expanded = true;
					_GroupState = GroupState.Standby;
				}

				Invalidate();
				tmrTick.Enabled = true;
			}
			// check if currently collapsing
			else if (_GroupState.Equals(GroupState.Collapsing) == true)
			{
				// alpha channel decrease

				if(this.Height - this._TransitionSizeDelta > _CaptionHeight)
				{
					this.Height -= this._TransitionSizeDelta;
					_PaneBottomRightColor = Color.FromArgb(255 - _TransitionAlphaChannel, _PaneBottomRightColor);
					_PaneTopLeftColor = Color.FromArgb(255 - _TransitionAlphaChannel, _PaneTopLeftColor);
					_PaneOutlineColor = Color.FromArgb(255 - _TransitionAlphaChannel, _PaneOutlineColor);
				}
				else 
				{
					_TransitionAlphaChannel = 0;
					_PaneBottomRightColor = Color.FromArgb(0, _PaneBottomRightColor);
					_PaneTopLeftColor = Color.FromArgb(0, _PaneTopLeftColor);
					_PaneOutlineColor = Color.FromArgb(0, _PaneOutlineColor);
					// This equals Height minus CaptionHeight, the positive distance still left
					// when the height snaps down to the caption.
					_TransitionSizeDelta = (this._CaptionHeight - this.Height) * -1;
					this.Height = _CaptionHeight;
					_Expanded = false;
					_GroupState = GroupState.Standby;
				}

				Invalidate();
				tmrTick.Enabled = true;
			}
			else if(_GroupState.Equals(GroupState.Standby) == true)
			{
				tmrTick.Enabled = false;
				_TransitionSizeDelta = 0;
				Invalidate();
			}
		}
		#endregion
	}
	#endregion -------------------------------------------------
}
