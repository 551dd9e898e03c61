// 制作者のサポートライブラリ (Dd_EDIT) の代わり: 制作者のデバッグ用データエディタの代用品 (stand-in)。
// CL16G.IsDebug のときだけ開かれる (Program.cs では false)。ここでは何も表示しない。
namespace Dd_EDIT
{
    public class GridEditorForm
    {
        public GridEditorForm()
        {
        }

        /// <summary>
        /// エディタを表示 (代用品なので何もしない)
        /// </summary>
        public void Show()
        {
        }

        /// <summary>
        /// G_Data.DataSet の内容を表に入れる (代用品なので何もしない)
        /// </summary>
        public void SetDataFromGData()
        {
        }

        /// <summary>
        /// データファイル名をタイトルにする (代用品なので何もしない)
        /// </summary>
        public void SetFileNameToTitle()
        {
        }

        public void Dispose()
        {
        }
    }
}
