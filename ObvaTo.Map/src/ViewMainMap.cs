/*
 * Event-argument types: mouse position with the hit layer, object and selected ids; context-menu
 * position and add/delete flags; an initialization flag; and the map level affected by level-work
 * or object-update events.
 */
using System;
using System.Collections.Generic;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Map
{
    public class MapMouseEventArgs : EventArgs
    {
        public System.Windows.Forms.MouseButtons Button;
        public int X;
        public int Y;
        public object Layer;
        public object Object;
        /// <summary>
        /// Not initialized, so it stays null until whoever raises the event fills it.
        /// </summary>
        public List<string> seletedObjectId;

        /// <summary>
        /// Rebuilt from X and Y on each read.
        /// </summary>
        public System.Drawing.Point Location { get { return new System.Drawing.Point(X, Y); } }

        /// <summary>
        /// Both names start empty rather than null.
        /// </summary>
        public string MapObjectID = string.Empty;
        public string NameObject = string.Empty;


    }

    public class MenuEventArgs : EventArgs
    {

        public int X;
        public int Y;
        /// <summary>
        /// Определяет необходимость показа меню
        /// </summary>
        public bool AddEnable = false;
        public bool DelEnable = false;

        public System.Drawing.Point Location { get { return new System.Drawing.Point(X, Y); } }

    }

    public class InitEventArgs : EventArgs
    {

        public bool isInit;

        public InitEventArgs(bool isInit)
        {
            this.isInit = isInit;
        }
    }

    public class WorkLevelEventArgs : EventArgs
    {
        public DbMapLevel item;
    }

    public class UpdateObjectEventArgs : EventArgs
    {
        public DbMapLevel item;
        public string IDObject;
    }
}
