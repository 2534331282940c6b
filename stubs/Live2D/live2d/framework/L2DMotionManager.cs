// Stand-in for the Live2D sample framework's motion manager (live2d.framework.L2DMotionManager).
namespace live2d.framework
{
	public class L2DMotionManager : MotionQueueManager
	{
	}
}
