/*
 * Touch talk entry for one character: a group ID, a 32-slot sensor byte array and a message list.
 * GetSensorRndMsg filters the messages by a bit mask and returns one matching message at random.
 * When nothing can be returned it gives an empty TTalkMessage. Clone builds a copy that has its
 * own array and its own list.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

/// <summary>センサー会話データの項目</summary>
public struct THometownTalkData{
	/// <summary>グループID</summary>
	public ushort			groupId;
	/// <summary>キャラID</summary>
	public ushort			charId;
	/// <summary>タッチイベントを行うセンサーID</summary>
	public byte[]			sensorAreaIdAy;
	/// <summary>メッセージのリストデータ</summary>
	public List<TTalkMessage>	messageList;

	/// <summary>初期化</summary>
	public THometownTalkData(bool boolFlag){
		// groupId 0 makes GetSensorRndMsg return an empty message.
		this.groupId = 0;
		//タッチセンサーを配列形式で持つ
		this.sensorAreaIdAy = new byte[32];
		// charId 0 also makes GetSensorRndMsg return an empty message at once.
		this.charId = 0;
		//センサー会話文リスト
		this.messageList = new List<TTalkMessage>();
	}
	#region 複製メソッド

	/// <summary>自身のクローンを返す</summary>
	public THometownTalkData Clone(){
		// 返す複製データの型を用意
		THometownTalkData	result = new THometownTalkData( true );
		// 値のコピー
		result.groupId = this.groupId;
		result.charId = this.charId;
		// The clone gets its own array, so writing to one copy's sensor bytes leaves the other
		// unchanged.
		result.sensorAreaIdAy = new byte[32];
		// 一対一コピー
		for( int i = 0; i < this.sensorAreaIdAy.Length; i++ ){
			// 一対一コピー
			result.sensorAreaIdAy[ i ] = this.sensorAreaIdAy[ i ];
		}
		// 一対一コピー
		for( int i = 0; i < this.messageList.Count; i++ ){
			// 一対一コピー
			result.messageList.Add( this.messageList[ i ] );
		}
		// 複製を返す
		return result;
	}
	#endregion

	/// <summary>センサーに一致するメッセージをランダムに一つ取得</summary>
	public TTalkMessage GetSensorRndMsg( ushort sensorIdx, uint chkWord ){
		//該当メッセージ群
		List<int>	numList = null;
		// Holds the mask read from the current message, either sensorGreet or sensorArea,
		// depending on sensorIdx.
		uint	chkSensorAreaWord;

		//キャラ未設定なら終了
		if( charId == 0 ){
			//空を返す
			return new TTalkMessage();
		}

		//メッセージ群確認
		if( groupId == 0 ){
			//メッセージリスト無効を返す
			return new TTalkMessage();
		}

		//メッセージリスト確認
		if( ( null == this.messageList ) || ( 0 == this.messageList.Count ) ){
			//空を返す
			return new TTalkMessage();
		}

		// numList stores the indices of matching messages, not the messages themselves.
		// Random.Range(0, Count) leaves out its upper bound, so it picks each index with equal
		// chance. For example, 3 matches give an index of 0, 1 or 2.
		numList = new List<int>();
		chkSensorAreaWord = 0;
		for( int i = 0; i < messageList.Count; i++ ){
			//メッセージを取得
			TTalkMessage	tMessage = messageList[ i ];
			// Only sensorIdx 2 uses the greet mask. Every other value, including 0 and 1, uses
			// sensorArea.
			if( 2 == sensorIdx ){
				chkSensorAreaWord = tMessage.sensorGreet;
			}
			else{
				chkSensorAreaWord = tMessage.sensorArea;
			}
			//センサーが一致しないなら次へ
			if( FindBySensorArea( chkSensorAreaWord, chkWord ) != true ){
				// Messages whose mask shares no bit with chkWord are skipped.
				continue;
			}
			//リストに追加
			numList.Add( i );
		}

		//メッセージ未取得
		if( 0 >= numList.Count ){
			//メッセージが見つからない場合は空を返す
			return new TTalkMessage();
		}

		//ランダムに一つ投げる
		return messageList[ numList[ Random.Range( 0, numList.Count ) ] ];
	}

	/// <summary>起動確認</summary>
	public bool FindBySensorArea( uint sensorArea, uint iCheckDWord ){
		//一致で稼働
		if( ( sensorArea & iCheckDWord ) != 0 ){
			// Any shared bit is a match. For example, sensorArea 0b0101 and check 0b0100 give 4,
			// so true. A check of 0 never matches.
			return true;
		}
		//稼働しない
		return false;
	}

	/// <summary>起動確認</summary>
	public static bool FindBySensor( TTalkMessage iMessage, uint iCheckDWord ){
		//一致で稼働
		if( ( iMessage.sensorArea & iCheckDWord ) > 0 ){
			// Static form that reads sensorArea straight from a message. On an unsigned result, >
			// 0 means the same as != 0.
			return true;
		}
		//稼働しない
		return false;
	}
	/// <summary>起動確認</summary>
	public static bool FindBySensor2( TTalkMessage iMessage, ushort iCheckWord ){
		//一致で稼働
		if( ( iMessage.sensorGreet & iCheckWord ) > 0 ){
			// Same test against sensorGreet, with a 16-bit check mask.
			return true;
		}
		//稼働しない
		return false;
	}
}
