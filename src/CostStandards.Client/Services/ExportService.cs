using System.Reflection;
using MiniExcelLibs;

namespace CostStandards.Client.Services
{
    /// <summary>Writes a list of rows as an xlsx sheet: a header row, then a row per item.</summary>
    public static class ExportService
    {
        public static byte[] ExportToExcel<T>(List<T> data, string name)
        {
            var hidden = typeof(T).GetProperty("propertiesToHideForExport", BindingFlags.Public | BindingFlags.Static)?.GetValue(null) as List<string> ?? new List<string>();
            var columns = typeof(T).GetProperties().Where(p => !hidden.Contains(p.Name)).ToList();
            var rows = (data ?? new List<T>()).Select(item => columns.ToDictionary(p => p.Name, p => p.GetValue(item))).ToList();

            using var stream = new MemoryStream();
            stream.SaveAs(rows, sheetName: name);
            return stream.ToArray();
        }
    }
}
