/// <summary>
/// Record of one loaded resource, its load state and the object count.
/// </summary>
public class SourceData
{
	public ELoadState mLoadState;

	public ResObj mSourceObj;

	public ushort mObjCount;
}
