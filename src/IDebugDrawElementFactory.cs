/// <summary>
/// Contract for handing a debug draw element back to its factory through Release.
/// </summary>
public interface IDebugDrawElementFactory
{
	void Release(DebugDrawElement element);
}
