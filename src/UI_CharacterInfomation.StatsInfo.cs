/*
 * Fills the character info panel's stat section from one character. Base HP, attack, defence and
 * heal come from GFunction using level, rarity and rank, and each equipment bonus is shown as a
 * percentage label that is hidden when zero. It also lays out the rarity stars, marks the
 * limit-break checks by rank and writes the six resistance values.
 */
using UnityEngine;

public partial class UI_CharacterInfomation : UISingleton<UI_CharacterInfomation>
{
	void SetCharStatsInfo( TCharacterData iData )
	{
		TBattleCharData charData = iData.BattleData();
		TBonusStats charStats = new TBonusStats();
		int nCharBonus;

		// When isVirtualData is set, bonuses come from the panel's own weapon and five armor
		// fields rather than from the character itself. Both calls fill charStats by ref.
		if( isVirtualData ) {
			GFunction.GetCharEquipBonus( iData, mWeaponData,
				new TArmorData[] { mHeadData, mBodyData, mPantsData, mHandData, mAccData }, ref charStats );
		}
		else {
			GFunction.GetCharEquipBonus( iData, ref charStats );
		}

		mHpValue.text = GFunction.GetCharHp( charData.hp, (ushort)iData.Level, (byte)charData.rareVal, (byte)iData.Rank ).ToString();
		nCharBonus = charStats.hp;
		if( nCharBonus != 0 ) {
			GameObjectUtil.SetGobjActive( mHpValuePlus.gameObject, true );
			mHpValuePlus.text = "+" + nCharBonus + "%";
		}
		else
			GameObjectUtil.SetGobjActive( mHpValuePlus.gameObject, false );

		mStrValue.text = GFunction.GetCharAtk( charData.atk, (ushort)iData.Level, (byte)charData.rareVal, (byte)iData.Rank ).ToString();
		nCharBonus = charStats.atk;
		if( nCharBonus != 0 ) {
			GameObjectUtil.SetGobjActive( mStrValuePlus.gameObject, true );
			mStrValuePlus.text = "+" + nCharBonus + "%";
		}
		else
			GameObjectUtil.SetGobjActive( mStrValuePlus.gameObject, false );

		mDefValue.text = GFunction.GetCharDef( charData.def, (ushort)iData.Level, (byte)charData.rareVal, (byte)iData.Rank ).ToString();
		nCharBonus = charStats.def;
		if( nCharBonus != 0 ) {
			GameObjectUtil.SetGobjActive( mDefValuePlus.gameObject, true );
			mDefValuePlus.text = "+" + nCharBonus + "%";
		}
		else
			GameObjectUtil.SetGobjActive( mDefValuePlus.gameObject, false );

		mHealValue.text = GFunction.GetCharHeal( charData.heal, (ushort)iData.Level, (byte)charData.rareVal, (byte)iData.Rank ).ToString();
		nCharBonus = charStats.heal;
		if( nCharBonus != 0 ) {
			GameObjectUtil.SetGobjActive( mHealValuePlus.gameObject, true );
			mHealValuePlus.text = "+" + nCharBonus + "%";
		}
		else
			GameObjectUtil.SetGobjActive( mHealValuePlus.gameObject, false );

		mCritValue.text = charData.critical.ToString();
		// Crit bonus is divided by 100 and floored before display, so 250 shows "+2%" and any
		// value from 0 to 99 hides the label.
		nCharBonus = Mathf.FloorToInt( charStats.crit / 100f );
		if( nCharBonus != 0 ) {
			GameObjectUtil.SetGobjActive( mCritValuePlus.gameObject, true );
			mCritValuePlus.text = "+" + nCharBonus + "%";
		}
		else
			GameObjectUtil.SetGobjActive( mCritValuePlus.gameObject, false );

		// Stars are spaced 36 units apart around mStarOriginal. For rareVal 4, nOddValue is 2, so
		// x offsets are -26, 10, 46 and 82. For rareVal 3, nEvenValue is 1, giving -13, 23 and 59.
		for( int i = 0 ; i < (byte)charData.rareVal ; ++i ) {
			if( (byte)charData.rareVal % 2 == 0 ) {
				int nOddValue = ((byte)charData.rareVal) / 2;
				mStarAy[i].transform.localPosition = mStarOriginal.transform.localPosition + (float)( i - nOddValue ) * new Vector3( 36f, 0f, 0f ) + new Vector3( 46f, 0f, 0f );
			}
			else {
				int nEvenValue = ( ((byte)charData.rareVal) - 1 ) / 2;
				mStarAy[i].transform.localPosition = mStarOriginal.transform.localPosition + (float)( i - nEvenValue ) * new Vector3( 36f, 0f, 0f ) + new Vector3( 23f, 0f, 0f );
			}

			GameObjectUtil.SetGobjActive( mStarAy[i].gameObject, true );
			// Rarity 6 and above uses a different star sprite.
			if( (byte)charData.rareVal >= 6 ) {
				mStarAy[i].spriteName = "Btn_Star_L";
			}
			else {
				mStarAy[i].spriteName = "Btn_Star2_L";
			}
		}

		// Stars past rareVal are hidden. The loop above indexes mStarAy directly, so rareVal must
		// not exceed its length.
		for( int invalid_i = (byte)charData.rareVal ; invalid_i < mStarAy.Length ; ++invalid_i )
			GameObjectUtil.SetGobjActive( mStarAy[invalid_i].gameObject, false );

		// The first Rank checks are lit and the rest up to five are turned off, so mLimitBreakAy
		// needs five entries and Rank must be at most 5.
		for( int paraLimit = 0 ; paraLimit < (byte)iData.Rank ; ++paraLimit ) {
			mLimitBreakAy[paraLimit].spriteName = "Btn_Check_L";
		}

		for( int paraLimit = (byte)iData.Rank ; paraLimit < 5 ; ++paraLimit ) {
			mLimitBreakAy[paraLimit].spriteName = "Btn_Check_Off_L";
		}

		// Resistances are shown as the raw battle values, with no equipment bonus applied.
		mResistFireValue.text = charData.fireResist.ToString();
		mResistIceValue.text = charData.coldResist.ToString() ;
		mResistControlValue.text = charData.mindResist.ToString();
		mResistFearValue.text = charData.fearResist.ToString();
		mResistParalysisValue.text = charData.palsyResist.ToString();
		mResistDisabledValue.text = charData.disableResist.ToString();
	}
}
