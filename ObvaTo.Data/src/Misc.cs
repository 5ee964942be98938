/*
 * Contracts for editable name and value properties, bit number groups, password and login rules,
 * and disposable subscribers that receive data events. Each subscriber interface builds on
 * ISubscriber, which adds a Disposed event and an IsDisposed flag to IDisposable, and adds one
 * handler method with a sender and args shape.
 */
using System;

namespace ObvaTo.Data
{
    public interface IBaseProperty : DevExpress.Xpo.IXPSimpleObject, DevExpress.Xpo.IXPObject
    {
        /// <summary>Наименование</summary>
        new string Name { get; set; }
        /// <summary>Значение</summary>
        new string Value { get; set; }

        void Delete();
    }

    public interface IBitNumberGroup : IBitNumberProvider, IFormattable
    {
        string Name { get; }
        BitNumberArray BitNumbers { get; }
        BitNumberStyleEnum Style { get; }

        /// <summary>
        /// And and Or return nothing, so whatever they produce from another group is applied to
        /// this group itself.
        /// </summary>
        void And(IBitNumberGroup another);
        void Or(IBitNumberGroup another);
    }

    public interface IAccountSettings
    {
        bool UseUpLoLetters { get; set; }
        bool UseDigits { get; set; }
        bool UseSpecialChars { get; set; }
        bool CheckPasswordLength { get; set; }
        /// <summary>
        /// Lengths, day counts, attempt limits and durations are uint, so none of them can be
        /// negative and 0 is the lowest value.
        /// </summary>
        uint PasswordMinLength { get; set; }
        uint PasswordExpireDays { get; set; }
        bool EnablePasswordExpire { get; set; }
        bool ForcePasswordChange { get; set; }
        bool LockAccountOnFailedLogin { get; set; }
        uint LoginAttemptsLimit { get; set; }
        uint LoginLockDuration { get; set; }
        bool CheckPasswordRepeat { get; set; }
        uint PasswordRepeatLimit { get; set; }
        bool UseSystemSettings { get; set; }
    }

    public interface ISubscriber : IDisposable
    {
        event EventHandler Disposed;
        bool IsDisposed { get; }
    }

    public interface ISubscriberToCollection : ISubscriber, IDisposable
    {
        void DataEventToCollection(object sender, DataEventToCollectionEventArgs args);
    }

    public interface ISubscriberToCollections : ISubscriber, IDisposable
    {
        void DataEventToCollections(object sender, DataEventToCollectionsEventArgs args);
    }

    public interface ISubscriberToObject : ISubscriber, IDisposable
    {
        void DataEventToObject(object sender, DataEventToObjectEventArgs args);
    }
}
