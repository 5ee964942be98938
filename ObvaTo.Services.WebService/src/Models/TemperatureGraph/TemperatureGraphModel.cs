/*
 * Web-facing model of a named temperature graph and its rows, built from the XPO data objects and
 * saved back to them. The constructors copy the graph's fields and its rows ordered by Tnv from
 * highest to lowest. Save validates, enforces a case-insensitive unique name, then creates or
 * updates the graph, upserts rows by Tnv and deletes stored rows no longer sent, all in one
 * CommitChanges. Validate extends the base checks with a duplicate-Tnv check, and the same virtual
 * method also runs inside the base Recalculate.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using Newtonsoft.Json;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using DevExpress.Xpo;

namespace ObvaTo.Services.WebService.Models.TemperatureGraph
{
    [System.Reflection.Obfuscation]
    public class TemperatureGraphModel : TemperatureGraphModelBase
    {
        public int? Id { get; set; }

        [Required(ErrorMessage = "Наименование не может быть пустым")]
        [RegularExpression(@"^(.*\S.*)$", ErrorMessage = "Наименование не может состоять только из пробелов")]
        [StringLength(100, ErrorMessage = "Слишком длинное наименование. Максимальная длина - {1} символов")]
        public string Name { get; set; }

        public TemperatureGraphModelValue[] Values { get; set; }

        #region Constructors
        public TemperatureGraphModel()
        {

        }

        /// <summary>
        /// Queries the rows through the graph's own Session, so the graph object must still belong
        /// to a usable session.
        /// </summary>
        public TemperatureGraphModel(DbTemperatureGraph dbTemperatureGraph)
        {
            Id = dbTemperatureGraph.Id;
            Name = dbTemperatureGraph.Name;

            Tnv = dbTemperatureGraph.Tnv;
            T1 = dbTemperatureGraph.T1;
            T2 = dbTemperatureGraph.T2;
            T1min = dbTemperatureGraph.T1min;
            T1max = dbTemperatureGraph.T1max;
            // Rows are mapped, then ordered by Tnv descending: Tnv 5, -20 and 0 come out as 5, 0,
            // -20.
            Values = dbTemperatureGraph.Session.Query<DbTemperatureGraphValue>()
                .Where(v => v.TemperatureGraphId == dbTemperatureGraph)
                .Select(TemperatureGraphModelValue.FromDb)
                .OrderByDescending(v => v.Tnv)
                .ToArray();
        }

        /// <summary>
        /// Takes rows the caller already loaded instead of querying; they are not filtered, so the
        /// caller must pass only this graph's rows.
        /// </summary>
        public TemperatureGraphModel(DbTemperatureGraph dbTemperatureGraph, DbTemperatureGraphValue[] values)
        {
            Id = dbTemperatureGraph.Id;
            Name = dbTemperatureGraph.Name;

            Tnv = dbTemperatureGraph.Tnv;
            T1 = dbTemperatureGraph.T1;
            T2 = dbTemperatureGraph.T2;
            T1min = dbTemperatureGraph.T1min;
            T1max = dbTemperatureGraph.T1max;
            Values = values
                .Select(TemperatureGraphModelValue.FromDb)
                .OrderByDescending(v => v.Tnv)
                .ToArray();
        }
        #endregion

        #region Static methods
        /// <summary>
        /// Wraps the querying constructor so it can be passed as a method group, for example to
        /// Select over a query of graphs.
        /// </summary>
        public static TemperatureGraphModel FromDb(DbTemperatureGraph dbTemperatureGraph)
        {
            return new TemperatureGraphModel(dbTemperatureGraph);
        }
        #endregion

        #region Internals
        /// <summary>
        /// Runs the base temperature checks first, then flags every repeat of a Tnv already seen;
        /// the first occurrence stays clean, so Tnv -5, 0, -5 flags only index 2.
        /// </summary>
        protected override void Validate(TemperatureGraphModelErrors errors)
        {
            base.Validate(errors);

            if (Values != null && Values.Any())
            {
                var tnvs = new HashSet<double>();
                for (int i = 0; i < Values.Length; i++)
                {
                    // Reading Value requires each row's Tnv to be set; errors are keyed by the
                    // row's index in Values.
                    if (tnvs.Contains(Values[i].Tnv.Value))
                    {
                        errors.Values.Add(i, new TemperatureGraphModelValueError
                        {
                            Tnv = $"Запись tнв = {Values[i].Tnv} °C добавлена несколько раз."
                        });
                    }
                    else
                    {
                        tnvs.Add(Values[i].Tnv.Value);
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Returns false with errors filled when validation or the name check fails, and true after
        /// committing; an Id with no stored record throws instead of returning false.
        /// </summary>
        public bool Save(UnitOfWork session, out TemperatureGraphModelErrors errors)
        {
            errors = new TemperatureGraphModelErrors();
            DbTemperatureGraph dbTemperatureGraph = null;

            Validate(errors);

            {
                // Name must not be null here, since Trim runs first. Only the incoming name is
                // trimmed: stored names are compared as stored, ignoring case, so "Graph " clashes
                // with a stored "graph".
                string name = Name.Trim();
                // Every graph is loaded into memory before the comparison, so the case-insensitive
                // match runs in .NET rather than in the database query.
                var dbTemperatureGraphWithTheSameName = session.Query<DbTemperatureGraph>().ToArray()
                    .FirstOrDefault(it => String.Compare(it.Name, name, true) == 0);
                // A match with the same Id is the record being edited; for a new graph, with Id
                // null, any match is a clash. This return comes before Validate's errors are
                // checked, so both kinds may be present.
                if (dbTemperatureGraphWithTheSameName != null && dbTemperatureGraphWithTheSameName.Id != Id)
                {
                    errors.Name = "Наименование должно быть уникальным.";
                    return false;
                }
            }

            if (errors.HasAnyError())
            {
                return false;
            }

            // Editing an Id that no longer exists throws rather than creating a new record.
            if (Id != null)
            {
                dbTemperatureGraph = session.Query<DbTemperatureGraph>().FirstOrDefault(tg => tg.Id == Id);

                if (dbTemperatureGraph == null)
                {
                    throw new Exception($"There is no temperature graph object with Id = {Id}");
                }
            }
            else
            {
                dbTemperatureGraph = new DbTemperatureGraph(session);
            }

            // The untrimmed Name is stored. T1, T2 and Tnv must be set, as Value throws on null
            // and Validate does not check for missing values; the limits are copied as nullable.
            dbTemperatureGraph.Name = Name;
            dbTemperatureGraph.T1 = T1.Value;
            dbTemperatureGraph.T2 = T2.Value;
            dbTemperatureGraph.T1max = T1max;
            dbTemperatureGraph.T1min = T1min;
            dbTemperatureGraph.Tnv = Tnv.Value;

            // Stored rows of this graph keyed by their Tnv; ToDictionary throws if two stored rows
            // share a Tnv.
            var currentValues = dbTemperatureGraph != null
                ? session.Query<DbTemperatureGraphValue>()
                    .Where(it => it.TemperatureGraphId == dbTemperatureGraph)
                    .ToDictionary(it => it.Tnv)
                : new Dictionary<double, DbTemperatureGraphValue>();

            // Absent Values count as no rows; Tnv must be non-null here; duplicates were rejected
            // by Validate.
            var newValues = (Values ?? new TemperatureGraphModelValue[0]).ToDictionary(it => it.Tnv.Value);

            // Rows are matched by exact Tnv: stored -10 and 0 with incoming -10 and 5 updates -10,
            // creates 5, and the next loop deletes 0.
            foreach (var kv in newValues)
            {
                if (!currentValues.TryGetValue(kv.Key, out var dbValue))
                {
                    // New rows point at the graph object itself rather than an id number, so this
                    // also works for a graph created earlier in this call.
                    dbValue = new DbTemperatureGraphValue(session)
                    {
                        TemperatureGraphId = dbTemperatureGraph,
                        Tnv = kv.Key,
                    };
                }

                // Both temperatures must be set on each incoming row, since Value throws on null.
                dbValue.T1 = kv.Value.T1.Value;
                dbValue.T2 = kv.Value.T2.Value;
            }

            // Stored rows whose Tnv was not sent are deleted, so a null or empty Values removes
            // every row of the graph.
            foreach (var kv in currentValues)
            {
                if (!newValues.ContainsKey(kv.Key))
                {
                    kv.Value.Delete();
                }
            }

            // The graph fields, new and changed rows, and deletions are all written by this single
            // commit.
            session.CommitChanges();

            // For a new graph the model takes the Id the saved object now holds, so callers can
            // read the new record's key.
            if (Id == null)
            {
                Id = dbTemperatureGraph.Id;
            }
            return true;
        }
    }
}
