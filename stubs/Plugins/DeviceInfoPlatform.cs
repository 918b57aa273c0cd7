// Stand-in for the Unity Ads SDK's device information base class.
namespace UnityEngine.Advertisements
{
	public abstract class DeviceInfoPlatform
	{
		public abstract string name();
	}
}
