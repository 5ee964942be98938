/*
 * Holds a numeric constant with an integer id and a caption, set once at construction and visible
 * only inside this assembly.
 */
namespace ObvaTo.Data
{
    internal class ElectricalConst
    {
        internal int Id { get; private set; }
        internal double Value { get; private set; }
        internal string Caption { get; private set; }

        internal ElectricalConst(int id, double value, string caption)
        {
            this.Id = id;
            this.Value = value;
            this.Caption = caption;
        }
    }
}
