/// <summary>
/// AdvCommandShake2 plays an AdvEffectDataShake2 through the engine's effect manager and waits
/// while the manager reports the effect as waiting. The effect data reads a target type from Arg1,
/// falling back to Default when it is not an enum name. It takes the target name from Arg2,
/// defaulting to Arg1; a parameter string from Arg3, parsed by TableFactory; and a wait type from
/// Arg6, defaulting to Wait. On start it finds the target and hands it, together with the
/// parameters, to CommandManager.Instance.Shake2.
/// </summary>
internal class AdvCommandShake2 : Utage.AdvCommand
{
    Utage.AdvEffectDataShake2 effectData;
    public AdvCommandShake2(Utage.StringGridRow row, Utage.AdvSettingDataManager dataManager) : base(row)
    {
        effectData = new Utage.AdvEffectDataShake2(this);
    }

    public override void DoCommand(Utage.AdvEngine engine)
    {
        engine.EffectManager.Play(effectData);
    }

    public override bool Wait(Utage.AdvEngine engine)
    {
        return engine.EffectManager.IsCommandWaiting(effectData);
    }
}


namespace Utage
{
    public class AdvEffectDataShake2 : AdvEffectDataTween
    {
        System.Collections.Generic.Dictionary<string, string> mDic;

        public AdvEffectDataShake2(AdvCommand command)
        {
            //settarg
            targetName = command.ParseCellOptional<string>(AdvColumnName.Arg1, string.Empty);

            if(!UtageToolKit.TryParaseEnum(targetName, out targetType))
            {
                targetType = TargetType.Default;
            }

            UnityEngine.Debug.Log(targetName);

            //AdvCommandShake2 name=bg2 use x=-2 y=-2 time=2 times=4 easeid=1 loop=3

            targetName = command.ParseCellOptional<string>(AdvColumnName.Arg2, targetName);


            string parameters = command.ParseCellOptional<string>(AdvColumnName.Arg3, string.Empty);
            mDic = TableFactory.CreateFromString(parameters);
            waitType = command.ParseCellOptional<WaitType>(AdvColumnName.Arg6, WaitType.Wait);
        }

        public override void OnStart(AdvEffectManager manager)
        {
            UnityEngine.Debug.Log("shake2!" + targetName);
            CommandManager.Instance.Shake2(manager.FindTarget(this), mDic);
        }
    }
}
