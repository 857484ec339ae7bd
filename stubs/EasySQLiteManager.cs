// Replacement for the EasySQLiteManager asset-store plug-in, written from DBManager's and DBChecker's calls,
// over Microsoft.Data.Sqlite. A databaseName ending in .sql is a script in streamingAssetsPath loaded into
// an in-memory database (the master tables); any other name is a file in persistentDataPath (the save).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Data.Sqlite;
using UnityEngine;

public class EasySQLiteManager : MonoBehaviour
{
    [AttributeUsage(AttributeTargets.Property)]
    public class PrimaryKey : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class PrimaryKey2 : Attribute
    {
    }

    public string databaseName;
    public bool isDebug;

    SqliteConnection connection;

    SqliteConnection Connection
    {
        get
        {
            if (connection != null)
            {
                return connection;
            }
            if (databaseName.EndsWith(".sql", StringComparison.OrdinalIgnoreCase))
            {
                connection = new SqliteConnection("Data Source=:memory:");
                connection.Open();
                Run(File.ReadAllText(Path.Combine(Application.streamingAssetsPath, databaseName)), null);
            }
            else
            {
                Directory.CreateDirectory(Application.persistentDataPath);
                connection = new SqliteConnection("Data Source=" + Path.Combine(Application.persistentDataPath, databaseName) + ";Pooling=False");
                connection.Open();
            }
            return connection;
        }
    }

    SqliteCommand Command(string sql, IEnumerable<KeyValuePair<string, object>> values)
    {
        if (isDebug)
        {
            Debug.Log(sql);
        }
        SqliteCommand cmd = Connection.CreateCommand();
        cmd.CommandText = sql;
        foreach (var v in values ?? Enumerable.Empty<KeyValuePair<string, object>>())
        {
            cmd.Parameters.AddWithValue("@" + v.Key, v.Value ?? DBNull.Value);
        }
        return cmd;
    }

    int Run(string sql, IEnumerable<KeyValuePair<string, object>> values)
    {
        using (SqliteCommand cmd = Command(sql, values))
        {
            return cmd.ExecuteNonQuery();
        }
    }

    List<object> FirstColumn(string sql)
    {
        var list = new List<object>();
        using (SqliteCommand cmd = Command(sql, null))
        using (SqliteDataReader reader = cmd.ExecuteReader())
        {
            while (reader.Read())
            {
                list.Add(reader.IsDBNull(0) ? null : reader.GetValue(0));
            }
        }
        return list;
    }

    static PropertyInfo[] Columns(Type type)
    {
        return type.GetProperties(BindingFlags.Instance | BindingFlags.Public).Where(p => p.CanRead && p.CanWrite).ToArray();
    }

    static IEnumerable<KeyValuePair<string, object>> Values(object record, IEnumerable<PropertyInfo> props)
    {
        return props.Select(p => new KeyValuePair<string, object>(p.Name, p.GetValue(record)));
    }

    static PropertyInfo[] Keys(Type type)
    {
        return Columns(type).Where(p => p.IsDefined(typeof(PrimaryKey)) || p.IsDefined(typeof(PrimaryKey2))).ToArray();
    }

    static string KeyCondition(Type type)
    {
        return " where " + string.Join(" and ", Keys(type).Select(p => "[" + p.Name + "] = @" + p.Name));
    }

    /// <summary>Maps the columns to settable properties by name, converting types; NULL gives the default.</summary>
    public List<T> Select<T>(string sql)
    {
        var list = new List<T>();
        Dictionary<string, PropertyInfo> props = Columns(typeof(T)).ToDictionary(p => p.Name, StringComparer.OrdinalIgnoreCase);
        using (SqliteCommand cmd = Command(sql, null))
        using (SqliteDataReader reader = cmd.ExecuteReader())
        {
            while (reader.Read())
            {
                var row = (T)Activator.CreateInstance(typeof(T), true);
                for (int i = 0; i < reader.FieldCount; i++)
                {
                    if (props.TryGetValue(reader.GetName(i), out PropertyInfo p) && !reader.IsDBNull(i))
                    {
                        p.SetValue(row, System.Convert.ChangeType(reader.GetValue(i), p.PropertyType, CultureInfo.InvariantCulture));
                    }
                }
                list.Add(row);
            }
        }
        return list;
    }

    public int Count<T>(string condition)
    {
        return ExecuteSelectIntSingle("select count(*) from [" + typeof(T).Name + "] " + condition);
    }

    public bool HasRecord(object record)
    {
        Type type = record.GetType();
        using (SqliteCommand cmd = Command("select count(*) from [" + type.Name + "]" + KeyCondition(type), Values(record, Keys(type))))
        {
            return System.Convert.ToInt64(cmd.ExecuteScalar()) > 0;
        }
    }

    static string InsertSql(Type type, string verb)
    {
        PropertyInfo[] cols = Columns(type);
        return verb + " into [" + type.Name + "] (" + string.Join(", ", cols.Select(p => "[" + p.Name + "]"))
            + ") values (" + string.Join(", ", cols.Select(p => "@" + p.Name)) + ")";
    }

    /// <summary>INSERT OR REPLACE into the table named after the record's runtime class.</summary>
    public void Put(object record)
    {
        Run(InsertSql(record.GetType(), "insert or replace"), Values(record, Columns(record.GetType())));
    }

    public void Insert<T>(T record)
    {
        Run(InsertSql(record.GetType(), "insert"), Values(record, Columns(record.GetType())));
    }

    public void InsertAll<T>(List<T> records)
    {
        using (SqliteTransaction tx = Connection.BeginTransaction())
        {
            foreach (T record in records)
            {
                Insert(record);
            }
            tx.Commit();
        }
    }

    public void Delete<T>(T record)
    {
        Type type = record.GetType();
        Run("delete from [" + type.Name + "]" + KeyCondition(type), Values(record, Keys(type)));
    }

    public void ExecuteNonQuery(string sql)
    {
        Run(sql, null);
    }

    public int ExecuteSelectIntSingle(string sql)
    {
        object first = FirstColumn(sql).FirstOrDefault();
        return first == null ? 0 : System.Convert.ToInt32(first, CultureInfo.InvariantCulture);
    }

    public List<int> ExecuteSelectInt(string sql)
    {
        return FirstColumn(sql).Select(v => v == null ? 0 : System.Convert.ToInt32(v, CultureInfo.InvariantCulture)).ToList();
    }

    public List<string> ExecuteSelectString(string sql)
    {
        return FirstColumn(sql).Select(v => v == null ? null : System.Convert.ToString(v, CultureInfo.InvariantCulture)).ToList();
    }
}
