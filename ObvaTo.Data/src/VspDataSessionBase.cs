/*
 * Bundles a data layer and two XPO sessions, SessionSpDef and SessionSpData, so that they are
 * disposed together and only once. The generic sealed subclass only re-exposes the sessions with
 * their concrete types. BeginNestedSession opens nested units of work on both sessions and wraps
 * them without a data layer, so disposing the nested wrapper leaves the parent's layer open.
 */
namespace ObvaTo.Data {
    using System;

    using DevExpress.Xpo;
    using DevExpress.Xpo.Helpers;

    /// <summary>Представляет сессию базы данных.</summary>
    public sealed class VspDataSession<TDef, TData> : VspDataSessionBase
        where TDef : Session
        where TData : Session {

        /// <summary>
        /// The cast holds because the constructor only accepts a TDef. After Dispose the base
        /// property is null, and so is this one.
        /// </summary>
        public new TDef SessionSpDef => (TDef)base.SessionSpDef;

        public new TData SessionSpData => (TData)base.SessionSpData;

        public VspDataSession(BaseDataLayer dataLayerSpData, TDef sessionSpDef, TData sessionSpData)
            : base(dataLayerSpData, sessionSpDef, sessionSpData) { }
    }

    public class VspDataSessionBase : IDisposable {

        private bool isDisposed;

        public BaseDataLayer DataLayerSpData { get; private set; }

        public Session SessionSpDef { get; private set; }

        public Session SessionSpData { get; private set; }

        internal VspDataSessionBase(BaseDataLayer dataLayerSpData, Session sessionSpDef, Session sessionSpData) {
            DataLayerSpData = dataLayerSpData;
            SessionSpDef = sessionSpDef;
            SessionSpData = sessionSpData;
        }

        /// <summary>Закрывает сессию, освобождая необходимые ресурсы.</summary>
        public void Dispose() {
            if (!isDisposed) {
                isDisposed = true;
                FreeResources();
            }
        }

        /// <summary>
        /// Disposes SessionSpData, then SessionSpDef, then the data layer, and sets each to null.
        /// After this, BeginNestedSession throws a NullReferenceException because the sessions are
        /// null.
        /// </summary>
        private void FreeResources() {
            if (SessionSpData != null) {
                SessionSpData.Dispose();
                SessionSpData = null;
            }

            if (SessionSpDef != null) {
                SessionSpDef.Dispose();
                SessionSpDef = null;
            }

            if (DataLayerSpData != null) {
                DataLayerSpData.Dispose();
                DataLayerSpData = null;
            }
        }

        public VspDataSessionBase BeginNestedSession() {
            return new VspDataSessionBase(null, SessionSpDef.BeginNestedUnitOfWork(), SessionSpData.BeginNestedUnitOfWork());
        }
    }
}
