using UnityEngine;
using System;
using CodeStage.AntiCheat.ObscuredTypes;

#region TData
/// <summary>
/// 武器データ
/// </summary>
[Serializable]
public struct TWeapon
{
    public ObscuredUShort weaponID; 	    //アイテム内部ID
    public ObscuredByte weaponKind; 	    //武器の種類{0:ナイフ / 10:大型ナイフ / 20:扇子 / 30:杖 / 40:ムチ / 50:投擲 / 60:ダーツ / 70:矢 / 80:ボール / 90:片手 / 100:両手}
    public ushort modelID;	                //使用する3DモデルのID
    public byte rareVal;		            //レア度{0:- / 1:N / 2:R / 3:SR / 4:UR}
    public ObscuredByte atkRange; 	        //射程距離
    public ObscuredByte[] atkID; 	        //攻撃アクションの種類配列
    public ushort minAtk; 		            //攻撃力最小値
    public ushort maxAtk; 		            //攻撃力最大値
    public ObscuredUShort powerUpVal; 	    //強化1段階時の攻撃力
    public ObscuredByte powerUpGrowKind;    //強化時の成長種類
    public TEquipEft[] equipEft; 	        //装備時に与える効果
    public string effectName;   	        //武器がヒットしたときのエフェクトPrefabのリソースファイル名
    public ushort hitSound; 	            //武器がヒットしたときのヒット音
    public uint buyCost;			        //初期入手価格
    public byte crystalKind;                //結晶種類
    public ushort exchangeNum;              //結晶交換価格
    public byte[] equipCoef;                //属性装備係数{火/水/雷/風/氷/闇/光}

    /// <param name="boolFlag">ダミー</param>
    public TWeapon(bool boolFlag)
    {
        weaponID			= 0;	//アイテム内部ID
        weaponKind			= 0;	//武器の種類
        modelID			    = 0;	//使用する3DモデルのID
        rareVal 		    = 0;	//レア度
        atkRange		    = 0;	//射程距離
        // Room for three attack actions. Code that indexes atkID assumes this fixed length, so
        // loaded data must supply exactly three entries or be resized to match.
        atkID 				= new ObscuredByte[3];	//攻撃アクションの種類配列
        minAtk				= 0;	//攻撃力最小値
        maxAtk				= 0;	//攻撃力最大値
        powerUpVal      	= 0;	//強化1段階時の攻撃力
        powerUpGrowKind 	= 0;	//強化時の成長種類
        // Only the array is allocated here. Each TEquipEft element is default, so its parms array
        // is null until a TEquipEft(bool) is assigned into that slot.
        equipEft 			= new TEquipEft[3];	//装備時に与える効果
        effectName  		= string.Empty;	//武器がヒットしたときのエフェクトPrefabのリソースファイル名
        hitSound			= 0;	//武器がヒットしたときのヒット音
        buyCost			    = 0;	//初期入手価格
        crystalKind     	= 0;  //結晶種類
        exchangeNum     	= 0;  //結晶交換価格
        // Seven coefficients, one per element in the order fire, water, thunder, wind, ice, dark,
        // light. Index order is the contract, so adding an element means changing the length
        // everywhere and keeping this order.
        equipCoef           = new byte[7];  //属性装備係数{火/水/雷/風/氷/闇/光}
    }

    /// <summary>
    /// Integer division by 10 maps a kind code to its category, so every kind in the same tens band
    /// shares a category. For example, 0→0, 10→1, 95→9 and 100→10. New kind codes must keep this
    /// banding or they will fall into the wrong category.
    /// </summary>
    public byte WeaponKind_L{ get{ return (byte)((byte)weaponKind / 10); } }//武器ｶﾃｺﾞﾘ
}


/// <summary>
/// 防具データ
/// </summary>
[Serializable]
public struct TArmor
{
    public ObscuredUShort armorID;		    //アイテム内部ID
    public ObscuredByte armorKind;		    //防具の種類 {1:頭 / 2:身体 / 3:腕 / 4:脚}
    public ushort modelID;				    //使用するモデルのID
    public byte rareVal;				    //レア度{0:- / 1:N / 2:R / 3:SR / 4:UR}
    public ushort minDef;				    //防対力最小値
    public ushort maxDef;				    //防対力最大値
    public ObscuredUShort powerUpVal;		//強化1段階時の防対力
    public ObscuredByte powerUpGrowKind;	//強化時の成長種類
    public TEquipEft[] equipEft;			//装備時に与える効果
    public uint buyCost;				    //初期入手価格
    public byte crystalKind;                //結晶種類
    public ushort exchangeNum;              //結晶交換価格
    public byte[] equipCoef;                //属性装備係数{火/水/雷/風/氷/闇/光}

 	/// <param name="boolFlag">ダミー</param>
    public TArmor(bool boolFlag)
    {    
        armorID				= 0;	//アイテム内部ID
        armorKind			= 0;	//防具の種類
        modelID			    = 0;	//使用するモデルのID
      	rareVal 			= 0;	//レア度
        minDef 				= 0;	//防対力最小値
        maxDef 				= 0;	//防対力最大値
        powerUpVal  		= 0;	//強化1段階時の防対力
        powerUpGrowKind 	= 0;	//強化時の成長種類
        // As with weapons, the three effect slots start as default structs whose parms arrays are
        // null.
        equipEft 			= new TEquipEft[3];	//装備時に与える効果
        buyCost 			= 0;	//初期入手価格
        crystalKind     	= 0;  //結晶種類
        exchangeNum     	= 0;  //結晶交換価格
        // Seven element coefficients in the same fixed order as TWeapon.equipCoef.
        equipCoef           = new byte[7];  //属性装備係数{火/水/雷/風/氷/闇/光}
    }
}


/// <summary>
///装備品の効果
/// </summary>
public struct TEquipEft
{
    public ObscuredUShort skillEftID; 						    //効果ID
    public ObscuredUShort[] parms;							    //スキル効果パラメータ
 
 	/// <param name="boolFlag">ダミー</param>
    public TEquipEft(bool boolFlag)
    {
        skillEftID		= 0;	//効果ID
        // Ten parameter slots per effect. Each is an ObscuredUShort, so reads and writes go
        // through the toolkit's encoding rather than storing the raw value.
        parms           = new ObscuredUShort[10]; //スキル効果パラメータ
    }
}


/// <summary>
/// 消費アイテムデータ
/// </summary>
[Serializable]
public struct TItem
{
    public ObscuredUShort itemID;		  //アイテム内部ID
    public ushort picID;		          //イラストIDまたはSE音ID
    public byte rareVal;		          //レア度{0:- / 1:N / 2:R / 3:SR / 4:UR}
    public byte takeMax;			      //個数上限
    public ObscuredByte consumeVal;		  //消費価格
    public byte effRange;		          //効果範囲
    public ObscuredUShort skillEffID;     //スキル効果ID / ※アイテムセット時は使用不可
    public ObscuredByte hitCount;         //効果数 / ※アイテムセット時は使用不可
    public ObscuredUShort[] skillPar;     //スキル効果パラメータ
    public ObscuredByte effSubject;	      //効果対象
    public string effectID;     	      //効果付与パーティクル
    public ushort effectSound;            //効果付与音
    public uint buyCost;			      //初期入手価格
    public byte crystalKind;              //結晶種類
    public ushort exchangeNum;            //結晶交換価格
        
    /// <param name="boolFlag">ダミー</param>
    public TItem(bool boolFlag)
    {
        itemID  		= 0;			//アイテム内部ID	    
        picID           = 0;            //イラストIDまたはSE音ID
        rareVal 		= 0;			//レア度
        takeMax 		= 0;			//個数上限
        consumeVal		= 0;			//消費価格
        effRange        = 0;            //効果範囲
        skillEffID      = 0;            //効果ID
        hitCount        = 0;            //効果数
        // Ten parameter slots, matching TEquipEft.parms in length.
        skillPar        = new ObscuredUShort[10]; //スキル効果パラメータ
        effSubject      = 0;	        //効果対象
        effectID        = string.Empty; //効果付与パーティクル
        effectSound     = 0;            //効果付与音
        buyCost			= 0;			//初期入手価格
        crystalKind     = 0;            //結晶種類
        exchangeNum     = 0;            //結晶交換価格
    }
}


/// <summary>
/// 素材アイテムデータ
/// </summary>
[Serializable]
public struct TMatItem
{
    public ushort itemID;		        //アイテム内部ID
    public ushort picID;		        //イラストIDまたはSE音ID
    public byte rareVal;		        //レア度{0:- / 1:N / 2:R / 3:SR / 4:UR}
    public uint buyCost;			    //初期入手価格
    public byte crystalKind;            //結晶種類
    public ushort exchangeNum;          //結晶交換価格
        
    /// <param name="boolFlag">ダミー</param>
    public TMatItem(bool boolFlag)
    {
        itemID  		    = 0;  //アイテム内部ID	    
        picID               = 0;  //イラストID
        rareVal 		    = 0;  //レア度
        buyCost			    = 0;  //初期入手価格
        crystalKind     	= 0;  //結晶種類
        exchangeNum     	= 0;  //結晶交換価格
    }
}


/// <summary>
/// 大切なものデータ　タイプ　1
/// </summary>
[Serializable]
public struct TSpItem
{
    public ushort itemID;			          //アイテム内部ID
    public ushort picID;		              //イラストIDまたはSE音ID
    public byte rareVal;			          //レア度{0:- / 1:N / 2:R / 3:SR / 4:UR}
    public ushort skillEffID;                 //スキル効果ID
    public ushort[] skillPar;                 //スキル効果パラメータ
    public uint buyCost;			          //初期入手価格
    public byte crystalKind;                  //結晶種類
    public ushort exchangeNum;                //結晶交換価格
        
    /// <param name="boolFlag">ダミー</param>
    public TSpItem(bool boolFlag)
    {
        itemID  		= 0;			//アイテム内部ID	    
        picID           = 0;            //イラストIDまたはSE音ID
        rareVal 		= 0;			//レア度
        skillEffID      = 0;            //効果ID
        // A plain ushort array, unlike the obscured parameters in TItem.
        skillPar        = new ushort[10]; //スキル効果パラメータ   
        buyCost			= 0;			//初期入手価格
        crystalKind     = 0;            //結晶種類
        exchangeNum     = 0;            //結晶交換価格
    }
}



/// <summary>
/// 大切なものデータ　タイプ　0
/// </summary>
[Serializable]
public struct TPlusItem
{
    public ushort itemID;			           //アイテム内部ID
    public ushort picID;		               //イラストIDまたはSE音ID
    public byte rareVal;			           //レア度{0:- / 1:N / 2:R / 3:SR / 4:UR}
    public ushort skillEffID;                  //スキル効果ID
    public ushort[] skillPar;                  //スキル効果パラメータ
    public uint buyCost;			           //初期入手価格
    public byte crystalKind;                   //結晶種類
    public ushort exchangeNum;                 //結晶交換価格
        
    /// <param name="boolFlag">ダミー</param>
    public TPlusItem(bool boolFlag)
    {
        itemID  		= 0;			//アイテム内部ID	    
        picID           = 0;            //イラストIDまたはSE音ID
        rareVal 		= 0;			//レア度
        skillEffID      = 0;            //効果ID
        // The same layout as TSpItem, with ten plain ushort parameters.
        skillPar        = new ushort[10]; //スキル効果パラメータ   
        buyCost			= 0;			//初期入手価格
        crystalKind     = 0;            //結晶種類
        exchangeNum     = 0;            //結晶交換価格
    }
}


/// <summary>
/// トラフィックカードデータ
/// </summary>
[Serializable]
public struct TTraffic
{
    public ushort itemID;			        //アイテム内部ID
    public ushort picID;		          //イラストIDまたはSE音ID
    public byte rareVal;               //レア度
    /// <summary>
    /// Rule is a byte index from 0 to 5. A value outside that range has no listed meaning.
    /// </summary>
    public byte rule;                  //ルール{0.Normal_O, 1.Reverse_O, 2.Reverse_X, 3.Reverse_Cross, 4.Reverse_Circle, 5.Reverse_Triangle }
    public byte stepNum;               //ステップする数
    public ushort oilCost;             //受け渡しに必要なガソリン
    public uint buyCost;			      //初期入手価格
    public byte crystalKind;              //結晶種類
    public ushort exchangeNum;            //結晶交換価格
        
    /// <param name="boolFlag">ダミー</param>
    public TTraffic(bool boolFlag)
    {
        itemID  		= 0;			//アイテム内部ID	    
        picID           = 0;            //イラストIDまたはSE音ID
        rareVal 		= 0;			//レア度
        rule          = 0;      //ルール
        stepNum       = 0;      //ステップする数
        oilCost       = 0;      //受け渡しに必要なガソリン
        buyCost			  = 0;			//初期入手価格
        crystalKind     	= 0;  //結晶種類
        exchangeNum     	= 0;  //結晶交換価格
    }
}


/// <summary>
/// 略奪品データ
/// </summary>
[Serializable]
public struct TRobItem
{
    public ushort itemID;		        //アイテム内部ID
    public ushort picID;		        //イラストID
    public byte rareVal;		        //レア度{0:- / 1:N / 2:R / 3:SR / 4:UR}

        /// <param name="boolFlag">ダミー</param>
    public TRobItem(bool boolFlag)
    {
        itemID  		    = 0;  //アイテム内部ID	    
        picID               = 0;  //イラストID
        rareVal 		    = 0;  //レア度
    }
}

#endregion

#region enemyParam

/// <summary>
/// 敵AIパターンパラメータ
/// </summary>
[Serializable]
public struct TAI
{
    public ObscuredUShort patternID;	        //パターンID
    public ObscuredUShort wpEquip;		        //装備中の武器	{0～ConstValue.ENEMY_WP_NUM}
    /// <summary>
    /// The armour slots use ObscuredInt, while wpEquip uses ObscuredUShort. Values copied between
    /// them need an explicit cast.
    /// </summary>
    public ObscuredInt headEquip;	            //装備中の頭部防具	{0～ConstValue.ENEMY_HEAD_A_NUM}
    public ObscuredInt bodyEquip;	            //装備中の身体防具	{0～ConstValue.ENEMY_BODY_A_NUM}
    public ObscuredInt pantsEquip;	            //装備中の脚部防具	{0～ConstValue.ENEMY_PANTS_A_NUM}
    public ObscuredInt handEquip;	            //装備中の腕部防具	{0～ConstValue.ENEMY_HAND_A_NUM}
    public ObscuredInt otherEquip;	            //装備中のその他防具{0～ConstValue.ENEMY_OTHER_A_NUM}
    public ObscuredByte actTimes;	            //行動回数
    public TActDetermine[] skillEft;	        //スキル効果{0～ConstValue.ENEMY_SKILL_NUM}
        
    /// <param name="boolFlag">ダミー</param>
    public TAI(bool boolFlag)
    {
        patternID 			= 0;	//パターンID
        wpEquip 			= 0;	//装備している武器
        headEquip 			= 0;	//装備している頭部防具
        bodyEquip 			= 0;	//装備している身体防具
        pantsEquip 			= 0;	//装備している脚部防具
        handEquip 			= 0;	//装備している腕部防具
        otherEquip 			= 0;	//装備しているその他防具
        actTimes  			= 0;	//行動回数
        // Eight behaviour slots. Each starts as a default TActDetermine whose fields are all zero,
        // so an unset slot reads as pattern 0 and condition 0 rather than as empty.
        skillEft 			= new TActDetermine[8];	//スキル効果
    }
}


/// <summary>
///敵の行動判断
/// </summary>
[Serializable]
public struct TActDetermine
{
    public ObscuredUShort actPattern; 		    //攻撃パターン
    public ObscuredUShort actCondition;		    //行動条件
    public ObscuredByte actPar;			        //攻撃パラメータ
    public ObscuredByte actTarget; 		        //ターゲット
    /// <summary>
    /// Priority is used only when no action condition matches. 0 is normal, 1 is priority A and 2
    /// is priority B.
    /// </summary>
    public ObscuredByte actPriority; 		    //条件以外で攻撃を行う際の優先度{0:Normalo / 1:Prio_A / 2:Prio_B}
    
    /// <param name="boolFlag">ダミー</param>
    public TActDetermine(bool boolFlag)
    {
        actPattern   		= 0;	//攻撃パターン
        actCondition  		= 0;	//行動条件
        actPar 				= 0;	//攻撃パラメータ
        actTarget		    = 0;	//ターゲット
        actPriority		    = 0;	//条件以外で攻撃を行う際の優先度
    }
}

#endregion

#region guideCommand

/// <summary>
/// ガイドコマンダ-移動
/// </summary>
public struct TMoveTo
{
    public Vector3 endPos;
    /// <summary>
    /// This is the duration of the move in seconds. Whether 0 means an instant move depends on the
    /// caller.
    /// </summary>
    public float spendSecs;
        
    /// <param name="vPos">移動先の座標</param>
    /// <param name="fSecs">移動にかける秒数</param>
    public TMoveTo(Vector3 vPos, float fSecs)
    {
        endPos = vPos;
        spendSecs = fSecs;
    }
}

#endregion

#region Mastaer

/// <summary>
/// クラフトマスターデータ
/// </summary>
[Serializable]
public struct TMakerData
{
    public ushort MakerId;
    public byte MakerLevel;
    public byte ItemKind;
    public int Cost;
    public ushort[] MaterialId;
    public ushort[] MaterialCount;  
    /// <param name="boolFlag">ダミー</param>
    public TMakerData(bool boolFlag)
    {
        MakerId       = 0;   //アイテム内部ID
        MakerLevel    = 0;   //作成レベル
        ItemKind      = 0;   //アイテム種類
        Cost          = 0;   //価格
        // Six material slots per recipe. Unused slots stay at id 0 with count 0.
        MaterialId    = new ushort[6];    //採用する素材ID
        MaterialCount = new ushort[6];    //採用する素材用の数
    }
}

#endregion

#region Player

/// <summary>
/// プレイヤーのLVアップデータ
/// </summary>
public struct TPlayerLvData
{
    /// <summary>
    /// Levels run from 1 to 100. exp is the amount needed to move from this level to the next one,
    /// not a running total.
    /// </summary>
    public ushort lv;  //プレイヤーレベル{1～100}
    public uint exp; //次のLVUPに必要な経験値
    public ushort apMax;  //プレイヤー行動力最大
    public ushort friendMax; //同盟登録可能以下略
    public byte resourceUp;
    public ushort bp;
    
    /// <param name="boolFlag">ダミー</param>
    public TPlayerLvData(bool boolFlag)
    {
        lv              = 0;  //プレイヤーレベル{1～100}
        // exp and apMax start at 1 rather than 0. This is plausibly so that a blank record does
        // not yield zero when used as a divisor or cap, though the shown code does not confirm
        // that. lv starts at 0, which is outside the documented range of 1 to 100, so a record
        // still at its default is distinguishable from a loaded one.
        exp             = 1;  //次のLVUPに必要な経験値
        apMax           = 1;  //プレイヤー行動力最大
        friendMax       = 1;  //同盟登録可能以下略
        resourceUp      = 0;
        bp              = 0;
    }
}

#endregion
