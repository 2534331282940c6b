// Stand-in for NGUI's UIDrawCall: the render queue a widget is drawn with.
public class UIDrawCall
{
	public int renderQueue;
}
