/*
 * A lighter cube variant with one or two hp and no sound, particles or target counting. Match
 * damage only hurts it at 1 hp, skill damage only takes it from 2 to 1, and power or gimmick
 * damage lowers hp at either level; at zero damageProcess starts CubeFade, and DeleteCube replaces
 * it with a cell. SkillDelete removes it at once.
 */
using UnityEngine;
using DG.Tweening;
using SimpleJSON;
using mpp;
using GameScene.Manager;

namespace GameScene.Object
{
    public class DonutCube : MoveGimmick
    {

        private float animState = 0.01f;

        public override void Init(Vector3 pos, JSONNode data, bool createdBlast = false)
        {
            position = pos;
            hp = data["hp"].AsInt;
            target = data["target"].AsInt;
            spriteRenderer = GetComponent<SpriteRenderer>();
            if (hp == 2)
            {
                spriteRenderer.sprite = mySprites[1];
            }
            if (hp == 1)
            {
                spriteRenderer.sprite = mySprites[0];
            }
        }

        public override void SkillDelete()
        {
            GimmickManager.RegenerationGimmick(position, GimmickManager.CreateGimmickType.cell);
        }

        public override void SkillDamage()
        {
            // Unlike Cube, this changes hp and sprite directly without damageProcess, so a skill
            // hit never finishes a donut cube.
            if (hp == 2)
            {
                hp -= 1;
                GetComponent<SpriteRenderer>().sprite = mySprites[0];
            }
            Debug.Log("cubeスキルダメージ");
        }

        public override void PowerDamage()
        {
            damageProcess();
            Debug.Log("DonutCube特殊ダメージ");
        }

        public override void GimmickDamage(GimmickManager.MoveGimmickState statePartner, MoveGimmick gim = null)
        {
            damageProcess();
            Debug.Log("Donutcubeギミックダメージ");
        }

        public override void Damage(int matchX, int matchY, PieceManager.PieceType type)
        {
            if (hp == 2)
            {
                return;
            }
            if (hp == 1)
            {
                damageProcess();
            }
        }

        private void DeleteCube()
        {
            GimmickManager.RegenerationGimmick(position, GimmickManager.CreateGimmickType.cell);
        }

        private void damageProcess()
        {
            hp -= 1;

            if (hp == 1)
            {
                spriteRenderer.sprite = mySprites[0];
            }
            // e.g. power damage at 1 hp drops it to 0 and starts the fade; at 2 hp it only
            // switches to mySprites[0].
            if (hp <= 0)
            {
                GetComponent<Animator>().SetTrigger("CubeFade");
                return;
            }
        }


    }
}
