/*
 * Holds constant texts for the outside temperature screens: titles, error messages and the two
 * parts of a delete confirmation.
 */
namespace ObvaTo.Forms
{
    /// <summary>Texts of the outside temperature screens.</summary>
    public static class VspStrings
    {
        public const string Object = "Object";
        public const string Name = "Name";
        public const string TemperatureOutsides = "Температура наружного воздуха";
        public const string XFormTemperatureOutside_Title = "Температура наружного воздуха";
        public const string XFormTemperatureOutside_Error_Rights = "Недостаточно прав для изменения температуры наружного воздуха.";
        public const string XFormTemperatureOutside_Error_NameNeed = "Необходимо задать наименование.";
        public const string XFormTemperatureOutside_Error_OtherInstanceUnderThisName = "Температура наружного воздуха с таким наименованием уже существует.";
        public const string XFormTemperatureOutside_Error_AlreadyDateHaveBeenen = "Месяц ";
        /// <summary>
        /// This text ends with a space so that further text can follow it directly, and
        /// ConfirmationDelete2 supplies the closing question mark.
        /// </summary>
        public const string XFormTemperatureOutside_ConfirmationDelete1 = "Удалить значения за ";
        public const string XFormTemperatureOutside_ConfirmationDelete2 = "?";
    }
}
