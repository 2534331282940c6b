using DG.Tweening;
using UnityEngine;

public partial class UI_BattleSetting : UISingleton<UI_BattleSetting>
{
    /// <summary>
    /// Kinds of team the battle setup screen can be configured for.
    /// </summary>
    private enum SettingType
    {
        NORMAL_TEAM,
        EXPLORE_TEAM,
        RANK_TEAM,
        FIGHT_TEAM,
        BESIEGE_TEAM
    }
}
