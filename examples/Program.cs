/*
 * Writes one value to an ini file in the temp folder and reads it back, then saves a two-row CSV
 * there, loads it into a new CsvFile and prints the row count and one cell.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Real;

// Real.dll in a few lines: a value through IniFile, two rows through CsvFile.
static class Program
{
    static void Main()
    {
        string dir = Path.GetTempPath();

        var ini = new IniFile(Path.Combine(dir, "example.ini"));
        ini.Set("Example", "Name", "Real", out _);
        Console.WriteLine("IniFile: Name=" + ini.Get("Example", "Name"));

        string path = Path.Combine(dir, "example.csv");
        var csv = new CsvFile();
        csv.AddRow(new List<string> { "id", "fruit" });
        csv.AddRow(new List<string> { "1", "apple, red" });
        csv.Save(path, false, out _);

        var loaded = new CsvFile();
        loaded.Load(path, out _);
        // loaded[1, 1] is row 1, column 1, so the comma inside "apple, red" must survive Save and
        // Load.
        Console.WriteLine("CsvFile: " + loaded.RowCnt + " rows, row 1 fruit=" + loaded[1, 1]);
    }
}
