/*
 * Draws one of four shaded figures (arc, cone, sphere, hemisphere) into an off-screen bitmap, and
 * the inner panel copies that bitmap whenever it paints. The TypeObj, ObjBackColor, DepthGradient
 * and ParityLengths setters call SchemaItemGrphObj_GrphObjChanged, which picks a painter from
 * FTypeObj and redraws backBuffer. RotateObj instead goes through OnItemRotateChanged, which first
 * turns the quarter-turn count into degrees. Resize lays out the panel and label, swaps backBuffer
 * for one of the new panel size and then redraws, so every painter works on a buffer that matches
 * the panel. Mouse events on the panel are raised again on this control with their coordinates
 * shifted into its space.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraBars;
using ObvaTo.Data;
using ObvaTo.Data.SymbolSchema;
using ObvaTo.Services;

namespace ObvaTo.Forms {
  public partial class SchemaItemGrphObj : SchemaItemLabel, ISchemaItemWithStyle {
    /// <summary>
    /// Counts quarter turns. OnItemRotateChanged multiplies it by 90 to get FAngleRotateObj.
    /// </summary>
    private int FRotateObj = 0;
    /// <summary>
    /// Selects the painter: 0 arc, 1 cone, 2 sphere, 3 hemisphere. Any other value leaves the
    /// buffer as it was.
    /// </summary>
    private int FTypeObj = 0;
    /// <summary>
    /// Starts as fully transparent white; the constructor replaces it with StyleNormal.BackColor.
    /// </summary>
    private Color FObjBackColor = Color.FromArgb(0, 255, 255, 255);
    /// <summary>
    /// Percent of the way each channel moves by the innermost ring. A positive value moves toward
    /// 255 and a negative one toward 0. With R=100 and 75, the step total is (255-100)*0.75=116.25,
    /// so the centre gets R≈216. Values from -100 to 100 keep every channel within 0..255 for
    /// Convert.ToByte.
    /// </summary>
    private double FDepthGradient = 75;
    /// <summary>
    /// Read only by Cone_Paint. It is the narrow end's size as a percent of the wide end: 50 halves
    /// it, 100 gives parallel sides and 0 meets in a point.
    /// </summary>
    private double FParityLengths = 50;
    /// <summary>
    /// When set, ElemTextBox is shown beside the panel and the control is taller by the label's
    /// height.
    /// </summary>
    private bool FUseDefaultText = false;
    /// <summary>
    /// Holds the rotation value that was current when the RotateObj setter was last called.
    /// </summary>
    private int FOldRotateObj = 0;
    /// <summary>
    /// Angle in degrees. The painters match only 0, 90, 180 and 270, so RotateObj values outside
    /// 0..3 leave arc, cone and hemisphere with just the cleared background; the sphere ignores
    /// rotation.
    /// </summary>
    private float FAngleRotateObj = 0;
    /// <summary>
    /// Panel-sized premultiplied ARGB image that the painters draw into. The Resize handler
    /// replaces it whenever the panel size changes.
    /// </summary>
    private Bitmap backBuffer;
    /// <summary>
    /// The redraw, resize and alignment paths check this for null before touching the buffer; the
    /// painters open their own Graphics on backBuffer.
    /// </summary>
    private Graphics bufferGraphics;
    
  
    /// <summary>
    /// Redraws and raises OnChanged only when the value really changes.
    /// </summary>
    public int TypeObj {
      get { return FTypeObj; }
      set { 
        if (FTypeObj != value) { 
          FTypeObj = value;
          SchemaItemGrphObj_GrphObjChanged();
          OnChanged();
        }
      }
    } // TypeObj
    
    /// <summary>
    /// The old value is saved before the comparison. The redraw happens inside OnItemRotateChanged,
    /// which sets the angle first.
    /// </summary>
    public int RotateObj {
      get { return FRotateObj; }
      set { 
        FOldRotateObj = FRotateObj;
        if (FOldRotateObj != value) { 
          FRotateObj = value; 
          OnItemRotateChanged(FRotateObj);
          OnChanged();
        }
      }
    } // RotateObj
    
    /// <summary>
    /// A new base colour changes every ring's colour, so the buffer is redrawn.
    /// </summary>
    public Color ObjBackColor {
      get { return FObjBackColor; }
      set { 
        if (FObjBackColor != value) { 
          FObjBackColor = value;
          SchemaItemGrphObj_GrphObjChanged();
          OnChanged();
        }
      }
    } // ObjBackColor
    
    /// <summary>
    /// The gradient is read by all four painters, so a change redraws whichever figure is current.
    /// </summary>
    public double DepthGradient {
      get { return FDepthGradient; }
      set { 
        if (FDepthGradient != value) { 
          FDepthGradient = value; 
          SchemaItemGrphObj_GrphObjChanged();
          OnChanged();
        }
      }
    } // DepthGradient
    
    /// <summary>
    /// Redraws for every figure type even though only the cone's geometry depends on it.
    /// </summary>
    public double ParityLengths {
      get { return FParityLengths; }
      set { 
        if (FParityLengths != value) { 
          FParityLengths = value; 
          SchemaItemGrphObj_GrphObjChanged();
          OnChanged();
        }
      }
    } // ParityLengths
    
    public bool UseDefaultText {
      get { return FUseDefaultText; }
      set { 
        if (FUseDefaultText != value) { 
          FUseDefaultText = value; 
          if (FUseDefaultText) {
            // The flag is stored before the height changes, so the Resize event raised here
            // already lays out the children with the new flag. For example, a 53-pixel control
            // with a 13-pixel label becomes 66 tall, and the panel keeps 66-13=53.
            this.Height += ElemTextBox.Height;
          } else {
            this.Height -= ElemTextBox.Height;
          }
          // Lays out the panel and label with the final height and flag, then raises OnChanged.
          this.DoAutoSizeChilds();
          this.OnChanged();
        }
      }
    } // UseDefaultText

    /// <summary>
    /// InitializeComponent must run first, because it creates GrphObjBox, whose size fixes the
    /// first bitmap.
    /// </summary>
    public SchemaItemGrphObj () : base () {
      InitializeComponent();

      // Marks the item type so that code using the base class can tell this item apart.
      this.ItemType = SchemaItemType.SimpleGrphObj;
      // The four styles make WinForms do all the painting itself, double-buffered, and allow the
      // Transparent back colour set in the designer.
      this.SetStyle (ControlStyles.OptimizedDoubleBuffer, true);
      this.SetStyle (ControlStyles.AllPaintingInWmPaint, true);
      this.SetStyle (ControlStyles.UserPaint, true);
      this.SetStyle (ControlStyles.SupportsTransparentBackColor, true);
      // Replaces the transparent default so a new item starts in its normal style's colour.
      FObjBackColor = this.StyleNormal.BackColor;

      // Sized from the panel (51×51 from the designer); the Resize handler replaces it later.
      backBuffer = new Bitmap (GrphObjBox.Width, GrphObjBox.Height, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
      bufferGraphics = Graphics.FromImage (backBuffer);
      // High-quality interpolation, pixel offset and smoothing for drawing through bufferGraphics.
      bufferGraphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBilinear;
      bufferGraphics.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;
      bufferGraphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
      // Draws the first figure (type 0, the arc). If the control is hidden here, VisibleChanged
      // redraws it later.
      SchemaItemGrphObj_GrphObjChanged();
    } // SchemaItemGrphObj ()

    /// <summary>
    /// Re-raises the panel's click as this control's own, so handlers attached to the control also
    /// see clicks on the figure.
    /// </summary>
    new private void ChildElement_Click (object sender, EventArgs e) {
      this.OnClick (e);
    } // ChildElement_Click ()

    /// <summary>
    /// The context menu opens only for the right button in edit mode, at the click point converted
    /// through this control's PointToScreen.
    /// </summary>
    new private void ChildElement_MouseClick (object sender, MouseEventArgs e) {
      this.OnMouseClick (e); // вызов обработки собственного события
      if (e.Button == MouseButtons.Right && this.EditMode) {
        this.popupMenu.ShowPopup(this.PointToScreen(e.Location));
      }
    } // ChildElement_MouseClick ()

    new private void ChildElement_DoubleClick (object sender, EventArgs e) {
      this.OnDoubleClick (e); // вызов обработки собственного события
    } // ChildElement_DoubleClick ()

    /// <summary>
    /// Child coordinates are shifted by the child's location before being passed on.
    /// </summary>
    new private void ChildElement_MouseDown (object sender, MouseEventArgs e) {
      // Example: with the label on top, the panel's Top is the label height, say 13. A press at
      // (10,5) on the panel then reaches OnMouseDown as (10,18).
      if (sender is Control) {
        e = new MouseEventArgs (e.Button, e.Clicks, e.X + (sender as Control).Left, e.Y + (sender as Control).Top, e.Delta);
      }
      this.OnMouseDown (e);
    } // ChildElement_MouseDown ()

    new private void ChildElement_MouseMove (object sender, MouseEventArgs e) {
      // Uses the same shift as MouseDown, so drag positions taken from down and move events agree.
      if (sender is Control) {
        e = new MouseEventArgs (e.Button, e.Clicks, e.X + (sender as Control).Left, e.Y + (sender as Control).Top, e.Delta);
      }
      this.OnMouseMove (e);
    } // ChildElement_MouseMove ()

    new private void ChildElement_MouseUp (object sender, MouseEventArgs e) {
      // Shifted like the other mouse events, so a press and its release report positions in the
      // same space.
      if (sender is Control) {
        e = new MouseEventArgs (e.Button, e.Clicks, e.X + (sender as Control).Left, e.Y + (sender as Control).Top, e.Delta);
      }
      this.OnMouseUp (e);
    } // ChildElement_MouseUp ()

    /// <summary>
    /// Central redraw point for every property, resize, colour and visibility change. Each painter
    /// ends by invalidating the panel, so the new image reaches the screen on the next Paint.
    /// </summary>
    private void SchemaItemGrphObj_GrphObjChanged () {
      // Nothing is drawn while hidden; the VisibleChanged handler calls this again when the
      // control is shown.
      if (!this.Visible) return;
      // Calls made during construction, before the child controls or buffers exist, return here.
      if (GrphObjBox == null || ElemTextBox == null || bufferGraphics == null) return;
      if (backBuffer == null) return;
      // A value outside 0..3 returns through default without touching the buffer.
      switch (FTypeObj) {
      case 0:
          this.Arc_Paint();
        break;
      case 1:
        this.Cone_Paint();
        break;
      case 2:
        this.Sphere_Paint();
        break;
      case 3:
        this.HemiSphere_Paint();
        break;
      default: return;
      }
    } // SchemaItemGrphObj_GrphObjChanged ()

    /// <summary>
    /// The panel always spans the full client width; only its height and position depend on whether
    /// the label is shown.
    /// </summary>
    public override void DoAutoSizeChilds () {
      if (GrphObjBox == null || ElemTextBox == null) return;
      GrphObjBox.Width = this.ClientSize.Width;
      if (FUseDefaultText) {
        // Example: a 66-pixel client height with a 13-pixel label leaves a 53-pixel panel, and
        // SetTextAlign places it above or below the label.
        GrphObjBox.Height = this.ClientSize.Height - ElemTextBox.Height;
        ElemTextBox.Visible = true;
        this.SetTextAlign(TextAlign);
      } else {
        // Without the label, the panel is reset to the origin and fills the whole client area.
        GrphObjBox.Left = 0;
        GrphObjBox.Top = 0;
        GrphObjBox.Height = this.ClientSize.Height;
        ElemTextBox.Visible = false;
      }
      GrphObjBox.Invalidate();
      // Raises the eight FBorders entries above the panel so the panel does not cover them while
      // the item is selected.
      if (Selected) {
        for (int i = 0; i < 8; ++i) {
          FBorders[i].BringToFront();
        }
      }
    } // DoAutoSizeChilds ()

    protected override void OnItemStatusChanged () {
      // Whatever the status, the normal style is applied and the children are laid out again.
      this.ActiveItemStyle = this.StyleNormal;
      this.DoAutoSizeChilds();
    } // OnItemStatusChanged ()

    protected override void SetTextAlign(ContentAlignment textAlign) {
      // Calls made during construction, before the children and buffers exist, return here.
      if (GrphObjBox == null || ElemTextBox == null || bufferGraphics == null) return;
      // Without the label there is nothing to align, and DoAutoSizeChilds has already put the
      // panel at the origin.
      if (!FUseDefaultText) return;
      base.SetTextAlign(textAlign);
      switch (textAlign) {
      case ContentAlignment.TopCenter:
      case ContentAlignment.TopLeft:
      case ContentAlignment.TopRight: {
        // Label on top: the panel starts just below it.
        GrphObjBox.Top = ElemTextBox.Height;
        break;
      }
      case ContentAlignment.MiddleCenter: {
        // Centre alignment splits the difference. A 13-pixel label gives Top=13>>1=6. MiddleLeft
        // and MiddleRight match no case and leave Top unchanged.
        GrphObjBox.Top = ElemTextBox.Height >> 1;
        break;
      }
      case ContentAlignment.BottomCenter:
      case ContentAlignment.BottomLeft:
      case ContentAlignment.BottomRight: {
        GrphObjBox.Top = 0;
        break;
      }
      }
      // Keeps the label above the panel wherever the two overlap.
      ElemTextBox.BringToFront();
      GrphObjBox.Invalidate();
    } // SetTextAlign ()

    protected override void OnItemRotateChanged (int rotateVal) {
      // Example: RotateObj 3 gives 270 degrees, the value the painters' switch statements compare
      // against.
      FAngleRotateObj = rotateVal * 90;
      this.SchemaItemGrphObj_GrphObjChanged();
    } // OnItemRotateChanged ()


    
    /// <summary>
    /// Draws concentric ellipses that shrink toward the centre while the colour steps toward the
    /// gradient target, which gives a shaded ball.
    /// </summary>
    private void Sphere_Paint () {
      Pen pen;
      int depthColor;
      byte r, g, b;
      double incrG, incrB, incrI;
      float x, y, w, h;
      int cliW, cliH;
      
      using (Graphics graphics = Graphics.FromImage (backBuffer)) {
        //Максимальное приращение цвета
        graphics.Clear(this.BackColor);
        // The buffer has just been cleared to the control's BackColor, so a Transparent back
        // colour leaves the area outside the figure see-through.
        r = FObjBackColor.R;
        g = FObjBackColor.G;
        b = FObjBackColor.B;
        // Total colour change between the outer ring and the centre, per channel. The step for
        // ring i is i/depthColor of this.
        if (FDepthGradient > 0) {
          incrI = (255 - r) * FDepthGradient / 100;
          incrG = (255 - g) * FDepthGradient / 100;
          incrB = (255 - b) * FDepthGradient / 100;
        } else {
          incrI = r*FDepthGradient / 100;
          incrG = g*FDepthGradient / 100;
          incrB = b*FDepthGradient / 100;
        }
        cliW = GrphObjBox.ClientSize.Width;
        cliH = GrphObjBox.ClientSize.Height;
        // Ring count is twice the longer side plus 2, so neighbouring rings differ by under a
        // pixel and leave no gaps. A 51×51 panel gives 104 rings.
        if (cliW >= cliH) {
          depthColor = cliW * 2 + 2;
        } else {
          depthColor = cliH * 2 + 2;
        }
        for (int i = 0; i < depthColor; ++i) {
          // Example with 104 rings: ring 52 adds 52/104, half of the total change, to each
          // channel.
          r = Convert.ToByte (FObjBackColor.R + i * incrI/depthColor);
          g = Convert.ToByte (FObjBackColor.G + i * incrG/depthColor);
          b = Convert.ToByte (FObjBackColor.B + i * incrB/depthColor);
          pen = new Pen (Color.FromArgb (255, r, g, b));
          // Ring i is inset by i/depthColor of half the size on each side. On 51×51, ring 0 is
          // (0,0,50,50) and ring 52 is (12.75,12.75,24.5,24.5).
          x = Convert.ToSingle (cliW * 1.0 * i / depthColor / 2);
          y = Convert.ToSingle (cliH * 1.0 * i / depthColor / 2);
          w = Convert.ToSingle (cliW * 1.0 * (depthColor - i) / depthColor - 1);
          h = Convert.ToSingle (cliH * 1.0 * (depthColor - i) / depthColor - 1);
          graphics.DrawEllipse ( pen, new RectangleF (x, y, w, h) );
        }
      }
      GrphObjBox.Invalidate();
    } // Sphere_Paint ()
    
    private void HemiSphere_Paint () {
      Pen pen;
      int depthColor,
          cliW, cliH;
      byte r, g, b;
      double incrG, incrB, incrI;
      float x, y, w, h;
      
      // Uses the same ring and colour scheme as the sphere, but the ellipse is doubled in one
      // direction so that only half of it falls inside the bitmap.
      using (Graphics graphics = Graphics.FromImage (backBuffer)) {
        //Максимальное приращение цвета
        graphics.Clear(this.BackColor);
        r = FObjBackColor.R;
        g = FObjBackColor.G;
        b = FObjBackColor.B;
        if (FDepthGradient > 0) {
          incrI = (255 - r) * FDepthGradient / 100;
          incrG = (255 - g) * FDepthGradient / 100;
          incrB = (255 - b) * FDepthGradient / 100;
        } else {
          incrI = r*FDepthGradient / 100;
          incrG = g*FDepthGradient / 100;
          incrB = b*FDepthGradient / 100;
        }
        // Both sides stay doubled only when the angle matches no case below, and then the inner
        // switch draws nothing either.
        cliW = GrphObjBox.ClientSize.Width * 2;
        cliH = GrphObjBox.ClientSize.Height * 2;
        // At 0 and 180 the ellipse is twice the panel width, so one side curve shows; at 90 and
        // 270 it is twice the height.
        switch (Convert.ToInt32 (FAngleRotateObj)) {
        case 0:
        case 180:
          cliW = GrphObjBox.ClientSize.Width * 2;
          cliH = GrphObjBox.ClientSize.Height;
          break;
        case 90:
        case 270:
          cliW = GrphObjBox.ClientSize.Width;
          cliH = GrphObjBox.ClientSize.Height * 2;
          break;
        }
        // No +2 here. A 51×51 panel at angle 0 gives cliW=102 and 204 rings.
        if (cliW >= cliH) {
          depthColor = cliW * 2;
        } else {
          depthColor = cliH * 2;
        }
        for (int i = 0; i < depthColor; ++i) {
          r = Convert.ToByte (FObjBackColor.R + i * incrI/depthColor);
          g = Convert.ToByte (FObjBackColor.G + i * incrG/depthColor);
          b = Convert.ToByte (FObjBackColor.B + i * incrB/depthColor);
          pen = new Pen (Color.FromArgb (255, r, g, b));
          // At 0 the ellipse spans x 0..2W, so its left half is visible; at 90 it spans y 0..2H,
          // so its top half is visible.
          switch (Convert.ToInt32 (FAngleRotateObj)) {
          case 0:
            x = Convert.ToSingle (cliW * 1.0 * i / depthColor / 2);
            y = Convert.ToSingle (cliH * 1.0 * i / depthColor / 2);
            w = Convert.ToSingle (cliW * 1.0 * (depthColor - i) / depthColor - 1);
            h = Convert.ToSingle (cliH * 1.0 * (depthColor - i) / depthColor - 1);
            graphics.DrawEllipse ( pen, new RectangleF (x, y, w, h) );
            break;
          case 90:
            x = Convert.ToSingle (cliW * 1.0 * i / depthColor / 2);
            y = Convert.ToSingle (cliH * 1.0 * i / depthColor / 2);
            w = Convert.ToSingle (cliW * 1.0 * (depthColor - i) / depthColor - 1);
            h = Convert.ToSingle (cliH * 1.0 * (depthColor - i) / depthColor - 1);
            graphics.DrawEllipse ( pen, new RectangleF (x, y, w, h) );
            break;
          case 180:
            // At 180 and 270 the doubled ellipse is shifted back by the control width or panel
            // height so the opposite half is the one left inside the bitmap.
            x = Convert.ToSingle (cliW * 1.0 * i / depthColor / 2) - this.Width;
            y = Convert.ToSingle (cliH * 1.0 * i / depthColor / 2);
            w = Convert.ToSingle (cliW * 1.0 * (depthColor - i) / depthColor - 1);
            h = Convert.ToSingle (cliH * 1.0 * (depthColor - i) / depthColor - 1);
            graphics.DrawEllipse ( pen, new RectangleF (x, y, w, h) );
            break;
          case 270:
            x = Convert.ToSingle (cliW * 1.0 * i / depthColor / 2);
            y = Convert.ToSingle (cliH * 1.0 * i / depthColor / 2) - GrphObjBox.ClientSize.Height;
            w = Convert.ToSingle (cliW * 1.0 * (depthColor - i) / depthColor - 1);
            h = Convert.ToSingle (cliH * 1.0 * (depthColor - i) / depthColor - 1);
            graphics.DrawEllipse ( pen, new RectangleF (x, y, w, h) );
            break;
          }
        }
      }
      GrphObjBox.Invalidate();
    } // HemiSphere_Paint ()
    
    private void Arc_Paint () {
      Pen pen;
      int depthColor,
          cliW, cliH;
      byte r, g, b;
      double incrG, incrB, incrI;
      float x = 0, y = 0, w = 0, h = 0;
      
      using (Graphics graphics = Graphics.FromImage (backBuffer)) {
        //Максимальное приращение цвета
        graphics.Clear(this.BackColor);
        r = FObjBackColor.R;
        g = FObjBackColor.G;
        b = FObjBackColor.B;
        if (FDepthGradient > 0) {
          incrI = (255 - r) * FDepthGradient / 100;
          incrG = (255 - g) * FDepthGradient / 100;
          incrB = (255 - b) * FDepthGradient / 100;
        } else {
          incrI = r*FDepthGradient / 100;
          incrG = g*FDepthGradient / 100;
          incrB = b*FDepthGradient / 100;
        }
        // Both sides are doubled, so the full ellipse is twice the panel and only one quadrant
        // fits in the bitmap: a quarter ring.
        cliW = GrphObjBox.ClientSize.Width * 2;
        cliH = GrphObjBox.ClientSize.Height * 2;
        if (cliW >= cliH) {
          depthColor = cliW * 2;
        } else {
          depthColor = cliH * 2;
        }
        // Each step draws two ellipses. One shrinks from the outer edge and one grows from the
        // inner edge, and both meet at the middle of the band with the lightest or darkest colour.
        for (int i = 0; i < depthColor; ++i) {
          r = Convert.ToByte (FObjBackColor.R + i * incrI/depthColor);
          g = Convert.ToByte (FObjBackColor.G + i * incrG/depthColor);
          b = Convert.ToByte (FObjBackColor.B + i * incrB/depthColor);
          pen = new Pen (Color.FromArgb (255, r, g, b));
          switch (Convert.ToInt32 (FAngleRotateObj)) {
          case 0:
            // Outer ellipse: inset by i/(16·depthColor) of the doubled size. It starts at the full
            // 2W×2H and moves toward an inset of 1/16.
            x = Convert.ToSingle (cliW * 1.0 * i / 8 / 2 / depthColor);
            y = Convert.ToSingle (cliH * 1.0 * i / 8 / 2 / depthColor);
            w = Convert.ToSingle (cliW * (1.0 * (depthColor - i/8.0) / depthColor));
            h = Convert.ToSingle (cliH * (1.0 * (depthColor - i/8.0) / depthColor));
            graphics.DrawEllipse ( pen, new RectangleF (x, y, w, h) );
            // Inner ellipse: starts inset by 1/8 (0.0625+0.0625) with 0.75 of the size and grows
            // toward the 1/16 inset. The band is therefore 1/8 of the doubled size thick: 12.75
            // pixels for a 51-pixel panel.
            x = Convert.ToSingle (cliW * (0.0625 + 1.0 * (depthColor - i) / 8 / 2 / depthColor));
            y = Convert.ToSingle (cliH * (0.0625 + 1.0 * (depthColor - i) / 8 / 2 / depthColor));
            w = Convert.ToSingle (cliW * 1.0 * (0.75 + 1.0 * (i/8.0) / depthColor));
            h = Convert.ToSingle (cliH * 1.0 * (0.75 + 1.0 * (i/8.0) / depthColor));
            graphics.DrawEllipse ( pen, new RectangleF (x, y, w, h) );
            break;
          case 90:
            // Subtracting the control width or panel height moves the doubled ellipse so a
            // different quadrant lies in the bitmap, giving the quarter-turn rotation.
            x = Convert.ToSingle (cliW * 1.0 * i / 8 / 2 / depthColor) - this.Width;
            y = Convert.ToSingle (cliH * 1.0 * i / 8 / 2 / depthColor);
            w = Convert.ToSingle (cliW * (1.0 * (depthColor - i/8.0) / depthColor));
            h = Convert.ToSingle (cliH * (1.0 * (depthColor - i/8.0) / depthColor));
            graphics.DrawEllipse ( pen, new RectangleF (x, y, w, h) );
            x = Convert.ToSingle (cliW * (0.0625 + 1.0 * (depthColor - i) / 8 / 2 / depthColor)) - this.Width;
            y = Convert.ToSingle (cliH * (0.0625 + 1.0 * (depthColor - i) / 8 / 2 / depthColor));
            w = Convert.ToSingle (cliW * 1.0 * (0.75 + 1.0 * (i/8.0) / depthColor));
            h = Convert.ToSingle (cliH * 1.0 * (0.75 + 1.0 * (i/8.0) / depthColor));
            graphics.DrawEllipse ( pen, new RectangleF (x, y, w, h) );
            break;
          // Shifting both axes leaves the bottom-right quadrant in the bitmap.
          case 180:
            x = Convert.ToSingle (cliW * 1.0 * i / 8 / 2 / depthColor) - this.Width;
            y = Convert.ToSingle (cliH * 1.0 * i / 8 / 2 / depthColor) - GrphObjBox.ClientSize.Height;
            w = Convert.ToSingle (cliW * (1.0 * (depthColor - i/8.0) / depthColor));
            h = Convert.ToSingle (cliH * (1.0 * (depthColor - i/8.0) / depthColor));
            graphics.DrawEllipse ( pen, new RectangleF (x, y, w, h) );
            x = Convert.ToSingle (cliW * (0.0625 + 1.0 * (depthColor - i) / 8 / 2 / depthColor)) - this.Width;
            y = Convert.ToSingle (cliH * (0.0625 + 1.0 * (depthColor - i) / 8 / 2 / depthColor)) - GrphObjBox.ClientSize.Height;
            w = Convert.ToSingle (cliW * 1.0 * (0.75 + 1.0 * (i/8.0) / depthColor));
            h = Convert.ToSingle (cliH * 1.0 * (0.75 + 1.0 * (i/8.0) / depthColor));
            graphics.DrawEllipse ( pen, new RectangleF (x, y, w, h) );
            break;
          // The vertical shift alone leaves the bottom-left quadrant in the bitmap.
          case 270:
            x = Convert.ToSingle (cliW * 1.0 * i / 8 / 2 / depthColor);
            y = Convert.ToSingle (cliH * 1.0 * i / 8 / 2 / depthColor) - GrphObjBox.ClientSize.Height;
            w = Convert.ToSingle (cliW * (1.0 * (depthColor - i/8.0) / depthColor));
            h = Convert.ToSingle (cliH * (1.0 * (depthColor - i/8.0) / depthColor));
            graphics.DrawEllipse ( pen, new RectangleF (x, y, w, h) );
            x = Convert.ToSingle (cliW * (0.0625 + 1.0 * (depthColor - i) / 8 / 2 / depthColor));
            y = Convert.ToSingle (cliH * (0.0625 + 1.0 * (depthColor - i) / 8 / 2 / depthColor)) - GrphObjBox.ClientSize.Height;
            w = Convert.ToSingle (cliW * 1.0 * (0.75 + 1.0 * (i/8.0) / depthColor));
            h = Convert.ToSingle (cliH * 1.0 * (0.75 + 1.0 * (i/8.0) / depthColor));
            graphics.DrawEllipse ( pen, new RectangleF (x, y, w, h) );
            break;
          }
        }
      }
      GrphObjBox.Invalidate();
    } // Arc_Paint()

    private void Cone_Paint () {
      int cliW, cliH;
      Pen pen;
      int depthColor;
      byte r, g, b;
      double incrI, incrG, incrB;
      float x1 = 0, y1 = 0, x2 = 0, y2 = 0;
      
      using (Graphics graphics = Graphics.FromImage (backBuffer)) {
        //Максимальное приращение цвета
        graphics.Clear(this.BackColor);
        r = FObjBackColor.R;
        g = FObjBackColor.G;
        b = FObjBackColor.B;
        if (FDepthGradient > 0) {
          incrI = (255 - r) * FDepthGradient / 100;
          incrG = (255 - g) * FDepthGradient / 100;
          incrB = (255 - b) * FDepthGradient / 100;
        } else {
          incrI = r*FDepthGradient / 100;
          incrG = g*FDepthGradient / 100;
          incrB = b*FDepthGradient / 100;
        }

        // One is subtracted so that lines ending at cliW or cliH land on the last pixel column or
        // row inside the bitmap.
        cliW = GrphObjBox.ClientSize.Width - 1;
        cliH = GrphObjBox.ClientSize.Height - 1;
        // Each pass draws two lines that converge on the centre line, and their colour steps
        // toward the gradient target.
        if (cliW >= cliH) {
          depthColor = cliW * 2;
        } else {
          depthColor = cliH * 2;
        }

        for (int i = 0; i < depthColor; ++i) {
          r = Convert.ToByte (FObjBackColor.R + i * incrI/depthColor);
          g = Convert.ToByte (FObjBackColor.G + i * incrG/depthColor);
          b = Convert.ToByte (FObjBackColor.B + i * incrB/depthColor);
          pen = new Pen (Color.FromArgb (255, r, g, b));
          // At 0 the wide end is on the left and at 180 on the right; at 90 the wide end is at the
          // top and at 270 at the bottom.
          switch (Convert.ToInt32 (FAngleRotateObj)) {
          case 0:
            x1 = 0;
            x2 = cliW;
            // The left end moves from the top edge down to the middle as i grows.
            y1 = Convert.ToSingle (cliH * 1.0 * i / depthColor / 2);
            // The right end starts at cliH·(1−p)/2 and also reaches the middle. With p=50 and
            // cliH=50, pass 0 runs from y=0 on the left to y=12.5 on the right.
            y2 = Convert.ToSingle (cliH * (1.0 * FParityLengths / 100 * i / depthColor + (1.0 - FParityLengths/100)) / 2);
            graphics.DrawLine(pen, x1, y1, x2, y2);
            // Mirror line below the centre. With p=50 and cliH=50, pass 0 runs from y=50 to
            // y=37.5, so the right end is 25 tall, half of the left.
            y1 = Convert.ToSingle (cliH * (1 -  1.0 * i / depthColor/2));
            y2 = Convert.ToSingle (cliH * (1 + FParityLengths/100 - 1.0 * FParityLengths / 100 * i / depthColor) / 2);
            graphics.DrawLine(pen, x1, y1, x2, y2);
            break;
          // Same geometry with x and y swapped, so the lines run from the top edge to the bottom
          // edge.
          case 90:
            y1 = 0;
            y2 = cliH;
            x1 = Convert.ToSingle (cliW * 1.0 * i / depthColor/2);
            x2 = Convert.ToSingle (cliW * (1.0 * FParityLengths / 100 * i / depthColor + (1.0 - FParityLengths/100)) / 2);
            graphics.DrawLine(pen, x1, y1, x2, y2);
            x1 = Convert.ToSingle (cliW * (1 -  1.0 * i / depthColor/2));
            x2 = Convert.ToSingle (cliW * (1 + FParityLengths/100 - 1.0 * FParityLengths / 100 * i / depthColor) / 2);
            graphics.DrawLine(pen, x1, y1, x2, y2);
            break;
          // The y values of the 0-degree case are swapped between the ends, which puts the narrow
          // end on the left.
          case 180:
            x1 = 0;
            x2 = cliW;
            y1 = Convert.ToSingle (cliH * (1.0 * FParityLengths / 100 * i / depthColor + (1.0 - FParityLengths/100)) / 2);
            y2 = Convert.ToSingle (cliH * 1.0 * i / depthColor / 2);
            graphics.DrawLine(pen, x1, y1, x2, y2);
            y1 = Convert.ToSingle (cliH * (1 + FParityLengths/100 - 1.0 * FParityLengths / 100 * i / depthColor) / 2);
            y2 = Convert.ToSingle (cliH * (1 -  1.0 * i / depthColor/2));
            graphics.DrawLine(pen, x1, y1, x2, y2);
            break;
          // Like 90 with the ends swapped, so the narrow end is at the top.
          case 270:
            y1 = 0;
            y2 = cliH;
            x1 = Convert.ToSingle (cliW * (1.0 * FParityLengths / 100 * i / depthColor + (1.0 - FParityLengths/100)) / 2);
            x2 = Convert.ToSingle (cliW * 1.0 * i / depthColor/2);
            graphics.DrawLine(pen, x1, y1, x2, y2);
            x1 = Convert.ToSingle (cliW * (1 + FParityLengths/100 - 1.0 * FParityLengths / 100 * i / depthColor) / 2);
            x2 = Convert.ToSingle (cliW * (1 -  1.0 * i / depthColor/2));
            graphics.DrawLine(pen, x1, y1, x2, y2);
            break;
          }
        }
      }
      GrphObjBox.Invalidate();
    } // Cone_Paint()

    
    /////////////////////
    // События объекта //
    /////////////////////
    private void SchemaItemGrphObj_Resize (object sender, EventArgs e) {
      // Resize can fire during InitializeComponent, before the buffers exist.
      if (GrphObjBox == null || ElemTextBox == null || bufferGraphics == null) return;
      // A zero-sized panel cannot back a Bitmap, so the buffer is not replaced until the panel has
      // a positive size.
      DoAutoSizeChilds();
      if (GrphObjBox.Width <= 0 || GrphObjBox.Height <= 0) return;
      // The new bitmap matches the panel's size as just set by DoAutoSizeChilds.
      Bitmap newBackBuffer = new Bitmap (GrphObjBox.Width, GrphObjBox.Height, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
      if (backBuffer != null)
      {
        using (Graphics graphics = Graphics.FromImage (newBackBuffer))
          {
            // Copies the old image so the panel still has a picture if the redraw below is skipped
            // because the control is hidden.
            graphics.DrawImage (backBuffer, Point.Empty);
          }
        // Only the old bitmap is released, and only after its pixels have been copied.
        backBuffer.Dispose ();
      }
      backBuffer = newBackBuffer;
      // Redraws the figure at the new size.
      SchemaItemGrphObj_GrphObjChanged();
    } // SchemaItemGrphObj_Resize

    /// <summary>
    /// The painters clear to BackColor, so the figure must be redrawn on the new background.
    /// </summary>
    private void SchemaItemGrphObj_BackColorChanged(object sender, EventArgs e) {
      SchemaItemGrphObj_GrphObjChanged();
    }

    /// <summary>
    /// Makes up for redraws skipped while the control was hidden.
    /// </summary>
    private void SchemaItemGrphObj_VisibleChanged (object sender, EventArgs e) {
      SchemaItemGrphObj_GrphObjChanged();
    }

    private void GrphObjBox_Paint(object sender, PaintEventArgs e) {
      // Copies the current buffer at the panel origin; nothing is drawn in the designer.
      if (!this.DesignMode) e.Graphics.DrawImage (backBuffer, Point.Empty);
    }
  } // SchemaItemGrphObj
}
