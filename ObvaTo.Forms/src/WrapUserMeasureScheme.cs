/*
 * Links a user to a measurement scheme list or a single measurement scheme through two wrappers.
 * Each wrapper keeps only the integer key of the referenced record, read from the wrapped database
 * object when there is one. SaveData turns that key back into a reference and stores it with the
 * user passed as the first argument. It deletes the record instead when the item is marked
 * removed. CompareTo orders wrappers by the key.
 */
using System;
using System.Runtime.CompilerServices;
using DevExpress.Xpo;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services;

namespace ObvaTo.Forms {
  public class WrapUserMeasureSchemeList : WrapObjectEx, IComparable {

    /// <summary>Списки схем измерений пользователей</summary>
    public new DbUserMeasureSchemeList Object {
      [MethodImpl(MethodImplOptions.NoInlining)] get { return ((DbUserMeasureSchemeList)base.Object); }
      [MethodImpl(MethodImplOptions.NoInlining)] protected set { base.Object = value; }
    }

    [MethodImpl(MethodImplOptions.NoInlining)] 
    public WrapUserMeasureSchemeList(DbUserMeasureSchemeList obj): base(obj) {
      // With no wrapped object the key stays 0, and SaveData later looks up that key.
      if (Object != null) MeasureSchemeListId = Object.MeasureSchemeListId.Id;
    }

    /// <summary>Сохранить данные</summary>
    [MethodImpl(MethodImplOptions.NoInlining)] 
    public override void SaveData(Session session, bool saveAs, params object[] args) {
      if (IsRemoved) {
        // With saveAs true, a removed item is neither deleted nor copied, so nothing is written.
        if (saveAs == false) Delete();//удаление//
      } else {
        if (saveAs || Object == null) {
          // A save-as gets a new record, which leaves the original record unchanged, and so does
          // an item that was never stored.
          Object = new DbUserMeasureSchemeList(session);
        }
        // args[0] must be a DbUser; an empty args array throws, and any other type fails the cast.
        Object.UserId = (DbUser)args[0];
        // Passing true makes XPO read the record from the database rather than from the session
        // cache.
        Object.MeasureSchemeListId = session.GetObjectByKey<DbMeasureSchemeList>(MeasureSchemeListId, true); //ссылка на список схем измерений
        // A UnitOfWork writes tracked objects when it commits, so Save is called only for other
        // session types.
        if (session is UnitOfWork) { } else {
          session.Save(Object); //сохранение//
        }
      }
    }

    public int MeasureSchemeListId {
      [MethodImpl(MethodImplOptions.NoInlining)] get { return measureSchemeListId; }
      [MethodImpl(MethodImplOptions.NoInlining)] set { measureSchemeListId = value; }
    }
    int measureSchemeListId;

    // метод для IComparable
    [MethodImpl(MethodImplOptions.NoInlining)] public int CompareTo(object obj) {
      // Null, or an object of another type, returns -1, which sorts this wrapper before it.
      if (obj == null) return -1;
      if (obj.GetType() != GetType()) return -1;
      WrapUserMeasureSchemeList p = (WrapUserMeasureSchemeList)obj;
      // For example, keys 3 and 7 give a negative result, so 3 sorts first.
      return MeasureSchemeListId.CompareTo(p.MeasureSchemeListId);
    }
  }

  public class WrapUserMeasureScheme : WrapObjectEx, IComparable {
    /// <summary>Схемы измерений пользователей</summary>
    public new DbUserMeasureScheme Object {
      [MethodImpl(MethodImplOptions.NoInlining)] get { return ((DbUserMeasureScheme)base.Object); }
      [MethodImpl(MethodImplOptions.NoInlining)] protected set { base.Object = value; }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public WrapUserMeasureScheme(DbUserMeasureScheme obj): base(obj) {
      // The scheme's key is cached in the same way as in the list wrapper, and stays 0 when no
      // object is wrapped.
      if (Object != null) MeasureSchemeId = Object.MeasureSchemeId.Id;
    }

    /// <summary>Сохранить данные</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void SaveData(Session session, bool saveAs, params object[] args) {
      if (IsRemoved) {
        if (saveAs == false) Delete();//удаление//
      } else {
        if (saveAs || Object == null) {
          Object = new DbUserMeasureScheme(session);
        }
        Object.UserId = (DbUser)args[0];
        Object.MeasureSchemeId = session.GetObjectByKey<DbMeasureScheme>(MeasureSchemeId, true); //ссылка на схему измерений
        if (session is UnitOfWork) { } else {
          session.Save(Object); //сохранение//
        }
      }
    }

    public int MeasureSchemeId {
      [MethodImpl(MethodImplOptions.NoInlining)] get { return measureSchemeId; }
      [MethodImpl(MethodImplOptions.NoInlining)] set { measureSchemeId = value; }
    }
    int measureSchemeId;

    // метод для IComparable
    [MethodImpl(MethodImplOptions.NoInlining)] public int CompareTo(object obj) {
      if (obj == null) return -1;
      if (obj.GetType() != GetType()) return -1;
      WrapUserMeasureScheme p = (WrapUserMeasureScheme)obj;
      return MeasureSchemeId.CompareTo(p.MeasureSchemeId);
    }
  }
}
