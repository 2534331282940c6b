/// <summary>
/// Entry with an id, an item built through TCommItemData(true) and six material slots that start at
/// zero.
/// </summary>
public struct TRobbery {
	public ushort    id;	          // IDナンバー
	public TCommItemData item;      // アイテム情報
	public ushort [] material;      // マテリアル

	public TRobbery(bool boolFlag) {
		id       = 0;
		item     = new TCommItemData(true);
		material = new ushort[6];
	}
}
