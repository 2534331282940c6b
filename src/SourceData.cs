/// <summary>
/// Record of one loaded resource, its load state and the object count.
/// </summary>
public class SourceData
{
	public ELoadState mLoadState;

	public ResObj mSourceObj;

	public ushort mObjCount;

	public SourceData()
	{
		// MMS stores the loaded object in it as soon as the load ends.
		mSourceObj = new ResObj();
	}
}
