/*
 * An attribute that carries a name and a description, both set once by its constructor and
 * read-only afterwards.
 */
using System;

namespace ObvaTo.Data
{
  public class UserRightDescriptionAttribute : Attribute
  {
    public string Name { get; private set; }
    public string Description { get; private set; }

    public UserRightDescriptionAttribute(string name, string description)
    {
      Name = name;
      Description = description;
    }
  }
}
