/*
 * Its single main function builds the global tasks through CL16G.InitTask and then removes this
 * task through TaskManager.TargetKill. TestTask registers one main function that is empty.
 */
using Dd_LIB;
using Microsoft.Xna.Framework.Graphics;

namespace CL15
{
    //初回起動時のタスク　誰より先に起動する。
    public class InitTask :Task
    {
        public InitTask()
        {
            MainFunc = new taskMainFunc[] {
                new taskMainFunc(MainFunc_0)
            };
        }
        //メイン関数
        public void MainFunc_0()
        {
            //グローバルクラス　タスク群等の生成、作成
            CL16G.InitTask();

            //自身をキル
            TaskManager.TargetKill(this);
        }
    }
    //動作確認用：ビットマップフォントテスト用
    public class TestTask : Task
    {
        public TestTask()
        {
            // The one registered function, Main_0, does nothing each frame.
            MainFunc = new taskMainFunc[] {
                new taskMainFunc(Main_0)
            };
        }

        public void Main_0()
        {
        }

        
    }
}
