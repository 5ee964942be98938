using System.Collections;
using System.Collections.Generic;

namespace ObvaTo
{
    /// <summary>
    /// Указатель в массив: индекс считается от Offset, а сдвиг Offset передвигает указатель.
    /// Перечисление идет от Offset до конца массива.
    /// </summary>
    public sealed class VspSpan<T> : IEnumerable<T>
    {
        public T[] Array { get; private set; }

        public int Offset { get; set; }

        public VspSpan(T[] array)
            : this(array, 0)
        {
        }

        public VspSpan(T[] array, int offset)
        {
            Array = array;
            Offset = offset;
        }

        public T this[int index]
        {
            get { return Array[Offset + index]; }
            set { Array[Offset + index] = value; }
        }

        public IEnumerator<T> GetEnumerator()
        {
            for (int i = Offset; i < Array.Length; i++)
            {
                yield return Array[i];
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
