/*
 * Stores, lists, renames-on-reupload, checks and deletes files attached to three kinds of parent
 * record (DbEquip, DbNode, DbMeasureScheme), each kept in its own file entity. Callers pick the
 * parent kind with a string equal to the parent class name. Dictionaries built per call map that
 * string to the right generic helper or query. Every operation opens its own UnitOfWork from
 * VspClient and works only inside it, so no session state is shared between calls. Uploads either
 * update a same-named file (case-insensitive) or create a new one, and always commit in the same
 * session.
 */
using DevExpress.Xpo;

using Newtonsoft.Json.Linq;

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

using ObvaTo.Api.Enums;
using ObvaTo.Api.Services.Models;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.Clients;
using ObvaTo.Services.WebService.Infrastructure.Base;
using ObvaTo.Services.WebService.Models.File;

namespace ObvaTo.Services.WebService.Infrastructure.File;

/// <summary>
/// Each public method runs on its own session; the class keeps no state beyond what BaseService
/// supplies.
/// </summary>
internal class FileListService : BaseService
{
    /// <summary>
    /// Shared message for every upload failure and for an unrecognised type in GetUserRight, so
    /// callers cannot tell these causes apart.
    /// </summary>
    private const string DefaultErrorMessage = "Не удалось сохранить файл";

    public FileListService(VspClient vspClient, StatusInfo statusInfo)
        : base(vspClient, statusInfo)
    {
    }

    /// <summary>
    /// Deletes file rows by id. The type string picks which file table the ids are looked up in, so
    /// ids from another table are not matched.
    /// </summary>
    public async Task Delete(int[] files, string type)
    {
        await Task.Run(() =>
        {
            using var session = VspClient.CreateUnitOfWork();
            // The right is checked before anything is loaded. An unknown type already throws here
            // from GetUserRight, before the branch below is reached.
            VspClient.UserRights.ThrowExceptionIfDeny(GetUserRight(type, true));
            IEnumerable<PersistentBase> toDelete;
            if (type == typeof(DbEquip).Name)
            {
                toDelete = session.GetObjectsByKeys<DbEquipFile>(files, false, true).Cast<PersistentBase>();
            }
            else if (type == typeof(DbMeasureScheme).Name)
            {
                toDelete = session.GetObjectsByKeys<DbMeasureSchemeFile>(files, false, true).Cast<PersistentBase>();
            }
            else if (type == typeof(DbNode).Name)
            {
                toDelete = session.GetObjectsByKeys<DbNodeFile>(files, false, true).Cast<PersistentBase>();
            }
            else
            {
                throw new ResponseException("Неизвестный тип файла");
            }
            // Each parent is checked once thanks to Distinct. One forbidden parent throws and
            // aborts the whole batch before any row is deleted.
            toDelete.OfType<IDbObjectFile>().Select(it => it.Parent).Distinct().ForEach(it =>
            {
                StatusInfo.ThrowExeptionIfForbidden(it);
            });

            // Deletion happens only after every parent check has passed.
            VspClient.DeleteObjectsFromDb(VspClient.GetObjectsToDelete(toDelete));
        });
    }

    /// <summary>
    /// Keys are parent class names as sent in FileEx.Type, and each value binds the matching parent
    /// and file types into the generic upsert. A type missing here makes CreateFileEx do nothing
    /// and return a Result with no error set.
    /// </summary>
    protected Dictionary<string, Func<UnitOfWork, FileEx, byte[], int, Result, string, IDbObjectFile>> GetFuncMap() =>
        new()
        {
            { nameof(DbEquip), CreateOrUpdateDbObjectFile<DbEquip, DbEquipFile> },
            { nameof(DbNode), CreateOrUpdateDbObjectFile<DbNode, DbNodeFile> },
            { nameof(DbMeasureScheme), CreateOrUpdateDbObjectFile<DbMeasureScheme, DbMeasureSchemeFile> },
        };

    /// <summary>
    /// Display names per parent type. CreateFileEx needs an entry here as well as in GetFuncMap
    /// before it uploads anything.
    /// </summary>
    protected Dictionary<string, string> GetEntityMap() =>
        new()
        {
            { nameof(DbEquip), "прибор" },
            { nameof(DbNode), "объект учета" },
            { nameof(DbMeasureScheme), "точка учета" },
        };

    /// <summary>
    /// Unlike the parent-keyed maps, this one is keyed by the file class name, e.g. "DbEquipFile".
    /// An unknown name returns null.
    /// </summary>
    private IDbObjectFile CreateDbFileInstance(UnitOfWork session, string type)
    {
        Dictionary<string, Func<IDbObjectFile>> fileMap = new()
        {
            { nameof(DbEquipFile), () => new DbEquipFile(session) },
            { nameof(DbNodeFile), () => new DbNodeFile(session) },
            { nameof(DbMeasureSchemeFile), () => new DbMeasureSchemeFile(session) },
        };
        if (fileMap.TryGetValue(type, out Func<IDbObjectFile>? func))
        {
            return func();
        }
        return default;
    }

    /// <summary>
    /// Keyed by file class name. Each query loads all files of the parent with the given id into
    /// memory.
    /// </summary>
    private Dictionary<string, Func<IDbObjectFile[]>> GetFileCollectionQueryMap(UnitOfWork session, int id) =>
        new()
        {
            { nameof(DbEquipFile), () => session.Query<DbEquipFile>().Where(f => f.EquipId.Id == id).ToArray() },
            { nameof(DbNodeFile), () => session.Query<DbNodeFile>().Where(f => f.NodeId.Id == id).ToArray() },
            { nameof(DbMeasureSchemeFile), () => session.Query<DbMeasureSchemeFile>().Where(f => f.MeasureSchemeId.Id == id).ToArray() },
        };

    /// <summary>
    /// Looks for an existing file of this parent whose name matches ignoring case. Uploading
    /// "Photo.JPG" when "photo.jpg" exists returns that row, so it gets overwritten instead of
    /// duplicated.
    /// </summary>
    private IDbObjectFile TryGetDbObjectFile<TF>(UnitOfWork session, IIdProvider parent, FileEx fileData) where TF : IDbObjectFile
    {
        Dictionary<string, Func<IDbObjectFile[]>> fileMap = GetFileCollectionQueryMap(session, parent.Id);
        string typeName = typeof(TF).Name;
        if (fileMap.TryGetValue(typeName, out Func<IDbObjectFile[]>? func))
        {
            string fileName = fileData.FileName.ToLowerInvariant();
            return func().FirstOrDefault(f => f.Name.ToLowerInvariant() == fileName);
        }
        return default;
    }

    /// <summary>
    /// Returns the stored names with their original casing. A file type missing from the map gives
    /// an empty array instead of throwing.
    /// </summary>
    private string[] GetObjectFileNames<TF>(UnitOfWork session, IIdProvider parent) where TF : IDbObjectFile
    {
        Dictionary<string, Func<IDbObjectFile[]>> fileMap = GetFileCollectionQueryMap(session, parent.Id);
        string typeName = typeof(TF).Name;
        if (fileMap.TryGetValue(typeName, out Func<IDbObjectFile[]>? func))
        {
            return func().Select(f => f.Name).ToArray();
        }
        return Array.Empty<string>();
    }

    /// <summary>
    /// Returns the type's default (null for reference types) when no record has this id.
    /// </summary>
    private T GetDbFileParent<T>(UnitOfWork session, int id) where T : IIdProvider
    {
        return session.Query<T>().FirstOrDefault(r => r.Id == id);
    }

    /// <summary>
    /// Upsert: finds the parent by fileData.Id, reuses a same-named file or creates one, then
    /// overwrites name, size, time and content. On success it commits and writes the new id into
    /// result.Data. When the parent is missing it fills result with the error and returns null.
    /// </summary>
    private IDbObjectFile CreateOrUpdateDbObjectFile<T, TF>(UnitOfWork session, FileEx fileData, byte[] fileBytes, int fileSize, Result result, string entityName)
        where T : IIdProvider
        where TF : IDbObjectFile
    {
        // fileData.Id and LastModified are read with .Value, so a null throws. CreateFileEx's
        // catch turns that into the default error.
        T dbObject = GetDbFileParent<T>(session, fileData.Id.Value);
        if (dbObject != null)
        {
            IDbObjectFile file = TryGetDbObjectFile<TF>(session, dbObject, fileData);
            if (file == null)
            {
                string fileType = typeof(TF).Name;
                file = CreateDbFileInstance(session, fileType);
                // A new file is linked to its parent before the shared field assignments below,
                // which apply to both new and reused rows.
                file.Parent = dbObject;
            }
            if (file != null)
            {
                // The name is always replaced, so a case-only difference on reupload changes the
                // stored casing to the uploaded one.
                file.Name = fileData.FileName;
                file.Size = fileSize;
                file.TimeChanged = UnixTimeStampToDateTime(fileData.LastModified.Value);
                file.Data = fileBytes;
                session.CommitChanges();
                // The id is read after CommitChanges, so a newly created row already carries its
                // saved key.
                result.Data = new JObject
                {
                    ["id"] = file.Id
                };
                return file;
            }

            result.Type = ResultType.Error;
            result.Error = DefaultErrorMessage;
        }
        else
        {
            result.Type = ResultType.Error;
            result.Error = DefaultErrorMessage;
        }
        return null;
    }

    /// <summary>
    /// Buffers the whole upload into memory, then dispatches on fileData.Type. Any exception, from
    /// reading the stream or from the database, ends as a Result with the default error. Errors are
    /// reported through the Result, never thrown.
    /// </summary>
    public async Task<Result> CreateFileEx(FileEx fileData)
    {
        var result = await Task.Run(async () =>
        {
            var result = new Result();
            try
            {
                MemoryStream memoryStream = new();
                // A missing stream still goes on with an empty byte array, so a zero-size file row
                // can be stored.
                if (fileData.File != null)
                {
                    await fileData.File.CopyToAsync(memoryStream);
                }
                var fileBytes = memoryStream.ToArray();
                int fileSize = fileBytes.Length;
                using (var session = VspClient.CreateUnitOfWork())
                {
                    Dictionary<string, Func<UnitOfWork, FileEx, byte[], int, Result, string, IDbObjectFile>> funcMap = GetFuncMap();
                    Dictionary<string, string> entityNameMap = GetEntityMap();
                    IDbObjectFile file = default;
                    // Both maps must contain the type. If either lacks it, result stays as
                    // constructed and no file is written.
                    if (funcMap.TryGetValue(fileData.Type, out Func<UnitOfWork, FileEx, byte[], int, Result, string, IDbObjectFile> createFunc) &&
                        entityNameMap.TryGetValue(fileData.Type, out string entityName))
                    {
                        file = createFunc(session, fileData, fileBytes, fileSize, result, entityName);
                    }
                }
            }
            catch (Exception)
            {
                result.Type = ResultType.Error;
                result.Error = DefaultErrorMessage;
            }
            return result;
        });
        return result;
    }

    /// <summary>
    /// Lists one parent's files with filtering and paging. The total count after filtering is
    /// written back into filter.PageInfo.Items, so callers read it from the filter they passed. An
    /// unrecognised filter.Type returns an empty array.
    /// </summary>
    public JArray GetFiles(FileListFilter filter)
    {
        var files = new JArray();
        using (var session = VspClient.CreateUnitOfWork())
        {
            if (filter.Type == typeof(DbEquip).Name)
            {
                // All of the parent's files are loaded first. The filters below run in memory on
                // the list.
                var r = session.Query<DbEquipFile>().Where(r => r.EquipId.Id == filter.Id).ToList();

                // Only the calendar date is compared. Any time on 5 March matches a filter value
                // of 5 March.
                if (filter.TimeChanged.HasValue)
                {
                    r = r.Where(r => r.TimeChanged.Date == filter.TimeChanged.Value.Date).ToList();
                }
                if (!filter.Name.IsNullOrDefaultValue())
                {
                    // Name and extension filters are case-insensitive substring matches. Filter
                    // "rep" matches "Report.pdf", and file type "p" matches both "pdf" and "png".
                    r = r.Where(r => GetName(r.Name).ToLower().Contains(filter.Name.ToLower())).ToList();
                }
                if (!filter.FileType.IsNullOrDefaultValue())
                {
                    r = r.Where(r => GetExtension(r.Name).ToLower().Contains(filter.FileType.ToLower())).ToList();
                }
                // The count is taken before paging, so it is the total of all filtered rows, not
                // of the returned page.
                int items = r.Count();
                filter.PageInfo.Items = items;
                // Page is 1-based: Page 3 with Size 20 skips 40 rows and takes the next 20,
                // ordered by the full stored name.
                r = r.OrderBy(r => r.Name).Skip((filter.PageInfo.Page - 1) * filter.PageInfo.Size).Take(filter.PageInfo.Size).ToList();
                files = new JArray(r.Select(r => new JObject
                {
                    ["id"] = r.Id,
                    ["name"] = GetName(r.Name),
                    ["timeChanged"] = r.TimeChanged,
                    ["type"] = GetExtension(r.Name) ,
                    ["size"] = r.Size
                }));
            }
            else if (filter.Type == typeof(DbMeasureScheme).Name)
            {
                var r = session.Query<DbMeasureSchemeFile>().Where(r => r.MeasureSchemeId.Id == filter.Id).ToList();

                if (filter.TimeChanged.HasValue)
                {
                    r = r.Where(r => r.TimeChanged.Date == filter.TimeChanged.Value.Date).ToList();
                }
                if (!filter.Name.IsNullOrDefaultValue())
                {
                    r = r.Where(r => GetName(r.Name).ToLower().Contains(filter.Name.ToLower())).ToList();
                }
                if (!filter.FileType.IsNullOrDefaultValue())
                {
                    r = r.Where(r => GetExtension(r.Name).ToLower().Contains(filter.FileType.ToLower())).ToList();
                }
                int items = r.Count();
                filter.PageInfo.Items = items;
                r = r.OrderBy(r => r.Name).Skip((filter.PageInfo.Page - 1) * filter.PageInfo.Size).Take(filter.PageInfo.Size).ToList();
                files = new JArray(r.Select(r => new JObject
                {
                    ["id"] = r.Id,
                    ["name"] = GetName(r.Name),
                    ["timeChanged"] = r.TimeChanged,
                    ["type"] = GetExtension(r.Name),
                    ["size"] = r.Size
                }));
            }
            else if (filter.Type == typeof(DbNode).Name)
            {
                var r = session.Query<DbNodeFile>().Where(r => r.NodeId.Id == filter.Id).ToList();

                if (filter.TimeChanged.HasValue)
                {
                    r = r.Where(r => r.TimeChanged.Date == filter.TimeChanged.Value.Date).ToList();
                }
                if (!filter.Name.IsNullOrDefaultValue())
                {
                    r = r.Where(r => GetName(r.Name).ToLower().Contains(filter.Name.ToLower())).ToList();
                }
                if (!filter.FileType.IsNullOrDefaultValue())
                {
                    r = r.Where(r => GetExtension(r.Name).ToLower().Contains(filter.FileType.ToLower())).ToList();
                }
                int items = r.Count();
                filter.PageInfo.Items = items;
                r = r.OrderBy(r => r.Name).Skip((filter.PageInfo.Page - 1) * filter.PageInfo.Size).Take(filter.PageInfo.Size).ToList();
                files = new JArray(r.Select(r => new JObject
                {
                    ["id"] = r.Id,
                    ["name"] = GetName(r.Name),
                    ["timeChanged"] = r.TimeChanged,
                    ["type"] = GetExtension(r.Name),
                    ["size"] = r.Size
                }));
            }
        };
        return files;
    }
    /// <summary>
    /// Removes the last dot-separated segment and joins the rest with no separator. "report.pdf"
    /// gives "report", "a.b.txt" gives "ab", "README" stays "README", and a blank value gives "".
    /// </summary>
    private string GetName(string value)
    {
        var names = value.IsNullOrWhiteSpace() ? new() : value.Split('.').ToList();
        List<string> res = new();
        if (names.Count > 1)
        {
            for (int i = 0; i < names.Count - 1; i++)
            {
                res.Add(names[i]);
            }
        }
        else
        {
            res = names;
        }
        return string.Join("", res);

    }
    /// <summary>
    /// Returns the text after the last dot, e.g. "report.PDF" gives "PDF". A name with no dot or a
    /// blank value gives "".
    /// </summary>
    private string GetExtension(string value)
    {
        var names = value.IsNullOrWhiteSpace() ? Array.Empty<string>() : value.Split('.');
        if (names.Length > 1)
        {
            return names[^1];
        }
        return "";

    }

    /// <summary>
    /// DbMeasureScheme and DbNode share the node rights, and DbEquip has its own. Any other string
    /// throws a ResponseException with the default message.
    /// </summary>
    public static UserRightEnum GetUserRight(string type, bool isEdit)
    {
        if (type == nameof(DbEquip))
        {
            return isEdit ? UserRightEnum.EquipEdit : UserRightEnum.EquipView;
        }
        else if (type == nameof(DbMeasureScheme) || type == nameof(DbNode))
        {
            return isEdit ? UserRightEnum.NodeEdit : UserRightEnum.NodeView;
        }
        else
        {
            throw new ResponseException(DefaultErrorMessage);
        }
    }

    /// <summary>
    /// Keyed by parent class name, like GetFuncMap. The lookup runs only when the returned function
    /// is invoked.
    /// </summary>
    private Dictionary<string, Func<IIdProvider>> GetParentMap(UnitOfWork session, int id) =>
        new()
        {
            { nameof(DbEquip), () => GetDbFileParent<DbEquip>(session, id) },
            { nameof(DbMeasureScheme), () => GetDbFileParent<DbMeasureScheme>(session, id) },
            { nameof(DbNode), () => GetDbFileParent<DbNode>(session, id) },
        };

    /// <summary>
    /// Maps each parent class name to the name list of its matching file table for the given
    /// parent.
    /// </summary>
    private Dictionary<string, Func<string[]>> GetNamesMap(UnitOfWork session, IIdProvider parent) =>
        new()
        {
            { nameof(DbEquip), () => GetObjectFileNames<DbEquipFile>(session, parent) },
            { nameof(DbMeasureScheme), () => GetObjectFileNames<DbMeasureSchemeFile>(session, parent) },
            { nameof(DbNode), () => GetObjectFileNames<DbNodeFile>(session, parent) },


        };

    /// <summary>
    /// Returns which of the proposed names already exist on the parent, ignoring case. An unknown
    /// type or a missing parent gives an empty array, while a null query.Id throws from .Value.
    /// </summary>
    public async Task<string[]> CheckNames(FileDupsQuery query)
    {
        var result = await Task.Run(() =>
        {
            using var session = VspClient.CreateUnitOfWork();
            var parentMap = GetParentMap(session, query.Id.Value);
            if (parentMap.TryGetValue(query.Type, out Func<IIdProvider>? parentFunc))
            {
                IIdProvider parent = parentFunc();
                if (parent != null)
                {
                    var namesMap = GetNamesMap(session, parent);
                    if (namesMap.TryGetValue(query.Type, out Func<string[]>? namesFunc))
                    {
                        // Both sides are lowercased, so existing "Scheme.PDF" and query
                        // "scheme.pdf" are treated as the same name.
                        var names = namesFunc().Select(name => name.ToLowerInvariant()).ToHashSet();
                        var searchNames = query.Names.Select(name => name.ToLowerInvariant()).ToArray();

                        // The result holds the lowercased query names in query order, so
                        // duplicates in the query appear as many times as they were sent. For
                        // existing "Scheme.PDF" and query ["Scheme.pdf", "new.txt"] it returns
                        // ["scheme.pdf"].
                        return searchNames.Where(n => names.Contains(n)).ToArray();
                    }
                }
            }
            return Array.Empty<string>();
        });
        return result;
    }
}
