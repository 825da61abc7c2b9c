/*
 * Cannon gimmick that, when triggered, plays its sound and animation and calls strikeBlockLine in
 * one grid direction starting from its neighbouring cell, or in all four directions on
 * SkillAction. A piece match fires the line away from the match, through the cannon. A hit from
 * another gimmick fires toward that gimmick. A hit with no gimmick picks one of the four
 * directions at random. beamPos carries the chosen neighbour into CannonActive, which turns it
 * into a step direction and shows the matching beam particle.
 */
using GameScene.Manager;
using multi;
using SimpleJSON;
using UnityEngine;
using UnityEngine.Events;

namespace GameScene.Object
{
    public class BeamDrop : MoveGimmick
    {
        public string[] audioClipFiles = new string[]
        {
        "cannon_on"
        };

        /// <summary>
        /// Static, so the clip is loaded once and shared by every cannon.
        /// </summary>
        static AudioClip[] se = new AudioClip[1];
        static bool SELoad = false;
        void SELoadFinish(int idx)
        {
            if (se == null)
            {
                se = new AudioClip[gimmickSE.Length];
            }
            se[idx] = gimmickSE[idx];
        }

        const int MAX_HP = 3;
        /// <summary>
        /// GimmickDamage sets this to the neighbour opposite the firing direction. CannonActive
        /// then overwrites it with the first cell of the line.
        /// </summary>
        Vector3 beamPos;
        public Material myMaterial; //大砲のマテリアル

        /// <summary>
        /// 初期化
        /// </summary>
        public override void Init(Vector3 pos, JSONNode data, bool createdBlast = false)
        {
            // 最初にオーディオを取得しておく必要あり
            audioSource = GetComponent<AudioSource>();

            // Init sets audioSource first, before everything else.
            IsAnimationFinish = false;
            position = pos;
            hp = data["hp"].AsInt;
            anim = GetComponent<Animation>();
            animator = GetComponent<Animator>();
            target = data["target"].AsInt;

            spriteRenderer = GetComponent<SpriteRenderer>();
            if (spriteRenderer)
                spriteRenderer.sharedMaterial = myMaterial;

            //パーティクル
            for (int i = 2; i < 6; i++)
            {
                PieceManager.action.LoadParticle(i);
            }

            // SEのロード
            if (SELoad == false)
            {
                SELoad = true;
                StartCoroutine(LoadSECo("BeamDrop", audioClipFiles, SELoadFinish));
            }

            // SEに適応
            SetAudioSourceMixer();
        }

        /// <summary>
        /// ダメージ（ヒットアンドアウェイ）
        /// </summary>
        public override void GimmickDamage(GimmickManager.MoveGimmickState statePartner, MoveGimmick gim = null)
        {
            IsAnimationFinish = true;
            // 大砲の射程距離全てにダメージを入れる
            // 相手の上下左右にある場合はその方向を、斜めの場合はランダムでマッチしている方向を取る
            if (gim)
            {
                // statePartnerの下か上の大砲のマスならstatePartnerと同じY座標
                if (Position.y == gim.Position.y)
                {
                    // X座標で決定
                    // 大砲から見ると小さい場合はbeamPosをright方向に設定
                    if (Position.x > gim.Position.x)
                    {
                        beamPos = (Position + Vector2.right);
                    }
                    // 大砲から見ると大きい場合はbeamPosはleft方向に設定
                    else
                    {
                        beamPos = (Position + Vector2.left);
                    }
                }
                else
                {
                    // Y座標が一緒且つ小さい位置にあるなら上
                    if (Position.y > gim.Position.y)
                    {
                        beamPos = (Position + Vector2.up);
                    }
                    // それ以外なら下
                    else
                    {
                        beamPos = (Position + Vector2.down);
                    }
                }
            }
            else
            {
                // ランダムにマッチした方向を設定
                int num = Random.Range(0, 4);// 4, 8･･･何かあるので4だけ
                if (num == 0)
                {
                    beamPos = (Position + Vector2.up);
                }
                else if (num == 1)
                {
                    beamPos = (Position + Vector2.down);
                }
                else if (num == 2)
                {
                    beamPos = (Position + Vector2.left);
                }
                else if (num == 3)
                {
                    beamPos = (Position + Vector2.right);
                }
            }
            CannonActive((int)beamPos.x, (int)beamPos.y);
        }

        /// <summary>
        /// スキル発動による行動
        /// </summary>
        public override void SkillAction()
        {
            IsAnimationFinish = true;
            // 四方向に光線を放つ
            audioSource.clip = se[0];
            audioSource.Play();
            animator.SetTrigger("BeamDropActivate");

            // Each line starts one cell from the cannon and steps outward: up, down, right, then
            // left.
            GimmickManager.strikeBlockLine((int)position.x, (int)position.y + 1, 0, 1, state);
            GimmickManager.strikeBlockLine((int)position.x, (int)position.y - 1, 0, -1, state);
            GimmickManager.strikeBlockLine((int)position.x + 1, (int)position.y, 1, 0, state);
            GimmickManager.strikeBlockLine((int)position.x - 1, (int)position.y, -1, 0, state);
            PieceManager.action.InstantiateParticleTest(new Vector2(position.x, position.y), 2, -5);
            PieceManager.action.InstantiateParticleTest(new Vector2(position.x, position.y), 3, -5);
            PieceManager.action.InstantiateParticleTest(new Vector2(position.x, position.y), 4, -5);
            PieceManager.action.InstantiateParticleTest(new Vector2(position.x, position.y), 5, -5);
            // The refill is requested once, after all four lines.
            PieceManager.action.DropPiece(0.42f);
            IsAnimationFinish = false;
        }

        /// <summary>
        /// ダメージ（駒をマッチしたとき）
        /// </summary>
        public override void Damage(int matchX, int matchY, PieceManager.PieceType type)
        {
            CannonActive(matchX, matchY);
            Debug.LogWarning("CannonActive X" + matchX);
        }

        /// <summary>
        /// 大砲が動いたときの状態
        /// </summary>
        void CannonActive(int matchX, int matchY)
        {
            // The flag is cleared at the end of BeamParticle, within the same call.
            IsAnimationFinish = true;
            audioSource.clip = se[0];
            audioSource.Play();
            int x = (int)position.x;
            int y = (int)position.y;
            // Multiplying by -1 turns the offset toward the match into the opposite direction.
            // With the match at (2, 5) and the cannon at (3, 5), beamX is 1, so the line starts at
            // (4, 5) and runs right. A diagonal match gives a diagonal step.
            int beamX = (matchX - (int)position.x) * -1;    // ここを-1で掛けると真っ直ぐ、1で掛けると反対になる
            int beamY = (matchY - (int)position.y) * -1;
            animator.SetTrigger("BeamDropActivate");

            GimmickManager.strikeBlockLine((int)position.x + beamX, (int)position.y + beamY, beamX, beamY, state);

            // ビーム演出
            int X = x + beamX;
            int Y = y + beamY;
            // beamPos now holds the first cell of the line.
            beamPos = new Vector3(X, Y);
            BeamParticle(beamPos);
        }

        /// <summary>
        /// ビーム演出
        /// </summary>
        void BeamParticle(Vector3 beamPos)
        {
            //大砲の発射場所を考慮
            if (beamPos.x > position.x)
            {
                PieceManager.action.InstantiateParticleTest(new Vector2(position.x, position.y), 4, -5);
            }
            else if (beamPos.x < position.x)
            {
                PieceManager.action.InstantiateParticleTest(new Vector2(position.x, position.y), 3, -5);
            }
            else if (beamPos.y > position.y)
            {
                PieceManager.action.InstantiateParticleTest(new Vector2(position.x, position.y), 5, -5);
            }
            else if (beamPos.y < position.y)
            {
                PieceManager.action.InstantiateParticleTest(new Vector2(position.x, position.y), 2, -5);
            }
            IsAnimationFinish = false;
        }
    }
}
