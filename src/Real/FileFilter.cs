/*
 * Maps each Kind to a Windows Forms dialog Filter string of the form "description|pattern".
 */
namespace Real
{
    public class FileFilter
    {
        public enum Kind
        {
            All,
            Text,
            Csv,
            Xlsx,
        }

        public static string GetValue(Kind pKind)
        {
            switch (pKind)
            {
                case Kind.All: return "全てのファイル (*.*)|*.*";
                case Kind.Text: return "テキストファイル (*.txt)|*.txt";
                case Kind.Csv: return "CSVファイル (*.csv)|*.csv";
                case Kind.Xlsx: return "エクセルファイル (*.xlsx)|*.xlsx";
            }
            // Gives no filter text for any value outside the four listed kinds.
            return "";
        }
    }
}
