using System.Collections.Generic;


namespace ObvaTo.Drivers.ObvaTo3
{
    /// <summary>
    /// Класс хранит пары имя и значение. используется как словарь для переменных
    /// адреса, значения которых могут использоваться в вычислениях
    /// реализывать собственный класс, а не использовать StringDictionary т.к.
    /// последний позволяет добавить ключи с одинаковыми именами, что не соответствует
    /// логике данной программы (одна переменная должна иметь уникальное имя) 
    /// </summary>
   internal class StringMap : Dictionary<string, string>
    {
        //получаем значение из словаря по имени. если такое имя отсутсвует в
        //словаре то возвращаем пустую строку

        internal string Get(string name)
        {
            // A missing name and a name stored with an empty value both come back as an empty
            // string, so callers cannot tell them apart.
            string sTmp;

            // A null name makes TryGetValue throw ArgumentNullException rather than return an
            // empty string.
            if( !TryGetValue(name, out sTmp) )
                return "";

            return sTmp;
        }
    }
}
