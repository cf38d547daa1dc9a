/*
 * Shows a one-time tutorial window when a live player enters, optionally only while they move in
 * limitDirection. Only the key "101" has any effect, and only until level 0 has been passed. The
 * game then pauses until the screen is tapped; the tap switches the player's move direction,
 * closes the window and resumes play.
 */
using UnityEngine;

namespace MrRight3D
{
    public class TutorialTrigger : MonoBehaviour
    {
        public string tutorialKey;
        public DirectionType limitDirection;

        void OnTriggerEnter(Collider other)
        {
            if (other.gameObject.CompareTag(Const.PlayerTag))
            {
                PlayerController player = other.GetComponent<PlayerController>();
                // 玩家挂了不弹提示
                if (player == null || !player.alive)
                {
                    return;
                }
                // 需要限制方向
                if (limitDirection != DirectionType.None && player.curDirection != limitDirection)
                {
                    return;
                }
                // 提示key必须不为空
                if (tutorialKey == null || string.Empty.Equals(tutorialKey))
                {
                    return;
                }

                if (tutorialKey.Equals("101") && !GameManager.Instance.playerData.HasLevelPassed(0))
                {
                    GameManager.Instance.PauseGame();
                    var window = TutorialWindow.ShowWindow("game_tutorial_ui_101", 0f, null);
                    window.AddScreenTappedListener(delegate
                    {
                        player.SwitchMoveDirection(true);
                        window.Close();
                        GameManager.Instance.ResumeGame();
                    });
                    // The trigger is destroyed right after the window opens so it fires only once;
                    // the tap listener still holds the player and the window.
                    Object.DestroyObject(this.gameObject);
                }
            }
        }
    }
}
