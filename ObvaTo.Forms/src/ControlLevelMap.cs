/*
 * Records a visibility flag and a level for each form control, then lays the controls out
 * vertically in level rows. Set either takes an explicit level or infers one from where the
 * control sits relative to the last control set. Relocate then walks the shared dictionary, starts
 * each new level below the previous row's tallest control plus StepOfHeight, hides invisible
 * controls and returns the vertical span used. ControlLevels exposes the same dictionary
 * read-only.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Collections.ObjectModel;

namespace ObvaTo.Forms
{
  public class ControlLevelInfo
  {
    public bool Visible { get; set; }
    public int Level { get; set; }
    
    internal ControlLevelInfo(bool visible, int level)
    {
      Visible = visible;
      Level = level;
    }
  }
  
  public class ControlLevelMap
  {
    /// <summary>
    /// Read-only wrapper over controlLevels, created once in the constructor, so it shows entries
    /// added later by Set.
    /// </summary>
    public ReadOnlyDictionary<Control, ControlLevelInfo> ControlLevels { get; private set; }
    public int StepOfHeight { get; set; }
    Dictionary<Control, ControlLevelInfo> controlLevels = new Dictionary<Control, ControlLevelInfo>();
    
    public ControlLevelMap(int stepOfHeight) : this()
    {
      StepOfHeight = stepOfHeight;
    }

    public ControlLevelMap()
    {
      ControlLevels = new ReadOnlyDictionary<Control, ControlLevelInfo>(controlLevels);
    }
    
    /// <summary>
    /// Replaces any earlier entry for the same control.
    /// </summary>
    public void Set(Control control, bool visible, int level)
    {
      controlLevels[control] = new ControlLevelInfo(visible, level);
    }

    /// <summary>
    /// Places the control beside the last one set when the layout puts it there (same top, to its right), otherwise
    /// on a row of its own below the ones set so far.
    /// </summary>
    public void Set(Control control, bool visible = true)
    {
      var last = controlLevels.LastOrDefault();
      // Example: the last control is at Top 10, Left 5, level 2; a control at Top 10, Left 90 gets
      // level 2, while one at Top 40 gets the highest level plus one.
      Set(control, visible, controlLevels.Count == 0 ? 0
        : last.Key.Top == control.Top && control.Left > last.Key.Left ? last.Value.Level : controlLevels.Values.Max(c => c.Level) + 1);
    }
    
    public Rectangle Relocate()
    {
      if (controlLevels.Count == 0)
      {
        return Rectangle.Empty;
      }
      
      var first = controlLevels.OrderBy(c => c.Value.Level).ThenBy(c => c.Key.Top).First();
      int currentY = first.Key.Top;
      int? currentLevel = null;
      int maxHeight = 0;
      int levelC = 0;
      
      foreach (var controlLevelPair in controlLevels)
      {
        if (controlLevelPair.Value.Visible)
        {
          if (currentLevel == null)
          {
            currentLevel = controlLevelPair.Value.Level;
          }
          
          // Only a higher level starts a new row; a lower one joins the current row.
          if (controlLevelPair.Value.Level > currentLevel)
          {
            // Установка нового уровня с новой строки.
            currentLevel = controlLevelPair.Value.Level;
            currentY += maxHeight + StepOfHeight;
            maxHeight = controlLevelPair.Key.Height;
            ++levelC;
          }
          else
          {
            if (maxHeight < controlLevelPair.Key.Height)
            {
              maxHeight = controlLevelPair.Key.Height;
            }
          }
          
          controlLevelPair.Key.Top = currentY;
          controlLevelPair.Key.Visible = true;
        }
        else
        {
          controlLevelPair.Key.Visible = false;
        }
      }
      
      return Rectangle.FromLTRB(0, first.Key.Top, 0, currentY + maxHeight);
    }
  }
}
