/*
 * Defines the base for handlers that derive values of output fields on a context. Each handler
 * lists the fields it owns and does its work when Calculate is called. Calculate passes the
 * context to OnCalculate. The generic subclass seals that override, casts the context to T and
 * hands it to OnCalculateTyped, which concrete handlers override.
 */
using System.Collections.Generic;

namespace ObvaTo.Data
{
    /// <summary>
    /// Обработчик преобразования объекта исходных данных в presnet объект.
    /// </summary>
    public abstract class MsPresentHandler
    {
        #region Fields

        /// <summary>
        /// Cache behind Fields; it stays null until Fields is first read.
        /// </summary>
        List<MsPresentField> fields;
        public List<MsPresentField> Fields
        {
            get
            {
                // The list is filled once, on first read. After that the same list is returned and
                // OnGetFields is not called again.
                if (fields == null)
                {
                    fields = new List<MsPresentField>();
                    this.OnGetFields(fields);
                }

                return fields;
            }
        }
        public virtual void OnGetFields(List<MsPresentField> fields) { }
        #endregion

        #region OnCalculate

        protected abstract void OnCalculate(ValueObjectContext context);

        #endregion

        #region Calculate

        #region Calculate(ValueObjectContext context)

        public void Calculate(ValueObjectContext context)
        {
            this.OnCalculate(context);
        }

        #endregion

        #endregion
    }
    /// <summary>
    /// Обработчик преобразования объекта исходных данных в presnet объект.
    /// </summary>
    public class MsPresentHandler<T> : MsPresentHandler
        where T : ValueObjectContext
    {
        #region Calculate

        #region Calculate(T context)

        public void Calculate(T context)
        {
            this.OnCalculate(context);
        }

        #endregion

        #region OnCalculate(ValueObjectContext context)

        protected sealed override void OnCalculate(ValueObjectContext context)
        {
            // The cast throws InvalidCastException when a context of another type arrives through
            // the non-generic Calculate.
            this.OnCalculateTyped((T)context);
        }

        #endregion

        #region OnCalculateTyped

        protected virtual void OnCalculateTyped(T context)
        {

        }

        #endregion

        #endregion
    }
}
