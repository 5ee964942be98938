using System;

namespace ObvaTo.Data
{
    [Flags]
    /// <summary>
    /// Тип события изменения объекта
    /// </summary>
    public enum DataEventTypeEnum
    {
        /// <summary>
        /// As flags, Update | Remove equals 3; there is no zero member, so an unset value prints as
        /// 0.
        /// </summary>
        Update  = 1,
        Remove  = 2,
        // Members used by other parts ([Flags]: the next free powers of two)
        AddItem = 32,
        Changed = 64,
        DeleteItem = 128,
        DeleteObject = 256,
        Deleted = 4,
        Edit = 512,
        Insert = 1024,
        Modified = 2048,
        Modify = 16,
        New = 4096,
        ObjectChanged = 8192,
        ObjectDeleted = 16384,
        PutObject = 32768,
        RemoveObject = 65536,
        Save = 8,
        Saved = 131072,
        UpdateOnServer = 262144,
    }
}
