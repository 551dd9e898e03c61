// 制作者のサポートライブラリ (Dd_LIB) の代わり: ゲームのデータベース DdDataSet。
// data/cbd フォルダの <format>_<lnum>.csv (表の種類_シート番号) を全部読み、
// 1行が1レコード (snum)、列が D* 列挙の順 (fpart) のセルを文字列で返す。
// CSV は RFC 4180 (ダブルクォート、中のカンマ・改行・"" を許す)、UTF-8 (BOM可)、CRLF可。
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Dd_LIB
{
    public class DdDataSet
    {
        /// <summary>
        /// (format, lnum) ごとのシート。行 → 列 → セル
        /// </summary>
        private Dictionary<(int, int), List<List<string>>> Sheets = new Dictionary<(int, int), List<List<string>>>();

        public DdDataSet()
        {
        }

        /// <summary>
        /// フォルダ内の &lt;format&gt;_&lt;lnum&gt;.csv を全部読み込みます
        /// </summary>
        public void Load(string folder)
        {
            Sheets.Clear();
            foreach (string path in Directory.GetFiles(folder, "*_*.csv"))
            {
                string[] name = Path.GetFileNameWithoutExtension(path).Split('_');
                int format = int.Parse(name[0]);
                int lnum = int.Parse(name[1]);
                Sheets[(format, lnum)] = ParseCsv(File.ReadAllText(path, Encoding.UTF8));
            }
        }

        /// <summary>
        /// セル1つを文字列で取得。無い行・列は例外
        /// </summary>
        public string GetData_S(int format, int lnum, int fpart, int snum)
        {
            return Sheets[(format, lnum)][snum][fpart];
        }

        /// <summary>
        /// シートの行数。シートが無ければ0
        /// </summary>
        public int GetData_S_Num(int format, int lnum, int fpart)
        {
            List<List<string>> sheet;
            if (Sheets.TryGetValue((format, lnum), out sheet) == false)
            {
                return 0;
            }
            return sheet.Count;
        }

        /// <summary>
        /// RFC 4180 の CSV を行・列に分けます。空行は行にしません
        /// </summary>
        public static List<List<string>> ParseCsv(string text)
        {
            text = text.Replace("\r\n", "\n");
            if (text.Length > 0 && text[0] == '\uFEFF')
            {
                text = text.Substring(1);
            }

            List<List<string>> rows = new List<List<string>>();
            List<string> row = new List<string>();
            StringBuilder cell = new StringBuilder();
            bool quoted = false;    //クォートの中
            bool wasQuoted = false; //このセルはクォートされていた
            int i = 0;
            while (i < text.Length)
            {
                char c = text[i];
                if (quoted)
                {
                    if (c == '"')
                    {
                        if (i + 1 < text.Length && text[i + 1] == '"')
                        {
                            cell.Append('"');
                            i++;
                        }
                        else
                        {
                            quoted = false;
                        }
                    }
                    else
                    {
                        cell.Append(c);
                    }
                }
                else if (c == '"')
                {
                    quoted = true;
                    wasQuoted = true;
                }
                else if (c == ',')
                {
                    row.Add(cell.ToString());
                    cell.Clear();
                    wasQuoted = false;
                }
                else if (c == '\n')
                {
                    EndRow(rows, row, cell, wasQuoted);
                    row = new List<string>();
                    wasQuoted = false;
                }
                else
                {
                    cell.Append(c);
                }
                i++;
            }
            EndRow(rows, row, cell, wasQuoted);
            return rows;
        }

        private static void EndRow(List<List<string>> rows, List<string> row, StringBuilder cell, bool wasQuoted)
        {
            if (row.Count == 0 && cell.Length == 0 && wasQuoted == false)
            {
                return; //空行
            }
            row.Add(cell.ToString());
            cell.Clear();
            rows.Add(row);
        }
    }
}
