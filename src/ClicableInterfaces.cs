using UnityEngine;
/// <summary>
/// Implemented by anything TouchManager can tap through a raycast.
/// </summary>
public interface ClicableInterfaces  {
	void click();
}
