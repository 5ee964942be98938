/*
 * An attribute that gives a user right a name and description. It can also name a parent right and
 * a group.
 */
using System;

namespace ObvaTo.Data
{
    public class UserRightAttribute : Attribute
    {
        public string Name;
        public string Description;
        public UserRightEnum Parent;
        public UserRightGroupEnum Group;

        public UserRightAttribute(string name, string description)
        {
            Name = name;
            Description = description;
        }

        /// <summary>
        /// Group is set only as a named field. Without this constructor, Parent keeps its enum
        /// default.
        /// </summary>
        public UserRightAttribute(string name, string description, UserRightEnum parent)
            : this(name, description)
        {
            Parent = parent;
        }
    }
}
