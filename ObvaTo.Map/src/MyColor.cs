/*
 * Holds six status colours as ARGB integers in two pairs of tables: defaults built once in the
 * static constructor, and editable working copies. Each level has a normal colour and a blink
 * colour, where the blink colour is the normal one with its RGB bits inverted and alpha forced
 * opaque. GetColor reads the working or default tables, SetColor writes the working ones, and
 * GetLevel maps a colour back to its level.
 */
using System.Drawing;

namespace ObvaTo.Map
{
    /// <summary>
    /// Класс для работы с цветами статусов объектов в карте
    /// </summary>
    public static class MyColor
    {
        //Цвета уровней
        public static int[] color;
        public static int[] color2;

        //Цвета уровней по умолчанию
        public static int[] colorDef;
        public static int[] colorDef2;

        //Количество уровней
        public static int CountLevel;

        /// <summary>
        /// colorDef must be filled before SetDef clones it, and CountLevel comes from its length,
        /// which is six.
        /// </summary>
        static MyColor()
        {
            colorDef = new int[6];

            int index = 0;

            colorDef[index++] = Color.Green.ToArgb();                       //Ok
            colorDef[index++] = Color.DarkGray.ToArgb();                    //NoConfigure
            colorDef[index++] = Color.Purple.ToArgb();                      //DevProv
            colorDef[index++] = Color.FromArgb(255, 159, 31).ToArgb();      //NotAnswer
            colorDef[index++] = Color.Red.ToArgb();                         //WarningAk
            colorDef[index++] = Color.Black.ToArgb();                       //WarningAkF

            // Inverting with ~ also flips alpha, so OR with 0xFF000000 restores full opacity; for
            // example, inverted Red 0xFFFF0000 becomes 0xFF00FFFF.
            colorDef2 = new int[6];

            index = 0;

            //Инверсия цветов
            colorDef2[index++] = (~Color.Green.ToArgb()) | unchecked((int)0xFF000000);
            colorDef2[index++] = (~Color.DarkGray.ToArgb()) | unchecked((int)0xFF000000);
            colorDef2[index++] = (~Color.Purple.ToArgb()) | unchecked((int)0xFF000000);
            colorDef2[index++] = (~Color.FromArgb(255, 159, 31).ToArgb()) | unchecked((int)0xFF000000);
            colorDef2[index++] = (~Color.Red.ToArgb()) | unchecked((int)0xFF000000);
            // White equals what inverting Black would give, 0xFFFFFFFF.
            colorDef2[index++] = Color.White.ToArgb();
            
            SetDef();
            CountLevel = colorDef.Length;
        }

        /// <summary>
        /// Установить цвета по умолчанию
        /// </summary>
        public static void SetDef()
        {
            // The clones keep SetColor edits out of the default tables.
            color = (int[])colorDef.Clone();
            color2 = (int[])colorDef2.Clone();
        }

        /// <summary>
        /// Получение уровня по цвету
        /// </summary>
        /// <param name="index">цвет</param>
        /// <returns>уровень</returns>
        public static int GetLevel(int index, out bool blink)
        {
            blink = false;

            int i;

            // Searches the normal defaults first; Red's ARGB gives level 4 with blink false.
            for (i = 0; i < colorDef.Length; i++)
                if (colorDef[i] == index) break;

            if (i >= colorDef.Length)
            {
                // Reached only when there is no normal match; a hit in the blink table sets blink,
                // so 0xFF00FFFF gives level 4, blinking.
                for (i = 0; i < colorDef.Length; i++)
                    if (colorDef2[i] == index)
                    {
                        blink = true;
                        break;
                    }
            }

            // Colours in neither default table, including customised ones, yield level 0 without
            // blink.
            if (i >= colorDef.Length)
            {
                i = 0;
                blink = false;
            }

            return i;
        }

        /// <summary>
        /// Получение цвета уровня
        /// </summary>
        /// <param name="index">уровень</param>
        /// <returns>цвет</returns>
        public static int GetColor(int index, bool ColorBlink)
        {
            // Levels of six and above get a translucent silver with alpha 100.
            if (index >= colorDef.Length)
                return Color.FromArgb(100, 192, 192, 192).ToArgb();
            if (!ColorBlink)
                return color[index];
            return color2[index];
        }

        /// <summary>
        /// Получение цвета уровня
        /// </summary>
        /// <param name="status">уровень</param>
        /// <returns>цвет</returns>
        public static Color GetColor(StatusEnum status, bool ColorBlink, bool def = false)
        {
            // Edit skips the tables and returns a half-transparent grey.
            if (status == StatusEnum.Edit)
                return Color.FromArgb(128, 192, 192, 192);

            // Only the RGB bytes are taken from the stored ARGB, so the returned colour is always
            // opaque whatever alpha was saved.
            if (!def)
            {
                if (!ColorBlink)
                    return Color.FromArgb((color[(int)status] >> 16) & 0xff, (color[(int)status] >> 8) & 0xff, color[(int)status] & 0xff);
                return Color.FromArgb((color2[(int)status] >> 16) & 0xff, (color2[(int)status] >> 8) & 0xff, color2[(int)status] & 0xff);
            }

            if (!ColorBlink)
                return Color.FromArgb((colorDef[(int)status] >> 16) & 0xff, (colorDef[(int)status] >> 8) & 0xff,  colorDef[(int)status] & 0xff);
            return Color.FromArgb((colorDef2[(int)status] >> 16) & 0xff, (colorDef2[(int)status] >> 8) & 0xff, colorDef2[(int)status] & 0xff);
        }

        /// <summary>
        /// Сохранение цвета уровня
        /// </summary>
        /// <param name="Color">цвет</param>
        /// <param name="status">уровень</param>
        public static void SetColor(Color Color, StatusEnum status, bool ColorBlink)
        {
            // Stored as ARGB, as the default tables hold the colours and every reader decodes them.
            int color = Color.ToArgb();
            // Blink selects which working table is written; the defaults stay untouched, and
            // SetDef replaces these edits with fresh copies of them.
            if (!ColorBlink)
                MyColor.color[(int)status] = color;
            else
                color2[(int)status] = color;
        }
    }
}
