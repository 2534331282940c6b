using CodeStage.AntiCheat.ObscuredTypes;
using System;

// Basic
[Serializable]
public struct TSkill{
	public ObscuredUShort skillID; // 技能編號

	public ObscuredByte dashPos; // 技能攻擊判斷  1.全體 2.單體 3.前排 <

	public ObscuredUShort skillEffID; // 附加效果編號
	public ObscuredByte hitCount; // 技能次數

	public ObscuredUShort[] skillPar; // 技能預備參數
	public ObscuredByte effSubject;// 0燃燒傷害身前	1目前技能、效果判斷為猶加角色效果之附加效果
	public TSkill(bool boolFlag){
		skillID = 0;
		// dashPos starts at 1 here, not 0, so a new skill defaults to the first targeting kind in
		// the list above.
		dashPos = 1;
		skillEffID = 0; 
		hitCount = 0;
		// Ten parameter slots, each zero until set.
		skillPar = new ObscuredUShort[10];
		effSubject = 0;
	}
}
