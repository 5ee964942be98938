using System.IO;
using System.Windows.Forms;

namespace ObvaTo.Map.RasterMap
{
    /// <summary>
    /// Стандартные курсоры мыши для работы с картой
    /// </summary>
    public static class RasterMapCursors
    {
        /// <summary>
        /// Кулак сжат - чтобы карту перетаскивать
        /// </summary>
        public static Cursor HAND_CLOSED;

        /// <summary>
        /// Кулак разжат
        /// </summary>
        public static Cursor HAND_OPENED;

        /// <summary>
        /// Знак перемещения
        /// </summary>
        public static Cursor CR_MOVE;

        /// <summary>
        /// Выделить вершину замкнутого примитива
        /// </summary>
        public static Cursor SE_SELECT_VERTEX;

        /// <summary>
        /// Удалить вершину замкнутого примитива
        /// </summary>
        public static Cursor SE_DELETE_VERTEX;

        /// <summary>
        /// Добавить вершину в замкнутый примитив
        /// </summary>
        public static Cursor SE_INSERT_VERTEX;

        /// <summary>
        /// Выделить ребро примитива
        /// </summary>
        public static Cursor SE_SELECT_LINE_EDGE;

        /// <summary>
        /// Runs once, before the first use of any cursor field. Each cursor is built from the bytes
        /// of a resource, so a missing or invalid resource fails the whole type initializer and
        /// every field becomes unusable.
        /// </summary>
        static RasterMapCursors()
        {
            // The stream is disposed right after the cursor is built, so the Cursor constructor
            // has to read everything it needs from the stream at construction time.
            using (Stream stream = new MemoryStream(RasterMapCursorsResource.HAND_CLOSED))
            {
                HAND_CLOSED = new Cursor(stream);
            }
            using (Stream stream = new MemoryStream(RasterMapCursorsResource.HAND_OPENED))
            {
                HAND_OPENED = new Cursor(stream);
            }
            using (Stream stream = new MemoryStream(RasterMapCursorsResource.CR_MOVE))
            {
                CR_MOVE = new Cursor(stream);
            }
            using (Stream stream = new MemoryStream(RasterMapCursorsResource.SE_SELECT_VERTEX))
            {
                SE_SELECT_VERTEX = new Cursor(stream);
            }
            using (Stream stream = new MemoryStream(RasterMapCursorsResource.SE_DELETE_VERTEX))
            {
                SE_DELETE_VERTEX = new Cursor(stream);
            }
            using (Stream stream = new MemoryStream(RasterMapCursorsResource.SE_INSERT_VERTEX))
            {
                SE_INSERT_VERTEX = new Cursor(stream);
            }
            using (Stream stream = new MemoryStream(RasterMapCursorsResource.SE_SELECT_LINE_EDGE))
            {
                SE_SELECT_LINE_EDGE = new Cursor(stream);
            }
        }
    }
}
