using System.Security.Cryptography;
using UnityEngine;

namespace UnityEngine.Advertisements {
	// Impementation for Unity editor testing:
	internal class  DeviceInfoEditor : DeviceInfoPlatform {
		/// <summary>
		/// Returns a fixed name instead of querying a device.
		/// </summary>
		public override string name() {
		    return "editor";
		}
	}
}
