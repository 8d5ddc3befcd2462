/// <summary>
/// Input-blocking overlay (prefab Prefab/View/MaskView under the Canvas) that BattleControl opens
/// while a battle is being set up and closes once the enemies are in place. Opening and closing
/// come from ViewBase.
/// </summary>
public class MaskView : ViewBase<MaskView>
{
}
