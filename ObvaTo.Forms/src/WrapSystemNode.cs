/*
 * Wraps a DbSystemNode so that it can be shown and ordered in a list. ToString builds a label for
 * all the server's devices, worded according to the flag passed to the constructor and followed by
 * the node's name. CompareTo orders wrappers of the same runtime type by node Id.
 */
using System;

using ObvaTo.Data;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Forms
{
    /// <summary>
    /// Обертка узла дерева системы
    /// </summary>
    public class WrapSystemNode : WrapObjectEx, IComparable
    {
        #region Public properties
        /// <summary>
        /// Объект
        /// </summary>
        public new DbSystemNode Object
        {
            // The base object is cast to DbSystemNode, and only this class or subclasses can
            // replace it.
            get { return (DbSystemNode)base.Object; }
            protected set { base.Object = value; }
        }
        #endregion

        #region Private properties
        /// <summary>
        /// Это узел для контроля показателей
        /// </summary>
        private bool _IsNotificationControl { get; set; }
        #endregion

        #region Constructor
        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="node"></param>
        /// <param name="isNotificationControl"></param>
        public WrapSystemNode(DbSystemNode node, bool isNotificationControl) : base(node)
        {            
            _IsNotificationControl = isNotificationControl;
        }
        #endregion

        #region Implementaion of IComparable
        /// <summary>
        /// Сравнение
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public int CompareTo(object obj)
        {
            // A null or an object of any other runtime type, including a subclass, gives -1, so
            // this node is placed before it.
            if ((null == obj) || obj.GetType() != GetType())
                return -1;

            var item = (WrapSystemNode)obj;
            // Two wrappers of the same type compare by their nodes' Ids, for example Id 3 before
            // Id 7.
            return Object.Id.CompareTo(item.Object.Id);
        }
        #endregion

        #region Override methods
        /// <summary>
        /// В строку
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // The flag picks the wording. When a node is present, its trimmed name is appended in
            // double quotes, and a null name leaves the quotes empty.
            string s = (_IsNotificationControl) ? "Все доступные приборы сервера" : "Все приборы сервера";
            return (Object != null) ? s + " " + "\"" + Object.Name?.Trim() + "\"" : s;
        }
        #endregion
    }
}
