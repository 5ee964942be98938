namespace ObvaTo.Map.RasterMap {
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и т.д.
    /// </summary>
    // Этот класс был автоматически создан средством StronglyTypedResourceBuilder
    // класс с помощью такого средства, как ResGen или Visual Studio.
    // Для добавления или удаления члена измените файл .ResX и снова запустите ResGen
    // с параметром /str или перестройте свой проект VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class RasterMapCursorsResource {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal RasterMapCursorsResource() {
        }
        
        /// <summary>
        ///   Возвращает кэшированный экземпляр ResourceManager, используемый этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ObvaTo.Map.RasterMap.RasterMapCursorsResource", typeof(RasterMapCursorsResource).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Перезаписывает свойство CurrentUICulture текущего потока для всех
        ///   обращений к ресурсу с помощью этого класса ресурса со строгой типизацией.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static byte[] CR_MOVE {
            get {
                object obj = ResourceManager.GetObject("CR_MOVE", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] HAND_CLOSED {
            get {
                object obj = ResourceManager.GetObject("HAND_CLOSED", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] HAND_OPENED {
            get {
                object obj = ResourceManager.GetObject("HAND_OPENED", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] SE_DELETE_VERTEX {
            get {
                object obj = ResourceManager.GetObject("SE_DELETE_VERTEX", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] SE_INSERT_VERTEX {
            get {
                object obj = ResourceManager.GetObject("SE_INSERT_VERTEX", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] SE_SELECT_LINE_EDGE {
            get {
                object obj = ResourceManager.GetObject("SE_SELECT_LINE_EDGE", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] SE_SELECT_VERTEX {
            get {
                object obj = ResourceManager.GetObject("SE_SELECT_VERTEX", resourceCulture);
                return ((byte[])(obj));
            }
        }
    }
}
