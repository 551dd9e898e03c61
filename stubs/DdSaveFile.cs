// 制作者のサポートライブラリ (Dd_LIB) の代わり: セーブファイルの書き込み DdSW と読み込み DdSR。
// 形式は UTF-8 のテキストで、1行に値1つ (数値はインバリアントカルチャ)。
// 読む側は書いた順に1行ずつ読み返す。
using System.Globalization;
using System.IO;
using System.Text;

namespace Dd_LIB
{
    /// <summary>
    /// セーブファイルの書き込み
    /// </summary>
    public class DdSW
    {
        private StreamWriter Writer;

        public DdSW(string path)
        {
            Writer = new StreamWriter(path, false, new UTF8Encoding(false));
            Writer.NewLine = "\n";
        }

        public void Write(string value)
        {
            Writer.WriteLine(value);
        }

        public void Write(int value)
        {
            Writer.WriteLine(value.ToString(CultureInfo.InvariantCulture));
        }

        public void Write(float value)
        {
            Writer.WriteLine(value.ToString(CultureInfo.InvariantCulture));
        }

        public void End()
        {
            if (Writer != null)
            {
                Writer.Dispose();
                Writer = null;
            }
        }
    }

    /// <summary>
    /// セーブファイルの読み込み
    /// </summary>
    public class DdSR
    {
        private string[] Lines;
        /// <summary>
        /// 今いる行 (まだ何も読んでいなければ -1)
        /// </summary>
        private int Pos = -1;

        /// <summary>
        /// ファイルを全部読みます。2つのフラグは使いません
        /// </summary>
        public DdSR(string path, bool flag0, bool flag1)
        {
            Lines = File.ReadAllLines(path, Encoding.UTF8);
        }

        /// <summary>
        /// n 行進んで、その行を返します (n=0 は直前に読んだ行をもう一度、n=11 は11行飛ばし)
        /// </summary>
        public string ReadString(int n)
        {
            Pos += n;
            return Lines[Pos];
        }

        public int ReadInt(int n = 1)
        {
            return int.Parse(ReadString(n), CultureInfo.InvariantCulture);
        }

        public float ReadFloat(int n)
        {
            return float.Parse(ReadString(n), CultureInfo.InvariantCulture);
        }

        public void End()
        {
            Lines = null;
        }
    }
}
