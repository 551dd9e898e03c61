using Dd_LIB;

namespace CL15
{
    /// <summary>
    /// セーブ・ロード画面
    /// </summary>
    public class DataSelectTask : Task
    {
        public DataSelectTask()
        {
            MainFunc = new taskMainFunc[] {
                new taskMainFunc(Wait_0),
            };
        }

        public void Wait_0()
        {
        }

        public void MoveToSaveLoad(bool isload, int prev_mode = -1)
        {
        }
    }
}
