/*
 * Direction of a level change: None, Up or Down.
 */
namespace ObvaTo.Forms
{
    public enum LevelDirectionEnum
    {
        None,
        Up,
        Down
    }
}
