/*
 * Edits the layout, text, tooltip, border and normal style of every selected item in
 * VspSymbolScheme.ItemsSchema from one panel of editors. FillData reads the selection and shows a
 * value wherever all selected items agree. Where they disagree, it marks the editor instead: a
 * grey background, empty text, an indeterminate check or a null color. Each editor's change
 * handler writes the new value to every selected item after passing the selection to
 * AddUndoRedoUzelSchemaEditorList, and most then call FillData. The FSavingChanges flag ties these
 * together: while it is false, FillData and every handler except the visibility one return at
 * once, so values FillData writes into the editors do not fire handlers that write back to the
 * items.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ObvaTo.Data.SymbolSchema;


namespace ObvaTo.Forms
{
  public partial class SchemaItemsEditor : VspUserControl, ISchemaItemEditor
  {
    /// <summary>
    /// The scheme whose selected items are edited. FillData and every handler dereference it, so it
    /// must be assigned before the control becomes visible or any editor is used.
    /// </summary>
    public VspSymbolScheme VspSymbolScheme;

    public SchemaItem SchemaItem { get; set; }

    /// <summary>
    /// Reentrancy guard, true when idle. Code that writes into the editors or the items sets it to
    /// false first and back to true afterwards. Change events raised by those writes then return
    /// without touching the items again.
    /// </summary>
    private bool FSavingChanges = true;

    private bool FShowDefaultText = true;
    /// <summary>
    /// Setting this also shows or hides the default-text editor and its label together. The field
    /// keeps the last value set.
    /// </summary>
    public bool ShowDefaultText
    {
      get { return FShowDefaultText; }
      set
      {
        FShowDefaultText = value;
        EditTextText.Visible = value;
        EditText.Visible = value;
      }
    }

    public SchemaItemsEditor()
    {
      InitializeComponent();
    }


    /// <summary>
    /// Refreshes every editor from the current selection. It returns at once while FSavingChanges
    /// is false, so a call made from inside a handler that has closed the guard has no effect.
    /// </summary>
    public void FillData( bool moveOn )
    {
      if( !FSavingChanges )
        return;

      // Values of the item read in the current pass of the loop. After the loop they hold the last
      // item's values, which are shown only when no difference was found.
      decimal oLeft = 0;
      decimal oTop = 0;
      decimal oWidth = 0;
      decimal oHeight = 0;

      // The previous item's values, compared with the current ones from the second item on.
      decimal nLeftMin = 0;
      decimal nTopMin = 0;
      decimal nWidthMin = 0;
      decimal nHeightMin = 0;

      // Sticky difference flags: once any adjacent pair differs, the flag stays true. A true flag
      // therefore means the selection holds at least two distinct values.
      bool diff_Left = false;
      bool diff_Top = false;
      bool diff_Width = false;
      bool diff_Height = false;

      // Column (hAlign) and row (vAlign) of TextAlign as 0, 1 or 2. The g-prefixed pair holds the
      // previous item's indices.
      int hAlign = 0;
      int vAlign = 0;

      int gHAlign = 0;
      int gVAlign = 0;


      bool bAllowBorder = false;
      bool gAllowBorder = false;
      bool diff_AllowBorder = false;


      // defText and tempT hold the current item's default text and tooltip; tempT1 and tempTT1
      // hold the previous item's.
      string defText = "";
      string tempT = "";
      string tempT1 = "";

      string tempTT1 = "";

      bool diff_defText = false;
      bool diff_ToolTip = false;

      string stilName = "";

      SchemaItemStyle styleNormal = null;
      // The previous item's style. It is null before the first pass but is only read from the
      // second item on.
      SchemaItemStyle styleNormal_old = null;

      bool diff_stilFont = false;
      bool diff_stilForeColor = false;
      bool diff_stilBackColor = false;

      bool diff_hAlign = false;
      bool diff_vAlign = false;

      // The guard stays closed for the whole refresh so the Value, Text, SelectedIndex, CheckState
      // and EditValue writes below don't run the change handlers. It is reopened on both return
      // paths.
      FSavingChanges = false;
      // Every editor is reset to a white background and black text before differences are marked,
      // so greying left by an earlier mixed selection does not linger.
      UpDownLeft.BackColor = Color.FromArgb( 255, 255, 255, 255 );
      UpDownTop.BackColor = Color.FromArgb( 255, 255, 255, 255 );
      UpDownWidth.BackColor = Color.FromArgb( 255, 255, 255, 255 );
      UpDownHeight.BackColor = Color.FromArgb( 255, 255, 255, 255 );

      EditText.BackColor = Color.FromArgb( 255, 255, 255, 255 );
      EditToolTip.BackColor = Color.FromArgb( 255, 255, 255, 255 );

      ComboTextVAlign.BackColor = Color.FromArgb( 255, 255, 255, 255 );
      ComboTextHAlign.BackColor = Color.FromArgb( 255, 255, 255, 255 );

      UpDownLeft.ForeColor = Color.FromArgb( 255, 0, 0, 0 );
      UpDownTop.ForeColor = Color.FromArgb( 255, 0, 0, 0 );
      UpDownWidth.ForeColor = Color.FromArgb( 255, 0, 0, 0 );
      UpDownHeight.ForeColor = Color.FromArgb( 255, 0, 0, 0 );

      EditText.ForeColor = Color.FromArgb( 255, 0, 0, 0 );
      EditToolTip.ForeColor = Color.FromArgb( 255, 0, 0, 0 );

      CheckAllowBorder.ForeColor = Color.FromArgb( 255, 0, 0, 0 );

      ComboTextVAlign.ForeColor = Color.FromArgb( 255, 0, 0, 0 );
      ComboTextHAlign.ForeColor = Color.FromArgb( 255, 0, 0, 0 );

      // elements of Label Control ---
      SchemaItemLabel[] v = VspSymbolScheme.ItemsSchema.Cast<SchemaItemLabel>().Where( it => it.Selected ).ToArray();
      // v holds every selected item. Cast runs before Where, so every item in ItemsSchema,
      // selected or not, must be a SchemaItemLabel or enumerating throws InvalidCastException. r
      // keeps only the selected items that are none of the five listed value types.
      SchemaItemLabel[] r = v.Where( c => !( c is SchemaItemLabelValue ) && !( c is SchemaItemTemperatureLabelValue ) && !( c is SchemaItemPictValue ) && !( c is SchemaItemButValue ) && !( c is SchemaItemGrphObjValue ) ).ToArray();


      // The legend label is shown only when at least one selected item is one of those value
      // types. For an empty selection both arrays are empty, so it is hidden.
      if( v.Length == r.Length )
        ElemLegend.Visible = false;
      else
        ElemLegend.Visible = true;

      // With nothing selected, the editors keep whatever they showed last, and the guard is
      // restored.
      if( v.Length == 0 )
      {
        FSavingChanges = true;
        return;
      }

      // Each pass compares one item only with the item before it. Equality along the chain implies
      // that all items are equal, so one pass is enough. Example: Left values 10, 10, 20 set
      // diff_Left on the third pass.
      for( int i = 0; i < v.Length; i++ )
      {
        //общие

        //X Left
        oLeft = System.Convert.ToDecimal( v[i].Left );
        //Y Top
        oTop = System.Convert.ToDecimal( v[i].Top );
        //Width
        oWidth = System.Convert.ToDecimal( v[i].Width );
        //Height
        oHeight = System.Convert.ToDecimal( v[i].Height );

        // The size minimums follow each item's MinimumSize, so after the loop they hold the last
        // item's minimums, and these bound what the user can enter.
        UpDownWidth.Properties.MinValue = System.Convert.ToDecimal( v[i].MinimumSize.Width );
        UpDownHeight.Properties.MinValue = System.Convert.ToDecimal( v[i].MinimumSize.Height );



        // A value below the editor's minimum is raised to it before comparing and showing. An item
        // lying beyond the minimum therefore compares and displays as if it sat at the minimum;
        // the item itself is not changed here.
        if( oLeft < UpDownLeft.Properties.MinValue )
          oLeft = UpDownLeft.Properties.MinValue;
        if( oTop < UpDownTop.Properties.MinValue )
          oTop = UpDownTop.Properties.MinValue;
        if( oWidth < UpDownWidth.Properties.MinValue )
          oWidth = UpDownWidth.Properties.MinValue;
        if( oHeight < UpDownHeight.Properties.MinValue )
          oHeight = UpDownHeight.Properties.MinValue;


        styleNormal = v[i].StyleNormal;

        // Caption for the font sample: the font name plus its size rounded by Convert.ToInt32, to
        // the nearest whole number with ties going to even. A size of 8.25 shows as 8, and 10.5
        // shows as 10.
        stilName = v[i].StyleNormal.Font.Name + ", " + System.Convert.ToInt32( v[i].StyleNormal.Font.Size ).ToString();

        //По умолчания
        defText = v[i].DefaultText;
        tempT = v[i].ToolTip;
        bAllowBorder = v[i].AllowBorder;

        // Splits the nine-valued ContentAlignment into a column index hAlign and a row index
        // vAlign, each 0 to 2. MiddleRight gives hAlign 2 and vAlign 1. A value outside these nine
        // leaves both at the previous item's indices, or 0 for the first item.
        switch( v[i].TextAlign )
        {

          case ContentAlignment.TopLeft:
            hAlign = 0;
            vAlign = 0;
            break;
          case ContentAlignment.TopCenter:
            hAlign = 1;
            vAlign = 0;
            break;
          case ContentAlignment.TopRight:
            hAlign = 2;
            vAlign = 0;
            break;


          case ContentAlignment.MiddleLeft:
            hAlign = 0;
            vAlign = 1;
            break;
          case ContentAlignment.MiddleCenter:
            hAlign = 1;
            vAlign = 1;
            break;
          case ContentAlignment.MiddleRight:
            hAlign = 2;
            vAlign = 1;
            break;


          case ContentAlignment.BottomLeft:
            hAlign = 0;
            vAlign = 2;
            break;
          case ContentAlignment.BottomCenter:
            hAlign = 1;
            vAlign = 2;
            break;
          case ContentAlignment.BottomRight:
            hAlign = 2;
            vAlign = 2;
            break;

        }



        // сравнение
        if( i > 0 )
        {
          //размер элмента управления
          if( nLeftMin != oLeft )
            diff_Left = true;
          if( nTopMin != oTop )
            diff_Top = true;

          if( nWidthMin != oWidth )
            diff_Width = true;
          if( nHeightMin != oHeight )
            diff_Height = true;


          // Text and tooltip compare with string equality, so differences in case or whitespace
          // count as different values.
          if( defText != tempT1 )
            diff_defText = true;
          if( tempT != tempTT1 )
            diff_ToolTip = true;

          if( bAllowBorder != gAllowBorder )
            diff_AllowBorder = true;

          //выравнивание
          if( hAlign != gHAlign )
            diff_hAlign = true;
          if( vAlign != gVAlign )
            diff_vAlign = true;

          // Style fields are compared only when the two items hold different style objects; a
          // shared object counts as equal. Font uses Equals, and the two colors use ==.
          if( styleNormal != styleNormal_old )
          {
            if( !styleNormal.Font.Equals( styleNormal_old.Font ) )
              diff_stilFont = true;

            if( styleNormal.ForeColor != styleNormal_old.ForeColor )
              diff_stilForeColor = true;

            if( styleNormal.BackColor != styleNormal_old.BackColor )
              diff_stilBackColor = true;
          }



        }

        // The current values become the previous ones for the next pass.
        nLeftMin = oLeft;
        nTopMin = oTop;
        nWidthMin = oWidth;
        nHeightMin = oHeight;

        tempT1 = defText;
        tempTT1 = tempT;

        gAllowBorder = bAllowBorder;

        gHAlign = hAlign;
        gVAlign = vAlign;

        styleNormal_old = styleNormal;
      }




      //вывод информации
      if( diff_Left == true )
      {
        // For differing values the spin editor keeps its old number, and only the grey (192, 192,
        // 192) background signals the mix.
        UpDownLeft.BackColor = Color.FromArgb( 255, 192, 192, 192 );
      }
      else // данный параметр одиноковый
      {
        // A shared value is shown, already clamped to the minimum, on a white background.
        UpDownLeft.Value = oLeft;
        UpDownLeft.BackColor = Color.FromArgb( 255, 255, 255, 255 );
      }

      if( diff_Top == true )
      {
        UpDownTop.BackColor = Color.FromArgb( 255, 192, 192, 192 );
      }
      else // данный параметр одиноковый
      {
        UpDownTop.Value = oTop;
        UpDownTop.BackColor = Color.FromArgb( 255, 255, 255, 255 );
      }

      if( diff_Width == true )
      {
        UpDownWidth.BackColor = Color.FromArgb( 255, 192, 192, 192 );
      }
      else // данный параметр одиноковый
      {
        UpDownWidth.Value = oWidth;
        UpDownWidth.BackColor = Color.FromArgb( 255, 255, 255, 255 );
      }

      if( diff_Height == true )
      {
        UpDownHeight.BackColor = Color.FromArgb( 255, 192, 192, 192 );
      }
      else // данный параметр одиноковый
      {
        UpDownHeight.Value = oHeight;
        UpDownHeight.BackColor = Color.FromArgb( 255, 255, 255, 255 );
      }




      if( diff_defText == true )
      {
        // Mixed texts show as an empty, grey box. Because the guard is closed, clearing the box
        // does not write the empty string back to the items.
        EditText.Text = "";
        EditText.BackColor = Color.FromArgb( 255, 192, 192, 192 );
      }
      else // данный параметр одиноковый
      {
        EditText.Text = defText;
        EditText.BackColor = Color.FromArgb( 255, 255, 255, 255 );
      }

      if( diff_ToolTip == true )
      {
        EditToolTip.Text = "";
        EditToolTip.BackColor = Color.FromArgb( 255, 192, 192, 192 );
      }
      else // данный параметр одиноковый
      {
        EditToolTip.Text = tempT;
        EditToolTip.BackColor = Color.FromArgb( 255, 255, 255, 255 );
      }

      if( diff_AllowBorder == true )
      {
        CheckAllowBorder.CheckState = CheckState.Indeterminate;
      }
      else // данный параметр одиноковый
      {
        // CheckState is also set explicitly afterwards, so the box leaves any Indeterminate state
        // left by an earlier mixed selection.
        CheckAllowBorder.Checked = bAllowBorder;
        if( bAllowBorder == true )
          CheckAllowBorder.CheckState = CheckState.Checked;
        else
          CheckAllowBorder.CheckState = CheckState.Unchecked;
      }




      // The column index (hAlign) drives ComboTextVAlign and the row index drives ComboTextHAlign.
      // This matches the handlers: ComboTextVAlign's handler rewrites the column and
      // ComboTextHAlign's rewrites the row. Example: MiddleRight selects index 2 in
      // ComboTextVAlign and index 1 in ComboTextHAlign.
      if( diff_hAlign == true )
      {
        ComboTextVAlign.BackColor = Color.FromArgb( 255, 192, 192, 192 );
      }
      else
      {
        ComboTextVAlign.SelectedIndex = hAlign;
        ComboTextVAlign.BackColor = Color.FromArgb( 255, 255, 255, 255 );

      }

      if( diff_vAlign == true )
      {
        ComboTextHAlign.BackColor = Color.FromArgb( 255, 192, 192, 192 );
      }
      else
      {
        ComboTextHAlign.SelectedIndex = vAlign;
        ComboTextHAlign.BackColor = Color.FromArgb( 255, 255, 255, 255 );

      }




      if( diff_stilFont == true )
      {
        stilName = "";
        // With mixed fonts the caption is cleared, but Tag still receives the last item's font,
        // which the font dialog then opens with.
        ElemFontSample.Tag = styleNormal.Font;
        ElemFontSample.Text = stilName;
      }
      else // данный параметр одиноковый
      {
        ElemFontSample.Tag = styleNormal.Font;
        ElemFontSample.Text = stilName;
      }




      if( diff_stilForeColor == true )
      {
        // Differing fore colors make the caption's text color Transparent, and the font dialog is
        // then seeded with Transparent as well.
        ElemFontSample.ForeColor = Color.Transparent;
      }
      else // данный параметр одиноковый
      {
        ElemFontSample.ForeColor = styleNormal.ForeColor;
      }

      if( diff_stilBackColor )
      {
        // A null EditValue shows the color editor empty for mixed back colors. The back-color
        // handler treats null as keeping each item's own color.
        colorEditBackColor.EditValue = null;
      }
      else
      {
        colorEditBackColor.EditValue = styleNormal.BackColor;
      }


      FSavingChanges = true;
    }






    /// <summary>
    /// Opens a font dialog seeded with the sample's font (from Tag) and its color. On OK, each
    /// selected item gets a new normal style with the chosen font and fore color but keeps its own
    /// back color. The guard stays closed through the dialog and the update, so no other handler
    /// reacts until it is reopened at the end.
    /// </summary>
    private void ElemFontSample_Click( object sender, System.EventArgs e )
    {
      if( !FSavingChanges )
        return;

      FSavingChanges = false;

      ElemFontDialog.Font = ( Font )ElemFontSample.Tag;
      ElemFontDialog.Color = ElemFontSample.ForeColor;
      ElemFontDialog.ShowColor = true;

      if( ElemFontDialog.ShowDialog( this ) == DialogResult.OK )
      {

        ElemFontSample.Tag = ElemFontDialog.Font;
        ElemFontSample.ForeColor = ElemFontDialog.Color;
        ElemFontSample.Text = ElemFontDialog.Font.Name + ", " + System.Convert.ToInt32( ElemFontDialog.Font.Size ).ToString();


        SchemaItemLabel[] v = VspSymbolScheme.ItemsSchema.Cast<SchemaItemLabel>().Where( it => it.Selected ).ToArray();
        // The selection is passed for undo before any style is replaced.
        VspSymbolScheme.AddUndoRedoUzelSchemaEditorList( 0, v );


        for( int i = 0; i < v.Length; i++ )
        {
          v[i].StyleNormal = new SchemaItemStyle( "StyleNormal", v[i], ElemFontSample.ForeColor, v[i].StyleNormal.BackColor, ( Font )ElemFontSample.Tag );
        }

        FillData( false );
      }

      FSavingChanges = true;
    }

    /// <summary>
    /// Applies the chosen back color by replacing each selected item's StyleNormal with a new style
    /// that keeps its fore color. A null value, meaning a mixed selection, rebuilds each style with
    /// the item's own back color. The font passed in is the item's Font rather than the old style's
    /// font.
    /// </summary>
    private void colorEditBackColor_ColorChanged( object sender, System.EventArgs e )
    {
      if( !FSavingChanges )
        return;
      FSavingChanges = false;

      SchemaItemLabel[] v = VspSymbolScheme.ItemsSchema.Cast<SchemaItemLabel>().Where( it => it.Selected ).ToArray();
      VspSymbolScheme.AddUndoRedoUzelSchemaEditorList( 0, v );

      for( int i = 0; i < v.Length; i++ )
      {
        if( colorEditBackColor.EditValue != null )
        {
          v[i].StyleNormal = new SchemaItemStyle( "StyleNormal", v[i], v[i].StyleNormal.ForeColor, ( Color )colorEditBackColor.EditValue, v[i].Font );
        }
        else
        {
          v[i].StyleNormal = new SchemaItemStyle( "StyleNormal", v[i], v[i].StyleNormal.ForeColor, v[i].StyleNormal.BackColor, v[i].Font );
        }
      }
      // The guard is reopened before FillData is called; otherwise FillData would return without
      // refreshing.
      FSavingChanges = true;
      FillData( false );
    }



    /// <summary>
    /// Moves each selected item to the new Left, keeping its Top, Width and Height. The decimal
    /// value is converted by Convert.ToInt32, which rounds half to even.
    /// </summary>
    private void UpDownLeft_ValueChanged( object sender, System.EventArgs e )
    {
      if( !FSavingChanges )
        return;

      FSavingChanges = false;



      // There is no Cast here, so selected items of any SchemaItem type are moved, not only
      // labels.
      SchemaItem[] v = VspSymbolScheme.ItemsSchema.Where( it => it.Selected ).ToArray();
      VspSymbolScheme.AddUndoRedoUzelSchemaEditorList( 0, v );


      for( int i = 0; i < v.Length; i++ )
      {
        //X Y
        v[i].SetBounds(
          System.Convert.ToInt32( UpDownLeft.Value ),
          System.Convert.ToInt32( v[i].Top ),
          System.Convert.ToInt32( v[i].Width ),
          System.Convert.ToInt32( v[i].Height ), BoundsSpecified.All );

      }

      FSavingChanges = true;
      // FillData re-reads the items after the move, so the editors show what the items now hold.
      FillData( false );
    }


    /// <summary>
    /// Same pattern as the Left handler, but sets Top and keeps Left, Width and Height.
    /// </summary>
    private void UpDownTop_ValueChanged( object sender, System.EventArgs e )
    {
      if( !FSavingChanges )
        return;

      FSavingChanges = false;




      SchemaItem[] v = VspSymbolScheme.ItemsSchema.Where( it => it.Selected ).ToArray();
      VspSymbolScheme.AddUndoRedoUzelSchemaEditorList( 0, v );


      for( int i = 0; i < v.Length; i++ )
      {
        //X Y
        v[i].SetBounds(
          System.Convert.ToInt32( v[i].Left ),
          System.Convert.ToInt32( UpDownTop.Value ),
          System.Convert.ToInt32( v[i].Width ),
          System.Convert.ToInt32( v[i].Height ), BoundsSpecified.All );
      }

      FSavingChanges = true;
      FillData( false );
    }

    /// <summary>
    /// Same pattern, but for Width. The cast to SchemaItemLabel throws InvalidCastException if any
    /// selected item is not a label. The editor's minimum is the last item's MinimumSize.Width, as
    /// set by FillData.
    /// </summary>
    private void UpDownWidth_ValueChanged( object sender, System.EventArgs e )
    {
      if( !FSavingChanges )
        return;

      FSavingChanges = false;




      SchemaItem[] v = VspSymbolScheme.ItemsSchema.Where( it => it.Selected ).ToArray();
      VspSymbolScheme.AddUndoRedoUzelSchemaEditorList( 0, v );


      for( int i = 0; i < v.Length; i++ )
      {
        //  X Y
        ( ( SchemaItemLabel )v[i] ).SetBounds(
          System.Convert.ToInt32( v[i].Left ),
          System.Convert.ToInt32( v[i].Top ),
          System.Convert.ToInt32( UpDownWidth.Value ),
          System.Convert.ToInt32( v[i].Height ),
          BoundsSpecified.All );
      }


      FSavingChanges = true;
      FillData( false );
    }


    /// <summary>
    /// Same pattern, but for Height. The cast-free selection covers any selected SchemaItem.
    /// </summary>
    private void UpDownHeight_ValueChanged( object sender, System.EventArgs e )
    {
      if( !FSavingChanges )
        return;

      FSavingChanges = false;



      SchemaItem[] v = VspSymbolScheme.ItemsSchema.Where( it => it.Selected ).ToArray();
      VspSymbolScheme.AddUndoRedoUzelSchemaEditorList( 0, v );


      for( int i = 0; i < v.Length; i++ )
      {
        //  X Y
        v[i].SetBounds(
          System.Convert.ToInt32( v[i].Left ),
          System.Convert.ToInt32( v[i].Top ),
          System.Convert.ToInt32( v[i].Width ),
          System.Convert.ToInt32( UpDownHeight.Value ),
          BoundsSpecified.All );
      }
      FSavingChanges = true;
      FillData( false );
    }





    /// <summary>
    /// Rewrites the row of each selected label's TextAlign and keeps its column: value 0 moves it
    /// to the top row, 1 to the middle and 2 to the bottom. Example: BottomCenter with value 0
    /// becomes TopCenter. FillData closes the guard while it rewrites the combos, so its
    /// SelectedIndex writes do not re-enter this handler.
    /// </summary>
    private void ComboTextAlignH_SelectedIndexChanged( object sender, System.EventArgs e )
    {
      if( !FSavingChanges )
        return;

      SchemaItemLabel[] v = VspSymbolScheme.ItemsSchema.Cast<SchemaItemLabel>().Where( it => it.Selected ).ToArray();
      VspSymbolScheme.AddUndoRedoUzelSchemaEditorList( 0, v );

      // SelectedItem can be null when nothing is chosen. In that case no item changes, but the
      // undo call and FillData still run. Value is the int 0, 1 or 2 given to the items in
      // InitializeComponent.
      var hAlignItem = ComboTextHAlign.SelectedItem as DevExpress.XtraEditors.Controls.ImageComboBoxItem;

      if( hAlignItem is not null )
        for( int i = 0; i < v.Length; i++ )
        {
          switch( ( int )hAlignItem.Value )
          {
            case 0:     // по левому краю

              // The three tests run in sequence on the already updated value. Each result lies
              // outside the groups tested after it, so an item is rewritten only once.
              if( v[i].TextAlign == ContentAlignment.TopLeft ||
                  v[i].TextAlign == ContentAlignment.MiddleLeft ||
                  v[i].TextAlign == ContentAlignment.BottomLeft )
              {
                v[i].TextAlign = ContentAlignment.TopLeft;
              }


              if( v[i].TextAlign == ContentAlignment.TopCenter ||
                  v[i].TextAlign == ContentAlignment.MiddleCenter ||
                  v[i].TextAlign == ContentAlignment.BottomCenter )
              {
                v[i].TextAlign = ContentAlignment.TopCenter;
              }


              if( v[i].TextAlign == ContentAlignment.TopRight ||
                  v[i].TextAlign == ContentAlignment.MiddleRight ||
                  v[i].TextAlign == ContentAlignment.BottomRight )
              {
                v[i].TextAlign = ContentAlignment.TopRight;
              }
              break;


            case 1:    // по центру

              if( v[i].TextAlign == ContentAlignment.TopLeft ||
                  v[i].TextAlign == ContentAlignment.MiddleLeft ||
                  v[i].TextAlign == ContentAlignment.BottomLeft )
              {
                v[i].TextAlign = ContentAlignment.MiddleLeft;
              }


              if( v[i].TextAlign == ContentAlignment.TopCenter ||
                  v[i].TextAlign == ContentAlignment.MiddleCenter ||
                  v[i].TextAlign == ContentAlignment.BottomCenter )
              {
                v[i].TextAlign = ContentAlignment.MiddleCenter;
              }


              if( v[i].TextAlign == ContentAlignment.TopRight ||
                  v[i].TextAlign == ContentAlignment.MiddleRight ||
                  v[i].TextAlign == ContentAlignment.BottomRight )
              {
                v[i].TextAlign = ContentAlignment.MiddleRight;
              }

              break;

            case 2:   // по правому краю

              if( v[i].TextAlign == ContentAlignment.TopLeft ||
                  v[i].TextAlign == ContentAlignment.MiddleLeft ||
                  v[i].TextAlign == ContentAlignment.BottomLeft )
              {
                v[i].TextAlign = ContentAlignment.BottomLeft;
              }


              if( v[i].TextAlign == ContentAlignment.TopCenter ||
                  v[i].TextAlign == ContentAlignment.MiddleCenter ||
                  v[i].TextAlign == ContentAlignment.BottomCenter )
              {
                v[i].TextAlign = ContentAlignment.BottomCenter;
              }


              if( v[i].TextAlign == ContentAlignment.TopRight ||
                  v[i].TextAlign == ContentAlignment.MiddleRight ||
                  v[i].TextAlign == ContentAlignment.BottomRight )
              {
                v[i].TextAlign = ContentAlignment.BottomRight;
              }

              break;
          }
        }

      FillData( false );
    }


    /// <summary>
    /// Rewrites the column of each selected label's TextAlign and keeps its row: value 0 gives
    /// left, 1 center and 2 right. Example: TopRight with value 1 becomes TopCenter.
    /// </summary>
    private void ComboTextAlignV_SelectedIndexChanged( object sender, System.EventArgs e )
    {
      if( !FSavingChanges )
        return;

      SchemaItemLabel[] v = VspSymbolScheme.ItemsSchema.Cast<SchemaItemLabel>().Where( it => it.Selected ).ToArray();
      VspSymbolScheme.AddUndoRedoUzelSchemaEditorList( 0, v );

      var vAlignItem = ComboTextVAlign.SelectedItem as DevExpress.XtraEditors.Controls.ImageComboBoxItem;
      if( vAlignItem is not null )
        for( int i = 0; i < v.Length; i++ )
        {
          switch( ( int )vAlignItem.Value ) {
            case 0:   // по верхнему краю

              if( v[i].TextAlign == ContentAlignment.TopLeft ||
                  v[i].TextAlign == ContentAlignment.TopCenter ||
                  v[i].TextAlign == ContentAlignment.TopRight )
              {
                v[i].TextAlign = ContentAlignment.TopLeft;
              }


              if( v[i].TextAlign == ContentAlignment.MiddleLeft ||
                  v[i].TextAlign == ContentAlignment.MiddleCenter ||
                  v[i].TextAlign == ContentAlignment.MiddleRight )
              {
                v[i].TextAlign = ContentAlignment.MiddleLeft;
              }


              if( v[i].TextAlign == ContentAlignment.BottomLeft ||
                  v[i].TextAlign == ContentAlignment.BottomCenter ||
                  v[i].TextAlign == ContentAlignment.BottomRight )
              {
                v[i].TextAlign = ContentAlignment.BottomLeft;
              }
              break;


            case 1:   // по центру

              if( v[i].TextAlign == ContentAlignment.TopLeft ||
                  v[i].TextAlign == ContentAlignment.TopCenter ||
                  v[i].TextAlign == ContentAlignment.TopRight )
              {
                v[i].TextAlign = ContentAlignment.TopCenter;
              }


              if( v[i].TextAlign == ContentAlignment.MiddleLeft ||
                  v[i].TextAlign == ContentAlignment.MiddleCenter ||
                  v[i].TextAlign == ContentAlignment.MiddleRight )
              {
                v[i].TextAlign = ContentAlignment.MiddleCenter;
              }


              if( v[i].TextAlign == ContentAlignment.BottomLeft ||
                  v[i].TextAlign == ContentAlignment.BottomCenter ||
                  v[i].TextAlign == ContentAlignment.BottomRight )
              {
                v[i].TextAlign = ContentAlignment.BottomCenter;
              }
              break;


            case 2:   // по нижнему краю

              if( v[i].TextAlign == ContentAlignment.TopLeft ||
                  v[i].TextAlign == ContentAlignment.TopCenter ||
                  v[i].TextAlign == ContentAlignment.TopRight )
              {
                v[i].TextAlign = ContentAlignment.TopRight;
              }


              if( v[i].TextAlign == ContentAlignment.MiddleLeft ||
                  v[i].TextAlign == ContentAlignment.MiddleCenter ||
                  v[i].TextAlign == ContentAlignment.MiddleRight )
              {
                v[i].TextAlign = ContentAlignment.MiddleRight;
              }


              if( v[i].TextAlign == ContentAlignment.BottomLeft ||
                  v[i].TextAlign == ContentAlignment.BottomCenter ||
                  v[i].TextAlign == ContentAlignment.BottomRight )
              {
                v[i].TextAlign = ContentAlignment.BottomRight;
              }
              break;
          }
        }


      FillData( false );
    }


    /// <summary>
    /// Writes the typed text to every selected label's DefaultText on each TextChanged. Each
    /// keystroke therefore calls AddUndoRedoUzelSchemaEditorList and refreshes the panel.
    /// </summary>
    private void EditText_TextChanged( object sender, System.EventArgs e )
    {
      if( !FSavingChanges )
        return;


      SchemaItemLabel[] v = VspSymbolScheme.ItemsSchema.Cast<SchemaItemLabel>().Where( it => it.Selected ).ToArray();
      VspSymbolScheme.AddUndoRedoUzelSchemaEditorList( 0, v );


      for( int i = 0; i < v.Length; i++ )
      {
        v[i].DefaultText = EditText.Text;
      }

      FillData( false );
    }

    /// <summary>
    /// Same as EditText_TextChanged, but writes ToolTip and covers any selected SchemaItem, not
    /// only labels.
    /// </summary>
    private void EditToolTip_TextChanged( object sender, System.EventArgs e )
    {
      if( !FSavingChanges )
        return;


      SchemaItem[] v = VspSymbolScheme.ItemsSchema.Where( it => it.Selected ).ToArray();
      VspSymbolScheme.AddUndoRedoUzelSchemaEditorList( 0, v );

      for( int i = 0; i < v.Length; i++ )
      {
        v[i].ToolTip = EditToolTip.Text;
      }
      FillData( false );
    }



    /// <summary>
    /// Opens the legend dialog modally over the parent form and hands it the same scheme. On OK it
    /// saves its changes and reloads its own data, and the using block disposes it afterwards.
    /// </summary>
    private void ElemLegend_Click( object sender, System.EventArgs e )
    {
      if( !FSavingChanges )
        return;

      using( SchemaItemsLegend frmLegend = new SchemaItemsLegend() )
      {
        frmLegend.VspSymbolScheme = VspSymbolScheme;
        frmLegend.FillData();
        if( frmLegend.ShowDialog( ParentForm ) == DialogResult.OK )
        {
          frmLegend.SaveChanges( sender, e );
          frmLegend.FillData();
        }
      }
    }

    /// <summary>
    /// Refreshes the panel whenever the control becomes visible, so it reflects a selection made
    /// while it was hidden. This requires VspSymbolScheme to be set by then.
    /// </summary>
    private void SchemaItemsEditor_VisibleChanged( object sender, System.EventArgs e )
    {
      if( Visible )
      {
        FillData( false );
      }
    }





    /// <summary>
    /// Copies the check box state to every selected label's AllowBorder. Unlike the other handlers,
    /// it does not call FillData afterwards, so the editors keep their current display.
    /// </summary>
    private void CheckAllowBorder_CheckedChanged( object sender, System.EventArgs e )
    {
      if( !FSavingChanges )
        return;

      SchemaItemLabel[] v = VspSymbolScheme.ItemsSchema.Cast<SchemaItemLabel>().Where( it => it.Selected ).ToArray();
      VspSymbolScheme.AddUndoRedoUzelSchemaEditorList( 0, v );

      for( int i = 0; i < v.Length; i++ )
      {
        v[i].AllowBorder = CheckAllowBorder.Checked;
      }
    }
  }
}
