/*
 * Geocodes measure schemes one by one. For each scheme it walks the scheme's address chain and
 * takes the first city, street and house names. It rewrites them through a static table of address
 * fragments and replacements, and sends the result as a query to the DevExpress OSM search
 * provider. The first hit's latitude and longitude are written onto the scheme before the session
 * is committed. The table is filled by the constructor and turned into one regex alternation by
 * GetKeyList. Each query runs on its own VspThread inside MySearchData while the caller polls
 * CompleteRequest, and a lock around activeRequester makes replies from a request that is no
 * longer awaited be ignored.
 */
using DevExpress.XtraMap;
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using ObvaTo.Data.SpDef;
using ObvaTo.Data;

namespace ObvaTo.Forms
{
    public class MapSearchOSMHelper
    {
        /// <summary>
        /// Maps address fragments to replacement text; an empty value deletes the fragment. The
        /// field is static but assigned in the instance constructor, so each new instance rebuilds
        /// it and replaces the table seen by all instances.
        /// </summary>
        private static Dictionary<string, string> exceptionDictionary;

        /// <summary>
        /// Fills the table in a fixed order. Dictionary.Add throws ArgumentException on a repeated
        /// key (compared case-sensitively), so every new entry needs a key that is not already
        /// present.
        /// </summary>
        public MapSearchOSMHelper()
        {
            exceptionDictionary = new Dictionary<string, string>();
            exceptionDictionary.Add("Ленинградская обл.", string.Empty);
            exceptionDictionary.Add("(прачечная (пар))", string.Empty);
            exceptionDictionary.Add("(учебный корпус)", string.Empty);
            exceptionDictionary.Add("(морг)", string.Empty);
            exceptionDictionary.Add("(админ. зд-е)", string.Empty);
            exceptionDictionary.Add("(админ.-произв. зд-я)", string.Empty);
            exceptionDictionary.Add("(общежитие со встр. пом.)", string.Empty);
            exceptionDictionary.Add("(ск. 18)", string.Empty);
            exceptionDictionary.Add("(ск. 48)", string.Empty);
            exceptionDictionary.Add("(ск. 30)", string.Empty);
            exceptionDictionary.Add("(ск. 30-42)", string.Empty);
            exceptionDictionary.Add("(ск.75.1)", string.Empty);
            exceptionDictionary.Add("(ск.87.1)", string.Empty);
            exceptionDictionary.Add("(ск.75.3)", string.Empty);
            exceptionDictionary.Add("(ск.91.1)", string.Empty);
            exceptionDictionary.Add("(ск.80.1)", string.Empty);
            exceptionDictionary.Add("(ск.88.1)", string.Empty);
            exceptionDictionary.Add("(ск.80.2)", string.Empty);
            exceptionDictionary.Add("(ск.75.7)", string.Empty);
            exceptionDictionary.Add("(ск.75.6)", string.Empty);
            exceptionDictionary.Add("(ск.75.4)", string.Empty);
            exceptionDictionary.Add("(ск.71.1)", string.Empty);
            exceptionDictionary.Add("(ск.90.2)", string.Empty);
            exceptionDictionary.Add("(уч. 1)", string.Empty);
            exceptionDictionary.Add("(уч. 2)", string.Empty);
            exceptionDictionary.Add("(уч. 15)", string.Empty);
            exceptionDictionary.Add("(уч. 6)", string.Empty);
            exceptionDictionary.Add("(уч. 19)", string.Empty);
            exceptionDictionary.Add("(уч. 244)", string.Empty);
            exceptionDictionary.Add("(уч. 243)", string.Empty);
            exceptionDictionary.Add("(уч. 245)", string.Empty);
            exceptionDictionary.Add("(уч. 7)", string.Empty);
            exceptionDictionary.Add("(уч. 5)", string.Empty);
            exceptionDictionary.Add("уч. 39", string.Empty);
            exceptionDictionary.Add("уч. 38", string.Empty);
            exceptionDictionary.Add("(уч. 20)", string.Empty);
            exceptionDictionary.Add("уч. 34", string.Empty);
            exceptionDictionary.Add("уч. 35", string.Empty);
            exceptionDictionary.Add("уч. 37", string.Empty);
            exceptionDictionary.Add("(уч. 24)", string.Empty);
            exceptionDictionary.Add("(уч. 31)", string.Empty);
            exceptionDictionary.Add("(уч. 30)", string.Empty);
            exceptionDictionary.Add("(уч. 9)", string.Empty);
            exceptionDictionary.Add("(уч. 408)", string.Empty);
            exceptionDictionary.Add("(уч. 409)", string.Empty);
            exceptionDictionary.Add("(уч. 407)", string.Empty);
            exceptionDictionary.Add("(уч. 52)", string.Empty);
            exceptionDictionary.Add("уч. 5", string.Empty);
            exceptionDictionary.Add("(РЭУ-3)", string.Empty);
            exceptionDictionary.Add("(маг. Пятерочка №188)", string.Empty);
            exceptionDictionary.Add("(маг. Пятерочка)", string.Empty);
            exceptionDictionary.Add("(маг. Пятерочка №147)", string.Empty);
            exceptionDictionary.Add("(маг. Пятерочка №257)", string.Empty);
            exceptionDictionary.Add("(маг. Пятерочка №148)", string.Empty);
            exceptionDictionary.Add("(маг. Пятерочка №154)", string.Empty);
            exceptionDictionary.Add("(маг. Пятерочка №153)", string.Empty);
            exceptionDictionary.Add("(маг. Пятерочка №164)", string.Empty);
            exceptionDictionary.Add("(маг. Пятерочка №125)", string.Empty);
            exceptionDictionary.Add("(маг. Пятерочка №155)", string.Empty);
            exceptionDictionary.Add("(маг. Пятерочка №123)", string.Empty);
            exceptionDictionary.Add("(маг. Пятерочка №156)", string.Empty);
            exceptionDictionary.Add("(маг. Пятерочка №261)", string.Empty);
            exceptionDictionary.Add("(маг. Пятерочка №158)", string.Empty);
            exceptionDictionary.Add("(маг. Пятерочка №157)", string.Empty);
            exceptionDictionary.Add("(маг. Пятерочка №146)", string.Empty);
            // A bracket not consumed by one of the longer bracketed keys above becomes a comma,
            // and the closing bracket is dropped. At any position the regex takes the first
            // alternative that matches, not the longest, and the alternatives follow the
            // dictionary's key order. So "(морг)" is removed whole here instead of turning into
            // ",морг".
            exceptionDictionary.Add("(", ",");
            exceptionDictionary.Add(")", string.Empty);
            // These short abbreviations match anywhere in a name, not only as whole words, and
            // case-insensitively: "г." also matches a word ending in "г" directly followed by a
            // dot.
            exceptionDictionary.Add("с.", string.Empty);
            exceptionDictionary.Add("дор.", string.Empty);
            exceptionDictionary.Add("г.", string.Empty);
            exceptionDictionary.Add("ал.", string.Empty);
            exceptionDictionary.Add("п.", string.Empty);
            exceptionDictionary.Add("д.", string.Empty);
            exceptionDictionary.Add("ул.", string.Empty);
            exceptionDictionary.Add("пер.", string.Empty);
            exceptionDictionary.Add("пр.", string.Empty);
            exceptionDictionary.Add("б.", string.Empty);
            exceptionDictionary.Add("бул.", string.Empty);
            exceptionDictionary.Add("б-р", string.Empty);
            exceptionDictionary.Add("пр-д", string.Empty);
            exceptionDictionary.Add("наб.", string.Empty);
            // The two-letter suffixes such as ", лит. АШ" are added before ", лит. А". If the
            // shorter key came first it would match and leave "Ш" behind.
            exceptionDictionary.Add(", лит. АШ", string.Empty);
            exceptionDictionary.Add(", лит. АЭ", string.Empty);
            exceptionDictionary.Add(", лит. АУ", string.Empty);
            exceptionDictionary.Add(", лит. ХЦ", string.Empty);
            exceptionDictionary.Add(", лит. А", string.Empty);
            exceptionDictionary.Add(", лит. Б1", string.Empty);
            exceptionDictionary.Add(", лит. Б", string.Empty);
            exceptionDictionary.Add(", лит. В", string.Empty);
            exceptionDictionary.Add(", лит. Д", string.Empty);
            exceptionDictionary.Add(", лит. Е", string.Empty);
            exceptionDictionary.Add(", лит. Ж", string.Empty);
            exceptionDictionary.Add(", лит. З", string.Empty);
            exceptionDictionary.Add(", лит. И", string.Empty);
            exceptionDictionary.Add(", лит. Й", string.Empty);
            exceptionDictionary.Add(", лит. К", string.Empty);
            exceptionDictionary.Add(", лит. Л", string.Empty);
            exceptionDictionary.Add(", лит. М", string.Empty);
            exceptionDictionary.Add(", лит. Н", string.Empty);
            exceptionDictionary.Add(", лит. Я", string.Empty);
            exceptionDictionary.Add(", лит. Г", string.Empty);
            exceptionDictionary.Add(", лит. Т", string.Empty);
            exceptionDictionary.Add(", лит. Ф", string.Empty);
            exceptionDictionary.Add(", лит. С", string.Empty);
            exceptionDictionary.Add(", лит. О", string.Empty);
            exceptionDictionary.Add(", лит. У", string.Empty);
            exceptionDictionary.Add(", лит. Х", string.Empty);
            exceptionDictionary.Add(", лит. Ц", string.Empty);
            exceptionDictionary.Add(", лит. Ш", string.Empty);
            exceptionDictionary.Add(", лит. П", string.Empty);
            exceptionDictionary.Add(", лит. Р", string.Empty);
            exceptionDictionary.Add(", лит. Щ", string.Empty);
            exceptionDictionary.Add(", лит. Э", string.Empty);
            exceptionDictionary.Add(", лит. Ч", string.Empty);
            exceptionDictionary.Add(", лит. Ю", string.Empty);
            exceptionDictionary.Add(", лит. Ы", string.Empty);
            exceptionDictionary.Add(", пом. 1Н", string.Empty);
            exceptionDictionary.Add("тер.", string.Empty);
            // Letter suffixes written straight after a comma. ",Б2" and ",Б3" precede ",Б" for the
            // same first-match reason.
            exceptionDictionary.Add(",Д", string.Empty);
            exceptionDictionary.Add(",В", string.Empty);
            exceptionDictionary.Add(",Б2", string.Empty);
            exceptionDictionary.Add(",Б3", string.Empty);
            exceptionDictionary.Add(",Б", string.Empty);
            exceptionDictionary.Add(",Г", string.Empty);
            exceptionDictionary.Add(",Е", string.Empty);
            exceptionDictionary.Add(",З", string.Empty);
            exceptionDictionary.Add(",И", string.Empty);
            exceptionDictionary.Add(",К", string.Empty);
            exceptionDictionary.Add(",Л", string.Empty);
            exceptionDictionary.Add(",М", string.Empty);
            exceptionDictionary.Add(",Н", string.Empty);
            exceptionDictionary.Add(",Р", string.Empty);
            exceptionDictionary.Add(",Х", string.Empty);
            exceptionDictionary.Add(",Ц", string.Empty);
            exceptionDictionary.Add(",Ю", string.Empty);
            exceptionDictionary.Add(",Т", string.Empty);
            exceptionDictionary.Add("-73", string.Empty);
            exceptionDictionary.Add(",2", string.Empty);
            exceptionDictionary.Add(",3", string.Empty);
            exceptionDictionary.Add("уч. 20", string.Empty);
            // This matches inside longer numbers too, so "12а" becomes "12". An uppercase "2А" is
            // matched by the case-insensitive regex, but the case-sensitive lookup misses it and
            // keeps it as written.
            exceptionDictionary.Add("2а", "2");
            exceptionDictionary.Add(", 34, 36", string.Empty);
            exceptionDictionary.Add(", к. АБВ", string.Empty);
            // Turns a building suffix such as "5, к. 2" into "5 к2". ", к. АБВ" is listed first so
            // that it is removed whole.
            exceptionDictionary.Add(", к. ", " к");
            exceptionDictionary.Add("/6А", string.Empty);
            exceptionDictionary.Add("/20", string.Empty);
            exceptionDictionary.Add("/22", string.Empty);
            exceptionDictionary.Add("/25", string.Empty);
            exceptionDictionary.Add("/27", string.Empty);
            exceptionDictionary.Add("/28", string.Empty);
            exceptionDictionary.Add("/29", string.Empty);
            exceptionDictionary.Add("/37", string.Empty);
            exceptionDictionary.Add("/38", string.Empty);
            exceptionDictionary.Add("/52", string.Empty);
            exceptionDictionary.Add("/12", string.Empty);
            exceptionDictionary.Add("/18", string.Empty);
            // Fixed fractions are dropped whole, e.g. "12/3" becomes "12". "/12" sits before "/1",
            // so "5/12" becomes "5" rather than "52". Any other slash falls through to "/" below
            // and becomes " к", so "12/9" becomes "12 к9".
            exceptionDictionary.Add("/1", string.Empty);
            exceptionDictionary.Add("/2", string.Empty);
            exceptionDictionary.Add("/3", string.Empty);
            exceptionDictionary.Add("/4", string.Empty);
            exceptionDictionary.Add("/5", string.Empty);
            exceptionDictionary.Add("/6", string.Empty);
            exceptionDictionary.Add("/7", string.Empty);
            exceptionDictionary.Add("/8", string.Empty);
            exceptionDictionary.Add("/", " к");
            exceptionDictionary.Add("ш.", "шоссе");
            // Bare street names are expanded to their full form with a type word. Regex.Replace
            // makes one pass over the input, so inserted text such as "Лесной проспект" is not
            // matched again. "Ленина пл." is added before "Ленина", so "Ленина пл." becomes
            // "площадь Ленина" and a bare "Ленина" becomes "проспект Ленина".
            exceptionDictionary.Add("Руставели", "улица Руставели");
            exceptionDictionary.Add("Новаторов", "бульвар Новаторов");
            exceptionDictionary.Add("Пискаревский", "Пискарёвский");
            exceptionDictionary.Add("Лебедева", "улица Академика Лебедева");
            exceptionDictionary.Add("Карпинского", "улица Карпинского");
            exceptionDictionary.Add("Ольги Форш", "улица Ольги Форш");
            exceptionDictionary.Add("Демьяна Бедного", "улица Демьяна Бедного");
            exceptionDictionary.Add("Луначарского", "проспект Луначарского");
            exceptionDictionary.Add("Непокоренных", "проспект Непокорённых");
            exceptionDictionary.Add("Стачек", "проспект Стачек");
            exceptionDictionary.Add("Звездная", "Звездная улица");
            exceptionDictionary.Add("Культуры", "проспект Культуры");
            exceptionDictionary.Add("Ленина пл.", "площадь Ленина");
            exceptionDictionary.Add("Маршала Блюхера", "улица Маршала Блюхера");
            exceptionDictionary.Add("Комиссара Смирнова", "улица Комиссара Смирнова");
            exceptionDictionary.Add("Черкасова", "улица Черкасова");
            exceptionDictionary.Add("Народного Ополчения", "проспект Народного Ополчения");
            exceptionDictionary.Add("Софьи Ковалевской", "улица Софьи Ковалевской");
            exceptionDictionary.Add("Канонерский о.", "Канонерский остров");
            exceptionDictionary.Add("Энтузиастов", "проспект Энтузиастов");
            exceptionDictionary.Add("Большевиков", "проспект Большевиков");
            exceptionDictionary.Add("Солидарности", "проспект Солидарности");
            exceptionDictionary.Add("Елизарова", "проспект Елизарова");
            exceptionDictionary.Add("Ветеранов", "проспект Ветеранов");
            exceptionDictionary.Add("Косыгина", "проспект Косыгина");
            exceptionDictionary.Add("Славы", "проспект Славы");
            exceptionDictionary.Add("Медиков", "проспект Медиков");
            exceptionDictionary.Add("Металлистов", "проспект Металлистов");
            exceptionDictionary.Add("Черной речки", "набережная Чёрной речки");
            exceptionDictionary.Add("Матроса Железняка", "улица Матроса Железняка");
            exceptionDictionary.Add("Индустриальный", "Индустриальный проспект");
            exceptionDictionary.Add("Ударников", "проспект Ударников");
            exceptionDictionary.Add("Королева", "проспект Королёва");
            exceptionDictionary.Add("Приморский", "Приморский проспект");
            exceptionDictionary.Add("Коломяжский", "Коломяжский проспект");
            exceptionDictionary.Add("Энергетиков", "проспект Энергетиков");
            exceptionDictionary.Add("Энгельса", "проспект Энгельса");
            exceptionDictionary.Add("Тихорецкий", "Тихорецкий проспект");
            exceptionDictionary.Add("Лазо", "улица Лазо");
            exceptionDictionary.Add("Ковалевская", "Ковалёвская улица");
            exceptionDictionary.Add("Коммуны", "улица Коммуны");
            exceptionDictionary.Add("Лесной", "Лесной проспект");
            exceptionDictionary.Add("Чекистов", "улица Чекистов");
            exceptionDictionary.Add("Липовая", "Липовая аллея");
            exceptionDictionary.Add("Генерала Хрулева", "улица Генерала Хрулёва");
            exceptionDictionary.Add("Новочеркасский", "Новочеркасский проспект");
            exceptionDictionary.Add("Громова", "улица Громова");
            exceptionDictionary.Add("Ириновский", "Ириновский проспект");
            exceptionDictionary.Add("Пугачева", "улица Пугачёва");
            exceptionDictionary.Add("Тарасова", "улица Тарасова");
            exceptionDictionary.Add("Омская", "Омская улица");
            exceptionDictionary.Add("Летчика Пилютова", "улица Лётчика Пилютова");
            exceptionDictionary.Add("2-я Комсомольская", "2ая Комсомольская улица");
            exceptionDictionary.Add("Школьная", "Школьная улица");
            exceptionDictionary.Add("Петра Смородина", "улица Петра Смородина");
            exceptionDictionary.Add("Большая Пороховская", "Большая Пороховская улица");
            exceptionDictionary.Add("Графова", "улица Графова");
            exceptionDictionary.Add("Белорусская", "Белорусская улица");
            exceptionDictionary.Add("Отчественная", "Отчественная улица");
            exceptionDictionary.Add("Сердобольская", "Сердобольская улица");
            exceptionDictionary.Add("Ольховая", "Ольховая улица");
            exceptionDictionary.Add("Таллинская", "Таллинская улица");
            exceptionDictionary.Add("Цимлянская", "Цимлянская улица");
            exceptionDictionary.Add("Щербакова", "улица Щербакова");
            exceptionDictionary.Add("Торжковская", "Торжковская улица");
            exceptionDictionary.Add("Металлургов", "улица Металлургов");
            exceptionDictionary.Add("Харченко", "улица Харченко");
            exceptionDictionary.Add("Костюшко", "улица Костюшко");
            exceptionDictionary.Add("Пархоменко", "проспект Пархоменко");
            exceptionDictionary.Add("Придорожная", "Придорожная аллея");
            exceptionDictionary.Add("Глинки", "улица Глинки");
            exceptionDictionary.Add("Шотмана", "улица Шотмана");
            exceptionDictionary.Add("Седова", "улица Седова");
            exceptionDictionary.Add("карбышева", "улица карбышева");
            exceptionDictionary.Add("Обводного канала", "набережная Обводного канала");
            exceptionDictionary.Add("Бабушкина", "улица Бабушкина");
            exceptionDictionary.Add("Дыбенко", "улица Дыбенко");
            exceptionDictionary.Add("Цимбалина", "улица Цимбалина");
            exceptionDictionary.Add("Антонова-Овсеенко", "улица Антонова-Овсеенко");
            exceptionDictionary.Add("Евдокима Огнева", "улица Евдокима Огнева");
            exceptionDictionary.Add("Фрунзе", "улица Фрунзе");
            exceptionDictionary.Add("Авангардная", "Авангардная улица");
            exceptionDictionary.Add("Ушинского", "улица Ушинского");
            exceptionDictionary.Add("Решетникова", "улица Решетникова");
            exceptionDictionary.Add("Ленина", "проспект Ленина");
            exceptionDictionary.Add("Тверская", "Тверская улица");
            exceptionDictionary.Add("Труда", "улица Труда");
            exceptionDictionary.Add("Просвещения", "проспект Просвещения");
            exceptionDictionary.Add("Художников", "проспект Художников");
            exceptionDictionary.Add("Гражданский", "Гражданский проспект");
            exceptionDictionary.Add("Есенина", "улица Есенина");
            exceptionDictionary.Add("Руднева", "улица Руднева");
            exceptionDictionary.Add("Дудина Михаила", "улица Дудина Михаила");
            exceptionDictionary.Add("Валерия Гаврилина", "улица Валерия Гаврилина");
            exceptionDictionary.Add("Шишкина", "улица Шишкина");
            exceptionDictionary.Add("Абрамова Федора", "улица Абрамова Фёдора");
            exceptionDictionary.Add("Первого Мая", "улица Первого Мая");
            exceptionDictionary.Add("1-го Мая", "улица Первого Мая");
            exceptionDictionary.Add("Заречная", "Заречная улица");
            exceptionDictionary.Add("Светлановский", "Светлановский проспект");
            exceptionDictionary.Add("Северный", "Северный проспект");
            exceptionDictionary.Add("Муринская", "Муринская дорога");
            exceptionDictionary.Add("Байкова", "улица Академика Байкова");
            exceptionDictionary.Add("Константинова", "улица Академика Константинова");
            exceptionDictionary.Add("Тамбовская", "Тамбовская улица");
            exceptionDictionary.Add("Красных Зорь", "бульвар Красных Зорь");
            exceptionDictionary.Add("Искровский", "Искровский проспект");
            exceptionDictionary.Add("Сантьяго-де-Куба", "улица Сантьяго-де-Куба");
            exceptionDictionary.Add("Фучика", "улица Фучика");
            exceptionDictionary.Add("Дальневосточный", "Дальневосточный проспект");
            exceptionDictionary.Add("Салова", "улица Салова");
            exceptionDictionary.Add("Партизана Германа", "улица Партизана Германа");
            exceptionDictionary.Add("Ольминского", "улица Ольминского");
            exceptionDictionary.Add("Серебристый", "Серебристый бульвар");
            exceptionDictionary.Add("Ярославский", "Ярославский проспект");
            exceptionDictionary.Add("Октябрьский", "Октябрьский бульвар");
            exceptionDictionary.Add("Октябрьская", "Октябрьская улица");
            exceptionDictionary.Add("Новосибирская", "Новосибирская улица");
            exceptionDictionary.Add("Суздальский", "Суздальский проспект");
            exceptionDictionary.Add("Суздальское", "Суздальское шоссе");
            exceptionDictionary.Add("Маршала Козакова", "улица Маршала Козакова");
            exceptionDictionary.Add("Адмирала Коновалова", "улица Адмирала Коновалова");
            exceptionDictionary.Add("Коллонтай", "улица Коллонтай");
        }

        /// <summary>
        /// Returns true when every scheme was processed without an exception, even if some got no
        /// coordinates; an empty set returns true at once. Any exception ends the loop and returns
        /// false, and schemes already committed keep their coordinates. Blocks the calling thread
        /// until all searches finish.
        /// </summary>
        public bool SendSelectedMeasurePointToMap(DevExpress.Xpo.UnitOfWork session, HashSet<DbMeasureScheme> MeasureSchemes)
        {
            // A single provider, and so a single MySearchData, serves every scheme. Its fields
            // hold one search at a time, so the next search may start only after the loop below
            // has seen the previous one complete.
            MySearchProvider requesterSearch = new MySearchProvider();

            // Builds the alternation from the current table. The leading "list" alternative
            // matches that literal word in any case; it is not a dictionary key, so the
            // replacement callback returns it unchanged.
            string keyList = "list|" + GetKeyList(exceptionDictionary);

            try
            {

                foreach (DbMeasureScheme scheme in MeasureSchemes)
                {

                    StringBuilder searchString = new StringBuilder(string.Empty);
                    // The walk starts at the address attached to the scheme's node. Each step
                    // moves to the current entry's AddressId until a null or default address ends
                    // the chain.
                    DbAddress currentAddress = scheme.NodeId.AddressId;

                    bool hasCity = false;
                    bool hasStreet = false;
                    bool hasHouse = false;

                    // IgnoreCase makes matching case-insensitive, but the dictionary lookup in the
                    // callback is case-sensitive. A match such as "Г." therefore finds no key and
                    // is kept as written.
                    Regex r = new Regex(keyList, RegexOptions.IgnoreCase);

                    string name = string.Empty;

                    while (!currentAddress.IsNullOrDefaultValue())
                    {

                        // Only city, street and house entries are cleaned. Other types leave name
                        // untouched and are not appended below.
                        if (currentAddress.Type == (int)AddressTypeEnum.City ||
                            currentAddress.Type == (int)AddressTypeEnum.Street ||
                            currentAddress.Type == (int)AddressTypeEnum.House)
                        {
                            var match = r.Matches(currentAddress.Name);

                            // Each match is replaced by its table value, or kept if the lookup
                            // misses. For example, with the keys in insertion order, house "12/3"
                            // gives "12" and street "Лесной пр." gives "Лесной проспект ". The
                            // removed "пр." leaves its preceding space, so that part is appended
                            // as "Лесной проспект , ".
                            name = r.Replace(currentAddress.Name, replace => (exceptionDictionary.ContainsKey(replace.Value) ? exceptionDictionary[replace.Value] : replace.Value));
                        }

                        // Only the first entry of each type met on the way up is used. Later
                        // entries of the same type are skipped. Each entry is followed by ", ",
                        // and the trailing separator is trimmed before the search.
                        if (currentAddress.Type == (int)AddressTypeEnum.City && !hasCity)
                        {
                            searchString.AppendFormat("{0}, ", name);
                            hasCity = true;
                        }
                        else if (currentAddress.Type == (int)AddressTypeEnum.Street && !hasStreet)
                        {
                            searchString.AppendFormat("{0}, ", name);
                            hasStreet = true;
                        }
                        else if (currentAddress.Type == (int)AddressTypeEnum.House && !hasHouse)
                        {
                            searchString.AppendFormat("{0}, ", name);
                            hasHouse = true;
                        }
                        // Runs for entries of every type, so the walk continues past addresses
                        // that are neither city, street nor house.
                        currentAddress = currentAddress.AddressId;
                    }

                    // The parts arrive in walk order, joined by ", ". TrimEnd removes the last
                    // separator together with any spaces that removed fragments left at the end.
                    requesterSearch.SearchByString(searchString.ToString().TrimEnd(',', ' '), scheme);

                    // Polls every 100 ms until CompleteRequest turns true, set either by the
                    // worker's Complete handler or by the early exit in Search. This loop has no
                    // limit of its own; only the worker's wait for a reply is capped at 5 s.
                    while (!requesterSearch.CompleteRequest)
                    {
                        Thread.Sleep(100);
                    }

                    // A fixed 200 ms pause follows each finished search before the commit.
                    Thread.Sleep(200);

                    // Commits once per scheme, saving any Latitude and Longitude the reply handler
                    // wrote onto this scheme. The commit also runs when the search timed out,
                    // found nothing or failed.
                    session.CommitChanges();
                }
                return true;
            }
            catch (Exception)
            {
                // Earlier per-scheme commits are not rolled back, and the exception itself is
                // discarded.
                return false;
            }
        }

        //Регулярное выражение из исключений
        private static string GetKeyList(Dictionary<string, string> list)
        {
            // Joins all keys with "|" and escapes only "(", "." and ")", the regex metacharacters
            // found in the current keys. A new key containing another metacharacter such as "+",
            // "*" or "?" would change the pattern instead of matching literally.
            return string.Join("|", new List<string>(list.Keys).ToArray()).Replace("(", "\\(").Replace(".", "\\.").Replace(")", "\\)");
        }

        /// <summary>
        /// Search provider built on the DevExpress information-provider base, whose data object is
        /// a MySearchData. The caller drives it through SearchByString and polls CompleteRequest.
        /// </summary>
        public class MySearchProvider : InformationDataProviderBase, ISearchPanelRequestSender
        {
            /// <summary>
            /// Hides the base Data property behind a typed view. The cast relies on CreateData
            /// below supplying the data object.
            /// </summary>
            public new MySearchData Data { get { return (MySearchData)base.Data; } }
            /// <summary>
            /// Passes through the flag that the caller's polling loop reads.
            /// </summary>
            public bool CompleteRequest { get { return Data.CompleteRequest; } }

            public IEnumerable<LocationInformation> Addresses
            {
                get { return addresses; }
            }

            readonly List<LocationInformation> addresses = new List<LocationInformation>();
            protected override IInformationData CreateData()
            {
                return new MySearchData();
            }

            public void SearchByString(string keyword, DbMeasureScheme scheme)
            {
                Data.Search(keyword, scheme);
            }
            /// <summary>
            /// With no scheme, Search returns at once with NoRequest and CompleteRequest set to
            /// true, and no request is sent.
            /// </summary>
            public void SearchByString(string keyword)
            {
                Data.Search(keyword, null);
            }
        }

        /// <summary>
        /// Holds the state of one search: the keyword, the target scheme, the outcome and the
        /// handle the worker waits on. Every Search call overwrites these fields, so searches must
        /// not overlap.
        /// </summary>
        public class MySearchData : IInformationData
        {
            public event EventHandler<RequestCompletedEventArgs> OnDataResponse;

            private string Keyword = string.Empty;
            private DbMeasureScheme Scheme = null;
            /// <summary>
            /// Outcome of the latest search. NoRequest means it was skipped, and NoResponse means
            /// it is still running or no reply came in time. The reply handler sets Complete,
            /// NoFindAdress or Error.
            /// </summary>
            public SearchAdressResult SearchResult = SearchAdressResult.NoRequest;

            /// <summary>
            /// Signalled by the reply handler to end the worker's wait early. A fresh handle is
            /// made per search, so a signal from an earlier search cannot release a later wait.
            /// </summary>
            private ManualResetEventSlim waitHandle;
            /// <summary>
            /// Milliseconds the worker waits for a reply before giving up.
            /// </summary>
            private int Timeout = 5000;

            /// <summary>
            /// Guards activeRequester between the worker thread and whichever thread raises
            /// SearchCompleted.
            /// </summary>
            private readonly object resultLock = new object();
            /// <summary>
            /// The requester whose reply is still awaited. It becomes null once the worker stops
            /// waiting, and any reply after that is ignored.
            /// </summary>
            private OsmSearchDataProvider activeRequester;

            /// <summary>
            /// Set to false when a search starts, and to true when the worker completes or the
            /// search is skipped. The polling loop reads it from another thread.
            /// </summary>
            public bool CompleteRequest { get; private set; }

            private VspThread SearchWorker { get; set; }

            /// <summary>
            /// Event arguments with no items, no error and no user state, and the boolean argument
            /// false.
            /// </summary>
            private RequestCompletedEventArgs CreateEventArgs()
            {
                return new RequestCompletedEventArgs(null, null, false, null);
            }

            /// <summary>
            /// Skips with NoRequest when the scheme or keyword is null or default. Otherwise it
            /// stores both for the worker and the reply handler, marks the search as running, and
            /// starts a new worker thread.
            /// </summary>
            public void Search(string keyword, DbMeasureScheme scheme = null)
            {
                if (scheme.IsNullOrDefaultValue() || keyword.IsNullOrDefaultValue())
                {
                    SearchResult = SearchAdressResult.NoRequest;
                    CompleteRequest = true;
                    return;
                }

                Scheme = scheme;
                Keyword = keyword;

                // Cleared before the worker starts, so the caller cannot see a leftover true from
                // the previous search.
                CompleteRequest = false;

                // Stays NoResponse if no reply arrives within Timeout.
                SearchResult = SearchAdressResult.NoResponse;

                waitHandle = new ManualResetEventSlim(false);

                // A new worker is created per search. Its Work handler sends the request and
                // waits, and its Complete handler marks the search as done.
                SearchWorker = new VspThread();
                SearchWorker.ThreadName = "SearchWorker";
                SearchWorker.Work += SearchWorker_Work;
                SearchWorker.Complete += SearchWorker_Complete;
                SearchWorker.Run();

            }

            /// <summary>
            /// Releases the caller's polling loop, whether the reply arrived or the wait ran out.
            /// </summary>
            private void SearchWorker_Complete(object sender, VspThreadCompleteEventArgs e)
            {
                CompleteRequest = true;
            }

            /// <summary>
            /// Sends the query on this worker thread and blocks until the reply handler signals or
            /// Timeout passes.
            /// </summary>
            private void SearchWorker_Work(object sender, VspThreadWorkEventArgs e)
            {
                OsmSearchDataProvider requester = new OsmSearchDataProvider();
                // Only the first hit is ever used, so one result is requested.
                requester.ResultsCount = 1;
                requester.SearchCompleted += Provider_SearchCompleted;
                // Recorded before Search is called, so a reply raised during the call already
                // passes the sender check.
                lock (resultLock)
                {
                    activeRequester = requester;
                }
                requester.Search(Keyword);

                try
                {
                    // A cancelled token makes Wait throw OperationCanceledException, and the
                    // finally block still detaches the requester. A false return means the wait
                    // timed out, which leaves SearchResult at NoResponse.
                    if (waitHandle.Wait(Timeout, e.CancellationToken))
                    {
                        waitHandle.Reset();
                    }
                }
                finally
                {
                    // From here on, replies from this requester fail the sender check. A reply
                    // arriving after the timeout therefore cannot write coordinates while the
                    // caller commits or moves on to the next scheme.
                    lock (resultLock)
                    {
                        activeRequester = null;
                    }
                    requester.SearchCompleted -= Provider_SearchCompleted;
                }
            }

            /// <summary>
            /// Reply handler, which may run on a thread other than the worker.
            /// </summary>
            private void Provider_SearchCompleted(object sender, SearchCompletedEventArgs result)
            {
                lock (resultLock)
                {
                    // Drops replies from a requester that is no longer awaited, such as one whose
                    // wait timed out.
                    if (!ReferenceEquals(sender, activeRequester))
                    {
                        return;
                    }
                    // The handler runs under the lock, so the worker's finally block waits until a
                    // reply that is being handled has finished writing.
                    HandleSearchCompleted(result);
                }
            }

            private void HandleSearchCompleted(SearchCompletedEventArgs result)
            {
                // A cancelled reply or a missing scheme returns without calling waitHandle.Set, so
                // the worker waits out the full Timeout.
                if (result.Cancelled)
                {
                    return;
                }
                if (Scheme.IsNullOrDefaultValue())
                {
                    return;
                }

                if (result.RequestResult.ResultCode == RequestResultCode.Success)
                {
                    if (result.RequestResult.SearchResults.Count >= 1)
                    {
                        // Takes the first hit's location; only one result was requested.
                        GeoPoint point = result.RequestResult.SearchResults[0].Location;

                        // These writes go to the scheme object held by the caller's session. They
                        // reach the database only when the caller commits.
                        Scheme.Latitude = point.Latitude;
                        Scheme.Longitude = point.Longitude;
                        SearchResult = SearchAdressResult.Complete;
                    }
                    else if(result.RequestResult.SearchResults.Count == 0)
                    {
                        SearchResult = SearchAdressResult.NoFindAdress;
                    }
                }
                else
                {
                    // Any result code other than Success counts as Error, and the scheme's
                    // coordinates stay unchanged.
                    SearchResult = SearchAdressResult.Error;
                }

                // Wakes the worker before Timeout, both for Success, with or without hits, and for
                // other result codes.
                waitHandle.Set();
            }

            /// <summary>
            /// Raises OnDataResponse with the empty arguments from CreateEventArgs; nothing happens
            /// when no handler is attached.
            /// </summary>
            protected void RaiseChanged()
            {
                OnDataResponse?.Invoke(this, CreateEventArgs());
            }
        }
    }
}
