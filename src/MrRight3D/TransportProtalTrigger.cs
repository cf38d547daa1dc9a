/*
 * Moves a player between two sibling portals named "A" and "B" under the same parent, either at
 * once as a jump or with an elevator ride down and back up. Entering a trigger stores the target
 * portal on the player and hides them. After optional delays, DoTransport places the player at the
 * target and ExitTransport shows them again. The source portal keeps the player in
 * _transPortPlayer across these steps. It also sets the target portal's inTransmission so that
 * arriving there does not send the player straight back, and leaving a trigger clears that flag.
 */
using System;
using UnityEngine;
using DG.Tweening;

namespace MrRight3D
{
    public class TransportProtalTrigger : MonoBehaviour
    {
        /// <summary>
        /// DoTransport reads this from the target portal: any value other than None puts the player
        /// at the target's centre and turns them to face this direction.
        /// </summary>
        public DirectionType outDirection;
        //out方向口是否在当前位置
        public bool outFromCenter = true;
        /// <summary>
        /// When false, this portal ignores players who walk in, but it can still be the target and
        /// exit point of its sibling.
        /// </summary>
        public bool canEnter = true;
        //进入传送门的延时
        public float transPortInDelay = 0.0f;
        //离开传送门的延时
        public float transPortOutDelay = 0.0f;
        //传送类型
        public TransPortType transPortType;
        //普通的特效
        [HideInInspector]
        public ParticleSystem normalEffect;
        //入口的特效
        [HideInInspector]
        public ParticleSystem enterEffect;
        //出口的特效
        [HideInInspector]
        public ParticleSystem exitEffect;
        [HideInInspector]
        public GameObject followEffectPrefab;
        /// <summary>
        /// DoTransport sets this on the target portal so the arriving player's OnTriggerEnter is
        /// ignored; OnTriggerExit resets it once a player leaves.
        /// </summary>
        [HideInInspector]
        public bool inTransmission = false;
        //电梯向下移动的距离
        private float _elevatorDownDistance = 2f;
        //传送的玩家 
		private PlayerController _transPortPlayer = null;
        /// <summary>
        /// Cached in Start because DoTransport and ExitTransport turn the camera's slow move on and
        /// off around each transfer.
        /// </summary>
        private CameraController _cameraCtrl = null;

        void Start()
        {
            _cameraCtrl = Camera.main.GetComponent<CameraController>();
            PlayParticle(normalEffect);
        }

        void OnTriggerEnter(Collider other)
        {
            if (!canEnter || inTransmission)
                return;

            if (other.gameObject.tag == "Player")
            {
                PlayerController playerCtrl = other.gameObject.GetComponent<PlayerController>();

                //检查是否已经在传送中
                if (playerCtrl.inTransmission || !playerCtrl.alive)
                    return;

                //A 传送门进入时将信息存以备传送
                //获取两个传送点
                string curProtalName = gameObject.name;
                // Any name other than "A" maps to "B", so a portal named "C" would look for a
                // sibling "B".
                string tarProtalName = curProtalName == "A" ? "B" : "A";

                Transform tarProtalTrans = gameObject.transform.parent.FindChild(tarProtalName);
                // With no sibling of that name, nothing is stored and the player just walks
                // through.
                if (!tarProtalTrans)		//无传送点返回
                {
                    return;
                }
                TransportProtalTrigger tarProtalTrigger = tarProtalTrans.gameObject.GetComponent<TransportProtalTrigger>();

                TransMissionInfo transInfo = new TransMissionInfo();
                transInfo.targetProtal = tarProtalTrigger;
                // Saved so the elevator exit can tween the player back to the height they entered
                // at.
                transInfo.playerOrgPosY = playerCtrl.transform.position.y;
                playerCtrl.SetTransMission(transInfo);

                // Only the latest player is kept, and the delayed steps below all act on this
                // reference.
                this._transPortPlayer = playerCtrl;

                switch (transPortType)
                {
                    case TransPortType.HyperspaceJump:
                        SoundManager.Instance.PlaySound(SoundType.ProtalIn);
                        PlayParticle(enterEffect);
                        HideAndWaitingTransport();
                        break;
                    case TransPortType.Elevator:
                        SoundManager.Instance.PlaySound(SoundType.LadderIn);
                        _transPortPlayer.SetActionType(PlayerActionType.Climb);
                        _transPortPlayer.HideBallon();
                        _transPortPlayer.HideShadow();
                        // The player slides to the portal centre in 0.2 s, sinks 2 units over 0.5
                        // s, then is hidden. When bulletTime is true, each tween runs independent
                        // of Time.timeScale.
                        Sequence s = DOTween.Sequence();
                        s.SetUpdate(playerCtrl.bulletTime)
                            .Append(playerCtrl.transform.DOMove(transform.position, 0.2f, false).SetRelative(false).SetEase(Ease.Linear).SetUpdate(playerCtrl.bulletTime))
                            .Append(playerCtrl.transform.DOMoveY(-_elevatorDownDistance, 0.5f, false).SetRelative(true).SetEase(Ease.Linear).SetUpdate(playerCtrl.bulletTime))
                            .AppendCallback(() =>
                            {
                                HideAndWaitingTransport();
                            });
                        break;
                }
            }
        }

        void OnTriggerExit(Collider other)
        {
            if (other.gameObject.tag == "Player")
            {
                // This fires for any player leaving, including one who just arrived from the other
                // portal, so it re-arms this portal.
                inTransmission = false;
            }
        }
       
        private void HideAndWaitingTransport()
        {
            _transPortPlayer.HideAll();
            // A zero or negative delay transports the player in the same frame. The delay tween is
            // set to ignore time scale.
            if (transPortInDelay > 0)
            {
                Sequence s = DOTween.Sequence();
                s.SetUpdate(true)
                    .AppendInterval(transPortInDelay)
                    .AppendCallback(DoTransport);
            }
            else
            {
                DoTransport();
            }
        }
                

        //开始传送
        private void DoTransport()
        {
            PlayerController playerCtrl = _transPortPlayer;
            Transform playerTf = _transPortPlayer.gameObject.GetComponent<Transform>();
            TransMissionInfo transInfo = _transPortPlayer.GetTransMission();
            TransportProtalTrigger tarProtal = transInfo.targetProtal;
            Transform tarProtalTf = tarProtal.transform;

            // This stops the target's OnTriggerEnter from firing when the player appears inside
            // it.
            tarProtal.inTransmission = true;

            //传送偏移
            Vector3 offsetPos = new Vector3(playerTf.position.x - this.transform.position.x, 0f, playerTf.position.z - this.transform.position.z);
            //传送目的地
            Vector3 destPos = new Vector3(tarProtalTf.position.x, playerTf.position.y, tarProtalTf.position.z);
            //传送方向
            DirectionType direction = tarProtal.outDirection;
            switch (direction)
            {
                case DirectionType.None:
                    // This checks the source portal's outFromCenter, not the target's.
                    if (outFromCenter)
                    {
                        playerTf.position = destPos;
                    }
                    else
                    {
                        Vector3 curVectorDirection = playerCtrl.curVectorDirection;

                        bool isMovingLeftOrRight = Math.Abs(curVectorDirection.x) > 0;
                        bool isMovingForwardOrBackward = Math.Abs(curVectorDirection.z) > 0;

                        // Only the sideways offset is kept. A player moving along x with offset
                        // (0.3, 0, -0.4) loses the x part and lands at target + (0, 0, -0.4).
                        // offsetPos.y is always 0, so the player's height is unchanged.
                        playerTf.position = destPos + new Vector3(isMovingLeftOrRight ? 0 : offsetPos.x, offsetPos.y, isMovingForwardOrBackward ? 0 : offsetPos.z);
                    }
                    break;
                // Any exit direction on the target snaps the player to its centre and turns them
                // to face it.
                default:
                    playerTf.position = destPos;
                    playerCtrl.ChangeMoveDirectionTo(tarProtal.outDirection);
                    break;
            }

            _cameraCtrl.SetSlowMove(true);

            if (transPortOutDelay > 0)
            {
                // Invoke counts scaled time, unlike the in-delay tween, and it runs ExitTransport
                // on this source portal.
                Invoke("ExitTransport", transPortOutDelay);
            }
            else
            {
                ExitTransport();
            }
        }

        //结束传送
        public void ExitTransport()
        {
            PlayerController playerCtrl = this._transPortPlayer;

            // The exit is skipped if the player has died or no longer reports being in
            // transmission.
            if (playerCtrl.inTransmission && playerCtrl.alive)
            {
                TransMissionInfo transInfo = playerCtrl.GetTransMission();
                TransportProtalTrigger tarProtal = transInfo.targetProtal;

                _cameraCtrl.SetSlowMove(false);

                // The exit style comes from this source portal's type, while the effects played
                // belong to the target portal.
                switch (transPortType)
                {
                    case TransPortType.HyperspaceJump:
                        SoundManager.Instance.PlaySound(SoundType.ProtalOut);
                        playerCtrl.ShowAll();
                        tarProtal.AddFollowEffect(playerCtrl.gameObject);
                        tarProtal.PlayParticle(tarProtal.exitEffect);
                        playerCtrl.SetTransMission(null);
                        playerCtrl.DisableRotationInCurrentGrid();
                        break;
                    case TransPortType.Elevator:
                        SoundManager.Instance.PlaySound(SoundType.LadderOut);
                        playerCtrl.ShowPlayer(false, false);
                        // The player rises back to the height stored on entry over 0.5 s. The
                        // transmission info is cleared only when that tween completes.
                        playerCtrl.transform.DOMoveY(transInfo.playerOrgPosY, 0.5f, false).SetRelative(false).SetEase(Ease.Linear).SetUpdate(playerCtrl.bulletTime)
                            .OnComplete(() =>
                                        {
                                            playerCtrl.SetActionType(PlayerActionType.Move);
                                            playerCtrl.ShowBallon();
                                            playerCtrl.ShowShadow();
                                            playerCtrl.SetTransMission(null);
                                            playerCtrl.DisableRotationInCurrentGrid();
                                        });
                        break;
                }
            }
        }

        public void AddFollowEffect(GameObject target)
        {
            // The effect spawns at the target and is parented to it so it travels with the player.
            // Without a prefab, nothing happens.
            if (followEffectPrefab != null)
            {
                GameObject eff = Instantiate(followEffectPrefab);
                eff.transform.position = target.transform.position;
                eff.transform.parent = target.transform;
            }
        }

        public void PlayParticle(ParticleSystem particle)
        {
            // A missing or destroyed system is skipped, and so is one already playing, so repeated
            // calls do not restart it.
            if (particle && particle.isStopped)
            {
                particle.Play();
            }
        }
    }
}
