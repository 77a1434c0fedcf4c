using UnityEngine;
/// <summary>
/// Implemented by anything HoutchManager can tap through a raycast.
/// </summary>
public interface ClicableInterfaces  {
	void click();
}
