using UnityEngine;

/// <summary>
/// 공격 이벤트 처리 클래스.
/// </summary>
public partial class BattleHit : MonoBehaviour {
}
