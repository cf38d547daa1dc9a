using UnityEngine;

namespace MrRight3D
{
    /// <summary>
    /// Sits on a level's root; LevelData.Create reads it.
    /// </summary>
    public class LevelConfig : MonoBehaviour
    {
        public int life;//基础生命数
        public float starTime;//星级条件：通关时间（秒）
        public int starCollection;//星级条件：收集数
        public bool popRate;//首次通关后弹出评分
    }
}
