// 制作者のサポートライブラリ (Dd_LIB) の代わり: メッセージボックス。
// ウィンドウは出さず、メッセージを標準エラーに書いて戻る。
using System;

namespace Dd_LIB
{
    public static class MsgBox
    {
        public static void Show(string message)
        {
            Console.Error.WriteLine(message);
        }
    }
}
