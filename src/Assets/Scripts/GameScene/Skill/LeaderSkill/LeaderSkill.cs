/*
 * Base leader skill; each subclass applies its effect in Action from one integer.
 */
namespace GameScene.Skill
{
    //カードの発動処理を持たせるクラス
    //どのスキルでも共通して「発動させる」というカードの処理自体は同じなので
    //継承関係で多態性を生かして条件判断をしないようにする
    public abstract class LeaderSkill : Skill
    {
        public abstract void Action(int num);
    }
}
