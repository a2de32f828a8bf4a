// Stand-ins for the outside services the game calls: the cloud balance sheets (read here from
// CSV files), analytics and ads (both only log what would go out).
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

namespace LANRIDOR
{
    public static class LANRIDORCloud
    {
        /// <summary>Setting: the folder of the sheets; by default the nearest folder named sheets up from the program.</summary>
        public static string sheetsFolder = FindSheets(AppContext.BaseDirectory);

        static string FindSheets(string dir) =>
            dir == null || Directory.Exists(Path.Combine(dir, "sheets")) ? Path.Combine(dir ?? "", "sheets") : FindSheets(Path.GetDirectoryName(dir));

        /// <summary>Reads sheetsFolder/sheetId/sheetName.csv: a header row naming T's fields, then one T a row; null when there is no such sheet.</summary>
        public static T[] ReadSheet<T>(string sheetId, string sheetName) where T : new()
        {
            string path = Path.Combine(sheetsFolder, sheetId ?? "", sheetName + ".csv");
            if (sheetId == null || !File.Exists(path))
                return null;
            var lines = File.ReadAllLines(path).Where(l => l.Trim() != "").ToArray();
            var fields = lines[0].Split(',').Select(header => typeof(T).GetField(header.Trim())).ToArray();
            return lines.Skip(1).Select(line =>
            {
                var cells = line.Split(',');
                var row = new T();
                for (int i = 0; i < fields.Length; i++)
                    fields[i].SetValue(row, Convert.ChangeType(cells[i].Trim(), fields[i].FieldType, CultureInfo.InvariantCulture));
                return row;
            }).ToArray();
        }
    }

    public class LANRIDORFlurry
    {
        public static readonly LANRIDORFlurry Instance = new LANRIDORFlurry();

        public void pSetEventNameKeyVal(string eventName, string key, string value) => Debug.Log($"Analytics: {eventName} {key}={value}");
    }

    public class GBNHZshow
    {
        public static readonly GBNHZshow Instance = new GBNHZshow();

        public void Show(string placement) => Debug.Log("Ad: one would show at " + placement);
    }
}
